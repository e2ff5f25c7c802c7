/*
 * Keeps the section list and the editor in step with settingsData. Each save or delete goes
 * straight to settingsData, and RefreshSections then reloads the section and field name lists from
 * it. Selecting a section loads its stored fields into the editor, and the field list changes only
 * locally until Save. New clears the selection, so Save then uses the typed name as both the old
 * and the new name. A FriendlyException from saving is shown in a message box, and the lists are
 * refreshed anyway.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Lists the predefined sections and edits one at a time: its name and its list of predefined
	/// fields. Save stores the section under the new name in place of the selected one.
	/// </summary>
	public class PredefinedSectionsUC : UserControl
	{
		ISettingsData settingsData;
		ListBox lstSections = new ListBox();
		TextBox txtSectionName = new TextBox();
		ListBox lstFields = new ListBox();
		ComboBox cmbFieldNames = new ComboBox();

		public PredefinedSectionsUC(ISettingsData settingsData)
		{
			this.settingsData = settingsData;
			this.Size = new Size(460, 320);

			lstSections.Name = "lstSections";
			lstSections.Dock = DockStyle.Left;
			lstSections.Width = 150;
			// Also fires when the selection is cleared; SelectedItem is then null, which empties
			// the editor.
			lstSections.SelectedIndexChanged += (sender, e) => ShowSection((string)lstSections.SelectedItem);

			TableLayoutPanel editor = new TableLayoutPanel();
			editor.Dock = DockStyle.Fill;
			editor.ColumnCount = 2;
			// The left column stretches for the name box and the lists, and the right column sizes
			// to the buttons. The six controls below fill the cells in pairs, row by row.
			editor.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			editor.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			txtSectionName.Name = "txtSectionName";
			txtSectionName.Dock = DockStyle.Fill;
			lstFields.Name = "lstFields";
			lstFields.Dock = DockStyle.Fill;
			cmbFieldNames.Name = "cmbFieldNames";
			cmbFieldNames.Dock = DockStyle.Fill;
			cmbFieldNames.DropDownStyle = ComboBoxStyle.DropDownList;
			editor.Controls.Add(txtSectionName);
			editor.Controls.Add(CreateButton("btnNew", "New", btnNew_Click));
			editor.Controls.Add(lstFields);
			editor.Controls.Add(CreateButton("btnRemoveField", "Remove Field", btnRemoveField_Click));
			editor.Controls.Add(cmbFieldNames);
			editor.Controls.Add(CreateButton("btnAddField", "Add Field", btnAddField_Click));
			editor.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			// The middle row, holding the field list, takes the spare height.
			editor.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 32;
			buttons.Controls.Add(CreateButton("btnSave", "Save", btnSave_Click));
			buttons.Controls.Add(CreateButton("btnDelete", "Delete", btnDelete_Click));

			// The Fill-docked editor is added first, so it gets only the space left by the section
			// list and the button strip.
			this.Controls.Add(editor);
			this.Controls.Add(lstSections);
			this.Controls.Add(buttons);

			// Starts with no section selected and an empty editor.
			RefreshSections(null);
		}

		static Button CreateButton(string name, string text, EventHandler click)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = text;
			button.AutoSize = true;
			button.Click += click;
			return button;
		}

		/// <summary>
		/// Reloads the section and field names and selects the named section, if any.
		/// </summary>
		void RefreshSections(string selectedName)
		{
			cmbFieldNames.Items.Clear();
			foreach (string name in settingsData.GetPredefinedFieldNames())
				cmbFieldNames.Items.Add(name);
			lstSections.Items.Clear();
			foreach (string name in settingsData.GetPredefinedSectionNames())
				lstSections.Items.Add(name);
			// IndexOf gives -1 for a name that is not in the list, for example a new section whose
			// save failed, and that leaves nothing selected.
			lstSections.SelectedIndex = selectedName == null ? -1 : lstSections.Items.IndexOf(selectedName);
			// Emptied explicitly, so the editor never keeps showing a section that is not
			// selected.
			if (lstSections.SelectedIndex < 0)
				ShowSection(null);
		}

		/// <summary>
		/// Null clears the editor for a new section.
		/// </summary>
		void ShowSection(string sectionName)
		{
			// A null name shows as an empty box.
			txtSectionName.Text = sectionName;
			lstFields.Items.Clear();
			if (sectionName != null)
			{
				foreach (string name in settingsData.GetFieldsOfPredefinedSection(sectionName))
					lstFields.Items.Add(name);
			}
		}

		void btnNew_Click(object sender, EventArgs e)
		{
			lstSections.ClearSelected();
			ShowSection(null);
			txtSectionName.Focus();
		}

		void btnAddField_Click(object sender, EventArgs e)
		{
			// Only a name chosen from the picker is added; the picker keeps offering it.
			if (cmbFieldNames.SelectedIndex >= 0)
				lstFields.Items.Add(cmbFieldNames.SelectedItem);
		}

		void btnRemoveField_Click(object sender, EventArgs e)
		{
			if (lstFields.SelectedIndex >= 0)
				lstFields.Items.RemoveAt(lstFields.SelectedIndex);
		}

		void btnSave_Click(object sender, EventArgs e)
		{
			// Leading and trailing spaces are dropped, and an empty or all-space name saves
			// nothing.
			string sectionName = txtSectionName.Text.Trim();
			if (sectionName.Length == 0)
				return;

			// With a selection, the selected section is stored under the typed name, which renames
			// it. With none, old and new names are the same, e.g. "Home" saved as "Home".
			string oldName = lstSections.SelectedIndex >= 0 ? (string)lstSections.SelectedItem : sectionName;
			StringCollection fieldNames = new StringCollection();
			foreach (string name in lstFields.Items)
				fieldNames.Add(name);

			try
			{
				settingsData.SavePredefinedSection(oldName, sectionName, fieldNames);
			}
			catch (FriendlyException err)
			{
				MessageBox.Show(this, err.Message, "Predefined Sections");
			}
			// Runs after a failed save too. It reselects the typed name if it is listed and
			// reloads that section's fields from stored data.
			RefreshSections(sectionName);
		}

		void btnDelete_Click(object sender, EventArgs e)
		{
			if (lstSections.SelectedIndex < 0)
				return;

			// Deletes at once without asking, then clears the selection and the editor.
			settingsData.DeletePredefinedSection((string)lstSections.SelectedItem);
			RefreshSections(null);
		}
	}
}
