/*
 * Builds a contact editor whose fixed top panel is left to subclasses and whose bottom tabs hold
 * the detail sections and three relationship lists: companies, contacts and associated. The
 * constructor that takes field settings creates the lists and wires their double-clicks. Those
 * double-clicks are re-raised as LinkedContactSelected, and tab switches raise one event per tab.
 * The Add, Remove and Edit linked methods change the Contact model's collection and the matching
 * list together, refresh the tab title and set a per-list flag that Modified combines with the
 * section and main-section state. RefreshSections rebuilds the details sections from Contact, and
 * members that use sectionsUc need it to have run first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Pelridex.Contacts.WinComponents
{
    public class ContactUC : UserControl
    {
        private IContainer components;
        private TabControl tabControl1;
        private TabPage tabPageDetails;
        private SplitContainer splitContainer1;
        private TabPage tabPageCompanies;
        private TabPage tabPageContacts;
        private TabPage tabPageAssociated;
        /// <summary>
        /// Null until RefreshSections runs, and replaced by a new control on each refresh.
        /// </summary>
        private SectionsUc sectionsUc;
        /// <summary>
        /// Set only by the constructor that takes field settings; used to build each SectionsUc and
        /// to look up a field's action when it is entered.
        /// </summary>
        private IFieldSettings fieldSettings;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: Panel1 of the split is fixed at 118 pixels and the splitter cannot
        /// move, so resizing the control only grows or shrinks the tab area below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageDetails = new System.Windows.Forms.TabPage();
            this.tabPageCompanies = new System.Windows.Forms.TabPage();
            this.tabPageContacts = new System.Windows.Forms.TabPage();
            this.tabPageAssociated = new System.Windows.Forms.TabPage();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(355, 385);
            this.splitContainer1.SplitterDistance = 118;
            this.splitContainer1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageDetails);
            this.tabControl1.Controls.Add(this.tabPageCompanies);
            this.tabControl1.Controls.Add(this.tabPageContacts);
            this.tabControl1.Controls.Add(this.tabPageAssociated);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(355, 263);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageDetails
            // 
            this.tabPageDetails.Location = new System.Drawing.Point(4, 22);
            this.tabPageDetails.Name = "tabPageDetails";
            this.tabPageDetails.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageDetails.Size = new System.Drawing.Size(347, 237);
            this.tabPageDetails.TabIndex = 0;
            this.tabPageDetails.Text = "Details";
            this.tabPageDetails.UseVisualStyleBackColor = true;
            // 
            // tabPageCompanies
            // 
            this.tabPageCompanies.Location = new System.Drawing.Point(4, 22);
            this.tabPageCompanies.Name = "tabPageCompanies";
            this.tabPageCompanies.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCompanies.Size = new System.Drawing.Size(347, 237);
            this.tabPageCompanies.TabIndex = 1;
            this.tabPageCompanies.Text = "Companies";
            this.tabPageCompanies.UseVisualStyleBackColor = true;
            // 
            // tabPageContacts
            // 
            this.tabPageContacts.Location = new System.Drawing.Point(4, 22);
            this.tabPageContacts.Name = "tabPageContacts";
            this.tabPageContacts.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageContacts.Size = new System.Drawing.Size(347, 237);
            this.tabPageContacts.TabIndex = 2;
            this.tabPageContacts.Text = "Contacts";
            this.tabPageContacts.UseVisualStyleBackColor = true;
            // 
            // tabPageAssociated
            // 
            this.tabPageAssociated.Location = new System.Drawing.Point(4, 22);
            this.tabPageAssociated.Name = "tabPageAssociated";
            this.tabPageAssociated.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAssociated.Size = new System.Drawing.Size(347, 237);
            this.tabPageAssociated.TabIndex = 3;
            this.tabPageAssociated.Text = "Associated";
            this.tabPageAssociated.UseVisualStyleBackColor = true;
            // 
            // ContactUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ContactUC";
            this.Size = new System.Drawing.Size(355, 385);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Only builds the designer layout; the three list controls and the event wiring come from
        /// the other constructor.
        /// </summary>
        public ContactUC()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the tab pages exist before the lists
        /// are added to them.
        /// </summary>
        public ContactUC(IFieldSettings fieldSettings) : this()
        {
            this.fieldSettings = fieldSettings;
            this.Load += new EventHandler(this.ContactUserControl_Load);
            // Lets the details page scroll when the top-docked sections control grows taller than
            // the page.
            this.tabPageDetails.AutoScroll = true;

            this.CompaniesUc = new ContactListUC<Relationship>();
            this.CompaniesUc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageCompanies.Controls.Add(this.CompaniesUc);
            this.CompaniesUc.ItemDoubleClicked += LinkedCompanyDoubleClick;

            this.ContactsUc = new ContactListUC<Relationship>();
            this.ContactsUc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageContacts.Controls.Add(this.ContactsUc);
            // Contacts and associated share one handler, so double-clicks in either report
            // IsCompany as false.
            this.ContactsUc.ItemDoubleClicked += LinkedContactDoubleClick;

            this.AssociatedUc = new ContactListUC<Relationship>();
            this.AssociatedUc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageAssociated.Controls.Add(this.AssociatedUc);
            this.AssociatedUc.ItemDoubleClicked += LinkedContactDoubleClick;

            this.tabControl1.SelectedIndexChanged += tabControl1_SelectedIndexChanged;
        }

        /// <summary>
        /// Marks the list's own event args as a company and re-raises them with this control as
        /// sender; nothing is done when no handler is attached.
        /// </summary>
        void LinkedCompanyDoubleClick(object sender, ContactListItemEventArgs e)
        {
            if (LinkedContactSelected != null)
            {
                e.IsCompany = true;
                LinkedContactSelected(this, e);
            }
        }

        void LinkedContactDoubleClick(object sender, ContactListItemEventArgs e)
        {
            if (LinkedContactSelected != null)
            {
                e.IsCompany = false;
                LinkedContactSelected(this, e);
            }

        }

        /// <summary>
        /// Cases are the pages' TabIndex from InitializeComponent: 1 Companies, 2 Contacts, 3
        /// Associated. It stays with the page when HideContactsTab removes one. Default also takes
        /// -1, when no tab is selected.
        /// </summary>
        void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Details page has TabIndex 0, so it also lands in the default case.
            switch (this.tabControl1.SelectedTab == null ? -1 : this.tabControl1.SelectedTab.TabIndex)
            {
                case 1:
                    if (CompaniesTabActivated != null)
                        CompaniesTabActivated(this, e);
                    break;
                case 2:
                    if (ContactsTabActivated != null)
                        ContactsTabActivated(this, e);
                    break;
                case 3:
                    if (AssociatedTabActivated != null)
                        AssociatedTabActivated(this, e);
                    break;
                default:
                    if (DetailsTabActivated != null)
                        DetailsTabActivated(this, e);
                    break;
            }

        }

        /// <summary>
        /// Called only from RefreshSections, which disposes the previous instance first.
        /// </summary>
        private void CreateSectionsUc()
        {
            this.sectionsUc = new SectionsUc(this.fieldSettings);
            this.tabPageDetails.Controls.Add(this.sectionsUc);
            this.sectionsUc.Dock = DockStyle.Top;
            this.sectionsUc.ReportInvalidOperation += sectionsUC_ReportInvalidOperation;
            this.sectionsUc.FieldEnter += sectionsUc_FieldEnter;
        }

        /// <summary>
        /// Reads the active field's name and value and looks up its settings. A Map field first
        /// raises AddressActionSelected with the active section's address, when it has one.
        /// FieldActionSelected is then raised for every field, so a Map field produces both events,
        /// address first.
        /// </summary>
        void sectionsUc_FieldEnter(object sender, EventArgs e)
        {
            var aFieldUc = sectionsUc.ActiveFieldUc;
            var fieldName = aFieldUc.FieldName;
            string fieldValue = aFieldUc.FieldValue;
            var aFieldSettings = this.fieldSettings.GetFieldProperties(fieldName);
            if (aFieldSettings.FieldAction == FieldActionType.Map)
            {
                var addressEventArgs = this.sectionsUc.ActiveSectionUc.GetAddress();
                if (addressEventArgs != null)
                    EventsHelper.Fire(AddressActionSelected, this, addressEventArgs);
            }

            EventsHelper.Fire(FieldActionSelected, this, new FieldActionEventArgs(fieldName, fieldValue, aFieldSettings.FieldAction));
        }

        /// <summary>
        /// Lets subclasses place their main section in the fixed top panel.
        /// </summary>
        protected SplitContainer SplitContainer1
        {
            get
            {
                return this.splitContainer1;
            }
        }

        /// <summary>
        /// Created only by the constructor that takes field settings.
        /// </summary>
        protected ContactListUC<Relationship> CompaniesUc { get; private set; }
        protected ContactListUC<Relationship> ContactsUc { get; private set; }
        protected ContactListUC<Relationship> AssociatedUc { get; private set; }

        /// <summary>
        /// Same value as SelectedCompany.
        /// </summary>
        public Relationship CurrentLinkedCompany
        {
            get
            {
                return CompaniesUc.CurrentItem;
            }
        }

        public Relationship CurrentLinkedContact
        {
            get
            {
                return ContactsUc.CurrentItem;
            }
        }

        public Relationship CurrentLinkedAssociated
        {
            get
            {
                return AssociatedUc.CurrentItem;
            }
        }

        private void ContactUserControl_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the sections control's message as a hint anchored to that control.
        /// </summary>
        private void sectionsUC_ReportInvalidOperation(object sender, MessageEventArgs e)
        {
            MessagePopup.ShowMessage(MessageType.Hint, e.Message, this.sectionsUc);
        }

        public event EventHandler<FieldActionEventArgs> FieldActionSelected;
        public event EventHandler<AddressEventArgs> AddressActionSelected;

        protected SectionsUc SectionsUserControl
        {
            get
            {
                return this.sectionsUc;
            }
        }

        /// <summary>
        /// Setting this does not refresh the view; PersonUC's Person setter assigns it and then
        /// calls RefreshWithContact.
        /// </summary>
        public Contact Contact { get; set; }

        /// <summary>
        /// // Don't include common base (Contact) fields because it syncs these base fields with subclasses correctedly; otherwise, bad code.
        /// </summary>
        protected virtual void RefreshWithContact()
        {
        }

        /// <summary>
        /// Refresh tables in subclasses only.
        /// </summary>
        protected static void RefreshContactListUcWithRelationships(IList<Relationship> relationships, ContactListUC<Relationship> uc)
        {
            uc.RefreshWithContactListItems(relationships);
        }

        /// <summary>
        /// Example: with 0 items the title is "Companies"; with 3 it is "Companies (3)".
        /// </summary>
        protected void UpdateCompaniesTabTitle()
        {
            this.tabPageCompanies.Text = (this.CompaniesUc.Count == 0) ? "Companies" : ("Companies (" + this.CompaniesUc.Count.ToString() + ")");
        }

        protected void UpdateContactsTabTitle()
        {
            this.tabPageContacts.Text = (this.ContactsUc.Count == 0) ? "Contacts" : ("Contacts (" + this.ContactsUc.Count.ToString() + ")");
        }

        protected void UpdateAssociatedTabTitle()
        {
            this.tabPageAssociated.Text = (this.AssociatedUc.Count == 0) ? "Associated" : ("Associated (" + this.AssociatedUc.Count.ToString() + ")");
        }

        /// <summary>
        /// Disposing the old control also takes it off the details page, so only the new one is
        /// shown. The new control is then filled from Contact, which must already be set.
        /// </summary>
        protected void RefreshSections()
        {
            if (this.sectionsUc != null)
                this.sectionsUc.Dispose();
            CreateSectionsUc();
            this.sectionsUc.RefreshWithContact(this.Contact);
        }

        /// <summary>
        /// Adds a field with empty name and value, then opens its name drop-down so the user picks
        /// the name first.
        /// </summary>
        public void AddField()
        {
            this.sectionsUc.AddFieldSmartly(string.Empty, string.Empty).FieldNameDropDown();
        }

        public void DeleteField()
        {
            this.sectionsUc.DeleteFieldSmartly();
        }

        public void DeleteSection()
        {
            this.sectionsUc.DeleteSectionSmartly();
        }

        /// <summary>
        /// The new section has an empty name, and focus goes to the name box so it can be typed at
        /// once.
        /// </summary>
        public void InsertBlankSection()
        {
            var section = new Section(string.Empty);
            this.sectionsUc.AddSectionSmartly(section).FocusOnSectionName();
        }

        public void InsertSection(Section section)
        {
            this.sectionsUc.AddSectionSmartly(section).FocusOnSectionName();
        }

        public void MoveFieldUp()
        {
            this.sectionsUc.MoveFieldUpSmartly();
        }

        public void MoveFieldDown()
        {
            this.sectionsUc.MoveFieldDownSmartly();
        }

        public void MoveSectionUp()
        {
            this.sectionsUc.MoveSectionUpSmartly();
        }

        public void MoveSectionDown()
        {
            this.sectionsUc.MoveSectionDownSmartly();
        }

        public void EditSectionNotes()
        {
            // ShowMemoSmartly can return null; focus moves to the memo only when a section control
            // comes back.
            var sectionUc = this.sectionsUc.ShowMemoSmartly();
            if (sectionUc != null)
                sectionUc.FocusOnMemo();
        }

        /// <summary>
        /// Dirty flag for the companies list, set by every company add, remove and edit here and
        /// read by Modified.
        /// </summary>
        bool companiesModified;

        /// <summary>
        /// Comparing Count before and after shows whether the collection's Add really added the
        /// link. If Count stays the same, for example 2 before and 2 after, the list and title are
        /// left as they are. The modified flag is set either way.
        /// </summary>
        public void AddLinkedCompany(long otherId, string otherName, string relationshipTags)
        {
            var link = new Relationship(otherId, otherName, relationshipTags);
            int oldCount = this.Contact.Companies.Count;
            this.Contact.Companies.Add(link);
            if (this.Contact.Companies.Count > oldCount)
            {
                this.CompaniesUc.AddContactListItem(link);
                UpdateCompaniesTabTitle();
            }

            companiesModified = true;
        }

        bool contactsModified;
        bool associatedModified;

        /// <summary>
        /// The contacts list lives on Person, so Contact must hold a Person here.
        /// </summary>
        public void AddLinkedContact(long otherId, string otherName, string relationshipTags)
        {
            Person aPerson = this.Contact as Person;
            Relationship link = new Relationship(otherId, otherName, relationshipTags);
            int oldCount = aPerson.Contacts.Count;
            aPerson.Contacts.Add(link);
            if (aPerson.Contacts.Count > oldCount)
            {
                this.ContactsUc.AddContactListItem(link);
                UpdateContactsTabTitle();
            }

            contactsModified = true;
        }

        public void RemoveLinkedCompany(long otherId, string relationshipName)
        {
            // This probe built from id and tags matches a stored link only through Relationship's
            // own equality.
            var link = new Relationship(otherId, relationshipName);
            this.Contact.Companies.Remove(link);

            this.CompaniesUc.RemoveContactItem(link);
            UpdateCompaniesTabTitle();
            companiesModified = true;
        }

        /// <summary>
        /// Returns false and changes nothing when the list has no current item.
        /// </summary>
        public bool RemoveCurrentLinkedCompany()
        {
            var relationship = this.CompaniesUc.CurrentItem;
            if (relationship == null)
                return false;
            this.Contact.Companies.Remove(relationship);
            this.CompaniesUc.RemoveContactItem(relationship);
            UpdateCompaniesTabTitle();
            companiesModified = true;
            return true;
        }

        public bool RemoveCurrentLinkedContact()
        {
            
            var relationship = this.ContactsUc.CurrentItem;
            if (relationship == null)
                return false;
            // Contact must be a Person, as in AddLinkedContact.
            Person aPerson = this.Contact as Person;
            aPerson.Contacts.Remove(relationship);
            this.ContactsUc.RemoveContactItem(relationship);
            UpdateContactsTabTitle();
            contactsModified = true;
            return true;
        }

        public bool RemoveCurrentLinkedAssociated()
        {

            var relationship = this.AssociatedUc.CurrentItem;
            if (relationship == null)
                return false;
            this.Contact.Associated.Remove(relationship);
            this.AssociatedUc.RemoveContactItem(relationship);
            UpdateAssociatedTabTitle();
            associatedModified = true;
            return true;
        }

        public void EditLinkedCompany(long otherId, string oldRelationshipTags, string newRelationshipTags)
        {
            // Finds the stored link by id and old tags, changes its tags in place, then only
            // redraws the list.
            var oldRelationship = new Relationship(otherId, oldRelationshipTags);
            int index = this.Contact.Companies.IndexOf(oldRelationship);
            this.Contact.Companies[index].RelationshipTags = newRelationshipTags;
            this.CompaniesUc.RefreshUI();

            companiesModified = true;
        }

        /// <summary>
        /// Edits the current item's tags in place; the flag is set even when nothing is current.
        /// </summary>
        public void EditCurrentLinkedCompany(string newRelationshipTags)
        {
            var currentRelationship = this.CompaniesUc.CurrentItem;
            if (currentRelationship != null)
                currentRelationship.RelationshipTags = newRelationshipTags;
            companiesModified = true;

        }

        public void EditCurrentLinkedContact(string newRelationshipTags)
        {
            var currentRelationship = this.ContactsUc.CurrentItem;
            if (currentRelationship != null)
                currentRelationship.RelationshipTags = newRelationshipTags;
            contactsModified = true;
        }

        public void EditCurrentLinkedAssociated(string newRelationshipTags)
        {
            var currentRelationship = this.AssociatedUc.CurrentItem;
            if (currentRelationship != null)
                currentRelationship.RelationshipTags = newRelationshipTags;
            associatedModified = true;
        }

        /// <summary>
        /// Adds to the model and the list without the Count comparison that AddLinkedCompany and
        /// AddLinkedContact use.
        /// </summary>
        public void AddLinkedAssociated(long otherId, string otherName, string relationshipName)
        {
            var link = new Relationship(otherId, otherName, relationshipName);
            this.Contact.Associated.Add(link);
            AssociatedUc.AddContactListItem(link);
            UpdateAssociatedTabTitle();
            associatedModified = true;
        }

        public void RemoveLinkedAssociated(long otherId, string relationshipName)
        {
            var link = new Relationship(otherId, relationshipName);
            this.Contact.Associated.Remove(link);
            AssociatedUc.RemoveContactItem(link);
            UpdateAssociatedTabTitle();
            associatedModified = true;
        }


        /// <summary>
        /// Same lookup-and-edit-in-place pattern as EditLinkedCompany, applied to the associated
        /// collection.
        /// </summary>
        public void EditLinkedAssociated(long otherId, string oldRelationshipName, string newRelationshipName)
        {
            var oldLink = new Relationship(otherId, oldRelationshipName);
            int index = this.Contact.Associated.IndexOf(oldLink);
            this.Contact.Associated[index].RelationshipTags = newRelationshipName;
            AssociatedUc.RefreshUI();
            associatedModified = true;
        }

        /// <summary>
        /// Hook for subclasses that show a main section; here it writes nothing.
        /// </summary>
        protected virtual void UpdateMainSectionModel() { }

        /// <summary>
        /// The base has no main section, so it adds nothing to Modified.
        /// </summary>
        protected virtual bool MainSectionModified
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True when the main section, the detail sections or any of the three lists has changed;
        /// needs sectionsUc, so RefreshSections must have run.
        /// </summary>
        public bool Modified
        {
            get
            {
                return (MainSectionModified || this.sectionsUc.Modified || companiesModified || contactsModified|| associatedModified);
            }
        }

        /// <summary>
        /// Writes the main section and then the detail sections into the model; relationship
        /// changes were already applied to the model by the linked methods.
        /// </summary>
        public void UpdateModel()
        {
            UpdateMainSectionModel();
            this.sectionsUc.UpdateModel();
        }

        public event EventHandler CompaniesTabActivated;

        public event EventHandler ContactsTabActivated;

        public event EventHandler AssociatedTabActivated;

        public event EventHandler DetailsTabActivated;


        public Relationship SelectedCompany
        {
            get
            {
                return this.CompaniesUc.CurrentItem;
            }
        }

        public Relationship SelectedContact
        {
            get
            {
                return this.ContactsUc.CurrentItem;
            }
        }

        public Relationship SelectedAssociated
        {
            get
            {
                return this.AssociatedUc.CurrentItem;
            }
        }

        /// <summary>
        /// First item of each list, as reported by the list control.
        /// </summary>
        public Relationship FirstCompany
        {
            get
            {
                return this.CompaniesUc.FirstItem;
            }
        }

        public Relationship FirstContact
        {
            get
            {
                return this.ContactsUc.FirstItem;
            }
        }

        public Relationship FirstAssociated
        {
            get
            {
                return this.AssociatedUc.FirstItem;
            }
        }


        /// <summary>
        /// Raised on a double-click in any list, with IsCompany telling company links from contact
        /// and associated ones.
        /// </summary>
        public event EventHandler<ContactListItemEventArgs> LinkedContactSelected;

        /// <summary>
        /// If another tab was selected, this raises SelectedIndexChanged and so
        /// DetailsTabActivated.
        /// </summary>
        public void ShowDetailsTab()
        {
            this.tabControl1.SelectedTab = this.tabPageDetails;
        }

        /// <summary>
        /// Only the tab leaves the view; the page and ContactsUc remain, so the contact list
        /// methods still run.
        /// </summary>
        public void HideContactsTab()
        {
            this.tabControl1.TabPages.Remove(this.tabPageContacts);

        }
    }
}
