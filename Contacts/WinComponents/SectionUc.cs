/*
 * A WinForms control that shows one Section: a name box at the top, a list of field controls built
 * from the section's fields, and a multi-line memo at the bottom that stays hidden until it is
 * needed. Assigning Model fills the name and memo, colours the background and creates one FieldUC
 * per field. The inner list then raises ItemAdded, whose handler hooks each field's selection and
 * leave events so they are passed outward as FieldEnter and FieldLeave. Every colour comes from
 * the IFieldSettings given to the second constructor, so it must be supplied before Model is set
 * or any text box gains or loses focus. UpdateModel writes the edited text back into the Section
 * and its fields, Modified compares the text with the model, and GetAddress collects the values of
 * fields whose action is Map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
    /// <summary>
    /// UserControl displays a single Section object, the Section name, and all fields
    /// </summary>
    public class SectionUc: UserControl
    {
        #region Constructors and Destructors
        /// <summary>
        /// Designer friend default constructor. Any time that this is called FieldSettings must be injected manually.
        /// </summary>
        public SectionUc()
        {
            this.InitializeComponent();

            // Starts at the header height only, because the memo panel is hidden and the field
            // list is still empty, so the designer height of 109 would leave a blank gap.
            this.Height = this.sectionPanel.Height;

            fieldsUc = new ListUc<FieldUC>();
            // The field list sits one pixel below the header panel and stretches with the
            // control's width.
            fieldsUc.Top = sectionPanel.Height + 1;
            fieldsUc.Left = 0;
            fieldsUc.Width = this.Width;
            fieldsUc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(fieldsUc);

            // Each resize of the field list recomputes this control's height. RenderFields relies
            // on this to size the control once it adds fields.
            fieldsUc.SizeChanged += new EventHandler(this.fieldsUc_SizeChanged);
            // This must be wired before any fields are added, because adding a control to the list
            // is the only point where its events get hooked.
            fieldsUc.ListChanged += this.fieldsUc_ListChanged;

            // Tab order runs from the name, through the fields, to the memo.
            sectionPanel.TabIndex = 0;
            fieldsUc.TabIndex=1;
            memoPanel.TabIndex = 2;

            sectionNameTextBox.Enter += new EventHandler(this.sectionNameTextBox_Enter);
            sectionNameTextBox.Leave += new EventHandler(this.sectionNameTextBox_Leave);

            memoTextBox.Enter += new EventHandler(this.memoTextBox_Enter);
            memoTextBox.Leave += new EventHandler(this.memoTextBox_Leave);
        }

        /// <summary>
        /// Only two change types act. ItemAdded hooks the new control's events. ItemMoved tells the
        /// moved field's model its new position so the model order follows the display order. Every
        /// other type is ignored.
        /// </summary>
        void fieldsUc_ListChanged(object sender, OrderedListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {

                case OrderedListChangedType.ItemAdded:
                    {
                        FieldUC fieldUc = fieldsUc.GetOrderedControl(e.NewIndex);
                        fieldUc.FieldSelected += fieldUc_FieldSelected;
                        fieldUc.Leave += this.fieldUc_Leave;
                    }
                    break;
                case OrderedListChangedType.ItemMoved:
                    FieldUC movedFieldUc = fieldsUc.GetOrderedControl(e.NewIndex);
                    // The model is moved to the same index the control now has. For example,
                    // dragging the third field to the top gives NewIndex 0, and MoveTo(0) is
                    // called.
                    movedFieldUc.Model.MoveTo(e.NewIndex);
                    break;
                case OrderedListChangedType.Reset:
                    break;
                case OrderedListChangedType.ItemDeleted:
                    break;
                case OrderedListChangedType.NoMove:
                    break;
                case OrderedListChangedType.NoItemSelected:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Relays the leave with the field control as the sender. Nothing happens when no one
        /// subscribes.
        /// </summary>
        void fieldUc_Leave(object sender, EventArgs e)
        {
            if (FieldLeave != null)
            {
                FieldLeave(sender, e);
            }
        }

        /// <summary>
        /// Relays a field's selection as FieldEnter, keeping the field control as the sender.
        /// </summary>
        void fieldUc_FieldSelected(object sender, EventArgs e)
        {
            if (FieldEnter != null)
            {
                FieldEnter(sender, e);
            }
        }

        /// <summary>
        /// Gets the AddressEventArgs from this SectionUc for mapping.
        /// Supporting: Full address in a single string, Street, Extended address, City, State, Zip, Country and Geo.
        /// </summary>
        /// <returns>AddressEventArgs</returns>
        public AddressEventArgs GetAddress()
        {
            // Starts from empty args and fills them field by field. Any part with no matching Map
            // field stays unset, and field types not listed are ignored. For example, a Street
            // field "Main St" marked Map sets Street, while a City field whose action is not Map
            // leaves City unset.
            AddressEventArgs args = new AddressEventArgs();
            for (int i = 0; i < fieldsUc.OrderedControlCount; i++)
            {
                FieldUC fieldUc = fieldsUc.GetOrderedControl(i);
                FieldProperties fieldProperties = fieldSettings.GetFieldProperties(fieldUc.FieldName);
                // Only fields whose action is Map feed the map. If two fields share a
                // type, the later one in display order wins.
                if (fieldProperties.FieldAction != FieldActionType.Map) continue;
                switch (fieldProperties.FieldType)
                {
                    case FieldType.Address:
                        args.Address = fieldUc.FieldValue;
                        break;
                    case FieldType.City:
                        args.City = fieldUc.FieldValue;
                        break;
                    case FieldType.Extadr:
                        args.ExtAdr = fieldUc.FieldValue;
                        break;
                    case FieldType.Geo:
                        args.Geo = fieldUc.FieldValue;
                        break;
                    case FieldType.Nation:
                        args.Country = fieldUc.FieldValue;
                        break;
                    case FieldType.Region:
                        args.State = fieldUc.FieldValue;
                        break;
                    case FieldType.Street:
                        args.Street = fieldUc.FieldValue;
                        break;
                    case FieldType.Zip:
                        args.Zip = fieldUc.FieldValue;
                        break;
                    default:
                        break;
                }
            }

            return args;
        }

        private void memoTextBox_Leave(object sender, EventArgs e)
        {
            // Drops the focus highlight first. The edited check below applies only to sections
            // with a non-zero Id; for a section with Id 0 the panel keeps its colour.
            memoTextBox.BackColor = fieldSettings.NormalColor;

            if (model.Id != 0)
            {
                // A null model memo is compared as empty text, so leaving an untouched empty memo
                // does not mark it edited.
                if (memoTextBox.Text != (model.Memo ?? string.Empty))
                {
                    memoPanel.BackColor = fieldSettings.EditedColor;
                }
                else
                {
                    memoPanel.BackColor = fieldSettings.NormalColor;
                }
            }
        }

        private void memoTextBox_Enter(object sender, EventArgs e)
        {
            memoTextBox.BackColor = fieldSettings.FieldHighlightedColor;
        }

        private void sectionNameTextBox_Leave(object sender, EventArgs e)
        {
            sectionNameTextBox.BackColor = fieldSettings.NormalColor;

            if (model.Id != 0)
            {
                // Unlike the memo, the name is compared directly with model.Name, so no null
                // substitution happens here.
                if (sectionNameTextBox.Text != model.Name)
                {
                    sectionPanel.BackColor = fieldSettings.EditedColor;
                }
                else
                {
                    sectionPanel.BackColor = fieldSettings.NormalColor;
                }
            }
        }

        private void sectionNameTextBox_Enter(object sender, EventArgs e)
        {
            this.sectionNameTextBox.BackColor = fieldSettings.FieldHighlightedColor;
        }

        private void fieldsUc_SizeChanged(object sender, EventArgs e)
        {
            // Height is the header, plus the field list, plus the memo only while it is visible.
            // For example, 25 + 80 + 56 = 161 with the memo shown, or 105 without it.
            this.Height = sectionPanel.Height + fieldsUc.Height + (memoPanel.Visible ? memoPanel.Height:0);
        }

        internal ListUc<FieldUC> FieldsUc
        {
            get { return fieldsUc; }
        }


        /// <summary>
        /// Constructor with FieldSettings injected into these UCs.
        /// The default width of this UC is set as default.
        /// </summary>
        /// <param name="fieldSettings">IFieldSettings</param>
        public SectionUc(IFieldSettings fieldSettings)
            : this()
        {
            // Runs after the default constructor, so the controls and handlers already exist when
            // the settings arrive. No handler reads the settings until focus changes or Model is
            // assigned.
            this.fieldSettings = fieldSettings;
        }

        /// <summary>
        /// If you need to dispose of these objects, call the base.Dipose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components before the base class disposes child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for Model, read by the focus handlers, UpdateModel and Modified.
        /// </summary>
        Section model;
        public Section Model
        {
            get { return model; }
            set
            {
                this.model = value;
                // The setter reads value members directly, so it expects a non-null Section.
                sectionNameTextBox.Text = model.Name;
                if (!String.IsNullOrEmpty(model.Memo))
                {
                    // ShowMemo grows the height too, which a section without fields needs, as
                    // no field size change recomputes it.
                    ShowMemo();
                    memoTextBox.Text = model.Memo;
                }
                
                // An Id of 0 marks a section not yet saved, which is shown in the inserted colour.
                BackColor = model.Id == 0 ? fieldSettings.InsertedColor : fieldSettings.NormalColor;
                RenderFields();
            }
        }

        private void RenderFields()
        {
            //Create the FieldsUserControl - containing all the childs for this field
            IList<FieldUC> ucs = new List<FieldUC>(model.Fields.Count);
            foreach (Field item in model.Fields)
            {
                FieldUC fieldUc = new FieldUC(fieldSettings);
                fieldUc.Model = item;
                ucs.Add(fieldUc);
            }
            fieldsUc.AddControls(ucs);

        }

        /// <summary>
        /// Update the Section model from the values that the gui contains
        /// </summary>
        internal void UpdateModel()
        {
            // The memo text is stored even when empty, so a null memo becomes an empty string
            // after an update.
            model.Name = this.sectionNameTextBox.Text;
            model.Memo = memoTextBox.Text;
            // Fields write their own values back, in display order.
            for (int i = 0; i < fieldsUc.OrderedControlCount; i++)
            {
                FieldUC fieldUc = fieldsUc.GetOrderedControl(i);
                fieldUc.UpdateModel();
            }
        }

        /// <summary>
        /// Get whether the name of this Section is currently in focus
        /// </summary>
        internal bool SectionNameFocused
        {
            get { return sectionNameTextBox.Focused; }
        }

        /// <summary>
        /// Focus on the name portion of this Section
        /// </summary>
        internal bool FocusOnSectionName()
        {
            // Returns whether focus was actually given.
            return sectionNameTextBox.Focus();
        }

        internal bool FocusOnMemo()
        {
            return memoTextBox.Focus();
        }

        /// <summary>
        /// Get whether the memo is currently in focus
        /// </summary>
        internal bool MemoFocused
        {
            get { return memoTextBox.Focused; }
        }

        /// <summary>
        /// Makes the memo visible if it isn't already
        /// </summary>
        internal void ShowMemo()
        {
            // The guard makes repeated calls grow the height only once.
            if (!memoPanel.Visible)
            {
                // Height grows before the panel is shown, because the bottom-docked memo takes its
                // space from the control's height.
                Height += memoPanel.Height;
                memoPanel.Show();
            }
        }

        internal string SectionName
        {
            get { return sectionNameTextBox.Text; }
            set { sectionNameTextBox.Text = value; }
        }

        internal string Memo
        {
            get { return memoTextBox.Text; }
            set { memoTextBox.Text = value; }
        }

        #endregion

        #region Modification
        /// <summary>
        /// Gets whether this section has been modified
        /// </summary>
        public bool Modified
        {
            get
            {
                // Stays false unless at least one field row reports a change.
                bool cellsModified = false;
                for (int i = 0; i < fieldsUc.OrderedControlCount; i++)
                {
                    FieldUC row = fieldsUc.GetOrderedControl(i);
                    if (row.Modified)
                    {
                        cellsModified = true;
                        break;
                    }
                }

                // A single modified row is enough, so the loop stops at the first one. A null memo
                // shows as empty text.
                return cellsModified || SectionName != model.Name || Memo!=(model.Memo ?? string.Empty);

            }
        }
        #endregion

        #region Events
        /// <summary>
        /// When a field is entered relay the event
        /// </summary>
        public event EventHandler FieldEnter;

        /// <summary>
        /// When a field is exited relay the event
        /// </summary>
        public event EventHandler FieldLeave;


        #endregion

        /// <summary>
        /// Designer layout. The header panel (25 high) is docked to the top, and the memo panel (56
        /// high) is docked to the bottom and hidden. The background set here is replaced when Model
        /// is assigned.
        /// </summary>
        private void InitializeComponent() {
            this.sectionPanel = new System.Windows.Forms.Panel();
            this.sectionNameTextBox = new System.Windows.Forms.TextBox();
            this.memoPanel = new System.Windows.Forms.Panel();
            this.memoTextBox = new System.Windows.Forms.TextBox();
            this.sectionPanel.SuspendLayout();
            this.memoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // sectionPanel
            // 
            this.sectionPanel.Controls.Add(this.sectionNameTextBox);
            this.sectionPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.sectionPanel.Location = new System.Drawing.Point(0, 0);
            this.sectionPanel.Name = "sectionPanel";
            this.sectionPanel.Size = new System.Drawing.Size(322, 25);
            this.sectionPanel.TabIndex = 0;
            // 
            // sectionNameTextBox
            // 
            this.sectionNameTextBox.Location = new System.Drawing.Point(10, 3);
            this.sectionNameTextBox.Name = "sectionNameTextBox";
            this.sectionNameTextBox.Size = new System.Drawing.Size(221, 20);
            this.sectionNameTextBox.TabIndex = 0;
            // 
            // memoPanel
            // 
            this.memoPanel.Controls.Add(this.memoTextBox);
            this.memoPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.memoPanel.Location = new System.Drawing.Point(0, 53);
            this.memoPanel.Name = "memoPanel";
            this.memoPanel.Size = new System.Drawing.Size(322, 56);
            this.memoPanel.TabIndex = 1;
            this.memoPanel.Visible = false;
            // 
            // memoTextBox
            // 
            this.memoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.memoTextBox.Location = new System.Drawing.Point(24, 3);
            this.memoTextBox.Multiline = true;
            this.memoTextBox.Name = "memoTextBox";
            this.memoTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.memoTextBox.Size = new System.Drawing.Size(258, 50);
            this.memoTextBox.TabIndex = 0;
            // 
            // SectionUc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Controls.Add(this.memoPanel);
            this.Controls.Add(this.sectionPanel);
            this.Name = "SectionUc";
            this.Size = new System.Drawing.Size(322, 109);
            this.sectionPanel.ResumeLayout(false);
            this.sectionPanel.PerformLayout();
            this.memoPanel.ResumeLayout(false);
            this.memoPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Fields
        /// <summary>
        /// Reference to central settings object - can change the look of this object
        /// </summary>
        IFieldSettings fieldSettings;


        IContainer components;
        Panel sectionPanel;
        TextBox sectionNameTextBox;
        Panel memoPanel;
        private TextBox memoTextBox;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, so it is positioned by
        /// hand below the header instead of docked.
        /// </summary>
        ListUc<FieldUC> fieldsUc;
        #endregion
    }
}
