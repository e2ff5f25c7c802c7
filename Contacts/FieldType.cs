using System;

namespace Pelridex.Contacts
{
	/// <summary>
	/// The list of field types in vCard migration. Pelridex CardBox has a limited number of field types while vCard has an extended set of field types.
	/// Thus vCard migration will turn the vCard extended field types to Pelridex CardBox field types, as much as possible. Any type not mapped in those in Pelridex CardBox will impact on the field action.
	/// </summary>
	public enum FieldType
	{
		/// <summary>
		/// Represent physically a piece of address. The original Pelridex CardBox has no such concept. 
		/// The AddressText property of ContactItemField will contain the full address text, to whom this item is sent.
		/// </summary>
		Address,
		/// <summary>
		/// Email, without type information.
		/// </summary>
		AEmail,
		/// <summary>
		/// Url, without type information.
		/// </summary>
		AUrl,
		/// <summary>
		/// Birthday, date or date time, with date in year level scale and any time in resolution of one second.
		/// </summary>
		Bday,
		/// <summary>
		/// Address field
		/// </summary>
		City,
		/// <summary>
		/// Date erased by the old migration, and is never used afterwards. 
		/// This field is actually the very first one for the very first Pelridex CardBox, as Pelridex CardBox was a diary originally.
		/// </summary>
		Date,
		/// <summary>
		/// Date time erased by the old migration, and is never used afterwards.
		/// </summary>
		DateTime,
		/// <summary>
		/// Email, typed as work
		/// </summary>
		Email,
		/// <summary>
		/// Extended address field
		/// </summary>
		Extadr,
		/// <summary>
		/// Geolocation pair
		/// </summary>
		Geo,
		/// <summary>
		/// ICQ
		/// </summary>
		Icq,
		/// <summary>
		/// Int() function in migration as a phone field, denoting the work phone for general use.
		/// </summary>
		Int,
		/// <summary>
		/// Msn
		/// </summary>
		Msn,
		/// <summary>
		/// Address field
		/// </summary>
		Nation,
		/// <summary>
		/// Num() function in the migration creates a phone field denoting a work fax number.
		/// </summary>
		Num,
		/// <summary>
		/// Phone field
		/// </summary>
		Phone,
		/// <summary>
		/// Photo
		/// </summary>
		Photo,
		/// <summary>
		/// Qq
		/// </summary>
		QQ,
		/// <summary>
		/// Region, adddress field
		/// </summary>
		Region,
		/// <summary>
		/// Skype
		/// </summary>
		Skype,
		/// <summary>
		/// Street, address field
		/// </summary>
		Street,
		/// <summary>
		/// Url, typed as home
		/// </summary>
		Url,
		/// <summary>
		/// Yahoo
		/// </summary>
		Yahoo,
		/// <summary>
		/// The field type to a photo replacing the very first photo in the original Pelridex CardBox. According to "http://tools.ietf.org/html/draft-ietf-vcarddav-vcardxml-08.txt", Defining a new VALUE parameter of type "BINARY" as for vCard XML, for the Content-Transfer-Encoding of "B" drops the line breaking for folding and make XSL transform harder, in that the number of characters per line is windows-OS dependent. For ContactList.xslt (Tree Style XSL version), we cannot use SVG as the implicit <br/> fails the validation with an error being "The processor stopped processing the external entity referenced by X". Thus, we need to use the old way in which the photo in base64 is in character data, not binary format.
		/// As a side effect, we need to remove line-breaks. 
		/// </summary>
		IdPhoto,
		/// <summary>
		/// Zip, address field
		/// </summary>
		Zip,
		/// <summary>
		/// Use this enum value as the last item to represent a NA value, and to not mess with the enum values corresponding to Contact CardBox metadata.
		/// </summary>
		NoneAsLast
	}

}
