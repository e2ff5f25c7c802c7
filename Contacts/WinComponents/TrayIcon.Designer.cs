namespace Pelridex.Contacts.WinComponents
{
	partial class TrayIcon
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem personMenuItem;
        private System.Windows.Forms.ToolStripMenuItem companyMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importXmlMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editPeopleCategoriesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editCompaniesCategoriesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem predefinedFieldsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem predefinedSectionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem preferencesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutMenuItem;
        private System.Windows.Forms.ToolStripMenuItem syncMenuItem;
        private System.Windows.Forms.ToolStripMenuItem outputMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearLogTablesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem logMenuItem;

        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrayIcon));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.personMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.companyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importXmlMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.outputMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearLogTablesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editPeopleCategoriesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editCompaniesCategoriesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.predefinedFieldsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.predefinedSectionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.preferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.syncMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.contextMenuStrip;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Contacts Express";
            this.notifyIcon.Visible = true;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.personMenuItem,
            this.companyMenuItem,
            this.toolStripSeparator2,
            this.toolsMenuItem,
            this.settingsMenuItem,
            this.logMenuItem,
            this.syncMenuItem,
            this.toolStripSeparator1,
            this.helpMenuItem,
            this.exitMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(135, 192);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // personMenuItem
            // 
            this.personMenuItem.Name = "personMenuItem";
            this.personMenuItem.Size = new System.Drawing.Size(134, 22);
            this.personMenuItem.Text = "People";
            // 
            // companyMenuItem
            // 
            this.companyMenuItem.Name = "companyMenuItem";
            this.companyMenuItem.Size = new System.Drawing.Size(134, 22);
            this.companyMenuItem.Text = "Companies";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(131, 6);
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importXmlMenuItem,
            this.outputMenuItem,
            this.clearLogTablesMenuItem});
            this.toolsMenuItem.Name = "toolsMenuItem";
            this.toolsMenuItem.Size = new System.Drawing.Size(134, 22);
            this.toolsMenuItem.Text = "Tools";
            // 
            // importXmlMenuItem
            // 
            this.importXmlMenuItem.Name = "importXmlMenuItem";
            this.importXmlMenuItem.Size = new System.Drawing.Size(203, 22);
            this.importXmlMenuItem.Text = "Import from XML...";
            // 
            // outputMenuItem
            // 
            this.outputMenuItem.Name = "outputMenuItem";
            this.outputMenuItem.Size = new System.Drawing.Size(203, 22);
            this.outputMenuItem.Text = "Export all to XML...";
            // 
            // clearLogTablesMenuItem
            // 
            this.clearLogTablesMenuItem.Name = "clearLogTablesMenuItem";
            this.clearLogTablesMenuItem.Size = new System.Drawing.Size(203, 22);
            this.clearLogTablesMenuItem.Text = "Clear Log Tables of Sync";
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editPeopleCategoriesMenuItem,
            this.editCompaniesCategoriesMenuItem,
            this.predefinedFieldsMenuItem,
            this.predefinedSectionsMenuItem,
            this.preferencesMenuItem});
            this.settingsMenuItem.Name = "settingsMenuItem";
            this.settingsMenuItem.Size = new System.Drawing.Size(134, 22);
            this.settingsMenuItem.Text = "Settings";
            // 
            // editPeopleCategoriesMenuItem
            // 
            this.editPeopleCategoriesMenuItem.Name = "editPeopleCategoriesMenuItem";
            this.editPeopleCategoriesMenuItem.Size = new System.Drawing.Size(239, 22);
            this.editPeopleCategoriesMenuItem.Text = "Edit Categories of People...";
            // 
            // editCompaniesCategoriesMenuItem
            // 
            this.editCompaniesCategoriesMenuItem.Name = "editCompaniesCategoriesMenuItem";
            this.editCompaniesCategoriesMenuItem.Size = new System.Drawing.Size(239, 22);
            this.editCompaniesCategoriesMenuItem.Text = "Edit Categories of Companies...";
            // 
            // predefinedFieldsMenuItem
            // 
            this.predefinedFieldsMenuItem.Name = "predefinedFieldsMenuItem";
            this.predefinedFieldsMenuItem.Size = new System.Drawing.Size(239, 22);
            this.predefinedFieldsMenuItem.Text = "Predefined Fields";
            // 
            // predefinedSectionsMenuItem
            // 
            this.predefinedSectionsMenuItem.Name = "predefinedSectionsMenuItem";
            this.predefinedSectionsMenuItem.Size = new System.Drawing.Size(239, 22);
            this.predefinedSectionsMenuItem.Text = "Predefined Sections";
            // 
            // preferencesMenuItem
            // 
            this.preferencesMenuItem.Name = "preferencesMenuItem";
            this.preferencesMenuItem.Size = new System.Drawing.Size(239, 22);
            this.preferencesMenuItem.Text = "Preferences...";
            // 
            // syncMenuItem
            // 
            this.syncMenuItem.Name = "syncMenuItem";
            this.syncMenuItem.Size = new System.Drawing.Size(134, 22);
            this.syncMenuItem.Text = "Sync";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(131, 6);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutMenuItem});
            this.helpMenuItem.Name = "helpMenuItem";
            this.helpMenuItem.Size = new System.Drawing.Size(134, 22);
            this.helpMenuItem.Text = "Help";
            // 
            // aboutMenuItem
            // 
            this.aboutMenuItem.Name = "aboutMenuItem";
            this.aboutMenuItem.Size = new System.Drawing.Size(116, 22);
            this.aboutMenuItem.Text = "About...";
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(134, 22);
            this.exitMenuItem.Text = "Exit";
            // 
            // logMenuItem
            // 
            this.logMenuItem.Name = "logMenuItem";
            this.logMenuItem.Size = new System.Drawing.Size(134, 22);
            this.logMenuItem.Text = "Log";
            this.contextMenuStrip.ResumeLayout(false);

        }

		#endregion
	}
}
