namespace Pelridex.Contacts.WinComponents
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	/// <summary>
	/// Custom UI for displaying ContactListItem
	/// </summary>
	/// <typeparam name="T">Class derived from ContactListItem or ContactListItem itself.</typeparam>
	public partial class ContactListUC<T> : UserControl	where T : ContactListItem 
	{
		System.Drawing.Brush myBrush = Brushes.Black;
		public ContactListUC()
		{
			InitializeComponent();
			this.listBox1.DoubleClick += new EventHandler(listBox1_DoubleClick);
			this.listBox1.Click += new EventHandler(listBox1_Click);
			this.listBox1.KeyPress += new KeyPressEventHandler(listBox1_KeyPress);
			listBox1.DrawMode = DrawMode.OwnerDrawFixed;
			listBox1.DrawItem += new DrawItemEventHandler(listBox1_DrawItem);
			listBox1.SelectedIndexChanged += new EventHandler(listBox1_SelectedIndexChanged);
			// GenericDefault returns a new instance on each call, so changing its flags here does
			// not affect other users.
			defaultStringFormat = StringFormat.GenericDefault;
			// NoWrap keeps each contact on one line, clipped to the fixed item height. LineLimit is
			// left out: Mono lays a line of the default font out taller than the item and then
			// draws nothing.
			defaultStringFormat.FormatFlags = StringFormatFlags.NoWrap;
		}


		/// <summary>
		/// Set the BackColor
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				listBox1.BackColor = value;
			}
		}


		public int Count
		{
			get
			{
				return listBox1.Items.Count;
			}
		}

		EventHandler selectedIndexChangedHandler;

		void listBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (selectedIndexChangedHandler != null)
			{
				selectedIndexChangedHandler(sender, new EventArgs());
			}
		}

		void listBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r' && CurrentItem != null)
			{
				// Enter is reported through the double-click event so keyboard users open a
				// contact the same way as with the mouse; like the click handlers, only when an
				// item is selected.
				EventsHelper.Fire(doubleClickItemHandler, this, new ContactListItemEventArgs(CurrentItem));
			}
		}

		void listBox1_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Windows asks to draw index -1 when the list is empty or has nothing focused, and
			// Items[-1] would throw.
			if (e.Index == -1) return;

			e.DrawBackground();
			e.Graphics.DrawString(listBox1.Items[e.Index].ToString(), e.Font, myBrush, e.Bounds, defaultStringFormat);

			e.DrawFocusRectangle();
		}

		StringFormat defaultStringFormat;


		public event EventHandler SelectedIndexChanged
		{
				add {
					selectedIndexChangedHandler += value;
				}
				remove {
					selectedIndexChangedHandler -= value;
				}
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				myBrush.Dispose();
			}
			base.Dispose(disposing);
		}

		EventHandler<ContactListItemEventArgs> clickItemHandler;
		public event EventHandler<ContactListItemEventArgs> ItemClicked
		{
			add {
				clickItemHandler += value;
			}
			remove {
				clickItemHandler -= value;
			}
		}

		void listBox1_Click(object sender, EventArgs e)
		{
			if (CurrentItem == null)
				return;
			if (clickItemHandler != null)
				clickItemHandler(this, new ContactListItemEventArgs(CurrentItem));
		}

		EventHandler<ContactListItemEventArgs> doubleClickItemHandler;
		public event EventHandler<ContactListItemEventArgs> ItemDoubleClicked
		{
			add {
				doubleClickItemHandler += value;
			}
			remove {
				doubleClickItemHandler -= value;
			}
		}

		void listBox1_DoubleClick(object sender, EventArgs e)
		{
			if (CurrentItem == null)
				return;
			if (doubleClickItemHandler != null)
				doubleClickItemHandler(this, new ContactListItemEventArgs(CurrentItem));
		}

		/// <summary>
		/// Refresh the listBox1 with a presorted and prepared list.
		/// </summary>
		/// <param name="items"></param>
		public void RefreshWithContactListItems(IList<T> items)
		{
			// BeginUpdate and EndUpdate hold repainting so the whole batch shows in one redraw
			// instead of flickering per item.
			listBox1.BeginUpdate();
			listBox1.Items.Clear();
			foreach (var item in items)
			{
				listBox1.Items.Add(item);
			}
			listBox1.EndUpdate();
		}

		/// <summary>
		/// Refresh the UI by calling ListBox.Refresh()
		/// </summary>
		public void RefreshUI()
		{
			listBox1.Refresh();
		}

		public void AddContactListItem(T item)
		{
			listBox1.BeginUpdate();
			listBox1.Items.Add(item);
			listBox1.EndUpdate();
		}

		public void AddContactListItems(IList<T> items)
		{
			listBox1.BeginUpdate();
			foreach (var item in items)
			{
				listBox1.Items.Add(item);
			}
			listBox1.EndUpdate();
		}

		/// <summary>
		/// The selected item (the first one when several are selected); null when none is.
		/// </summary>
		public T CurrentItem
		{
			get
			{
				return listBox1.SelectedItem as T;
			}
		}

		/// <summary>
		/// Null when the list is empty.
		/// </summary>
		public T FirstItem
		{
			get
			{
				return listBox1.Items.Count > 0 ? listBox1.Items[0] as T : null;
			}
		}

		public T GetItem(int index)
		{
			return listBox1.Items[index] as T;
		}

		/// <summary>
		/// Renames the items of the contact in place and redraws the list.
		/// </summary>
		public void UpdateContactListItem(long id, string name)
		{
			foreach (T item in listBox1.Items)
			{
				if (item.Id == id)
					item.Name = name;
			}
			listBox1.Refresh();
		}

		public T GetItem(T item)
		{
			// IndexOf returns -1 when the item is not in the list, and that index is passed on as
			// is.
			return GetItem(listBox1.Items.IndexOf(item));
		}

		public void SetFont(string fontName, Color color)
		{
			listBox1.Font = new System.Drawing.Font(fontName, 10F, FontStyle.Regular);
			// The font size is fixed at 10 points regardless of the designer font; the new brush
			// is used by every later DrawItem call.
			myBrush = new SolidBrush(color);
		}

		/// <summary>
		/// Remove the selected items from the UI only. The underlying FAILast remains as is. 
		/// Iterate from the SelectedContactItems property to remove each item from dataset object.
		/// </summary>
		public void RemoveSelectedItems()
		{
			listBox1.BeginUpdate(); 
			// Iterates a copied list, so removing items from listBox1 inside the loop does not
			// disturb the enumeration.
			foreach (T item in this.SelectedContactItems)
			{
				DeleteContactListItemEventArgs args = new DeleteContactListItemEventArgs(item);
				EventsHelper.Fire(removingItemHandler, this, args);
				// An item leaves the list only when a RemovingItem handler sets Done; with no
				// handlers nothing is removed.
				if (args.Done)
					listBox1.Items.Remove(item);
			}
			listBox1.EndUpdate(); 
		}

		public void RemoveContactItem(T item)
		{
			listBox1.Items.Remove(item);
		}

		EventHandler<DeleteContactListItemEventArgs> removingItemHandler;
		public event EventHandler<DeleteContactListItemEventArgs> RemovingItem
		{
			add
			{
				removingItemHandler += value;
			}
			remove
			{
				removingItemHandler -= value;
			}
		}

		public IList<T> SelectedContactItems
		{
			get
			{
				// A fresh list each call, so callers may change or iterate it while items are
				// removed from the control.
				IList<T> items = new List<T>();
				foreach (T item in listBox1.SelectedItems)
				{
					items.Add(item);
				}
				return items;
			}
		}

		public void SelectAll()
		{
			listBox1.BeginUpdate();
			for (int i = 0; i < listBox1.Items.Count; i++)
			{
				listBox1.SetSelected(i, true);
			}
			listBox1.EndUpdate();
		}
	}
}
