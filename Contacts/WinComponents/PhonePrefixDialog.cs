using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// A modal dialog to change a phone number, shown with the prefix, before it is dialled.
	/// </summary>
	public static class PhonePrefixDialog
	{
		/// <summary>
		/// Returns the edited number on OK, null when cancelled.
		/// </summary>
		public static string GetPhoneNumber(string prefix, string number)
		{
			using (Form form = new Form())
			{
				form.Text = "Phone Number";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.ClientSize = new Size(280, 72);

				TextBox box = new TextBox();
				box.Text = prefix + number;
				box.SetBounds(8, 8, 264, box.Height);
				Button btnOk = new Button();
				btnOk.Text = "OK";
				btnOk.DialogResult = DialogResult.OK;
				btnOk.Location = new Point(116, 40);
				Button btnCancel = new Button();
				btnCancel.Text = "Cancel";
				btnCancel.DialogResult = DialogResult.Cancel;
				btnCancel.Location = new Point(197, 40);
				form.Controls.AddRange(new Control[] { box, btnOk, btnCancel });
				form.AcceptButton = btnOk;
				form.CancelButton = btnCancel;

				return form.ShowDialog() == DialogResult.OK ? box.Text : null;
			}
		}
	}
}
