using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// One row of a SectionUc: the field name in a combo fed by the field schema, and the value in a
	/// text box that follows the schema of that name (autocomplete values, multiline).
	/// </summary>
	public class FieldUC : UserControl
	{
		const int singleLineHeight = 22;
		const int multiLineHeight = 58;

		public FieldUC(IFieldSettings fieldSettings)
		{
			this.InitializeComponent();
			this.fieldSettings = fieldSettings;

			StringCollection names = fieldSettings.DropDownSource;
			string[] items = new string[names.Count];
			names.CopyTo(items, 0);
			nameComboBox.Items.AddRange(items);
			nameComboBox.TabStop = fieldSettings.TabStopAtFieldName;
			nameComboBox.Font = new Font(fieldSettings.FieldNameFontName, this.Font.Size);
			nameComboBox.ForeColor = fieldSettings.FieldNameColor;
			valueTextBox.Font = new Font(fieldSettings.FieldValueFontName, this.Font.Size);
			valueTextBox.ForeColor = fieldSettings.FieldValueColor;

			nameComboBox.Enter += new EventHandler(this.part_Enter);
			// The name is settled when the combo is left, so the value box is ready for it by then.
			nameComboBox.Leave += new EventHandler(this.nameComboBox_Leave);
			valueTextBox.Enter += new EventHandler(this.part_Enter);
			valueTextBox.Leave += new EventHandler(this.valueTextBox_Leave);
			this.Leave += new EventHandler(this.FieldUC_Leave);
		}

		#region Properties

		Field model;
		/// <summary>
		/// Needs a non-null Field with a non-null name.
		/// </summary>
		public Field Model
		{
			get { return model; }
			set
			{
				model = value;
				nameComboBox.Text = model.Name;
				valueTextBox.Text = model.Value;
				ApplySchema(model.Name);
				// Id 0 marks a field not yet stored, as in SectionUc.
				BackColor = model.Id == 0 ? fieldSettings.InsertedColor : fieldSettings.NormalColor;
			}
		}

		public string FieldName
		{
			get { return nameComboBox.Text; }
			set { nameComboBox.Text = value; }
		}

		public string FieldValue
		{
			get { return valueTextBox.Text; }
			set { valueTextBox.Text = value; }
		}

		public bool Modified
		{
			get { return FieldName != model.Name || FieldValue != model.Value; }
		}

		#endregion

		/// <summary>
		/// Writes the name and value shown back into the Field.
		/// </summary>
		public void UpdateModel()
		{
			model.Name = FieldName;
			model.Value = FieldValue;
		}

		public void FieldNameDropDown()
		{
			nameComboBox.Focus();
			nameComboBox.DroppedDown = true;
		}

		/// <summary>
		/// Raised whenever the name or the value gets the focus, so the field's action follows a
		/// name just picked.
		/// </summary>
		public event EventHandler FieldSelected;

		/// <summary>
		/// Multiline fields get a taller row; autocomplete fields get their values and colour.
		/// </summary>
		void ApplySchema(string fieldName)
		{
			FieldProperties schema = fieldSettings.GetFieldProperties(fieldName);
			valueTextBox.Multiline = schema.MultiLine;
			this.Height = schema.MultiLine ? multiLineHeight : singleLineHeight;
			valueTextBox.Height = this.Height - 2;
			if (schema.AutoComplete)
			{
				valueTextBox.AutoCompleteCustomSource = fieldSettings.GetAutoCompleteValues(fieldName);
				valueTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
				valueTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			}
			else
			{
				valueTextBox.AutoCompleteMode = AutoCompleteMode.None;
			}
			valueBackColor = schema.AutoComplete ? fieldSettings.AutoCompleteBackColor : fieldSettings.NormalColor;
			valueTextBox.BackColor = valueBackColor;
		}

		void part_Enter(object sender, EventArgs e)
		{
			if (sender == valueTextBox)
				valueTextBox.BackColor = fieldSettings.FieldHighlightedColor;
			// Listeners read the containers' ActiveControl, which Mono sets only after Enter, so the
			// event waits until the focus has settled.
			BeginInvoke(new MethodInvoker(this.RaiseFieldSelected));
		}

		void RaiseFieldSelected()
		{
			if (ContainsFocus && FieldSelected != null)
				FieldSelected(this, EventArgs.Empty);
		}

		void nameComboBox_Leave(object sender, EventArgs e)
		{
			ApplySchema(FieldName);
		}

		void valueTextBox_Leave(object sender, EventArgs e)
		{
			valueTextBox.BackColor = valueBackColor;
		}

		void FieldUC_Leave(object sender, EventArgs e)
		{
			// As in SectionUc, only stored fields are marked edited or normal.
			if (model.Id != 0)
				BackColor = Modified ? fieldSettings.EditedColor : fieldSettings.NormalColor;
		}

		private void InitializeComponent()
		{
			this.nameComboBox = new System.Windows.Forms.ComboBox();
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// nameComboBox
			// 
			this.nameComboBox.Location = new System.Drawing.Point(10, 1);
			this.nameComboBox.Name = "nameComboBox";
			this.nameComboBox.Size = new System.Drawing.Size(100, 21);
			this.nameComboBox.TabIndex = 0;
			// 
			// valueTextBox
			// 
			this.valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.valueTextBox.Location = new System.Drawing.Point(112, 1);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.valueTextBox.Size = new System.Drawing.Size(200, 20);
			this.valueTextBox.TabIndex = 1;
			// 
			// FieldUC
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.valueTextBox);
			this.Controls.Add(this.nameComboBox);
			this.Name = "FieldUC";
			this.Size = new System.Drawing.Size(322, 22);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Fields
		IFieldSettings fieldSettings;
		Color valueBackColor;
		ComboBox nameComboBox;
		TextBox valueTextBox;
		#endregion
	}
}
