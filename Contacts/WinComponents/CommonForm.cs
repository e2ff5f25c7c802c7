using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// The form FormFactory hosts its controls in. FormFactory places the windows by their stored
	/// locations, so the start position is manual unless a caller sets another.
	/// </summary>
	public class CommonForm : Form
	{
		public CommonForm()
		{
			this.StartPosition = FormStartPosition.Manual;
		}

		/// <summary>
		/// Fills the form with the control, the client area taking the control's size. A control
		/// already hosted here only gets the title, so hosting it again adds nothing.
		/// </summary>
		public void AddControl(Control control, string title)
		{
			this.Text = title;
			if (control.Parent == this)
				return;

			this.ClientSize = control.Size;
			control.Dock = DockStyle.Fill;
			this.Controls.Add(control);
		}

		/// <summary>
		/// A fixed dialog with the control above an OK button, sized to fit both.
		/// </summary>
		public void AddControlForDialog(Control control, string title)
		{
			const int margin = 8;
			this.Text = title;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;

			Button btnOk = new Button();
			btnOk.Text = "OK";
			btnOk.DialogResult = DialogResult.OK;
			int width = Math.Max(control.Width, btnOk.Width + 2 * margin);
			control.Location = new Point(0, 0);
			btnOk.Location = new Point(width - btnOk.Width - margin, control.Height + margin);
			btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ClientSize = new Size(width, btnOk.Bottom + margin);
			this.Controls.Add(control);
			this.Controls.Add(btnOk);
			this.AcceptButton = btnOk;
			this.CancelButton = btnOk;
		}

		/// <summary>
		/// Shows the form, restores it when minimized and brings it to the front.
		/// </summary>
		public void ShowUp()
		{
			this.Show();
			if (this.WindowState == FormWindowState.Minimized)
				this.WindowState = FormWindowState.Normal;
			this.Activate();
		}
	}
}
