using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Category tree under a root "All Categories" whose Name is "0"; every other node's Name is its
	/// category id as a decimal string.
	/// </summary>
	public class CategoriesBaseUC : UserControl
	{
		protected TreeView theTree;

		public CategoriesBaseUC()
		{
			this.theTree = new TreeView();
			this.theTree.Dock = DockStyle.Fill;
			this.theTree.HideSelection = false;
			this.theTree.Name = "theTree";
			this.Controls.Add(this.theTree);
		}

		/// <summary>
		/// Rebuilds the tree: children under their ParentId, in OrderNo. The root is expanded and
		/// selected.
		/// </summary>
		public void RefreshCategories(IList<CategoryData> categories)
		{
			theTree.BeginUpdate();
			theTree.Nodes.Clear();
			TreeNode root = NewRootNode(categories);
			theTree.Nodes.Add(root);
			root.Expand();
			theTree.EndUpdate();
			theTree.SelectedNode = root;
		}

		/// <summary>
		/// The root "All Categories" with the categories below it.
		/// </summary>
		internal static TreeNode NewRootNode(IList<CategoryData> categories)
		{
			TreeNode root = new CategoryTreeNode();
			root.Name = "0";
			root.Text = "All Categories";
			AddChildNodes(root, categories);
			return root;
		}

		/// <summary>
		/// Adds the categories whose ParentId is the node's Name below it, recursively.
		/// </summary>
		static void AddChildNodes(TreeNode node, IList<CategoryData> categories)
		{
			long parentId = Convert.ToInt64(node.Name);
			foreach (CategoryData category in categories.Where(c => c.ParentId == parentId).OrderBy(c => c.OrderNo))
			{
				TreeNode child = new CategoryTreeNode();
				child.Name = category.Id.ToString();
				child.Text = category.Name;
				node.Nodes.Add(child);
				AddChildNodes(child, categories);
			}
		}
	}
}
