/*
 * Three read-only boxes hold To, CC and BCC entries; the host fills them through the Add methods,
 * and each call adds one line. Each client button passes its own client type to NewMail, which
 * builds a new facade and hands it the lines of all three boxes. Clear empties the boxes, and
 * Close shuts the hosting form.
 */
using System;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Collects To, CC and BCC addresses and launches a new mail in a chosen email client.
	/// </summary>
	public partial class EmailLauncherUC : UserControl
	{

		public EmailLauncherUC()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}



		private void btnClear_Click(object sender, EventArgs e)
		{
			EdTo.Clear();
			EdCC.Clear();
			EdBCC.Clear();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Closes the whole parent form, not just this control.
			this.ParentForm.Close();
		}

        public void AddTo(string text)
        {
            // Selecting a tab shows the list that just grew; indexes 0, 1 and 2 are the To, CC and
            // BCC pages in designer order.
            tabControl1.SelectedIndex = 0;
            // The newline keeps the next appended entry on its own line.
            EdTo.AppendText(text + Environment.NewLine);
        }

        public void AddCC(string text)
        {
            tabControl1.SelectedIndex = 1;
            EdCC.AppendText(text + Environment.NewLine);
        }

        public void AddBcc(string text)
        {
            tabControl1.SelectedIndex = 2;
            EdBCC.AppendText(text + Environment.NewLine);
        }

        protected void NewMail(Pelridex.Common.Telecom.EmailClientType emailClientType)
        {
            Pelridex.Common.Telecom.EmailClientFacade facade = new Pelridex.Common.Telecom.EmailClientFacade();
            facade.ClientType = emailClientType;
            // The last three arguments are passed as null.
            facade.SendMail(EdTo.Lines, EdCC.Lines, EdBCC.Lines,null  , null, null);
        }



        #region Email Clients

        private void btnOutlook_Click(object sender, EventArgs e)
        {
            NewMail(Pelridex.Common.Telecom.EmailClientType.Outlook);
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            NewMail(Pelridex.Common.Telecom.EmailClientType.Default);
        }

        private void btnShellMail_Click(object sender, EventArgs e)
        {
            NewMail(Pelridex.Common.Telecom.EmailClientType.Shell);
        }

        private void btnThunderbird_Click(object sender, EventArgs e)
        {
            NewMail(Pelridex.Common.Telecom.EmailClientType.Thunderbird);
        }

        #endregion
    }
}
