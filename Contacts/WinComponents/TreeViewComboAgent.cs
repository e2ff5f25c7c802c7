/*
 * Shows a tree of nodes in an owner-drawn combo box. Refresh flattens a TreeNodeCollection in
 * pre-order into a list and binds that list as the combo's data source. DrawItem then draws each
 * node's text shifted right by its depth, using the node's font or else the combo's font.
 */
namespace Pelridex.Contacts.WinComponents
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Windows.Forms;

	/// <summary>
	/// This is not working component, just a sample code showing how to bind a TreeView to a ComboBox.
	/// </summary>
	public class TreeViewComboAgent
	{
		const int indent = 20;
		IList<TreeNode> treeNodeList;
		ComboBox comboBox;

		public TreeViewComboAgent(ComboBox comboBox)
		{
			this.comboBox = comboBox;
			comboBox.DrawMode = DrawMode.OwnerDrawFixed;
			comboBox.DrawItem += new DrawItemEventHandler(comboBox_DrawItem);
		}

		protected IList<TreeNode> TreeNodeList
		{
			get
			{
				return treeNodeList;
			}
		}

		public void Refresh(TreeNodeCollection treeNodeCollection)
		{
			// A new list is built on each call, so the data source is replaced rather than changed
			// in place.
			treeNodeList = new List<TreeNode>();
			ConvertTreeNodeCollectionToPlainList(treeNodeCollection);
			comboBox.BeginUpdate();
			comboBox.DataSource = treeNodeList;
			comboBox.EndUpdate();
		}

		protected void BeginUpdate()
		{
			comboBox.BeginUpdate();
		}

		protected void EndUpdate()
		{
			comboBox.EndUpdate();
		}

		protected int SelectedIndex
		{
			get
			{
				return comboBox.SelectedIndex;
			}
		}

		/// <summary>
		/// Flattens depth-first in pre-order, so each parent appears directly before its children
		/// in the combo box.
		/// </summary>
		void ConvertTreeNodeCollectionToPlainList(TreeNodeCollection collection)
		{
			if (collection == null)
				return;
			foreach (TreeNode item in collection)
			{
				treeNodeList.Add(item);
				ConvertTreeNodeCollectionToPlainList(item.Nodes);
			}
		}

		void comboBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index < 0)
				return;
			e.DrawBackground();
			TreeNode node = treeNodeList[e.Index];
			Font font = node.NodeFont;
			if (font == null)
				font = comboBox.Font;

			// Example: a node at Level 2 starts 40 pixels right of the item's left edge, and its
			// text area is 40 pixels narrower.
			int indentWidth = node.Level * indent;
			e.Graphics.DrawString(node.Text, font, Brushes.Black, new RectangleF(e.Bounds.X + indentWidth, e.Bounds.Y, e.Bounds.Width - indentWidth, e.Bounds.Height));
		}
	}

	[Serializable]
	public class CategoryTreeNode : TreeNode
	{		 
		public CategoryTreeNode()
		{			
		}

		protected CategoryTreeNode(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Returns only Text, so anything that shows the node through ToString shows its label.
		/// </summary>
		public override string ToString()
		{
			return Text;
		}
	}
}
