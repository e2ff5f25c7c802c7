using System;
using System.Collections;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Miscellanous functions.
	/// </summary>
	public static class Functions
	{
		
		/// <summary>
		/// Returns a byte count for a character by its code ranges; a char never exceeds 0xFFFF, so
		/// only the 1 to 3 byte branches can be reached.
		/// </summary>
		private static uint BytesOfFirstChar(char uc)
		{
			uint n = 0;
			uint c = Convert.ToUInt32(uc);

			if (c < 0x0080)
				n = 1;
			else if (c < 0x0800)
				n = 2;
			else if (c < 0x00010000)
				n = 3;
			else if (c < 0x00200000)
				n = 4;
			else if (c < 0x04000000)
				n = 5;
			else if (c < 0x7FFFFFFF)
				n = 6;
			else
				n = 2;

			return n;
		}


		/// <summary>
		/// Convert string array to string separated by commas
		/// </summary>
		/// <param name="textArray">String to be converted from</param>
		/// <returns>Converted string</returns>
		public static string StringArrayToCommaText(string[] textArray)
		{
			// Null and empty both give an empty string, so an empty result does not tell them
			// apart.
			if (textArray == null || textArray.Length == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder(2000);
			// Items are joined with no escaping, so an item that contains a comma cannot be split
			// back apart; for example "a", "b,c" gives "a,b,c".
			sb.Append(textArray[0]);
			for (int i = 1; i < textArray.Length; i++)
				sb.Append("," + textArray[i]);
			return sb.ToString();
		}

		/// <summary>
		/// Convert a string collection to string separated by commas
		/// </summary>
		/// <param name="lines">String to be converted from</param>
		/// <returns>Converted string</returns>
		public static string StringCollectionToCommaText(StringCollection lines)
		{
			if (lines == null || lines.Count == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder(2000);
			sb.Append(lines[0]);
			for (int i = 1; i < lines.Count; i++)
				sb.Append("," + lines[i]);
			return sb.ToString();
		}


		/// <summary>
		/// Convert a List to string represented values separated by commas
		/// </summary>
		/// <param name="list">ArrayList to be converted from</param>
		/// <returns>Converted string</returns>
		public static string ListToCommaText(IList list)
		{
			if (list == null || list.Count == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder(2000);
			// A null element throws here, since ToString is called on every item.
			sb.Append(list[0].ToString());
			for (int i = 1; i < list.Count; i++)
				sb.Append("," + list[i].ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Convert a List to string represented values separated by commas
		/// </summary>
		/// <param name="list">ArrayList to be converted from</param>
		/// <returns>Converted string</returns>
		public static string IdListToCommaText(IList<long> list)
		{
			if (list == null || list.Count == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder(2000);
			sb.Append(list[0].ToString());
			for (int i = 1; i < list.Count; i++)
				sb.Append("," + list[i].ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Convert an array to string represented values separated by commas
		/// </summary>
		/// <param name="idArray">Array to be converted from</param>
		/// <returns>Converted string</returns>
		public static string IdArrayToCommaText(long[] idArray)
		{
			if (idArray == null || idArray.Length == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder(2000);
			// Ids are written in current-culture number format; for example 3, 15 and 7 give
			// "3,15,7".
			sb.Append(idArray[0]);
			for (int i = 1; i < idArray.Length; i++)
				sb.Append("," + idArray[i].ToString());
			return sb.ToString();
		}

	}
}
