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
		const string withSubcategoriesText = " with subcategories";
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
			CategoryTreeNode root = new CategoryTreeNode();
			root.Name = "0";
			root.Text = "All Categories";
			treeView.Nodes.Add(root);
			AddChildNodes(root, categories);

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
		/// A category with subcategories is followed by its "with subcategories" entry, which holds
		/// the subcategories.
		/// </summary>
		void AddChildNodes(TreeNode node, IList<CategoryData> categories)
		{
			long parentId = Convert.ToInt64(node.Name);
			foreach (CategoryData category in categories.Where(c => c.ParentId == parentId).OrderBy(c => c.OrderNo))
			{
				CategoryTreeNode child = new CategoryTreeNode();
				child.Name = category.Id.ToString();
				child.Text = category.Name;
				node.Nodes.Add(child);
				if (withSubcategories && categories.Any(c => c.ParentId == category.Id))
				{
					child = new CategoryTreeNode();
					child.Name = category.Id.ToString();
					child.Text = category.Name + withSubcategoriesText;
					child.Tag = withSubcategoriesText;
					node.Nodes.Add(child);
				}
				AddChildNodes(child, categories);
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
				AddIds(node, ids);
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
