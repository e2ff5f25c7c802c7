/*
 * Turns the tray icon's context menu into the program's main menu by wiring each menu item's Click
 * to a call on a FormFactory, which does the actual work. The parameterless constructor builds the
 * menu and attaches the handlers. The FormFactory constructor chains to it and then stores the
 * factory, so every handler needs that constructor to have been used. Exit is raised only after
 * the factory agrees to close the person and company windows, and then the icon is hidden.
 */
using System;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
    public partial class TrayIcon : System.ComponentModel.Component
    {
        public TrayIcon()
        {
            InitializeComponent();
            personMenuItem.Click += new EventHandler(personMenuItem_Click);
            companyMenuItem.Click += new EventHandler(companyMenuItem_Click);
            exitMenuItem.Click += new EventHandler(exitMenuItem_Click);

            editPeopleCategoriesMenuItem.Click += new EventHandler(editPeopleCategoriesMenuItem_Click);
            editCompaniesCategoriesMenuItem.Click += new EventHandler(editCompaniesCategoriesMenuItem_Click);
            predefinedFieldsMenuItem.Click += new EventHandler(predefinedFieldsMenuItem_Click);
            predefinedSectionsMenuItem.Click += new EventHandler(predefinedSectionsMenuItem_Click);
            importXmlMenuItem.Click += new EventHandler(importXmlMenuItem_Click);
            preferencesMenuItem.Click += new EventHandler(preferencesMenuItem_Click);
            aboutMenuItem.Click += new EventHandler(aboutMenuItem_Click);
            // Each lambda reads formFactory when clicked, not when subscribed, so the assignment
            // made after this constructor returns still takes effect.
            syncMenuItem.Click += (sender, e) => formFactory.Sync();
            outputMenuItem.Click += (sender, e) => formFactory.ExportAllToXml();

            clearLogTablesMenuItem.Click += (sender, e) => formFactory.DeleteLogTables();

            logMenuItem.Click += (sender, e) => formFactory.ShowProgressForm();

        }

        private void aboutMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.ShowAbout();
        }

        private void preferencesMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.ShowOptions();
        }

        private void importXmlMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.ImportFromXml();
        }

        private void predefinedSectionsMenuItem_Click(object sender, EventArgs e)
        {
           formFactory.ShowPredefinedSections();
        }

        private void predefinedFieldsMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.ShowPredefinedFields();
        }

        private void editCompaniesCategoriesMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.EditCategoriesOfCompanies();
        }

        private void editPeopleCategoriesMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.EditCategoriesOfPeople();
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            // If ClosePersonAndCompany returns false, nothing else happens: the program keeps
            // running and the icon stays visible.
            if (formFactory.ClosePersonAndCompany())
            {
                // Subscribers are told before the icon is hidden; the null check skips raising
                // when nobody has subscribed.
                if (Exit != null)
                    Exit(this, new EventArgs());
                notifyIcon.Visible = false;
            }

        }

        public event EventHandler Exit;

        void companyMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.ShowCompanyWin();
        }

        void personMenuItem_Click(object sender, EventArgs e)
        {
            formFactory.ShowPersonWin();
        }

        /// <summary>
        /// Adds this component to the container, then builds the menu, but attaches no Click
        /// handlers and sets no factory.
        /// </summary>
        public TrayIcon(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public TrayIcon(FormFactory formFactory)
            : this()
        {
            this.formFactory = formFactory;
        }

        /// <summary>
        /// Set only by the FormFactory constructor; every click handler calls into it.
        /// </summary>
        FormFactory formFactory;

        /// <summary>
        /// Returns the same strip the tray icon shows, so items added through it also appear in the
        /// tray menu.
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip ProgramMenu
        {
            get { return this.contextMenuStrip; }
        }

        /// <summary>
        /// InitializeComponent subscribes this handler; it leaves the menu unchanged and does not
        /// cancel the opening.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


    }
}
