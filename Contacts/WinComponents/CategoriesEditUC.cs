/*
 * A WinForms control for editing a category tree. Each menu command (add, insert, rename, delete,
 * move) changes the inherited tree and at once writes the change through categoryData. A node's
 * Name holds the category id as a decimal string, and a node's Index is stored as its order. Moves
 * clone the node, insert the clone at the target and remove the original, then rewrite the order
 * of the siblings that shifted. A successful write sets modified, and when the user closes the
 * hosting form with modified set, NotifyModified is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
    public class CategoriesEditUC : CategoriesBaseUC
    {
        private IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripDropDownButton toolStripDropDownButton1;
        private ToolStripMenuItem addSubcategoryFirstToolStripMenuItem;
        private ToolStripMenuItem addSubcategoryToolStripMenuItem;
        private ToolStripButton btnClose;
        private ToolStripMenuItem renameSelectedCategoryToolStripMenuItem;
        private ToolStripMenuItem insertAfterToolStripMenuItem;
        private ToolStripMenuItem insertBeforeToolStripMenuItem;
        private ToolStripMenuItem deleteSelectedCategoryToolStripMenuItem;
        private ToolStripMenuItem moveToolStripMenuItem;
        private ToolStripMenuItem moveDownToolStripMenuItem;
        private ToolStripMenuItem moveOneLevelUpToolStripMenuItem;
        private ToolStripMenuItem moveOneLevelDownToolStripMenuItem;
        private ToolStripMenuItem expandAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Set to true after each successful write to categoryData and never cleared here. It is
        /// read through Modified and checked when the parent form closes.
        /// </summary>
        private bool modified;
        /// <summary>
        /// Every edit is written to this store. Only the two-argument constructor sets it, so
        /// editing needs that constructor.
        /// </summary>
        private ICategoryData categoryData;
        /// <summary>
        /// Passed to AddCategory for each new category.
        /// </summary>
        private bool isCompany;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Pelridex.Contacts.WinComponents.CategoriesEditUC));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.insertAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertBeforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSubcategoryFirstToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSubcategoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.renameSelectedCategoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSelectedCategoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.moveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveOneLevelUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveOneLevelDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.expandAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // theTree
            // 
            this.theTree.LineColor = System.Drawing.Color.Black;
            this.theTree.Location = new System.Drawing.Point(0, 25);
            this.theTree.Size = new System.Drawing.Size(303, 298);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.btnClose});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(303, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertAfterToolStripMenuItem,
            this.insertBeforeToolStripMenuItem,
            this.addSubcategoryFirstToolStripMenuItem,
            this.addSubcategoryToolStripMenuItem,
            this.toolStripSeparator3,
            this.renameSelectedCategoryToolStripMenuItem,
            this.deleteSelectedCategoryToolStripMenuItem,
            this.toolStripSeparator2,
            this.moveToolStripMenuItem,
            this.moveDownToolStripMenuItem,
            this.moveOneLevelUpToolStripMenuItem,
            this.moveOneLevelDownToolStripMenuItem,
            this.toolStripSeparator1,
            this.expandAllToolStripMenuItem});
            this.toolStripDropDownButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton1.Image")));
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(113, 22);
            this.toolStripDropDownButton1.Text = "Manage Categories";
            // 
            // insertAfterToolStripMenuItem
            // 
            this.insertAfterToolStripMenuItem.Name = "insertAfterToolStripMenuItem";
            this.insertAfterToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Insert;
            this.insertAfterToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.insertAfterToolStripMenuItem.Text = "Insert After Selected Category";
            this.insertAfterToolStripMenuItem.Click += new System.EventHandler(this.insertAfterToolStripMenuItem_Click);
            // 
            // insertBeforeToolStripMenuItem
            // 
            this.insertBeforeToolStripMenuItem.Name = "insertBeforeToolStripMenuItem";
            this.insertBeforeToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.insertBeforeToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.insertBeforeToolStripMenuItem.Text = "Insert Before Selected Category";
            this.insertBeforeToolStripMenuItem.Click += new System.EventHandler(this.insertBeforeToolStripMenuItem_Click);
            // 
            // addSubcategoryFirstToolStripMenuItem
            // 
            this.addSubcategoryFirstToolStripMenuItem.Name = "addSubcategoryFirstToolStripMenuItem";
            this.addSubcategoryFirstToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F | System.Windows.Forms.Keys.Control)));
            this.addSubcategoryFirstToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.addSubcategoryFirstToolStripMenuItem.Text = "Add Subcategory First";
            this.addSubcategoryFirstToolStripMenuItem.Click += new System.EventHandler(this.addSubcategoryFirstToolStripMenuItem_Click);
            // 
            // addSubcategoryToolStripMenuItem
            // 
            this.addSubcategoryToolStripMenuItem.Name = "addSubcategoryToolStripMenuItem";
            this.addSubcategoryToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Control)));
            this.addSubcategoryToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.addSubcategoryToolStripMenuItem.Text = "Add Subcategory Last";
            this.addSubcategoryToolStripMenuItem.Click += new System.EventHandler(this.addSubcategoryToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(274, 6);
            // 
            // renameSelectedCategoryToolStripMenuItem
            // 
            this.renameSelectedCategoryToolStripMenuItem.Name = "renameSelectedCategoryToolStripMenuItem";
            this.renameSelectedCategoryToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Control)));
            this.renameSelectedCategoryToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.renameSelectedCategoryToolStripMenuItem.Text = "Rename Selected Category";
            this.renameSelectedCategoryToolStripMenuItem.Click += new System.EventHandler(this.renameSelectedCategoryToolStripMenuItem_Click);
            // 
            // deleteSelectedCategoryToolStripMenuItem
            // 
            this.deleteSelectedCategoryToolStripMenuItem.Name = "deleteSelectedCategoryToolStripMenuItem";
            this.deleteSelectedCategoryToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.deleteSelectedCategoryToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.deleteSelectedCategoryToolStripMenuItem.Text = "Delete Selected Category";
            this.deleteSelectedCategoryToolStripMenuItem.Click += new System.EventHandler(this.deleteSelectedCategoryToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(274, 6);
            // 
            // moveToolStripMenuItem
            // 
            this.moveToolStripMenuItem.Name = "moveToolStripMenuItem";
            this.moveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.moveToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.moveToolStripMenuItem.Text = "Move  Up";
            this.moveToolStripMenuItem.Click += new System.EventHandler(this.moveToolStripMenuItem_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Back | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.moveDownToolStripMenuItem.Text = "Move Down";
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
            // 
            // moveOneLevelUpToolStripMenuItem
            // 
            this.moveOneLevelUpToolStripMenuItem.Name = "moveOneLevelUpToolStripMenuItem";
            this.moveOneLevelUpToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.moveOneLevelUpToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.moveOneLevelUpToolStripMenuItem.Text = "Move One Level Up";
            this.moveOneLevelUpToolStripMenuItem.Click += new System.EventHandler(this.moveOneLevelUpToolStripMenuItem_Click);
            // 
            // moveOneLevelDownToolStripMenuItem
            // 
            this.moveOneLevelDownToolStripMenuItem.Name = "moveOneLevelDownToolStripMenuItem";
            this.moveOneLevelDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton) 
            | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Control)));
            this.moveOneLevelDownToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.moveOneLevelDownToolStripMenuItem.Text = "Move One Level Down";
            this.moveOneLevelDownToolStripMenuItem.Click += new System.EventHandler(this.moveOneLevelDownToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(274, 6);
            // 
            // expandAllToolStripMenuItem
            // 
            this.expandAllToolStripMenuItem.Name = "expandAllToolStripMenuItem";
            this.expandAllToolStripMenuItem.Size = new System.Drawing.Size(277, 22);
            this.expandAllToolStripMenuItem.Text = "Expand All";
            this.expandAllToolStripMenuItem.Click += new System.EventHandler(this.expandAllToolStripMenuItem_Click);
            // 
            // btnClose
            // 
            this.btnClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(37, 22);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // UcCategoriesEdit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.toolStrip1);
            this.Name = "UcCategoriesEdit";
            this.Size = new System.Drawing.Size(303, 323);
            this.Controls.SetChildIndex(this.toolStrip1, 0);
            this.Controls.SetChildIndex(this.theTree, 0);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public CategoriesEditUC()
        {
            InitializeComponent();
            // Turning on LabelEdit lets the tree raise BeforeLabelEdit, which blocks some nodes,
            // and AfterLabelEdit, which saves the new name.
            theTree.LabelEdit = true; //to enable rename
            theTree.AfterLabelEdit += new NodeLabelEditEventHandler(theTree_AfterLabelEdit);
            theTree.BeforeLabelEdit += new NodeLabelEditEventHandler(theTree_BeforeLabelEdit);
            this.Load += new EventHandler(CategoriesEditUC_Load);
        }

        void CategoriesEditUC_Load(object sender, EventArgs e)
        {
            // This is subscribed in Load rather than in the constructor because ParentForm is null
            // until the control sits inside a form.
            this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);
        }

        void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes for other reasons, such as Windows shutdown, skip the notification.
            if (e.CloseReason == CloseReason.UserClosing && Modified)
                EventsHelper.Fire(NotifyModified, this, new EventArgs());
        }


        /// <summary>
        /// Chaining to this() runs the designer setup and wires the label-edit and Load handlers
        /// before the data fields are set.
        /// </summary>
        public CategoriesEditUC(ICategoryData categoryData, bool isCompany)
            : this()
        {
            this.categoryData = categoryData;
            this.isCompany = isCompany;
        }

        public bool Modified
        {
            get
            {
                return modified;
            }
        }

        public event EventHandler<EventArgs> NotifyModified;

        void theTree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // For a node whose Name is "0", the edit is cancelled before the text box opens, so it
            // can never be renamed.
            if (e.Node.Name == "0")
                e.CancelEdit = true;
        }

        void theTree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A null Label comes back when the user cancels or leaves the text unchanged.
            // Cancelling keeps the old text and skips the store.
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            e.CancelEdit = SameNameExistsInSameLevel(e.Node, e.Label);  //判断同级节点是否有相同的名字。

            if (!e.CancelEdit)
            {
                try
                {
                    // The node's Name is the category id, so the stored name is updated by id.
                    categoryData.UpdateCategoryName(Convert.ToInt64(e.Node.Name), e.Label);
                    modified = true;

                }
                catch (Exception)
                {
                    // Cancelling puts the old text back in the tree. The exception is then
                    // rethrown so the failure still reaches the caller.
                    e.CancelEdit = true;
                    throw;
                }
            }
        }


        /// <summary>
        /// Check if the same categoty name exists in the same level.
        /// </summary>
        /// <param name="node"></param>
        /// <returns>True if found.</returns>
        static bool SameNameExistsInSameLevel(TreeNode node, string categoryName)
        {
            // Only siblings before and after the node are compared, not the node itself, so
            // keeping the same name passes. The string == test is case-sensitive: with siblings
            // "Work" and "Home", "home" is allowed and "Home" is rejected.
            var aNode = node;
            while (aNode.PrevNode != null)  //check former nodes in the same level
            {
                aNode = aNode.PrevNode;
                if (aNode.Text == categoryName)
                    return true;
            }

            aNode = node;
            while (aNode.NextNode != null)  //check followup nodes in the same level
            {
                aNode = aNode.NextNode;
                if (aNode.Text == categoryName)
                    return true;
            }

            return false;
        }

        static string RandomName()
        {
            // Gives a placeholder text such as "Category 5231047" from the tick count. It does not
            // go through the duplicate-name check.
            return "Category " + Environment.TickCount;
        }

        protected void AddSubcategory(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            // Commits any label edit in progress, so a pending rename is saved before the tree
            // shape changes. Mono's EndEdit throws when no edit is in progress, hence the check.
            if (node.IsEditing)
                node.EndEdit(true);

            // BeginUpdate and EndUpdate keep the tree from repainting between the add and the
            // expand.
            theTree.BeginUpdate();
            TreeNode newNode = node.Nodes.Add(RandomName());
            node.Expand();
            theTree.EndUpdate();

            try
            {
                // The new node is the last child, so AddNodeToDb stores order Count-1 and has no
                // following siblings to renumber.
                long id = AddNodeToDb(newNode, newNode.Parent);
                newNode.Name = id.ToString();

            }
            catch
            {
                newNode.Remove();
                throw;
            }
        }

        protected void AddSubcategoryFirst(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            theTree.BeginUpdate();
            // Index 0 pushes every existing child down by one. AddNodeToDb then rewrites their
            // stored order.
            TreeNode newNode = node.Nodes.Insert(0, RandomName());
            node.Expand();
            theTree.EndUpdate();

            try
            {
                long id = AddNodeToDb(newNode, newNode.Parent);
                newNode.Name = id.ToString();

            }
            catch
            {
                newNode.Remove();
                throw;
            }
        }

        protected void InsertBefore(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            // A node with no parent has no sibling list to insert into, so nothing happens for it.
            if (node.Parent != null)
            {
                theTree.BeginUpdate();
                // Inserting at node.Index pushes the selected node one place down. For example,
                // with the selected node at 2, the new node takes 2, the old one moves to 3, and
                // AddNodeToDb renumbers from 3 on.
                var theNode = node.Parent.Nodes.Insert(node.Index, RandomName());
                theTree.EndUpdate();
                AddNodeToDb(theNode, node.Parent);
            }
        }

        protected void InsertAfter(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            if (node.Parent != null)
            {
                theTree.BeginUpdate();
                // With the selected node at 2, the new node lands at 3 and any later siblings
                // shift down.
                var theNode = node.Parent.Nodes.Insert(node.Index + 1, RandomName());
                theTree.EndUpdate();
                AddNodeToDb(theNode, node.Parent);
            }
        }

        /// <summary>
        /// Move up the tree node in the category tree.
        /// </summary>
        /// <param name="node"></param>
        protected void MoveUp(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            // A first child has nothing above it, so the call does nothing.
            if (node.PrevNode != null)
            {
                var parent = node.Parent;
                // TreeNode.Clone copies the Name, Text and child nodes, so the id and the subtree
                // travel with the clone.
                TreeNode cloneNode = (TreeNode)node.Clone();

                theTree.BeginUpdate();

                // Example with siblings A(0) B(1) C(2), moving C: inserting the clone at 1 gives A
                // C' B C. Removing C leaves A C' B, and renumbering from C' stores C'=1 and B=2.
                parent.Nodes.Insert(node.PrevNode.Index, cloneNode);
                node.Remove();

                theTree.EndUpdate();

                UpdateOrderOfNodeAndNodesFollowing(cloneNode);
                theTree.SelectedNode = cloneNode;
                this.modified = true;
            }

        }

        protected void MoveDown(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            if (node.NextNode != null)
            {
                TreeNode cloneNode = (TreeNode)node.Clone();


                theTree.BeginUpdate();

                // Example with siblings A(0) B(1) C(2), moving A: inserting at B.Index+1 = 2 gives
                // A B A' C. Removing A leaves B A' C.
                node.Parent.Nodes.Insert(node.NextNode.Index + 1, cloneNode);
                node.Remove();

                theTree.EndUpdate();

                // Renumbering starts at the sibling that moved up into the old place, which is B=0
                // in the example, then A'=1 and C=2.
                UpdateOrderOfNodeAndNodesFollowing(cloneNode.PrevNode);
                theTree.SelectedNode = cloneNode;
                this.modified = true;
            }
        }

        protected void MoveOneLevelUp(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            // The node needs a grandparent, because it becomes a sibling of its parent.
            if (node.Parent != null && node.Parent.Parent != null)
            {
                TreeNode cloneNode = (TreeNode)node.Clone();
                TreeNode oldParent = node.Parent;
                // This is taken before Remove, since a removed node has no siblings.
                TreeNode oldNextNode = node.NextNode;

                theTree.BeginUpdate();

                node.Remove();
                // The clone goes in just before its old parent. For example, with parent P at
                // index 1, the clone takes 1 and P moves to 2.
                oldParent.Parent.Nodes.Insert(oldParent.Index, cloneNode);

                theTree.EndUpdate();

                categoryData.UpdateNodeParent(Convert.ToInt64(cloneNode.Name), Convert.ToInt64(oldParent.Parent.Name)); //not secure if the db fails
                // The siblings left behind in the old parent moved up one place too.
                UpdateOrderOfNodeAndNodesFollowing(oldNextNode);
                // This renumbers the clone and everything after it under the grandparent,
                // including the old parent, which shifted.
                UpdateOrderOfNodeAndNodesFollowing(cloneNode);
                theTree.SelectedNode = cloneNode;
                this.modified = true;
            }
        }

        protected void MoveOneLevelDown(TreeNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);
            if (node.IsEditing)
                node.EndEdit(true);

            // The next sibling becomes the new parent and receives the node as its last child.
            if (node.Parent != null && node.NextNode != null)

            {
                TreeNode cloneNode = (TreeNode)node.Clone();
                TreeNode newParent = node.NextNode;

                theTree.BeginUpdate();

                node.Remove();
                newParent.Nodes.Add(cloneNode);

                theTree.EndUpdate();

                categoryData.UpdateNodeParent(Convert.ToInt64(cloneNode.Name), Convert.ToInt64(newParent.Name)); //not secure if the db fails
                // Removing the node shifted newParent and the siblings after it up one place.
                UpdateOrderOfNodeAndNodesFollowing(newParent);
                // This rewrites the order of all children of newParent. FirstNode is not null,
                // because the clone was just added.
                UpdateOrderOfNodeAndNodesFollowing(newParent.FirstNode);
                theTree.SelectedNode = cloneNode;
                this.modified = true;
            }

        }

        /// <summary>
        /// Children are deleted first with toUpdateNextNodes false, since the whole subtree goes.
        /// Only the outer call renumbers the siblings left after the node. Each category is deleted
        /// from the store before its node leaves the tree.
        /// </summary>
        private void DeleteNode(TreeNode node, bool toUpdateNextNodes)
        {
            if (node.Parent == null)  //not allowing delete the node "All Categories"
                return;

            // Walking from last to first means removing Nodes[i] never shifts the indexes still to
            // be visited.
            for (int i = node.Nodes.Count - 1; i >= 0; i-- )
                DeleteNode(node.Nodes[i], false);

            long id = Convert.ToInt64(node.Name);
            categoryData.DeleteCategory(id);
            // This is read before Remove, because a removed node no longer has a NextNode.
            TreeNode nextNode = node.NextNode;
            node.Remove();
            if (toUpdateNextNodes)
                UpdateOrderOfNodeAndNodesFollowing(nextNode);

            this.modified = true;
        }

        private long AddNodeToDb(TreeNode newNode, TreeNode parentNode)
        {
            try
            {

                // The stored order is the node's current Index, and the parent id comes from
                // parentNode.Name.
                long newId = categoryData.AddCategory(newNode.Text, newNode.Index, Convert.ToInt64(parentNode.Name), isCompany);
                newNode.Name = newId.ToString();
                // Inserting the node shifted the siblings after it, so their stored order is
                // rewritten.
                UpdateOrderOfNodeAndNodesFollowing(newNode.NextNode);
                this.modified = true;
                return newId;

            }
            catch (Exception)
            {
                newNode.Remove();
                throw;
            }
        }

        /// <summary>
        /// Update order number of the node, and the nodes followinging up this node.
        /// </summary>
        /// <param name="node"></param>
        /// <remarks>
        /// For simple and reliable code, it is not good to assume that the latest order of the node is at <var>node</var> parent, although this is very often to be the case. 
        /// </remarks>
        void UpdateOrderOfNodeAndNodesFollowing(TreeNode node)
        {
            // A null argument writes nothing. This covers callers that pass NextNode of a last
            // child.
            while (node != null)
            {
                categoryData.UpdateCategoryOrder(Convert.ToInt64(node.Name), node.Index);
                node = node.NextNode;
            }
        }

        private void addSubcategoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSubcategory(theTree.SelectedNode);
        }

        private void addSubcategoryFirstToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSubcategoryFirst(theTree.SelectedNode);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.ParentForm.Close();
        }

        private void renameSelectedCategoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the editor opens here. The save happens in theTree_AfterLabelEdit once the user
            // commits.
            theTree.SelectedNode.BeginEdit();
        }

        private void insertAfterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertAfter(theTree.SelectedNode);
        }

        private void insertBeforeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InsertBefore(theTree.SelectedNode);
        }

        private void deleteSelectedCategoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Subcategories of the selected category are removed too, through the recursion in
            // DeleteNode.
            if (MessageDialog.Show(MessageType.Confirmation, "Do you want to delete this category? (Contacts of this category won't be deleted.)", ParentForm, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                this.Cursor = Cursors.WaitCursor;

                theTree.SuspendLayout();

                // The finally restores layout and cursor even when the store throws partway
                // through the delete.
                try
                {
                    DeleteNode(theTree.SelectedNode, true);
                }
                finally
                {
                    theTree.ResumeLayout();

                    this.Cursor = Cursors.Default;
                }

            }
        }

        private void moveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveUp(theTree.SelectedNode);
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveDown(theTree.SelectedNode);
        }

        private void moveOneLevelUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveOneLevelUp(theTree.SelectedNode);
        }

        private void moveOneLevelDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MoveOneLevelDown(theTree.SelectedNode);
        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            theTree.ExpandAll();
        }



    }
}
