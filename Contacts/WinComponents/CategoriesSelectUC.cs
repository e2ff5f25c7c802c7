using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Category tree with check boxes, shown as a dialog by its parent form with OK and Cancel.
	/// </summary>
	public class CategoriesSelectUC : CategoriesBaseUC
	{
		private Panel buttonPanel;
		private CheckBox keepExistingCheckBox;
		private Button btnOK;
		private Button btnCancel;

		public CategoriesSelectUC()
		{
			this.InitializeComponent();
			theTree.CheckBoxes = true;
		}

		/// <summary>
		/// Checks exactly the given categories, and clears any bold left from an earlier use.
		/// </summary>
		public void CheckCategories(IList<long> categoryIds)
		{
			foreach (TreeNode node in AllNodes(theTree.Nodes))
			{
				node.Checked = categoryIds.Contains(Convert.ToInt64(node.Name));
				node.NodeFont = null;
			}
		}

		/// <summary>
		/// Marks in bold the categories that only some of the selected contacts have.
		/// </summary>
		public void BoldCategories(IList<long> categoryIds)
		{
			Font bold = new Font(theTree.Font, FontStyle.Bold);
			foreach (TreeNode node in AllNodes(theTree.Nodes))
			{
				if (categoryIds.Contains(Convert.ToInt64(node.Name)))
					node.NodeFont = bold;
			}
		}

		/// <summary>
		/// Shows the parent form as a dialog; null when it is cancelled.
		/// </summary>
		public CategoriesToBeDefined GetCheckedCategories()
		{
			return ShowDialogForCategories(false);
		}

		/// <summary>
		/// As GetCheckedCategories, for several contacts: the user also chooses whether their
		/// existing categories are kept.
		/// </summary>
		public CategoriesToBeDefined GetCheckedCategoriesForContacts()
		{
			return ShowDialogForCategories(true);
		}

		CategoriesToBeDefined ShowDialogForCategories(bool forContacts)
		{
			keepExistingCheckBox.Visible = forContacts;
			if (this.ParentForm.ShowDialog() != DialogResult.OK)
				return null;

			List<long> ids = new List<long>();
			foreach (TreeNode node in AllNodes(theTree.Nodes))
			{
				// The root "All Categories" is no category.
				if (node.Checked && node.Name != "0")
					ids.Add(Convert.ToInt64(node.Name));
			}
			return new CategoriesToBeDefined(ids, forContacts && keepExistingCheckBox.Checked);
		}

		static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in AllNodes(node.Nodes))
					yield return child;
			}
		}

		private void InitializeComponent()
		{
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.keepExistingCheckBox = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.keepExistingCheckBox);
			this.buttonPanel.Controls.Add(this.btnOK);
			this.buttonPanel.Controls.Add(this.btnCancel);
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(250, 56);
			this.buttonPanel.TabIndex = 1;
			// 
			// keepExistingCheckBox
			// 
			this.keepExistingCheckBox.AutoSize = true;
			this.keepExistingCheckBox.Checked = true;
			this.keepExistingCheckBox.Location = new System.Drawing.Point(8, 6);
			this.keepExistingCheckBox.Name = "keepExistingCheckBox";
			this.keepExistingCheckBox.TabIndex = 0;
			this.keepExistingCheckBox.Text = "Keep existing categories";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(88, 28);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(169, 28);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// CategoriesSelectUC
			// 
			this.Controls.Add(this.buttonPanel);
			this.Name = "CategoriesSelectUC";
			this.Size = new System.Drawing.Size(250, 300);
			this.buttonPanel.ResumeLayout(false);
			this.buttonPanel.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
