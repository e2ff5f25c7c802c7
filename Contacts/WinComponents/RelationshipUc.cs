using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Reads "main name is the relationship of other name". The relationship is picked from the list
	/// or typed. OK and Cancel set the dialog result of the form that hosts the control.
	/// </summary>
	public class RelationshipUc : UserControl
	{
		Label lblMainName = new Label();
		Label lblOtherName = new Label();
		ComboBox cmbRelationship = new ComboBox();
		Button btnOk = new Button();
		Button btnCancel = new Button();

		public RelationshipUc()
		{
			this.Size = new Size(300, 150);

			TableLayoutPanel table = new TableLayoutPanel();
			table.Dock = DockStyle.Fill;
			table.ColumnCount = 2;
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			lblMainName.Name = "lblMainName";
			lblOtherName.Name = "lblOtherName";
			cmbRelationship.Name = "cmbRelationship";
			foreach (Control control in new Control[] { lblMainName, cmbRelationship, lblOtherName })
				control.Dock = DockStyle.Fill;
			table.Controls.Add(new Label() { Text = "Contact", AutoSize = true });
			table.Controls.Add(lblMainName);
			table.Controls.Add(new Label() { Text = "is the", AutoSize = true });
			table.Controls.Add(cmbRelationship);
			table.Controls.Add(new Label() { Text = "of", AutoSize = true });
			table.Controls.Add(lblOtherName);

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 32;
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnOk.Name = "btnOk";
			btnOk.Text = "OK";
			btnOk.DialogResult = DialogResult.OK;
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOk);

			this.Controls.Add(table);
			this.Controls.Add(buttons);
		}

		public IButtonControl AcceptButton
		{
			get { return btnOk; }
		}

		public IButtonControl CancelButton
		{
			get { return btnCancel; }
		}

		public void RefreshList(StringCollection names)
		{
			cmbRelationship.Items.Clear();
			foreach (string name in names)
				cmbRelationship.Items.Add(name);
		}

		public void SetMainName(string name)
		{
			lblMainName.Text = name;
		}

		public void SetOtherName(string name)
		{
			lblOtherName.Text = name;
		}

		public string RelationshipName
		{
			get { return cmbRelationship.Text; }
			set { cmbRelationship.Text = value; }
		}
	}
}
