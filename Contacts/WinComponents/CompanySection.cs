/*
 * Shows and edits a Company's FullName; Model has to be set, with a non-null Company, before the
 * other members are used.
 */
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Header of the company editor: the company's name.
	/// </summary>
	public class CompanySection : MainSectionUC
	{
		TextBox nameTextBox;
		Company model;

		public CompanySection()
		{
			nameTextBox = AddTextBox("Name:", 8, 8, 260);
			nameTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		}

		public Company Model
		{
			set
			{
				model = value;
				nameTextBox.Text = model.FullName;
			}
		}

		public void UpdateModel()
		{
			model.FullName = nameTextBox.Text;
		}

		public bool Modified
		{
			// Compares the box with the model, so it turns false once UpdateModel has copied the
			// text back.
			get { return nameTextBox.Text != model.FullName; }
		}

		public override void FocusOnDefault()
		{
			nameTextBox.Focus();
		}
	}
}
