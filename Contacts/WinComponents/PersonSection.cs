using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Header of the person editor: full name, title, surname, given name and middle name.
	/// </summary>
	public class PersonSection : MainSectionUC
	{
		TextBox fullNameTextBox;
		TextBox titleTextBox;
		TextBox surnameTextBox;
		TextBox givenNameTextBox;
		TextBox middleNameTextBox;
		Person model;

		public PersonSection(IFieldSettings fieldSettings)
		{
			fullNameTextBox = AddTextBox("Full Name:", 8, 8, 260);
			fullNameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			titleTextBox = AddTextBox("Title:", 8, 34, 80);
			surnameTextBox = AddTextBox("Surname:", 8, 60, 100);
			givenNameTextBox = AddTextBox("Given Name:", 188, 60, 100);
			middleNameTextBox = AddTextBox("Middle Name:", 8, 86, 100);

			// Common surnames are offered while typing one.
			string[] surnames = new string[fieldSettings.Surnames.Count];
			fieldSettings.Surnames.CopyTo(surnames, 0);
			surnameTextBox.AutoCompleteCustomSource.AddRange(surnames);
			surnameTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
			surnameTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
		}

		public Person Model
		{
			set
			{
				model = value;
				fullNameTextBox.Text = model.FullName;
				titleTextBox.Text = model.Title;
				surnameTextBox.Text = model.Surname;
				givenNameTextBox.Text = model.GivenName;
				middleNameTextBox.Text = model.MiddleName;
			}
		}

		/// <summary>
		/// Writes the names shown back into the Person. Empty surname and given name are left for
		/// the saving code to derive from the full name.
		/// </summary>
		public void UpdateModel()
		{
			model.FullName = fullNameTextBox.Text;
			model.Title = titleTextBox.Text;
			model.Surname = surnameTextBox.Text;
			model.GivenName = givenNameTextBox.Text;
			model.MiddleName = middleNameTextBox.Text;
		}

		public bool Modified
		{
			get
			{
				return fullNameTextBox.Text != model.FullName || titleTextBox.Text != model.Title
					|| surnameTextBox.Text != model.Surname || givenNameTextBox.Text != model.GivenName
					|| middleNameTextBox.Text != model.MiddleName;
			}
		}

		public override void FocusOnDefault()
		{
			fullNameTextBox.Focus();
		}
	}
}
