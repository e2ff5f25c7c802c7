namespace Pelridex.Contacts.WinComponents
{
    partial class EmailLauncherUC
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabTo = new System.Windows.Forms.TabPage();
            this.EdTo = new System.Windows.Forms.TextBox();
            this.tabCC = new System.Windows.Forms.TabPage();
            this.EdCC = new System.Windows.Forms.TextBox();
            this.tabBCC = new System.Windows.Forms.TabPage();
            this.EdBCC = new System.Windows.Forms.TextBox();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnOutlook = new System.Windows.Forms.Button();
            this.btnThunderbird = new System.Windows.Forms.Button();
            this.btnShellMail = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabTo.SuspendLayout();
            this.tabCC.SuspendLayout();
            this.tabBCC.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabTo);
            this.tabControl1.Controls.Add(this.tabCC);
            this.tabControl1.Controls.Add(this.tabBCC);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(252, 219);
            this.tabControl1.TabIndex = 0;
            // 
            // tabTo
            // 
            this.tabTo.Controls.Add(this.EdTo);
            this.tabTo.Location = new System.Drawing.Point(4, 22);
            this.tabTo.Name = "tabTo";
            this.tabTo.Padding = new System.Windows.Forms.Padding(3);
            this.tabTo.Size = new System.Drawing.Size(244, 193);
            this.tabTo.TabIndex = 0;
            this.tabTo.Text = "To";
            this.tabTo.UseVisualStyleBackColor = true;
            // 
            // EdTo
            // 
            this.EdTo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EdTo.Location = new System.Drawing.Point(3, 3);
            this.EdTo.Multiline = true;
            this.EdTo.Name = "EdTo";
            this.EdTo.ReadOnly = true;
            this.EdTo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.EdTo.Size = new System.Drawing.Size(238, 187);
            this.EdTo.TabIndex = 0;
            this.EdTo.WordWrap = false;
            // 
            // tabCC
            // 
            this.tabCC.Controls.Add(this.EdCC);
            this.tabCC.Location = new System.Drawing.Point(4, 22);
            this.tabCC.Name = "tabCC";
            this.tabCC.Padding = new System.Windows.Forms.Padding(3);
            this.tabCC.Size = new System.Drawing.Size(244, 193);
            this.tabCC.TabIndex = 1;
            this.tabCC.Text = "CC";
            this.tabCC.UseVisualStyleBackColor = true;
            // 
            // EdCC
            // 
            this.EdCC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EdCC.Location = new System.Drawing.Point(3, 3);
            this.EdCC.Multiline = true;
            this.EdCC.Name = "EdCC";
            this.EdCC.ReadOnly = true;
            this.EdCC.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.EdCC.Size = new System.Drawing.Size(238, 187);
            this.EdCC.TabIndex = 1;
            this.EdCC.WordWrap = false;
            // 
            // tabBCC
            // 
            this.tabBCC.Controls.Add(this.EdBCC);
            this.tabBCC.Location = new System.Drawing.Point(4, 22);
            this.tabBCC.Name = "tabBCC";
            this.tabBCC.Padding = new System.Windows.Forms.Padding(3);
            this.tabBCC.Size = new System.Drawing.Size(244, 193);
            this.tabBCC.TabIndex = 2;
            this.tabBCC.Text = "BCC";
            this.tabBCC.UseVisualStyleBackColor = true;
            // 
            // EdBCC
            // 
            this.EdBCC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EdBCC.Location = new System.Drawing.Point(3, 3);
            this.EdBCC.Multiline = true;
            this.EdBCC.Name = "EdBCC";
            this.EdBCC.ReadOnly = true;
            this.EdBCC.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.EdBCC.Size = new System.Drawing.Size(238, 187);
            this.EdBCC.TabIndex = 1;
            this.EdBCC.WordWrap = false;
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(254, 22);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(96, 23);
            this.btnDefault.TabIndex = 1;
            this.btnDefault.Text = "Default Emailer";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnOutlook
            // 
            this.btnOutlook.Location = new System.Drawing.Point(254, 51);
            this.btnOutlook.Name = "btnOutlook";
            this.btnOutlook.Size = new System.Drawing.Size(96, 23);
            this.btnOutlook.TabIndex = 2;
            this.btnOutlook.Text = "MS Outlook";
            this.btnOutlook.UseVisualStyleBackColor = true;
            this.btnOutlook.Click += new System.EventHandler(this.btnOutlook_Click);
            // 
            // btnThunderbird
            // 
            this.btnThunderbird.Location = new System.Drawing.Point(254, 80);
            this.btnThunderbird.Name = "btnThunderbird";
            this.btnThunderbird.Size = new System.Drawing.Size(96, 23);
            this.btnThunderbird.TabIndex = 3;
            this.btnThunderbird.Text = "Thunderbird";
            this.btnThunderbird.UseVisualStyleBackColor = true;
            this.btnThunderbird.Click += new System.EventHandler(this.btnThunderbird_Click);
            // 
            // btnShellMail
            // 
            this.btnShellMail.Location = new System.Drawing.Point(254, 109);
            this.btnShellMail.Name = "btnShellMail";
            this.btnShellMail.Size = new System.Drawing.Size(96, 23);
            this.btnShellMail.TabIndex = 4;
            this.btnShellMail.Text = "Shell Mail";
            this.btnShellMail.UseVisualStyleBackColor = true;
            this.btnShellMail.Click += new System.EventHandler(this.btnShellMail_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(254, 158);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(96, 23);
            this.btnClear.TabIndex = 5;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(254, 187);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(96, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // EmailLauncherUC
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnShellMail);
            this.Controls.Add(this.btnThunderbird);
            this.Controls.Add(this.btnOutlook);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.tabControl1);
            this.Name = "UcEmailLauncher";
            this.Size = new System.Drawing.Size(354, 219);
            this.tabControl1.ResumeLayout(false);
            this.tabTo.ResumeLayout(false);
            this.tabTo.PerformLayout();
            this.tabCC.ResumeLayout(false);
            this.tabCC.PerformLayout();
            this.tabBCC.ResumeLayout(false);
            this.tabBCC.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabTo;
        private System.Windows.Forms.TextBox EdTo;
        private System.Windows.Forms.TabPage tabCC;
        private System.Windows.Forms.TextBox EdCC;
        private System.Windows.Forms.TabPage tabBCC;
        private System.Windows.Forms.TextBox EdBCC;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnOutlook;
        private System.Windows.Forms.Button btnThunderbird;
        private System.Windows.Forms.Button btnShellMail;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnClose;
    }
}
