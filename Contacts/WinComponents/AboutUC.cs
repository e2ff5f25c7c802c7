using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// The body of the About dialog: the system information text.
	/// </summary>
	public class AboutUC : UserControl
	{
		TextBox txtSysInfo = new TextBox();

		public AboutUC()
		{
			this.Size = new Size(420, 260);
			txtSysInfo.Name = "txtSysInfo";
			txtSysInfo.Dock = DockStyle.Fill;
			txtSysInfo.Multiline = true;
			txtSysInfo.ReadOnly = true;
			txtSysInfo.ScrollBars = ScrollBars.Both;
			this.Controls.Add(txtSysInfo);
		}

		public void SetSysInfo(string text)
		{
			txtSysInfo.Text = text;
		}
	}
}
