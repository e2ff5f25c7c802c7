/*
 * Builds a tabbed settings editor entirely in code. Each row pairs a label made from a setting
 * name with an input control, and the four dictionaries record which settings go through the
 * options indexer and how each value is cast. The constructor loads nothing, so LoadSettings fills
 * the controls and the section pickers. btnOk_Click mirrors it by writing the same dictionaries
 * back in the same way, while EmailerType, DefaultFilePath and AddressOrder go through typed
 * properties. Cancel closes the parent form without writing anything, so edits made since
 * LoadSettings are dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Pelridex.Contacts.Configuration;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Edits WindowsOptions. LoadSettings fills the controls; OK writes them back and raises
	/// OkClicked, whose handler saves the options. Most settings are reached through the settings
	/// indexer by their setting names, which are also the names of the controls.
	/// </summary>
	public class OptionsUC : UserControl
	{
		WindowsOptions options;
		ISettingsData settingsData;

		/// <summary>
		/// Keyed by setting name. LoadSettings and btnOk_Click treat text box values as string,
		/// check boxes as bool, colour buttons as Color and font pickers as a string font name.
		/// </summary>
		Dictionary<string, TextBox> textBoxes = new Dictionary<string, TextBox>();
		Dictionary<string, CheckBox> checkBoxes = new Dictionary<string, CheckBox>();
		Dictionary<string, Button> colorButtons = new Dictionary<string, Button>();
		Dictionary<string, FontPickerAgent> fontPickers = new Dictionary<string, FontPickerAgent>();
		ComboBox cmbEmailerType = new ComboBox();
		TextBox txtDefaultFilePath = new TextBox();
		NumericUpDown numAddressOrder = new NumericUpDown();
		/// <summary>
		/// Both pickers are filled with the predefined section names by LoadSettings, not by the
		/// constructor.
		/// </summary>
		ComboBox cmbPersonSection = new ComboBox();
		ComboBox cmbCompanySection = new ComboBox();

		/// <summary>
		/// Raised once every control has been written into options, just before the parent form
		/// closes.
		/// </summary>
		public event EventHandler OkClicked;

		public OptionsUC(WindowsOptions options, ISettingsData settingsData)
		{
			this.options = options;
			this.settingsData = settingsData;
			this.Size = new Size(460, 400);

			// The tabs join this control first: the font pickers bind their lists when they are made,
			// and under Mono a combo gets the items only if it reaches a binding context then.
			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			this.Controls.Add(tabs);

			TableLayoutPanel page = AddPage(tabs, "General");
			cmbEmailerType.DropDownStyle = ComboBoxStyle.DropDownList;
			// The combo lists the enum names in declaration order. LoadSettings finds the
			// selection by name and btnOk_Click parses the chosen text back, so the two stay in
			// step.
			cmbEmailerType.Items.AddRange(Enum.GetNames(typeof(EmailerType)));
			AddRow(page, "EmailerType", cmbEmailerType);
			AddCheckBoxes(page, "ListBySurname", "TabStopAtFieldName", "EnableSyncLog");
			AddTextBoxes(page, "PhonePrefix", "SkypePhonePrefix");
			// DefaultFilePath has its own text box outside textBoxes, so it is read and written
			// through the typed property instead of the indexer.
			AddRow(page, "DefaultFilePath", txtDefaultFilePath);

			page = AddPage(tabs, "Colours");
			foreach (string name in new string[] { "PeopleNavColor", "CompaniesNavColor", "AutoCompleteFieldColor",
				"InsertedColor", "FieldHighlightedColor", "EditedColor", "NormalColor", "FieldNameColor",
				"FieldValueColor", "SectionNameColor", "NotesColor", "ContactListColor" })
			{
				Button button = new Button();
				button.Click += colorButton_Click;
				// The button's background colour is the setting's value; colorButton_Click edits
				// it in place.
				colorButtons.Add(name, button);
				AddRow(page, name, button);
			}

			page = AddPage(tabs, "Fonts");
			foreach (string name in new string[] { "FieldNameFontName", "FieldValueFontName", "SectionNameFontName",
				"NotesFontName", "ContactListFontName" })
			{
				ComboBox box = new ComboBox();
				AddRow(page, name, box);
				// The agent is made only after AddRow has put the combo into the tab page, which
				// is already attached to this control.
				fontPickers.Add(name, new FontPickerAgent(box));
			}

			page = AddPage(tabs, "Sections");
			AddTextBoxes(page, "PersonSections");
			// Each picker follows the text box it appends to. Its row is named "Add" plus the
			// setting, e.g. "AddPersonSections", so its control name differs from the text box's
			// name.
			AddSectionPicker(page, "PersonSections", cmbPersonSection);
			AddTextBoxes(page, "CompanySections");
			AddSectionPicker(page, "CompanySections", cmbCompanySection);

			page = AddPage(tabs, "Map");
			AddTextBoxes(page, "GoogleBaseURL", "RoadTypes");
			AddCheckBoxes(page, "UseRoadTypes");
			numAddressOrder.Maximum = 100;
			AddRow(page, "AddressOrder", numAddressOrder);
			AddTextBoxes(page, "AddressSeparator", "DefaultCity", "DefaultRegion", "DefaultNation");

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			// Right-to-left flow puts the first added button, Cancel, at the right edge, with OK
			// to its left.
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 32;
			Button btnCancel = new Button();
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			// Nothing has been written to options at this point, so closing discards the edits.
			btnCancel.Click += (sender, e) => this.ParentForm.Close();
			Button btnOk = new Button();
			btnOk.Name = "btnOk";
			btnOk.Text = "OK";
			btnOk.Click += btnOk_Click;
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOk);

			// Added after the Fill-docked tabs, so the tabs take only the space the bottom strip
			// leaves.
			this.Controls.Add(buttons);
		}

		/// <summary>
		/// Labels size to their text in the first column and controls take the remaining width.
		/// AutoScroll lets a long page scroll.
		/// </summary>
		static TableLayoutPanel AddPage(TabControl tabs, string title)
		{
			TabPage tabPage = new TabPage(title);
			TableLayoutPanel table = new TableLayoutPanel();
			table.Dock = DockStyle.Fill;
			table.AutoScroll = true;
			table.ColumnCount = 2;
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			tabPage.Controls.Add(table);
			tabs.TabPages.Add(tabPage);
			return table;
		}

		/// <summary>
		/// The label reads the setting name split into words, e.g. "Phone Prefix".
		/// </summary>
		static void AddRow(TableLayoutPanel table, string name, Control control)
		{
			Label label = new Label();
			// Inserts a space at each lower-to-upper case boundary. "GoogleBaseURL" gives "Google
			// Base URL", since no boundary lies inside "URL".
			label.Text = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			control.Name = name;
			control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			// With two columns, adding the label then the control fills exactly one row, and the
			// next pair starts a new row.
			table.Controls.Add(label);
			table.Controls.Add(control);
		}

		void AddTextBoxes(TableLayoutPanel table, params string[] names)
		{
			foreach (string name in names)
			{
				TextBox box = new TextBox();
				// Dictionary.Add throws on a repeated name, so a setting can be given only one
				// text box.
				textBoxes.Add(name, box);
				AddRow(table, name, box);
			}
		}

		void AddCheckBoxes(TableLayoutPanel table, params string[] names)
		{
			foreach (string name in names)
			{
				CheckBox box = new CheckBox();
				checkBoxes.Add(name, box);
				AddRow(table, name, box);
			}
		}

		/// <summary>
		/// Picking a predefined section appends its name to the comma list of the setting.
		/// </summary>
		void AddSectionPicker(TableLayoutPanel table, string settingName, ComboBox picker)
		{
			picker.DropDownStyle = ComboBoxStyle.DropDownList;
			picker.SelectionChangeCommitted += (sender, e) =>
				{
					TextBox box = textBoxes[settingName];
					// Example: empty text and picking "Work" gives "Work"; "Home" and picking
					// "Work" gives "Home,Work".
					box.Text = box.Text.Length == 0 ? picker.Text : box.Text + "," + picker.Text;
				};
			AddRow(table, "Add" + settingName, picker);
		}

		public void LoadSettings()
		{
			// IndexOf gives -1 when the stored name is not among the enum names, which leaves no
			// item selected.
			cmbEmailerType.SelectedIndex = Array.IndexOf(Enum.GetNames(typeof(EmailerType)), options.EmailerType.ToString());
			foreach (var item in textBoxes)
				item.Value.Text = (string)options[item.Key];
			foreach (var item in checkBoxes)
				item.Value.Checked = (bool)options[item.Key];
			foreach (var item in colorButtons)
				item.Value.BackColor = (Color)options[item.Key];
			foreach (var item in fontPickers)
				item.Value.FontName = (string)options[item.Key];
			txtDefaultFilePath.Text = options.DefaultFilePath;
			// NumericUpDown.Value throws ArgumentOutOfRangeException for an AddressOrder outside 0
			// to 100.
			numAddressOrder.Value = options.AddressOrder;

			System.Collections.Specialized.StringCollection sections = settingsData.GetPredefinedSectionNames();
			string[] sectionNames = new string[sections.Count];
			sections.CopyTo(sectionNames, 0);
			// Cleared first, so calling LoadSettings again does not duplicate the section names.
			cmbPersonSection.Items.Clear();
			cmbPersonSection.Items.AddRange(sectionNames);
			cmbCompanySection.Items.Clear();
			cmbCompanySection.Items.AddRange(sectionNames);
		}

		void colorButton_Click(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			using (ColorDialog dialog = new ColorDialog())
			{
				// The dialog opens on the current colour. Cancelling leaves the button, and so the
				// setting, unchanged.
				dialog.Color = button.BackColor;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					button.BackColor = dialog.Color;
			}
		}

		void btnOk_Click(object sender, EventArgs e)
		{
			// Skipped when nothing is selected, so the stored EmailerType then stays as it was.
			if (cmbEmailerType.SelectedIndex >= 0)
				options.EmailerType = (EmailerType)Enum.Parse(typeof(EmailerType), cmbEmailerType.Text);
			foreach (var item in textBoxes)
				options[item.Key] = item.Value.Text;
			foreach (var item in checkBoxes)
				options[item.Key] = item.Value.Checked;
			foreach (var item in colorButtons)
				options[item.Key] = item.Value.BackColor;
			foreach (var item in fontPickers)
				options[item.Key] = item.Value.FontName;
			options.DefaultFilePath = txtDefaultFilePath.Text;
			options.AddressOrder = (int)numAddressOrder.Value;

			// Handlers see options already updated from every control.
			if (OkClicked != null)
				OkClicked(this, EventArgs.Empty);
			this.ParentForm.Close();
		}
	}
}
