/*
 * Empty base control for the section shown above the tabs, with virtual focus hooks that
 * subclasses override and a helper that places a caption beside a text box. The base returns no
 * first or last control and does nothing on default focus.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
    public class MainSectionUC : UserControl
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainSectionUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MainSectionUserControl";
            this.Size = new System.Drawing.Size(293, 85);
            this.ResumeLayout(false);

        }

        public MainSectionUC()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Null in the base; overrides return the first control of the section.
        /// </summary>
        public virtual Control FirstControl
        {
            get
            {
                return null;
            }
        }

        public virtual Control LastControl
        {
            get
            {
                return null;
            }
        }

        public virtual void FocusOnDefault()
        {
        }

        /// <summary>
        /// Adds a caption and, 72 pixels to its right, a text box of the given width.
        /// </summary>
        protected TextBox AddTextBox(string caption, int left, int top, int width)
        {
            // Auto-sized so the caption's width follows its text.
            Label label = new Label();
            label.AutoSize = true;
            // Set 3 pixels lower than the box so the caption lines up with the box's text.
            label.Location = new System.Drawing.Point(left, top + 3);
            label.Text = caption;
            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(left + 72, top);
            textBox.Width = width;
            // Taken before both controls are added, so boxes get rising tab order: on an empty
            // control the first box gets 0 and the second gets 2.
            textBox.TabIndex = this.Controls.Count;
            this.Controls.Add(label);
            this.Controls.Add(textBox);
            return textBox;
        }


    }
}
