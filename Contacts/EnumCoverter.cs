namespace Pelridex.Contacts
{
	/// <summary>
	/// Enum converter
	/// </summary>
	public sealed class FieldTypeConverter
	{
		private FieldTypeConverter() { }
		/// <summary>
		/// The entries must match FieldType in declaration order, because the enum value is used as
		/// the index; the empty last entry is NoneAsLast.
		/// </summary>
		static readonly string[] strings = {	
									   "address",
									   "aemail",
									   "aurl",
									   "bday",
									   "city",
									   "date",
									   "datetime",
									   "email",
									   "extadr",
									   "geo",
									   "icq", "int",
									   "msn",
									   "nation",
									   "num",
									   "phone",
										"photo",
									   "qq",
									   "region",
									   "skype",
									   "street",
									   "url", 
									   "yahoo",
									   "idphoto",
										"zip",
									   string.Empty
								   };

		public static string FieldTypeToText(FieldType fieldType)
		{
			// A value outside the enum range throws IndexOutOfRangeException.
			return strings[(int)fieldType];	
		}

		/// <summary>
		/// Convert a type name to FieldType.
		/// </summary>
		/// <param name="typeName">Must be existing in the enum type</param>
		public static FieldType TextToFieldType(string typeName)
		{
			FieldType n;
			// The comparison is an exact, case-sensitive match. Unknown names and the empty string
			// both give NoneAsLast.
			for (n = FieldType.Address; n <= FieldType.NoneAsLast; n++)
			{
				if (strings[(int)n] == typeName) return n;
			}
			return FieldType.NoneAsLast;
		}


		/// <summary>
		/// Get all field type names, including type NoneAsLast with string.Empty.
		/// </summary>
		/// <returns>Array of field type names.</returns>
		public static string[] GetFieldTypeNames()
		{
			// The shared array is returned itself, so a caller that writes to it changes every
			// later conversion.
			return strings;
		}
	}

	/// <summary>
	/// Enum converter
	/// </summary>
	public sealed class FieldActionTypeConverter 
	{
		/// <summary>
		/// The entries must match FieldActionType in declaration order, with the empty string last
		/// for NoneAsLast.
		/// </summary>
		static readonly string[] strings = {	
									   "name",
									   "email",
									   "web",
									   "file",
									   "image",
									   "phone",
									   "skype", 
									   "person",
									   "org",
									   "map",
									   "idlink",
									   "idedit",
									   "calink",
									   string.Empty
								   };

		private FieldActionTypeConverter() { }

		public static string FieldActionTypeToText(FieldActionType actionType)
		{
			return strings[(int)actionType];
		}

		/// <summary>
		/// Convert a type name to FieldActionType.
		/// </summary>
		/// <param name="typeName">Must be existing in the enum type</param>
		public static FieldActionType TextToFieldActionType(string typeName)
		{
			FieldActionType n;
			// The match is case-sensitive, so "idLink" is not found; only "idlink" maps to idLink.
			for (n = FieldActionType.Name; n <= FieldActionType.NoneAsLast; n++)
			{
				if (strings[(int)n] == typeName)return n;
			}
			return FieldActionType.NoneAsLast;
		}

		/// <summary>
		/// Get all Action names, including type NoneAsLast with string.Empty.
		/// </summary>
		/// <returns>Array of Action names.</returns>
		public static string[] GetActionNames()
		{
			return strings;
		}
	}
}
