/*
 * Three read-only event argument types carry either a selected text, a single selected id, or a
 * list of selected ids to handlers.
 */
using System;

namespace Pelridex.Contacts
{
	public class TextSelectedEventArgs : EventArgs
	{
		#region Strongly Typed Properties

		string text;
		public string Text
		{
			get
			{
				return text;
			}
		}

		#endregion

		#region Constructor

		public TextSelectedEventArgs(string text)
		{
			this.text = text;
		}


		#endregion
	}

	public class IdSelectedEventArgs : EventArgs
	{
		#region Strongly Typed Properties

		long id;
		public long Id
		{
			get
			{
				return id;
			}
		}

		#endregion

		#region Constructor

		public IdSelectedEventArgs(long id)
		{
			this.id = id;
		}

		#endregion

	}

	public class IdsSelectedEventArgs : EventArgs
	{
		#region Strongly Typed Properties

		System.Collections.Generic.List<long> ids;
		public System.Collections.Generic.List<long> Ids
		{
			get
			{
				return ids;
			}
		}

		#endregion

		#region Constructor

		public IdsSelectedEventArgs(System.Collections.Generic.List<long> ids)
		{
			// Stores the caller's list reference, so later changes to that list show through Ids,
			// and a null list stays null.
			this.ids = ids;
		}

		#endregion

	}

}
