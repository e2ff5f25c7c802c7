using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Types of action on the field value, including the link to other resources.
	/// </summary>
	public enum FieldActionType
	{
		/// <summary>
		/// Select a nick name in a web browser.
		/// </summary>
		Name,
		/// <summary>
		/// Link to emailer.
		/// </summary>
		Email,
		/// <summary>
		/// Link to a web site in a web browser process.
		/// </summary>
		Web,
		/// <summary>
		/// Open the file in its proper application.
		/// </summary>
		File,
		/// <summary>
		/// Show the image in a process.
		/// </summary>
		Image,
		/// <summary>
		/// Mainly get the phone number to the clipboard. Due to the different form of phone number, and the attached region code,
		/// we cannot do direct dial, since I have not found a resonably universal way of dialling out while in voip connection.  
		/// </summary>
		Phone,
		/// <summary>
		/// Skype callout
		/// </summary>
		Skype, 
		/// <summary>
		/// Select a full name in a form displayed in a web browser.
		/// </summary>
		Person,
		/// <summary>
		/// Select an org name in a form displayed in a web browser.
		/// </summary>
		Org,
		/// <summary>
		/// Go to a map.
		/// </summary>
		Map,
		/// <summary>
		/// Links to an internal contact, currently only for non-ownering card.
		/// </summary>
		idLink,
		/// <summary>
		/// Go to open a file in the internal editor, currently only for non-ownering card.
		/// </summary>
		idEdit,
		/// <summary>
		/// Links to a calendar event according the date if the external calendar (currently only Outlook), by Outlook item entryid.
		/// </summary>
		caLink,
		/// <summary>
		/// Use this enum value as the last item to represent a NA value, and to not mess with the enum values corresponding to Contact CardBox metadata.
		/// </summary>
		NoneAsLast
	}

	/// <summary>
	/// Define various properties of report field association to a column in a Profile edit interface 
	/// </summary>
	public interface IFieldSettings
	{
		/// <summary>
		/// Colors used to mark field state in the edit interface.
		/// </summary>
		Color InsertedColor { get; }
		Color FieldHighlightedColor { get; }
		Color EditedColor { get; }
		Color NormalColor { get; }
		
		Color AutoCompleteBackColor { get; }

		String FieldNameFontName { get; }
		String FieldValueFontName { get; }
		/// <summary>
		/// The font name of section names in the Outlook item.
		/// </summary>
		String SectionNameFontName { get; }
		String NotesFontName { get; }
		String ContactListFontName { get; }

		/// <summary>
		/// Each field name can have a unique color
		/// </summary>
		Color FieldNameColor { get; }
		/// <summary>
		/// Each field value can have a unique color
		/// </summary>
		Color FieldValueColor { get; }
		/// <summary>
		/// The color of section names in the Outlook item.
		/// </summary>
		Color SectionNameColor { get; }
		Color NotesColor { get; }
		Color ContactListColor { get; }

		bool TabStopAtFieldName { get; }

		/// <summary>
		/// Retrieve the field type. FieldType.NoneAsLast if cannot be found.
		/// </summary>
		FieldType GetFieldType(string fieldName);
		/// <summary>
		/// Gives the action type for a field name.
		/// </summary>
		FieldActionType GetFieldActionType(string fieldName);
		/// <summary>
		/// Get properties of a field.
		/// </summary>
		/// <param name="fieldName">Name of the field, case-sensitive, with colon.</param>
		/// <returns>Null if not found.</returns>
		FieldProperties GetFieldProperties(string fieldName);

		/// <summary>
		/// Return a list of strings as the dropdown list.
		/// </summary>
		StringCollection DropDownSource { get; }

		/// <summary>
		/// Return a list of common surnames to be used in AutoCompleteMode.SuggestAppend and AutoCompleteMode.Append.
		/// </summary>
		StringCollection Surnames { get; }

		/// <summary>
		/// Supplies the autocomplete values for a field, given its name.
		/// </summary>
		AutoCompleteStringCollection GetAutoCompleteValues(string fieldName); 
	}

}
