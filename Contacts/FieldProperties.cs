namespace Pelridex.Contacts
{
	/// <summary>
	/// Properties of an vCard of Pelridex CardBox field
	/// </summary>
	public class FieldProperties
	{
		/// <summary>
		/// All values are set once by the constructor and cannot change afterwards.
		/// </summary>
		public bool AutoComplete { get; private set; }
		public FieldType FieldType { get; private set; }
		public FieldActionType FieldAction { get; private set; }
		public bool MultiLine { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public FieldProperties(FieldType type, FieldActionType action, bool autoComplete, bool multiLine)
		{
			FieldType = type;
			FieldAction = action;
			AutoComplete = autoComplete;
			MultiLine = multiLine;
		}
	}
}
