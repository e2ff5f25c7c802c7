using System;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// A field name with the schema to add or update it with.
	/// </summary>
	public class FieldUpdateEventArgs : EventArgs
	{
		public string FieldName { get; private set; }
		public FieldProperties FieldSchema { get; private set; }

		public FieldUpdateEventArgs(string fieldName, FieldProperties fieldSchema)
		{
			FieldName = fieldName;
			FieldSchema = fieldSchema;
		}
	}
}
