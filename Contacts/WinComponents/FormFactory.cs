/*
 * Creates, caches and shows the program's WinForms windows, each built on its first request from a
 * CommonForm and a user control wrapped in an AgileWin, then kept in a field for reuse. Persistent
 * forms hide instead of closing while the program runs. ClosePersonAndCompany sets an exit flag so
 * the person and company windows really close, and their closing handlers record which windows
 * ShowStartupWindows reopens. The same instance runs XML import and export, moving importer events
 * onto UI threads and into the open contact lists, and it runs the sync agent, whose begin and end
 * events hide and then restore the contact windows. Window layouts and options move between the
 * settings XML singleton and the database through settingsData.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using Pelridex.Contacts;
using Pelridex.Contacts.Sync;


namespace Pelridex.Contacts.WinComponents
{
    /// <summary>
    /// Manage temparory forms.
    /// </summary>
    public class FormFactory : IDisposable
    {
        /// <summary>
        /// Only stores the injected services and settings. No window is built here; each one is
        /// created on its first Show or Select call.
        /// </summary>
        public FormFactory(Database.OCServerSettings settings, IContactsStorage contactsStorage, INavigationData navigationData, IContactsSearch contactsSearch, ICategoryData categoryData, ISettingsData settingsData)
        {
            this.settings = settings;
            this.contactsStorage = contactsStorage;
            this.contactsSearch = contactsSearch;
            this.navData = navigationData;
            this.categoryData = categoryData;
            this.settingsData = settingsData;
        }

        /// <summary>
        /// These services are assigned only by the constructor and are handed on to the user
        /// controls and the importer built later.
        /// </summary>
        IContactsStorage contactsStorage;
        IContactsSearch contactsSearch;
        INavigationData navData;
        ICategoryData categoryData;
        ISettingsData settingsData;

        List<ContactListItem> importedContactList = new List<ContactListItem>(); //To store imported contacts for reporting

        /// <summary>
        /// Read-only view of the settings object given to the constructor. Its layout and options
        /// sections are read when windows are built and written back by SaveWindowsSettings and
        /// SaveWindowsOptions.
        /// </summary>
        public Database.OCServerSettings Settings
        {
            get { return settings; } 
        }
        Database.OCServerSettings settings;

        /// <summary>
        /// Set to true only by ClosePersonAndCompany and never reset. Once an exit has begun, every
        /// later user close of a persistent form really closes it instead of hiding it. The person
        /// and company closing handlers also read it to decide which visibility to record.
        /// </summary>
        bool programShouldExit;

        /// <summary>
        /// Builds a resizable form without minimize or maximize boxes whose FormClosing goes
        /// through HandleFormClosingShouldPersist. A user close therefore only hides it, and the
        /// field that caches its AgileWin keeps pointing at a live form.
        /// </summary>
        CommonForm CreatePersistentForm()
        {
            CommonForm form = new CommonForm();
            form.FormClosing += new FormClosingEventHandler(HandleFormClosingShouldPersist);
            form.FormBorderStyle = FormBorderStyle.Sizable;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            return form;
        }

        /// <summary>
        /// A persistent form set up as a dialog of ownerForm: no icon, no taskbar entry, centred on
        /// the parent. ownerForm must not be null because AddOwnedForm is called on it. The
        /// category and relationship selectors pass the person or company window's form, so that
        /// window has to exist before their first call.
        /// </summary>
        CommonForm CreatePersistentOwnedDialog(Form ownerForm)
        {
            CommonForm form = CreatePersistentForm();
            form.ShowIcon = false;
            form.ShowInTaskbar = false;
            ownerForm.AddOwnedForm(form);
            form.StartPosition = FormStartPosition.CenterParent;
            return form;
        }

        /// <summary>
        /// Has the same look as a persistent form but no closing hook, so closing it ends the form.
        /// The email launcher clears its cached reference in FormClosed for this reason.
        /// </summary>
        static CommonForm CreateTransitForm()
        {
            CommonForm form = new CommonForm();
            form.FormBorderStyle = FormBorderStyle.Sizable;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            return form;
        }

        /// <summary>
        /// Common OnFormClosing ensures the form can be persisted if user has not chosen to exit the program.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleFormClosingShouldPersist(object sender, FormClosingEventArgs e)
        {
            // Only a user close while the program keeps running is turned into a hide. The form
            // and its AgileWin stay alive, so the next Show call reuses them with their state. A
            // close for any other reason, such as ApplicationExitCall from the tray Exit or
            // WindowsShutDown, goes through and really closes the form.
            // Mono reports a modal dialog closed by its DialogResult as UserClosing; cancelling
            // that close would leave the owner disabled, so a modal dialog is let close.
            if (e.CloseReason == CloseReason.UserClosing && !programShouldExit && !(sender as Form).Modal)
            {
                e.Cancel = true;
                (sender as Form).Hide();
            }
        }

        /// <summary>
        /// Walks Application.OpenForms in order and returns the first visible form, or null when
        /// none is visible. Callers use the result as owner for dialogs and popups and as the
        /// target of the wait cursor, so it depends on which windows happen to be shown.
        /// </summary>
        static Form GetFirstVisibleWindow()
        {
            for (int i = 0; i < Application.OpenForms.Count; i++)
            {
                if (Application.OpenForms[i].Visible)
                    return Application.OpenForms[i];
            }

            return null;
        }

        /// <summary>
        /// The people window. It is created once and reused afterwards, because its form hides
        /// instead of closing.
        /// </summary>
        AgileWin<MainContactUC> personWin;
        /// <summary>
        /// Visibility of the person and company windows, captured by HidePersonWinAndCompanyWin
        /// before a sync. ShowPersonWinAndCompanyWin uses these flags to bring back only the
        /// windows that were open.
        /// </summary>
        bool personWinVisibleBeforeSync;
        bool companyWinVisibleBeforeSync;
        /// <summary>
        /// On the first call this builds the people window with the location and client size stored
        /// in the layout settings. It also registers personWin_FormClosing after the persistence
        /// hook. Later calls only bring up the existing window. InitializeTrayIcon must have run
        /// first, because the tray icon's ProgramMenu is handed to the control.
        /// </summary>
        public void ShowPersonWin()
        {
            if (personWin == null)
            {
                CommonForm form = CreatePersistentForm();
                form.FormClosing += new FormClosingEventHandler(personWin_FormClosing);
                form.Icon = Contacts.WinComponents.Properties.Resources.Person;
                form.Location = Settings.WindowsLayoutsSettings.PersonWinLocation;
                MainContactUC uc = new MainContactUC(false, this, contactsStorage, contactsSearch, navData, Settings);
                uc.Size = Settings.WindowsLayoutsSettings.PersonWinClientSize;
                personWin = new AgileWin<MainContactUC>(form, uc, "Person");
                uc.RefreshCategories();
                uc.BtnMore = trayIcon.ProgramMenu;//For ContextMenu
            }

            personWin.ShowUp();
        }

        /// <summary>
        /// Makes sure the window exists and is shown before asking its control to save what it
        /// holds and display the contact with this id.
        /// </summary>
        public void ShowPersonWin(long id)
        {
            this.ShowPersonWin();
            personWin.Context.SaveCurrentAndShowContact(id);
        }

        /// <summary>
        /// Relists every contact in each window that has been created, then calls
        /// SaveCurrentAndShowContact(0) on it. Windows never opened are skipped. Both sync handlers
        /// call this so the lists match the database after a sync.
        /// </summary>
        public void RefreshAllContactLists()
        {
            if (personWin != null)
            {
                personWin.Context.ListAllContacts();
                personWin.Context.SaveCurrentAndShowContact(0);
            }

            if (companyWin != null)
            {
                companyWin.Context.ListAllContacts();
                companyWin.Context.SaveCurrentAndShowContact(0);
            }
        }

        /// <summary>
        /// Both flags are cleared first, so a window that was never created counts as not visible
        /// and is not shown again later. For example, with the person window open and the company
        /// window hidden, only personWinVisibleBeforeSync ends true, and both forms end hidden.
        /// </summary>
        public void HidePersonWinAndCompanyWin()
        {
            personWinVisibleBeforeSync = companyWinVisibleBeforeSync = false;
            if (personWin != null)
            {
                personWinVisibleBeforeSync = personWin.Form.Visible;
                personWin.Form.Hide();
            }

            if (companyWin != null)
            {
                companyWinVisibleBeforeSync = companyWin.Form.Visible;
                companyWin.Form.Hide();
            }

        }

        /// <summary>
        /// Shows only the windows flagged as visible by the last HidePersonWinAndCompanyWin. A
        /// window whose flag is false is left as it is.
        /// </summary>
        public void ShowPersonWinAndCompanyWin()
        {
            if ((personWin != null) && personWinVisibleBeforeSync)
            {
                personWin.Form.Show();
            }

            if ((companyWin != null) && companyWinVisibleBeforeSync)
            {
                companyWin.Form.Show();
            }
        }

        /// <summary>
        /// Records whether the people window should open at startup. A user close while the program
        /// runs stores false. Any other close, such as the one from ClosePersonAndCompany after
        /// programShouldExit is set, or a shutdown, stores the form's visibility at that moment.
        /// That is true if the window was showing and false if the user had already hidden it.
        /// </summary>
        void personWin_FormClosing(object sender, FormClosingEventArgs e)
        {
            settings.WindowsLayoutsSettings.PersonWinVisible =
                (!((e.CloseReason == CloseReason.UserClosing) && !programShouldExit))
                && personWin.Form.Visible;
        }

        /// <summary>
        /// The companies window, built and cached like personWin but with the company flag passed
        /// to MainContactUC and its own layout entries.
        /// </summary>
        AgileWin<MainContactUC> companyWin;
        /// <summary>
        /// Same steps as ShowPersonWin with the company icon, location, client size and closing
        /// handler. It likewise needs the tray icon to be initialized first.
        /// </summary>
        public void ShowCompanyWin()
        {
            if (companyWin == null)
            {
                CommonForm form = CreatePersistentForm();
                form.FormClosing += new FormClosingEventHandler(companyWin_FormClosing);
                form.Icon = Contacts.WinComponents.Properties.Resources.Company;
                form.Location = Settings.WindowsLayoutsSettings.CompanyWinLocation;
                MainContactUC uc = new MainContactUC(true, this, contactsStorage, contactsSearch, navData, Settings);
                uc.Size = Settings.WindowsLayoutsSettings.CompanyWinClientSize;
                companyWin = new AgileWin<MainContactUC>(form, uc, "Company");
                uc.RefreshCategories();
                uc.BtnMore = trayIcon.ProgramMenu;//For ContextMenu
            }

            companyWin.Form.ShowUp();
        }

        public void ShowCompanyWin(long id)
        {
            this.ShowCompanyWin();
            companyWin.Context.SaveCurrentAndShowContact(id);
        }

        /// <summary>
        /// Same rule as personWin_FormClosing, stored in CompanyWinVisible for ShowStartupWindows.
        /// </summary>
        void companyWin_FormClosing(object sender, FormClosingEventArgs e)
        {
            settings.WindowsLayoutsSettings.CompanyWinVisible =
                (!((e.CloseReason == CloseReason.UserClosing) && !programShouldExit))
                && companyWin.Form.Visible;
        }

        /// <summary>
        /// Category editor for people. Its NotifyModified event pushes changes into the people
        /// window and the people category selector.
        /// </summary>
        AgileWin<CategoriesEditUC> peopleCategoriesEditWin;
        /// <summary>
        /// Creates the editor once, fills it with the people categories from navData and subscribes
        /// NotifyCategoriesModified. Later calls only show the cached window and do not reload its
        /// list here.
        /// </summary>
        public void EditCategoriesOfPeople()
        {
            if (peopleCategoriesEditWin == null)
            {
                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.Categories;

                CategoriesEditUC formCategories = new CategoriesEditUC(categoryData, false);
                formCategories.RefreshCategories(navData.GetCategories(false));
                formCategories.NotifyModified += NotifyCategoriesModified;
                peopleCategoriesEditWin = new AgileWin<CategoriesEditUC>(form, formCategories, "Edit Categories of People");
            }
            peopleCategoriesEditWin.ShowUp();
        }

        /// <summary>
        /// Refreshes only the people-side views that exist. The people window reloads its own
        /// categories, while the selector is given a fresh list from navData. The import handler
        /// also calls this when an import brought in categories.
        /// </summary>
        void NotifyCategoriesModified(object sender, EventArgs e)
        {
            if (personWin != null)
            {
                personWin.Context.RefreshCategories();
            }
            if (personCategoriesSelectWin != null)
            {
                personCategoriesSelectWin.Context.RefreshCategories(navData.GetCategories(false));
            }
        }

        AgileWin<CategoriesEditUC> companiesCategoriesEditWin;
        /// <summary>
        /// Mirror of EditCategoriesOfPeople for companies: categories are fetched with true, and
        /// changes go to NotifyCategoriesModifiedForCompanyWin.
        /// </summary>
        public void EditCategoriesOfCompanies()
        {
            if (companiesCategoriesEditWin == null)
            {
                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.Categories;
                
                CategoriesEditUC formCategories = new CategoriesEditUC(categoryData, true);
                formCategories.RefreshCategories(navData.GetCategories(true));
                formCategories.NotifyModified += NotifyCategoriesModifiedForCompanyWin;
                companiesCategoriesEditWin = new AgileWin<CategoriesEditUC>(form, formCategories, "Edit Categories of Companies");
            }
            companiesCategoriesEditWin.ShowUp();
        }

        /// <summary>
        /// Company counterpart of NotifyCategoriesModified. It touches only the company window and
        /// the company selector.
        /// </summary>
        void NotifyCategoriesModifiedForCompanyWin(object sender, EventArgs e)
        {
            if (companyWin != null)
            {
                companyWin.Context.RefreshCategories();
            }
            if (companyCategoriesSelectWin != null)
            {
                companyCategoriesSelectWin.Context.RefreshCategories(navData.GetCategories(true));
            }

        }

        AgileWin<CommandsUC> commandsWin;
        /// <summary>
        /// Builds the tool box once at the saved location and wires it to commandsWin_FormClosing.
        /// The control receives this factory and the contacts storage.
        /// </summary>
        public void ShowCommandsWin()
        {
            if (commandsWin == null)
            {
                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.Tools;
                form.FormClosing += new FormClosingEventHandler(commandsWin_FormClosing);
                form.Location = Settings.WindowsLayoutsSettings.CommandsWinLocation;

                CommandsUC uc = new CommandsUC(this);
                uc.ContactsStorage = contactsStorage;
                commandsWin = new AgileWin<CommandsUC>(form, uc, "Tool Box");
            }

            commandsWin.ShowUp();
        }

        AgileWin<OptionsUC> optionsWin;
        /// <summary>
        /// The options control is built once around the WindowsOptions settings. LoadSettings runs
        /// on every call, so the form always opens with the current option values, and an OK click
        /// saves them through SaveWindowsOptions.
        /// </summary>
        public void ShowOptions()
        {
            if (optionsWin == null)
            {
                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.Options;
                OptionsUC uc = new OptionsUC(settings.WindowsOptions, settingsData);
                optionsWin = new AgileWin<OptionsUC>(form, uc, "Options");
            }

            optionsWin.Context.LoadSettings();
            optionsWin.Context.OkClicked += (sender, e) =>
                {
                    SaveWindowsOptions();
                };
            optionsWin.ShowUp();
        }

        /// <summary>
        /// Order matters here. The options are first written into the settings XML, and only then
        /// is the serialized WindowsOptions element read and stored in the database through
        /// settingsData.
        /// </summary>
        void SaveWindowsOptions()
        {
            Settings.WindowsOptions.Save();
            settingsData.UpdateWindowsOptions(Configuration.SettingsInSimpleXml.Instance.WindowsOptionsElement.ToString());
        }

        /// <summary>
        /// Unlike the person and company handlers, this one does not look at programShouldExit. Any
        /// user close records false. Any other close, such as application exit, records whether the
        /// tool box was showing.
        /// </summary>
        void commandsWin_FormClosing(object sender, FormClosingEventArgs e)
        {
            settings.WindowsLayoutsSettings.CommandsWinVisible =
                (!(e.CloseReason == CloseReason.UserClosing)) && commandsWin.Form.Visible;
        }

        AgileWin<PredefinedSectionsUC> predefinedSectionsWin;

        /// <summary>
        /// The predefined sections editor is created once with settingsData and reused on later
        /// calls.
        /// </summary>
        public void ShowPredefinedSections()
        {
            if (predefinedSectionsWin == null)
            {
                PredefinedSectionsUC uc = new PredefinedSectionsUC(settingsData);
                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.PredefinedSections16;
                predefinedSectionsWin = new AgileWin<PredefinedSectionsUC>(form, uc, "Predefined Sections");
            }

            predefinedSectionsWin.ShowUp();
        }

        AgileWin<PredefinedFieldsUC> predefinedFieldsWin;

        /// <summary>
        /// Fills the table from the current field schema. The add, update and delete events go to
        /// handlers that write through settingsData and then redraw the table.
        /// </summary>
        public void ShowPredefinedFields()
        {
            if (predefinedFieldsWin == null)
            {
                PredefinedFieldsUC uc = new PredefinedFieldsUC();
                uc.RefreshTable(Database.FieldSettings.Instance.SchemaOfFields);
                uc.FieldAddingEvent += uc_FieldAddingEvent;
                uc.FieldUpdatingEvent += uc_FieldUpdatingEvent;
                uc.FieldDeletingEvent += predefinedFieldsUC_FieldDeletingEvent;

                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.PredefinedFields16;
                predefinedFieldsWin = new AgileWin<PredefinedFieldsUC>(form, uc, "Predefined Fields");
            }

            predefinedFieldsWin.ShowUp();
        }

        /// <summary>
        /// e.Message carries the name of the field to delete. After the delete, the table is
        /// rebuilt from the reloaded schema.
        /// </summary>
        void predefinedFieldsUC_FieldDeletingEvent(object sender, MessageEventArgs e)
        {
            settingsData.DeleteFieldSchema(e.Message);
            RefreshPredefinedFieldsUC();
        }

        /// <summary>
        /// Stores the changed schema under e.FieldName, then redraws through the same refresh path
        /// as add and delete.
        /// </summary>
        void uc_FieldUpdatingEvent(object sender, FieldUpdateEventArgs e)
        {
            settingsData.UpdateFieldSchema(e.FieldName, e.FieldSchema);
            RefreshPredefinedFieldsUC();
        }

        /// <summary>
        /// Adds a new field schema through settingsData and redraws the table.
        /// </summary>
        void uc_FieldAddingEvent(object sender, FieldUpdateEventArgs e)
        {
            settingsData.AddFieldSchema(e.FieldName, e.FieldSchema);
            RefreshPredefinedFieldsUC();
        }

        /// <summary>
        /// The settings reload their field schema before the table is rebound, so the table is
        /// filled from the schema after the change rather than before it.
        /// </summary>
        void RefreshPredefinedFieldsUC()
        {
            this.Settings.ReloadSchemaOfFields();
            predefinedFieldsWin.Context.RefreshTable(Database.FieldSettings.Instance.SchemaOfFields);
        }


        /// <summary>
        /// People category selector, owned by the people window's form.
        /// </summary>
        AgileWin<CategoriesSelectUC> personCategoriesSelectWin;

        /// <summary>
        /// Select Categories for people contacts commonly. If partiallySharedCategories is not null, then it returns all categories checked or not //checked by the user. If partiallySharedCategories is null, then it only returns checked categories by the user.
        /// </summary>
        /// <param name="categories"></param>
        /// <param name="partiallySharedCategories"></param>
        /// <returns></returns>
        public CategoriesToBeDefined SelectCategoriesOfPeople(IList<long> categories, IList<long> partiallySharedCategories)
        {
            // The dialog is created once, owned by personWin.Form, so the people window must exist
            // before the first call. On every call the given categories are checked, and when a
            // partial list is passed those entries are drawn bold. A non-null partial list also
            // selects GetCheckedCategoriesForContacts instead of GetCheckedCategories for the
            // result.
            if (personCategoriesSelectWin == null)
            {
                CategoriesSelectUC uc = new CategoriesSelectUC();
                uc.RefreshCategories(navData.GetCategories(false));
                CommonForm form = CreatePersistentOwnedDialog(personWin.Form);
                personCategoriesSelectWin = new AgileWin<CategoriesSelectUC>(form, uc, "Define Categories");
            }

            personCategoriesSelectWin.Context.CheckCategories(categories);
            if (partiallySharedCategories != null)
                personCategoriesSelectWin.Context.BoldCategories(partiallySharedCategories);

            return partiallySharedCategories != null ? personCategoriesSelectWin.Context.GetCheckedCategoriesForContacts() : personCategoriesSelectWin.Context.GetCheckedCategories();
        }

        /// <summary>
        /// Relationship chooser, owned by the people window and shown modally.
        /// </summary>
        AgileWin<RelationshipUc> personRelationshipWin;

        /// <summary>
        /// Given both main name and other name, select what relationship for main name
        /// </summary>
        /// <param name="mainName">The one to have the relationship.</param>
        /// <param name="otherName">The other parry.</param>
        /// <param name="relationshipName">Pre-selected relationship, could be null or empty. </param>
        /// <returns>relationship of main name of choice for form OK, or null if operation canceled.</returns>
        public string SelectRelationshipOfContact(string mainName, string otherName, string relationshipName)
        {
            // Built once with the relationship names and the control's accept and cancel buttons,
            // so Enter and Escape click those buttons. The people window must exist before the
            // first call because it becomes the owner.
            if (personRelationshipWin == null)
            {
                RelationshipUc uc = new RelationshipUc();
                uc.RefreshList(RelationshipNames);
                CommonForm form = CreatePersistentOwnedDialog(personWin.Form);
                form.AcceptButton = uc.AcceptButton;
                form.CancelButton = uc.CancelButton;
                personRelationshipWin = new AgileWin<RelationshipUc>(form, uc, "Relationship");
            }

            // Names and the preselection are set on every call before the modal show, because the
            // same dialog instance is reused between calls.
            personRelationshipWin.Context.SetMainName(mainName);
            personRelationshipWin.Context.SetOtherName(otherName);
            personRelationshipWin.Context.RelationshipName = relationshipName; //To be preselected

            // A form shown with ShowDialog is hidden rather than disposed when it closes, and the
            // persistence hook lets it close because Modal is true. Any result other than OK
            // returns null.
            if (personRelationshipWin.Form.ShowDialog() == DialogResult.OK)
                return personRelationshipWin.Context.RelationshipName;
            else
                return null;
        }

        StringCollection relationshipNames;

        /// <summary>
        /// Fetched from settingsData on first use and cached for the life of the factory. Names
        /// added to the database later do not reach the relationship list, which is filled only
        /// when the dialog is created.
        /// </summary>
        StringCollection RelationshipNames
        {
            get
            {
                if (relationshipNames == null)
                {
                    relationshipNames = settingsData.GetRelationshipNames();
                }
                return relationshipNames;
            }
        }

        AgileWin<PhotoUC> photoWin;
        /// <summary>
        /// A null collection returns before anything is built or shown. Otherwise the cached window
        /// receives the images together with the default file path option. It is then either
        /// brought up or only shown without being brought to front.
        /// </summary>
        void ShowPhotoWin(StringCollection photoCollection, bool bringToFront)
        {
            if (photoCollection == null)
                return;

            if (photoWin == null)
            {
                PhotoUC uc = new PhotoUC();
                uc.Size = Settings.WindowsLayoutsSettings.PhotoWinClientSize;
                CommonForm form = CreatePersistentForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.Picture;
                form.Location = Settings.WindowsLayoutsSettings.PhotoWinLocation;

                photoWin = new AgileWin<PhotoUC>(form, uc, "Photo");
            }

            photoWin.Context.AssignImages(photoCollection, settings.WindowsOptions.DefaultFilePath); //Default to data folder
            photoWin.Context.ShowImages();

            if (bringToFront)
                photoWin.ShowUp();
            else
                photoWin.Form.Show();
        }

        /// <summary>
        /// Display the photos in the collection and bring the photo window to front.
        /// </summary>
        /// <param name="photoCollection"></param>
        public void ShowPhotoWinAndBringToFront(StringCollection photoCollection)
        {
            ShowPhotoWin(photoCollection, true);
        }

        /// <summary>
        /// If Photo form is not visible, no need to display.
        /// </summary>
        /// <param name="photoCollection"></param>
        public void ShowPhotoWinIfAlreadyDisplayed(StringCollection photoCollection)
        {
            // Does nothing when the photo window was never created or is currently hidden, so this
            // call never opens it. When the window is visible, it is updated in place without
            // being brought to front.
            if (photoWin == null || !photoWin.Form.Visible)
                return;

            ShowPhotoWin(photoCollection, false);
        }

        public void ShowAbout()
        {
            // Builds a throwaway About dialog on each call, and the using blocks dispose both the
            // form and the control after the modal show. The text holds the database name for an
            // embedded database, or host, port, database and user otherwise. Monitor count, OS
            // version and current directory follow.
            using (CommonForm aboutForm = new CommonForm())
            {
                using (AboutUC uc = new AboutUC())
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    sb.AppendLine(settings.DatabaseInfo.IsEmbedded ? "Database: " + settings.DatabaseInfo.Database + (settings.DatabaseInfo.IsEmbedded ? " (Embedded)" : "") + Environment.NewLine : (
                        "Host: " + settings.DatabaseInfo.Host + Environment.NewLine
                        + "Port: " + settings.DatabaseInfo.Port.ToString() + Environment.NewLine
                        + "Database: " + settings.DatabaseInfo.Database + Environment.NewLine
                        + "User: " + settings.DatabaseInfo.User + Environment.NewLine
                        ));
                    sb.AppendLine("Monitor Count: " + SystemInformation.MonitorCount.ToString());
                    sb.AppendLine("Windows Version: " + Environment.OSVersion.VersionString);
                    sb.AppendLine();
                    sb.AppendLine();
                    sb.AppendLine("CurrentDir: " + Environment.CurrentDirectory);

                    uc.SetSysInfo(sb.ToString());
                    aboutForm.AddControlForDialog(uc, "About");

                    // The owner is the first visible window, which is null when no form is
                    // visible.
                    aboutForm.ShowDialog(GetFirstVisibleWindow());
                }
            }
        }

        /// <summary>
        /// Company category selector, owned by the companies window.
        /// </summary>
        AgileWin<CategoriesSelectUC> companyCategoriesSelectWin;

        /// <summary>
        /// Select Categories for companies commonly. If partiallySharedCategories is not null, then it returns all categories checked or not //checked by the user. If partiallySharedCategories is null, then it only returns checked categories by the user.
        /// </summary>
        /// <param name="categories"></param>
        /// <param name="partiallySharedCategories"></param>
        /// <returns></returns>
        public CategoriesToBeDefined SelectCategoriesOfCompanies(IList<long> categories, IList<long> partiallySharedCategories)
        {
            // Same flow as SelectCategoriesOfPeople with company categories. companyWin must exist
            // before the first call, since its form becomes the owner.
            if (companyCategoriesSelectWin == null)
            {
                CategoriesSelectUC uc = new CategoriesSelectUC();
                uc.RefreshCategories(navData.GetCategories(true));
                CommonForm form = CreatePersistentOwnedDialog(companyWin.Form);
                companyCategoriesSelectWin = new AgileWin<CategoriesSelectUC>(form, uc, "Define Categories");
            }

            companyCategoriesSelectWin.Context.CheckCategories(categories);
            if (partiallySharedCategories != null)
                companyCategoriesSelectWin.Context.BoldCategories(partiallySharedCategories);

            return partiallySharedCategories != null ? companyCategoriesSelectWin.Context.GetCheckedCategoriesForContacts() : companyCategoriesSelectWin.Context.GetCheckedCategories();
        }

        /// <summary>
        /// Current selection of the people window, or null when that window has never been created.
        /// </summary>
        public ContactListItem SelectedPerson
        {
            get
            {
                if (personWin != null)
                    return personWin.Context.SelectedContactItem;
                else
                    return null;
            }
        }

        /// <summary>
        /// Current selection of the companies window, or null when that window has never been
        /// created.
        /// </summary>
        public ContactListItem SelectedCompany
        {
            get
            {
                if (companyWin != null)
                    return companyWin.Context.SelectedContactItem;
                else
                    return null;
            }
        }


        /// <summary>
        /// Unlike the other windows, this one uses a transit form: closing it really closes it, and
        /// a new launcher is built on the next request.
        /// </summary>
        AgileWin<EmailLauncherUC> emailLauncherWin;

        /// <summary>
        /// Check if a EmailLauncher win is already visible, if not then create a new one.
        /// </summary>
        public void ShowEmailLauncher()
        {
            if (emailLauncherWin == null)
            {
                CommonForm form = CreateTransitForm();
                form.Icon = Contacts.WinComponents.Properties.Resources.EmailLauncher;
                EmailLauncherUC emailLauncherUC = new EmailLauncherUC();
                form.AddControl(emailLauncherUC, "Email Launcher");
                // Clearing the field on close keeps the Add methods from reaching a closed form,
                // because the next ShowEmailLauncher call sees null and creates a new one.
                form.FormClosed += (sender, e) => { emailLauncherWin = null; };
                emailLauncherWin = new AgileWin<EmailLauncherUC>(form, emailLauncherUC, "Email Launcher");
            }

            emailLauncherWin.Form.ShowUp();
        }

        /// <summary>
        /// Open an EmailLauncher win, if none is opened, and add the email address to TO line.
        /// </summary>
        /// <param name="emailAddress"></param>
        public void EmailerLauncherAddTo(string emailAddress)
        {
            // ShowEmailLauncher runs first, so emailLauncherWin is set before the address is
            // added.
            ShowEmailLauncher();
            emailLauncherWin.Context.AddTo(emailAddress);
        }

        /// <summary>
        /// Open an EmailLauncher win, if none is opened, and add the email address to CC line.
        /// </summary>
        /// <param name="emailAddress"></param>
        public void EmailerLauncherAddCC(string emailAddress)
        {
            // Same pattern as the To variant, adding to the CC line.
            ShowEmailLauncher();
            emailLauncherWin.Context.AddCC(emailAddress);
        }

        public void EmailerLauncherAddBcc(string emailAddress)
        {
            // Bcc counterpart of the To and CC methods.
            ShowEmailLauncher();
            emailLauncherWin.Context.AddBcc(emailAddress);
        }



        /// <summary>
        /// The launcher is shown even when the array is empty, and the addresses are added in array
        /// order. A null array makes the foreach throw after the window is already up.
        /// </summary>
        public void EmailerLauncherAddTo(string[] emailAddresses)
        {
            ShowEmailLauncher();

            foreach (string str in emailAddresses)
            {
                emailLauncherWin.Context.AddTo(str);
            }
        }


        /// <summary>
        /// Array form of the CC method, with the same order and empty-array behaviour as the To
        /// variant.
        /// </summary>
        public void EmailerLauncherAddCC(string[] emailAddresses)
        {
            ShowEmailLauncher();
            foreach (string str in emailAddresses)
            {
                emailLauncherWin.Context.AddCC(str);
            }
        }


        /// <summary>
        /// Array form of the Bcc method, with the same order and empty-array behaviour as the To
        /// variant.
        /// </summary>
        public void EmailerLauncherAddBcc(string[] emailAddresses)
        {
            ShowEmailLauncher();
            foreach (string str in emailAddresses)
            {
                emailLauncherWin.Context.AddBcc(str);
            }
        }

        #region Windows Settings

        /// <summary>
        /// Save only LayoutsSettings, not Options.
        /// </summary>
        public bool SaveWindowsSettings()
        {
            // Only windows that have been created are copied into the layout settings; for the
            // others, the values loaded earlier are saved unchanged. The tool box stores only its
            // location. After the XML is saved, its layouts element is written to the database,
            // and the method returns true in every case.
            if (personWin != null)
            {
                Settings.WindowsLayoutsSettings.PersonWinLocation = personWin.Form.Location;
                Settings.WindowsLayoutsSettings.PersonWinClientSize = personWin.Form.ClientSize;
            }

            if (companyWin != null)
            {
                Settings.WindowsLayoutsSettings.CompanyWinLocation = companyWin.Form.Location;
                Settings.WindowsLayoutsSettings.CompanyWinClientSize = companyWin.Form.ClientSize;
            }

            if (photoWin != null)
            {
                Settings.WindowsLayoutsSettings.PhotoWinLocation = photoWin.Form.Location;
                Settings.WindowsLayoutsSettings.PhotoWinClientSize = photoWin.Form.ClientSize;
            }

            if (commandsWin != null)
            {
                Settings.WindowsLayoutsSettings.CommandsWinLocation = commandsWin.Form.Location;
            }

            Settings.WindowsLayoutsSettings.Save();

            // update windows settings to db
            settingsData.UpdateWindowsSettings(Configuration.SettingsInSimpleXml.Instance.WindowsLayoutsSettingsElement.ToString());

            return true;
        }

        /// <summary>
        /// Load windows layouts settings from database to the settings XML object.
        /// </summary>
        public void LoadWindowsLayoutsSettings()
        {
            // The database string replaces the layouts element in the settings XML singleton
            // before Reload, so WindowsLayoutsSettings then reads the stored values. With the two
            // steps reversed, the old element would be reloaded.
            string xmlString = settingsData.GetWindowsSettings();
            Contacts.Configuration.SettingsInSimpleXml.Instance.SetWindowsLayoutsSettingsElement(xmlString);
            settings.WindowsLayoutsSettings.Reload();
        }

        public void LoadWindowsOptions()
        {
            // Same two steps for the options element, followed by ReloadFieldSettings instead of a
            // layouts reload.
            string xmlString = settingsData.GetWindowsOptions();
            Contacts.Configuration.SettingsInSimpleXml.Instance.SetWindowsOptionsElement(xmlString);
            Settings.ReloadFieldSettings();
        }

        public void ShowStartupWindows()
        {
            // Reopens the windows whose visible flags were stored by the closing handlers at the
            // last exit. Windows flagged false stay unbuilt until they are requested.
            if (Settings.WindowsLayoutsSettings.PersonWinVisible)
                ShowPersonWin();

            if (Settings.WindowsLayoutsSettings.CompanyWinVisible)
                ShowCompanyWin();

            if (Settings.WindowsLayoutsSettings.CommandsWinVisible)
                ShowCommandsWin();
        }

        #endregion

        #region Import

        public void ImportFromXml()
        {
            // Lets the user pick a file, wires the importer's events to this factory's handlers
            // and runs the import. importedContactList is cleared first because the finished
            // handlers append to it, and after the import it feeds the added-contacts report.
            // Contacts are appended only when the matching window is open, so with no people
            // window open, no imported people are listed.
            using (OpenFileDialog fileDlg = new OpenFileDialog())
            {
                fileDlg.Filter = "XML files with contacts|*.xml";

                if (fileDlg.ShowDialog(GetFirstVisibleWindow()) == DialogResult.OK)
                {
                    string filePath = fileDlg.FileName;

                    Importer importer = new Importer(contactsStorage, categoryData, navData);
                    importer.FailsOnImportingContact += new EventHandler<ConfirmationEventArgs>(importer_FailsOnImportingContact);
                    importer.ImportPeopleFinished += new EventHandler<ImportFinishedEventArgs>(importer_ImportFinished);
                    importer.ImportCompaniesFinished += new EventHandler<ImportFinishedEventArgs>(importer_ImportCompaniesFinished);
                    importer.ItemImportedDone += importer_ItemImportedDone;
                    importer.ExpectLargeVolumn += importer_ExpectLargeVolumn;

                    importedContactList.Clear();

                    Form firstVisibleForm = GetFirstVisibleWindow();

                    try
                    {
                        // The wait cursor is set on the form chosen before the import and reset on
                        // that same form, even if another window has become the first visible one
                        // in between.
                        if (firstVisibleForm != null)
                            firstVisibleForm.Cursor = Cursors.WaitCursor;
                        
                        // The import runs to its end here, so the error messages and the imported
                        // list read below are complete. The handlers still check InvokeRequired.
                        importer.ImportFromXml(filePath);

                        if (firstVisibleForm != null)
                            firstVisibleForm.Cursor = Cursors.Default;

                        // Each error becomes one line of the form Name: Message under the heading.
                        // They are shown together in one warning dialog before the added-contacts
                        // report.
                        if (importer.ErrorMessages.Count > 0) //Display error messages if there is any
                        {
                            System.Text.StringBuilder sb = new System.Text.StringBuilder();
                            sb.AppendLine("The following erros occurs when importing:");

                            foreach (var item in importer.ErrorMessages)
                            {
                                sb.AppendLine(item.Name + ": " + item.Message);
                            }

                            MessageDialog.Show(MessageType.Warning, sb.ToString(), GetFirstVisibleWindow(), MessageBoxButtons.OK);
                        }

                        if (importedContactList.Count > 0)
                            ReportImportedContacts();
                    }
                    catch (FriendlyException err)
                    {
                        // Only FriendlyException is caught here. The cursor is reset and the error
                        // is shown without an owner.
                        if (firstVisibleForm != null)
                            firstVisibleForm.Cursor = Cursors.Default;
                        ExceptionMessageBox.Show(null, err);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the thread that owns the tray icon's program menu and re-invokes itself when
        /// called from another thread. It switches the shared FmProgress into progress mode and
        /// sets its range. For example, a count of 250 gives Maximum 250, Value 0 and an empty
        /// status.
        /// </summary>
        void importer_ExpectLargeVolumn(object sender, LargeVolumnExpectedEventArgs e)
        {
            if (trayIcon.ProgramMenu.InvokeRequired)
            {
                Action<object, LargeVolumnExpectedEventArgs> act = new Action<object, LargeVolumnExpectedEventArgs>(importer_ExpectLargeVolumn);
                trayIcon.ProgramMenu.Invoke(act, sender, e);
                return;
            }

            ShowProgressForm(GetFirstVisibleWindow());
            progressFm.Maximum = e.Count;
            progressFm.Value = 0;
            progressFm.StatusText = string.Empty;
        }

        /// <summary>
        /// Each imported item is traced by name, adds one step and shows the count, so after three
        /// items of 250 the status reads 3 / 250. Nothing happens when no progress form exists.
        /// </summary>
        void importer_ItemImportedDone(object sender, ContactListItemEventArgs e)
        {
            if (progressFm != null)
            {
                if (progressFm.InvokeRequired)
                {
                    Action<object, ContactListItemEventArgs> act = new Action<object, ContactListItemEventArgs>(importer_ItemImportedDone);
                    progressFm.Invoke(act, sender, e);
                    return;
                }

                Trace.WriteLine(e.Item.Name);
                progressFm.Increment(1);
                progressFm.StatusText = progressFm.Value.ToString() + " / " + progressFm.Maximum.ToString();
            }
        }

        void importer_ImportCompaniesFinished(object sender, ImportFinishedEventArgs e)
        {
            // Acts only when the company window is open and the batch is not empty. The call moves
            // to that window's thread, adds the items to its list and to importedContactList, and
            // refreshes the company category views when categories were imported. With the window
            // closed, the batch reaches neither list.
            if ((companyWin != null) && (e.ImportedContacts.Count > 0))
            {
                if (companyWin.Form.InvokeRequired)
                {
                    Action<object, ImportFinishedEventArgs> act = new Action<object, ImportFinishedEventArgs>(importer_ImportCompaniesFinished);
                    companyWin.Form.Invoke(act, sender, e);
                    return;
                }

                companyWin.Context.AddWithContactListItems(e.ImportedContacts);
                importedContactList.AddRange(e.ImportedContacts);

                if (e.CategoriesImported)
                    NotifyCategoriesModifiedForCompanyWin(sender, e);
            }
        }

        void importer_ImportFinished(object sender, ImportFinishedEventArgs e)
        {
            // People counterpart of importer_ImportCompaniesFinished, using personWin and
            // NotifyCategoriesModified.
            if ((personWin != null) && (e.ImportedContacts.Count > 0))
            {
                if (personWin.Form.InvokeRequired)
                {
                    Action<object, ImportFinishedEventArgs> act = new Action<object, ImportFinishedEventArgs>(importer_ImportFinished);
                    personWin.Form.Invoke(act, sender, e);
                    return;
                }

                personWin.Context.AddWithContactListItems(e.ImportedContacts);
                importedContactList.AddRange(e.ImportedContacts);

                if (e.CategoriesImported)
                    NotifyCategoriesModified(sender, e);
            }
        }

        void ReportImportedContacts()
        {
            // Lists each imported name under a count header; with two contacts the first line
            // reads The following contacts are added (2) :. A popup is used when a window is
            // visible, otherwise a dialog without owner.
            if (importedContactList.Count == 0)
                return;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format("The following contacts are added ({0}) :", importedContactList.Count));
            foreach (var item in importedContactList)
            {
                sb.AppendLine(item.Name);
            }

            Form frm = GetFirstVisibleWindow();
            if (frm == null)
                MessageDialog.Show(MessageType.Warning, sb.ToString(), null, MessageBoxButtons.OK);
            else
                MessagePopup.ShowMessage(MessageType.Warning, sb.ToString(), frm);
        }

        void importer_FailsOnImportingContact(object sender, ConfirmationEventArgs e)
        {
            // Asks whether to go on after a failed contact and sets e.Ok only on Yes. With no
            // visible window it returns at once, leaving e.Ok as the importer set it. Otherwise
            // the question is asked on that window's thread.
            Form firstVisibleForm = GetFirstVisibleWindow();

            if (firstVisibleForm == null)
                return;

            if (firstVisibleForm.InvokeRequired)
            {
                Action<object, ConfirmationEventArgs> act = new Action<object, ConfirmationEventArgs>(importer_FailsOnImportingContact);
                firstVisibleForm.Invoke(act, sender, e);
                return;
            }

            if (MessageDialog.Show(MessageType.Confirmation,
                e.Message + " Do you want to continue to import?", null, MessageBoxButtons.YesNo)
                == DialogResult.Yes)
            {
                e.Ok = true;
            }
        }


        #endregion

        #region Load default settings

        public void LoadDefaultSettings()
        {
            // Reloads field settings only; no window changes here.
            Settings.ReloadFieldSettings();
        }

        #endregion


        public bool ClosePersonAndCompany()
        {
            // Sets programShouldExit before closing, so the persistence hook lets the forms close
            // and the closing handlers record their visibility. A form still visible after Close
            // means the close was cancelled, and then false is returned. A window never created
            // counts as closed. The flag stays set even when false is returned.
            bool conclusion = true;
            bool visibleAndCanceled;
            programShouldExit = true;

            if (personWin != null)
            {
                personWin.Form.Close();
                visibleAndCanceled = personWin.Form.Visible; //Not closed, therefore cancelled
                conclusion = conclusion && (!visibleAndCanceled);
            }

            bool companyConclusion;
            if (companyWin != null)
            {
                companyWin.Form.Close();
                visibleAndCanceled = companyWin.Form.Visible; //Not closed, therefore cancelled
                companyConclusion = !visibleAndCanceled;
            }
            else
                companyConclusion = true;

            return conclusion && companyConclusion;
        }

        public void DeleteLogTables()
        {
            // Asks for confirmation with the first visible window as owner. Only on Yes does it
            // clear the sync log tables and show a popup.
            Form firstVisibleForm = GetFirstVisibleWindow();
            if (MessageBox.Show(firstVisibleForm, "This will remove logs of sync. Next sync will be slow sync.", "Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                contactsStorage.ClearLogTables();
                MessagePopup.ShowMessage(MessageType.Warning, "Sync log tables are cleared.", firstVisibleForm);
            }
        }

        /// <summary>
        /// Export all people and companies to OpenContacts XML file. All changes saved before export. 
        /// Must include Database Version of schema to facility import.
        /// </summary>
        public void ExportAllToXml()
        {
            using (SaveFileDialog fileDlg = new SaveFileDialog())
            {
                fileDlg.Filter = "XML files with contacts|*.xml";

                if (fileDlg.ShowDialog() == DialogResult.OK)
                {
                    // Builds two lists in step, so entry i of categories holds the category paths
                    // of entry i of contacts. People come first, then companies. Each contact's
                    // category ids from navData are turned into paths by the person or company
                    // lookup. For example, a person in categories 3 and 7 adds one contact and a
                    // list of two path strings at the same index.
                    List<Contact> contacts = new List<Contact>();
                    Database.CategoryRepresentation categoryRepresentation = new Pelridex.Contacts.Database.CategoryRepresentation(navData);
                    categoryRepresentation.Init();
                    IList<IList<string>> categories = new List<IList<string>>();

                    var people = contactsSearch.SearchAllPeople();
                    foreach (var item in people)
                    {
                        contacts.Add(contactsStorage.GetContact(item.Id));
                        var categoryIds = navData.GetCategoriesOfContact(item.Id);
                        List<string> categoryPaths = new List<string>();
                        foreach (var categoryId in categoryIds)
                        {
                            categoryPaths.Add(categoryRepresentation.GetCategoryPathOfPerson(categoryId));
                        }

                        categories.Add(categoryPaths);
                    }

                    var companies = contactsSearch.SearchAllCompanies();
                    foreach (var item in companies)
                    {
                        contacts.Add(contactsStorage.GetContact(item.Id));
                        var categoryIds = navData.GetCategoriesOfContact(item.Id);
                        List<string> categoryPaths = new List<string>();
                        foreach (var categoryId in categoryIds)
                        {
                            categoryPaths.Add(categoryRepresentation.GetCategoryPathOfCompany(categoryId));
                        }

                        categories.Add(categoryPaths);
                    }

                    Contacts.Xml.ContactToXml.CreateOcXml(contacts, categories, fileDlg.FileName);
                }
            }
        }

        #region Tray Icon

        /// <summary>
        /// Created by InitializeTrayIcon. The contact windows and the large-import handler use its
        /// ProgramMenu, so it must exist before they run.
        /// </summary>
        TrayIcon trayIcon;

        public void InitializeTrayIcon()
        {
            // Must be called before any contact window is shown. Its Exit event leads to
            // trayIcon_Exit.
            trayIcon = new TrayIcon(this);
            trayIcon.Exit += new EventHandler(trayIcon_Exit);
            progressFm = new FmProgress(); // The Log window takes the trace output from the start.
        }


        void trayIcon_Exit(object sender, EventArgs e)
        {
            // Application.Exit with cancel arguments closes the forms with ApplicationExitCall,
            // which the persistence hook lets through. If it throws InvalidOperationException, the
            // message is traced and only the current thread's message loop is ended.
            try
            {
                Application.Exit(new System.ComponentModel.CancelEventArgs());
            }
            catch (InvalidOperationException err)
            {
                Trace.WriteLine(err.Message);
                Application.ExitThread();
            }

        }

        #endregion

        /// <summary>
        /// One form is shared by the log and by import progress. Its ForProgress flag and title
        /// show which role it has at the moment.
        /// </summary>
        FmProgress progressFm;

        /// <summary>
        /// Log and progress are mutual exclusive.
        /// </summary>
        /// <returns></returns>
        public Form ShowProgressForm()
        {
            // Creates the form if needed, puts it in log mode and shows it without an owner when
            // it is hidden. A form that is already visible only changes mode and title.
            if (progressFm == null)
            {
                progressFm = new FmProgress();
            }

            progressFm.ForProgress = false;
            progressFm.Text = "Log";

            if (!progressFm.Visible)
                progressFm.Show();
            return progressFm;
        }

        public Form ShowProgressForm(IWin32Window owner)
        {
            // Progress-mode variant. The owner and the centre-screen position apply only when the
            // form is shown from hidden, so a form that is already visible keeps its place and
            // owner.
            if (progressFm == null)
            {
                progressFm = new FmProgress();
            }

            progressFm.ForProgress = true;
            progressFm.Text = "Progress";

            if (!progressFm.Visible)
            {
                progressFm.StartPosition = FormStartPosition.CenterScreen; //Since this has to be Open ended by doSync, so cannot set its location to the center of the owner.
                progressFm.Show(owner);
            }
            return progressFm;
        }

        /// <summary>
        /// The sync agent is built on the first Sync call and kept, with its begin and end handlers
        /// attached once.
        /// </summary>
        CxSync syncAgent;

        public void Sync()
        {
            if (syncAgent == null)
            {
                // The two change-log helpers are built from the ContactsData singleton and its
                // connection string, not from the injected contactsStorage.
                IContactsStorage contactStorage = Database.ContactsData.Instance;
                string connectionString = Pelridex.Contacts.Database.ContactsData.Instance.ConnectionString;
                Database.ChangeLogXmlToDb changeLogXmlToDb = new Pelridex.Contacts.Database.ChangeLogXmlToDb(contactStorage);
                Database.ChangeLogXmlBuilder changeLogToXml = new Pelridex.Contacts.Database.ChangeLogXmlBuilder();
                changeLogToXml.Init(connectionString, 1);

                syncAgent = new CxSync(changeLogXmlToDb, changeLogToXml);

                //Do hide and show the app when building sync result.
                syncAgent.BeginSyncEvent += delegate(object sender, MessageEventArgs args)
                   {
                       DoBeforeSync();
                       ShowCursorInThread(Cursors.WaitCursor);
                   };

                // The end of a sync restores the cursor and then brings the windows back,
                // reversing the order of the begin handler.
                syncAgent.EndSyncEvent += delegate(object sender, MessageEventArgs args)
                    {
                        ShowCursorInThread(Cursors.Default);
                        DoAfterSync();
                    };
            }

            syncAgent.Show();
        }

        void ShowCursorInThread(Cursor cursor)
        {
            // Sets the cursor on the sync form, re-invoking itself on that form's thread when
            // called from another thread.
            if (syncAgent.SyncForm.InvokeRequired)
            {
                Action<Cursor> act = new Action<Cursor>(ShowCursorInThread);
                syncAgent.SyncForm.Invoke(act, cursor);
                return;
            }

            syncAgent.SyncForm.Cursor = cursor;
        }


        void DoAfterSync()
        {
            // On the sync form's thread, shows the windows that were open before the sync, then
            // relists both windows from the database.
            if (syncAgent.SyncForm.InvokeRequired)
            {
                Action act = new Action(DoAfterSync);
                syncAgent.SyncForm.Invoke(act);
                return;
            }

            ShowPersonWinAndCompanyWin();
            RefreshAllContactLists(); //Always refresh lists
        }

        void DoBeforeSync()
        {
            // Moves to the sync form's thread first. The lists are refreshed before the windows
            // are hidden and their visibility recorded.
            if (syncAgent.SyncForm.InvokeRequired)
            {
                Action act = new Action(DoBeforeSync);
                syncAgent.SyncForm.Invoke(act);
                return;
            }

            RefreshAllContactLists(); //This is required since the local person or company win may be refreshed by pull incremental sync. Need to ensure the current displayed info has been liked to the database, and is disposed.

            HidePersonWinAndCompanyWin();
        }

        #region IDisposable

        bool disposed = false;

        /// <summary>
        /// Dispose managed resources
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // The disposed flag turns any repeat call into a no-op. Each cached window wrapper
            // that was created is disposed, along with the shared progress form.
            if (!(this.disposed))
            {
                if (disposing)
                {
                    if (personWin != null)
                        personWin.Dispose();

                    if (companyWin != null)
                        companyWin.Dispose();

                    if (companyCategoriesSelectWin != null)
                        companyCategoriesSelectWin.Dispose();

                    if (personCategoriesSelectWin != null)
                        personCategoriesSelectWin.Dispose();

                    if (predefinedFieldsWin != null)
                        predefinedFieldsWin.Dispose();

                    if (predefinedSectionsWin != null)
                        predefinedSectionsWin.Dispose();


                    if (peopleCategoriesEditWin != null)
                        peopleCategoriesEditWin.Dispose();

                    if (companiesCategoriesEditWin != null)
                        companiesCategoriesEditWin.Dispose();

                    if (commandsWin != null)
                        commandsWin.Dispose();

                    if (emailLauncherWin != null)
                        emailLauncherWin.Dispose();

                    if (optionsWin != null)
                        optionsWin.Dispose();

                    if (photoWin != null)
                        photoWin.Dispose();

                    if (personRelationshipWin != null)
                        personRelationshipWin.Dispose();

                    if (progressFm != null)
                        progressFm.Dispose();
                } // if (disposing)

                disposed = true;
            }
        }

        /// <summary>
        /// Usually called by the application and clean up managed and unmanaged resources, and suppress call to destructor.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
