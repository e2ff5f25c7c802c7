/*
 * Shows a contact's sections as a stack of SectionUc rows and turns editing commands into changes
 * on both the controls and the Contact model. RefreshWithContact builds the rows and remembers the
 * contact, which AddSectionSmartly later writes into. The "Smartly" commands read which section,
 * field, name box or memo has focus through ActiveSectionUc and ActiveFieldUc and choose where to
 * act. When nothing suitable has focus, they raise ReportInvalidOperation with a message instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	public class SectionsUc : ListUc<SectionUc>
	{
		public SectionsUc(IFieldSettings fieldSettings)
		{
			this.fieldSettings = fieldSettings;
			this.ListChanged += (SectionsUc_ListChanged);
		}

		void SectionsUc_ListChanged(object sender, OrderedListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
				case OrderedListChangedType.ItemAdded:
					// Copies the handlers attached to FieldEnter and FieldLeave at this moment
					// onto the new section's events.
					SectionUc sectionUc = GetOrderedControl(e.NewIndex);
					sectionUc.FieldEnter += FieldEnter;
					sectionUc.FieldLeave += FieldLeave;
					break;

				case OrderedListChangedType.ItemMoved:
					// Moves only ever act on the focused section, so the active section's model is
					// moved to the same new index, keeping the contact's section order in step
					// with the screen.
					this.ActiveSectionUc.Model.MoveTo(e.NewIndex);
					break;

				default:
					break;
			}
		}

		public void RefreshWithContact(Contact theContact)
		{
			this.contact = theContact;
			IList<Section> sections = theContact.Sections;
			// All rows are built first and then added in one batch through AddControls.
			IList<SectionUc> sectionUcs = new List<SectionUc>(sections.Count);

			foreach (Section section in sections)
			{
				SectionUc sectionUc = new SectionUc(this.fieldSettings);
				sectionUc.Model = section;
				sectionUcs.Add(sectionUc);
			}
			this.AddControls(sectionUcs);
			foreach (SectionUc c in sectionUcs)
			{
				c.SizeChanged += (sectionUc_SizeChanged);
			}

		}

		private void sectionUc_SizeChanged(object sender, EventArgs e)
		{
			SectionUc sectionUc = sender as SectionUc;
			int index = this.IndexOf(sectionUc);
			if (index == this.OrderedControlCount - 1)
			{
				// Unlike the base handler, the height is set to exactly the last section's bottom,
				// without the spare pixel.
				this.Height = sectionUc.Top + sectionUc.Height;
				return;
			}
			else
			{
				SectionUc nextSectionUc = this.GetOrderedControl(index + 1);
				int nextTop = nextSectionUc.Top;
				int bottom = sectionUc.Top + sectionUc.Height;
				int offset = bottom - nextTop;
				this.Height += offset;
				for (int i = index + 1; i < this.OrderedControlCount; i++)
				{
					SectionUc sectionControl = this.GetOrderedControl(i);
					sectionControl.Top += offset;
				}
			}
		}

		internal void UpdateModel()
		{
			for (int i = 0; i < this.OrderedControlCount; i++)
			{
				SectionUc sectionControl = this.GetOrderedControl(i);
				sectionControl.UpdateModel();
			}
		}

		internal FieldUC AddField(SectionUc sectionUc, string fieldName, string fieldValue)
		{
			// The section model creates the Field; the new FieldUC is bound to it and appended to
			// the section's field list.
			Field field = sectionUc.Model.AddField(fieldName, fieldValue);
			FieldUC newFieldUC = new FieldUC(this.fieldSettings);
			newFieldUC.Model = field;
			sectionUc.FieldsUc.Add(newFieldUC);
			return newFieldUC;
		}

		internal FieldUC InsertFieldAsFirst(SectionUc sectionUc, string fieldName, string fieldValue)
		{
			return InsertField(0, sectionUc, fieldName, fieldValue);
		}

		internal FieldUC InsertField(int index, SectionUc sectionUc, string fieldName, string fieldValue)
		{
			Field field = new Field(fieldName, fieldValue);

			// The same index is used for the model list and the FieldsUc list, so field order
			// matches in both.
			sectionUc.Model.Fields.Insert(index, field);

			FieldUC newFieldUC = new FieldUC(this.fieldSettings);
			newFieldUC.Model = field;
			sectionUc.FieldsUc.Insert(index, newFieldUC);
			return newFieldUC;
		}

		/// <summary>
		/// Add new field or insert relative to the item selected.
		/// </summary>
		public FieldUC AddFieldSmartly(string fieldName, string fieldValue)
		{
			// Priority: after the focused field; otherwise first when the section name has focus;
			// otherwise last when the memo has focus; otherwise nothing, returning null.
			if (ActiveFieldUc != null)
			{
				int index = ActiveSectionUc.FieldsUc.IndexOf(ActiveFieldUc);
				return InsertField(index + 1, ActiveSectionUc, fieldName, fieldValue);
			}

			if (ActiveSectionUc != null)
			{
				if (ActiveSectionUc.SectionNameFocused)
				{
					return InsertField(0, ActiveSectionUc, fieldName, fieldValue);
				}

				if (ActiveSectionUc.MemoFocused)
				{
					return AddField(ActiveSectionUc, fieldName, fieldValue);
				}
			}

			return null;
		}


		internal void DeleteFieldSmartly()
		{
			if (ActiveFieldUc != null)
			{
				// Deleting a field means blanking its name and value; the control and model stay
				// in place.
				ActiveFieldUc.FieldName = string.Empty;
				ActiveFieldUc.FieldValue = string.Empty;
				return;
			}

			Report("Must select a field to delete.");
		}

		internal SectionUc AddSectionSmartly(Section section)
		{
			SectionUc sectionUc = new SectionUc(this.fieldSettings);
			sectionUc.Model = section;

			// Writes into contact, so RefreshWithContact must have been called first. With no
			// active section the new one goes last. Otherwise it goes before the active section
			// when its name has focus, and after it in any other case.
			if (ActiveSectionUc == null)
			{
				this.contact.Sections.Add(section);
				this.Add(sectionUc);
			}
			else
			{
				int index = this.IndexOf(ActiveSectionUc);
				if (this.ActiveSectionUc.SectionNameFocused)
				{
					this.contact.Sections.Insert(index, section);
					this.Insert(index, sectionUc);
				}
				else
				{
					this.contact.Sections.Insert(index + 1, section);
					this.Insert(index + 1, sectionUc);
				}
			}

			sectionUc.SizeChanged += new EventHandler(sectionUc_SizeChanged);
			return sectionUc;

		}

		internal void DeleteSectionSmartly()
		{
			if (ActiveSectionUc != null)
			{
				// Deleting a section means blanking its name only.
				ActiveSectionUc.SectionName = string.Empty;
				return;
			}
			Report("Must select a section name or a field to delete a section.");
		}

		internal void MoveFieldUpSmartly()
		{
			if (ActiveFieldUc != null)
			{
				// The field list raises its own ListChanged events for the move or for no move.
				ActiveSectionUc.FieldsUc.MoveCurrentUp();
				return;
			}

			Report("Must select a field to move.");
		}

		internal void MoveFieldDownSmartly()
		{
			if (ActiveFieldUc != null)
			{
				ActiveSectionUc.FieldsUc.MoveCurrentDown();
				return;
			}

			Report("Must select a field to move.");
		}

		internal void MoveSectionUpSmartly()
		{
			if (ActiveSectionUc != null)
			{
				this.MoveCurrentUp();
				return;
			}

			Report("Must select a section to move.");

		}

		internal void MoveSectionDownSmartly()
		{
			if (ActiveSectionUc != null)
			{
				this.MoveCurrentDown();
				return;
			}

			Report("Must select a section to move.");

		}

		internal SectionUc ShowMemoSmartly()
		{
			if (ActiveSectionUc != null)
			{
				// Returns the section whose memo was shown, or null after reporting.
				ActiveSectionUc.ShowMemo();
				return ActiveSectionUc;
			}

			Report("Must select a section to add memo.");
			return null;
		}

		void Report(string message)
		{
			EventsHelper.Fire<MessageEventArgs>(ReportInvalidOperation, this, new MessageEventArgs(message));
		}

		internal event EventHandler<MessageEventArgs> ReportInvalidOperation;

		public FieldUC ActiveFieldUc
		{
			get
			{
				SectionUc c = this.ActiveSectionUc;
				if (c == null)
				{
					return null;
				}

				// A field is active only when the section's focused child is its field list; focus
				// on the name or memo yields null.
				ListUc<FieldUC> childControls = c.ActiveControl as ListUc<FieldUC>;
				if (childControls != null)
				{
					return childControls.ActiveControl;
				}
				return null;
			}
		}

		public SectionUc ActiveSectionUc
		{

			get
			{
				if (ActiveControl != null)
				{
					return ActiveControl;
				}

				return null;
			}
		}

		public bool Modified
		{
			get
			{
				// True as soon as any section reports Modified; with no sections the result is
				// false.
				for (int i = 0; i < this.OrderedControlCount; i++)
				{
					if (this.GetOrderedControl(i).Modified)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Passed to every SectionUc and FieldUC this control creates.
		/// </summary>
		IFieldSettings fieldSettings;
		Contact contact;

		public event EventHandler FieldEnter;
		public event EventHandler FieldLeave;
	}
}
