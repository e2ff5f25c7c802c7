/*
 * Shows the field schema in a DataGridView. When Add or Update is pressed, it turns the current
 * row back into a FieldProperties, using the text forms of FieldTypeConverter and
 * FieldActionTypeConverter in both directions. The control never changes the schema itself: each
 * button raises an event carrying the row's field name, and the handler decides what to store.
 * Rows can be removed only through the Delete button, because the grid's own row deletion is
 * turned off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// The schema of the predefined fields as a table. Add, Update and Delete act on the current
	/// row through events; the owner stores the change and calls RefreshTable. A new field is typed
	/// into the table's last row.
	/// </summary>
	public class PredefinedFieldsUC : UserControl
	{
		DataGridView grid = new DataGridView();

		public event EventHandler<FieldUpdateEventArgs> FieldAddingEvent;
		public event EventHandler<FieldUpdateEventArgs> FieldUpdatingEvent;
		public event EventHandler<MessageEventArgs> FieldDeletingEvent;

		public PredefinedFieldsUC()
		{
			this.Size = new Size(520, 360);

			grid.Name = "grid";
			grid.Dock = DockStyle.Fill;
			grid.AllowUserToDeleteRows = false;
			grid.MultiSelect = false;
			grid.Columns.Add("FieldName", "Name");
			DataGridViewComboBoxColumn typeColumn = new DataGridViewComboBoxColumn();
			typeColumn.Name = "FieldType";
			typeColumn.HeaderText = "Type";
			// The type and action cells offer the converters' names. RefreshTable fills them with
			// the converters' text for each stored value.
			typeColumn.Items.AddRange(FieldTypeConverter.GetFieldTypeNames());
			grid.Columns.Add(typeColumn);
			DataGridViewComboBoxColumn actionColumn = new DataGridViewComboBoxColumn();
			actionColumn.Name = "FieldAction";
			actionColumn.HeaderText = "Action";
			actionColumn.Items.AddRange(FieldActionTypeConverter.GetActionNames());
			grid.Columns.Add(actionColumn);
			grid.Columns.Add(new DataGridViewCheckBoxColumn() { Name = "AutoComplete", HeaderText = "Autocomplete" });
			grid.Columns.Add(new DataGridViewCheckBoxColumn() { Name = "MultiLine", HeaderText = "Multiline" });

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 32;
			buttons.Controls.Add(CreateButton("btnAdd", "Add", (sender, e) => RaiseFieldEvent(FieldAddingEvent)));
			buttons.Controls.Add(CreateButton("btnUpdate", "Update", (sender, e) => RaiseFieldEvent(FieldUpdatingEvent)));
			buttons.Controls.Add(CreateButton("btnDelete", "Delete", btnDelete_Click));

			this.Controls.Add(grid);
			this.Controls.Add(buttons);
		}

		static Button CreateButton(string name, string text, EventHandler click)
		{
			Button button = new Button();
			button.Name = name;
			button.Text = text;
			button.Click += click;
			return button;
		}

		/// <summary>
		/// One row per field, in name order. The names of stored fields are read-only, as a field
		/// is updated by its name.
		/// </summary>
		public void RefreshTable(Dictionary<string, FieldProperties> schema)
		{
			grid.Rows.Clear();
			List<string> names = new List<string>(schema.Keys);
			// Sorted case-insensitively in the current culture, so "email" and "Fax" list as
			// email, then Fax.
			names.Sort(StringComparer.CurrentCultureIgnoreCase);
			foreach (string name in names)
			{
				FieldProperties properties = schema[name];
				int index = grid.Rows.Add(name, FieldTypeConverter.FieldTypeToText(properties.FieldType),
					FieldActionTypeConverter.FieldActionTypeToText(properties.FieldAction), properties.AutoComplete, properties.MultiLine);
				grid.Rows[index].Cells["FieldName"].ReadOnly = true;
			}
		}

		void RaiseFieldEvent(EventHandler<FieldUpdateEventArgs> handler)
		{
			// EndEdit commits a cell still being edited, so the values read below include the
			// user's last change.
			grid.EndEdit();
			DataGridViewRow row = grid.CurrentRow;
			// Nothing is raised when there is no current row, when the current row is the empty
			// new row, or when there are no subscribers.
			if (row == null || row.IsNewRow || handler == null)
				return;

			// An empty type or action cell is converted from the empty string. A check cell counts
			// as set only when its value is boolean true, so an untouched null cell reads as
			// false.
			FieldProperties schema = new FieldProperties(
				FieldTypeConverter.TextToFieldType((string)row.Cells["FieldType"].Value ?? string.Empty),
				FieldActionTypeConverter.TextToFieldActionType((string)row.Cells["FieldAction"].Value ?? string.Empty),
				Equals(row.Cells["AutoComplete"].Value, true),
				Equals(row.Cells["MultiLine"].Value, true));
			// The name is cast straight from the cell and is null if that cell was left empty.
			handler(this, new FieldUpdateEventArgs((string)row.Cells["FieldName"].Value, schema));
		}

		void btnDelete_Click(object sender, EventArgs e)
		{
			DataGridViewRow row = grid.CurrentRow;
			if (row == null || row.IsNewRow || FieldDeletingEvent == null)
				return;

			// Only the field name is passed on, wrapped in a MessageEventArgs.
			FieldDeletingEvent(this, new MessageEventArgs((string)row.Cells["FieldName"].Value));
		}
	}
}
