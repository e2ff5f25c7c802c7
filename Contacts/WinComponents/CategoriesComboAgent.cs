using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Shows the category tree in a combo box and reports the pick: "All Categories" raises
	/// AllSelected, a category IdSelected, and a "with subcategories" entry IdsSelected with the
	/// category and all below it.
	/// </summary>
	public class CategoriesComboAgent : TreeViewComboAgent, IDisposable
	{
		ComboBox comboBox;
		bool withSubcategories;
		bool refreshing;
		// Holds the nodes, so that their Level gives the indent in the combo box.
		TreeView treeView = new TreeView();

		/// <param name="withSubcategories">Whether a category with subcategories gets a second
		/// entry that picks it together with them.</param>
		public CategoriesComboAgent(ComboBox comboBox, bool withSubcategories)
			: base(comboBox)
		{
			this.comboBox = comboBox;
			this.withSubcategories = withSubcategories;
			comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
		}

		public event EventHandler<IdSelectedEventArgs> IdSelected;
		public event EventHandler<IdsSelectedEventArgs> IdsSelected;
		public event EventHandler<EventArgs> AllSelected;

		/// <summary>
		/// Rebuilds the entries; the selection this makes is not reported.
		/// </summary>
		public void Refresh(IList<CategoryData> categories)
		{
			treeView.Nodes.Clear();
			TreeNode root = CategoriesBaseUC.NewRootNode(categories);
			treeView.Nodes.Add(root);
			if (withSubcategories)
				AddSubcategoriesEntries(root.Nodes);

			refreshing = true;
			try
			{
				Refresh(treeView.Nodes);
			}
			finally
			{
				refreshing = false;
			}
		}

		/// <summary>
		/// Puts a "with subcategories" entry before each category that has subcategories; its Tag
		/// is the category's node.
		/// </summary>
		void AddSubcategoriesEntries(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes.Cast<TreeNode>().ToList())
			{
				if (node.Nodes.Count == 0)
					continue;
				AddSubcategoriesEntries(node.Nodes);
				CategoryTreeNode entry = new CategoryTreeNode();
				entry.Name = node.Name;
				entry.Text = node.Text + " with subcategories";
				entry.Tag = node;
				nodes.Insert(node.Index, entry);
			}
		}

		void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (refreshing || SelectedIndex < 0)
				return;

			TreeNode node = TreeNodeList[SelectedIndex];
			if (node.Name == "0")
			{
				EventsHelper.Fire(AllSelected, this, EventArgs.Empty);
			}
			else if (node.Tag != null)
			{
				List<long> ids = new List<long>();
				AddIds((TreeNode)node.Tag, ids);
				EventsHelper.Fire(IdsSelected, this, new IdsSelectedEventArgs(ids.Distinct().ToList()));
			}
			else
			{
				EventsHelper.Fire(IdSelected, this, new IdSelectedEventArgs(Convert.ToInt64(node.Name)));
			}
		}

		static void AddIds(TreeNode node, List<long> ids)
		{
			ids.Add(Convert.ToInt64(node.Name));
			foreach (TreeNode child in node.Nodes)
				AddIds(child, ids);
		}

		public void Dispose()
		{
			comboBox.SelectedIndexChanged -= new EventHandler(comboBox_SelectedIndexChanged);
			treeView.Dispose();
		}
	}
}
