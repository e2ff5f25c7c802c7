/*
 * Edits a Person: the constructor that takes field settings puts a PersonSection into the base's
 * fixed top panel. Assigning Person stores it as the base Contact and reloads everything. The
 * reload fills the top section, rebuilds the detail sections, loads the three lists from the
 * person's collections and updates their tab titles. The main-section hooks send Modified and
 * UpdateModel through to PersonSection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
    public class PersonUC : ContactUC
    {
        private IContainer components;

        /// <summary>
        /// Builds no PersonSection, so only the constructor with field settings supports assigning
        /// a Person.
        /// </summary>
        public PersonUC()
            : base()
        {
            this.InitializeComponent();
        }

        public PersonUC(IFieldSettings fieldSettings) : base(fieldSettings)
        {
            this.InitializeComponent();

            this.personSection = new PersonSection(fieldSettings);
            this.personSection.Dock = DockStyle.Fill;
            // Setting Parent places the section in the base's fixed top panel.
            this.personSection.Parent = this.SplitContainer1.Panel1;

            this.Load += new EventHandler(this.PersonUserControl_Load);
        }

        void PersonUserControl_Load(object sender, EventArgs e)
        {
        }

        PersonSection personSection;

        Person aPerson;
        public Person Person
        {
            get
            {
                return aPerson;
            }
            // Contact must be set before the refresh, because RefreshSections builds the sections
            // from Contact.
            set
            {
                this.aPerson = value;
                this.Contact = value;
                RefreshWithContact();
                
            }

        }

        protected override void RefreshWithContact()
        {
            // Focus is moved to the section's default control before the new model is loaded.
            this.personSection.FocusOnDefault();
            this.personSection.Model = this.Person;

            RefreshSections();

            // Each list is refilled from the matching collection on the person, and the titles are
            // updated afterwards so their counts match the refilled lists.
            RefreshContactListUcWithRelationships(this.Person.Companies, this.CompaniesUc);
            RefreshContactListUcWithRelationships(this.Person.Contacts, this.ContactsUc);
            RefreshContactListUcWithRelationships(this.Person.Associated, this.AssociatedUc);

            UpdateCompaniesTabTitle();
            UpdateContactsTabTitle();
            UpdateAssociatedTabTitle();

        }

        protected override void UpdateMainSectionModel()
        {
            this.personSection.UpdateModel();
        }

        protected override bool MainSectionModified
        {
            get
            {
                return this.personSection.Modified;
            }
        }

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
            // PersonUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "PersonUserControl";
            this.ResumeLayout(false);

        }

    }
}
