/*
 * Runs jobs J06 to J12 end to end. Each test starts the application on a fresh database, opens
 * windows through the tray icon's program menu and clicks controls by name. It then checks the
 * result both in the windows and in the storage singletons the application itself uses. A
 * per-instance temp path serves as the XML file for import and export, and as the sync folder in
 * J12. Menu clicks that open a modal dialog block until it closes, so those clicks are wrapped in
 * Answering, which replies to the dialogs from the idle loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Contacts;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.Sync;
using Pelridex.Contacts.WinComponents;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// Jobs J06 to J12 through the program menu of the form factory as the start builds it.
    /// </summary>
    public class JobsBTests : IDisposable
    {
        /// <summary>
        /// These singletons are the same objects the started application works with, so a test can
        /// seed data or read results directly without going through a window.
        /// </summary>
        IContactsStorage storage = ContactsData.Instance;
        ISettingsData settings = SettingsData.Instance;
        INavigationData navigation = NavigationData.Instance;
        /// <summary>
        /// The GUID keeps repeated runs from sharing a path; J09 and J10 write an XML file here,
        /// while J12 lets sync create a folder at it and deletes that folder itself.
        /// </summary>
        string file = Path.Combine(Path.GetTempPath(), "contacts-jobs-b-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            // The value is discarded; only reading the property matters here.
            var unused = TestDatabase.Shared;
            // File.Delete does not throw when the file is absent, so tests that never wrote it
            // still dispose without error.
            File.Delete(file);
        }

        [Fact]
        public void J06_PredefinedFieldIsAddedUpdatedAndDeletedAndTheTableReloads()
        {
            using (var formFactory = Ui.StartOnNewDatabase("j06"))
            {
                Menu(formFactory, "Settings", "Predefined Fields");
                Form form = Ui.Get<AgileWin<PredefinedFieldsUC>>(formFactory, "predefinedFieldsWin").Form;
                var grid = Find<DataGridView>(form, "grid");
                // The row is looked up again on every use because the buttons reload the grid and
                // replace its rows; the lookup gives null once the field is gone.
                Func<DataGridViewRow> pager = () => grid.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => (string)r.Cells[0].Value == "Pager");

                // The new row holds name, type, action, autocomplete and multiline, and is made
                // current because the buttons act on the current row.
                grid.CurrentCell = grid.Rows[grid.Rows.Add("Pager", "num", "phone", true, false)].Cells[0];
                Click(form, "btnAdd");
                Assert.True(pager().Cells[0].ReadOnly); // a row of the reloaded schema
                grid.CurrentCell = pager().Cells[0];
                // Only MultiLine changes, so the stored values must read Num, Phone, true and now
                // true for multiline, with the first three kept from the add.
                pager().Cells["MultiLine"].Value = true;
                Click(form, "btnUpdate");
                FieldProperties stored = settings.GetPropertiesOfFields()["Pager"];
                Assert.Equal(new object[] { FieldType.Num, FieldActionType.Phone, true, true }, new object[] { stored.FieldType, stored.FieldAction, stored.AutoComplete, stored.MultiLine });

                grid.CurrentCell = pager().Cells[0];
                Click(form, "btnDelete");
                // Deletion is checked in the stored settings and in the reloaded grid.
                Assert.False(settings.GetPropertiesOfFields().ContainsKey("Pager"));
                Assert.Null(pager());
            }
        }

        [Fact]
        public void J07_FieldsOfAPredefinedSectionAreChanged()
        {
            using (var formFactory = Ui.StartOnNewDatabase("j07"))
            {
                Menu(formFactory, "Settings", "Predefined Sections");
                Form form = Ui.Get<AgileWin<PredefinedSectionsUC>>(formFactory, "predefinedSectionsWin").Form;
                // The section is selected first so that lstFields shows its fields. Removing Phone
                // and adding Mobile should append Mobile after the remaining fields.
                Find<ListBox>(form, "lstSections").SelectedItem = "Work";
                Find<ListBox>(form, "lstFields").SelectedItem = "Phone";
                Click(form, "btnRemoveField");
                Find<ComboBox>(form, "cmbFieldNames").SelectedItem = "Mobile";
                Click(form, "btnAddField");
                // The changes are stored only on save; the assertion reads them back from the
                // settings.
                Click(form, "btnSave");

                Assert.Equal(new[] { "Email", "Web", "Address", "Mobile" }, settings.GetFieldsOfPredefinedSection("Work").Cast<string>());
            }
        }

        [Fact]
        public void J08_EditedCategoriesOfPeopleReachThePeopleWindowAndTheSelectionDialog()
        {
            using (var formFactory = Ui.StartOnNewDatabase("j08"))
            {
                formFactory.ShowPersonWin();
                Func<CategoriesSelectUC> select = () => Ui.Get<AgileWin<CategoriesSelectUC>>(formFactory, "personCategoriesSelectWin").Context;
                // The selection dialog is modal, so the cancel click is queued before the call.
                // This creates that window, so later its tree can be checked for the new category.
                Ui.OnDialogShown(() => Click(select(), "btnCancel"));
                formFactory.SelectCategoriesOfPeople(new List<long>(), null);
                Menu(formFactory, "Settings", "Edit Categories of People...");
                var edit = Ui.Get<AgileWin<CategoriesEditUC>>(formFactory, "peopleCategoriesEditWin").Context;
                TreeView tree = edit.Controls.OfType<TreeView>().Single();
                // The subcategory is added under the first root node and becomes its first child.
                tree.SelectedNode = tree.Nodes[0];
                Ui.ClickMenu(edit, "Manage Categories", "Add Subcategory Last");
                TreeNode added = tree.Nodes[0].Nodes[0];
                Ui.ClickMenu(edit, "Close");

                var combo = Ui.Get<ComboBox>(Ui.Get<AgileWin<MainContactUC>>(formFactory, "personWin").Context, "categoriesComboBox");
                Assert.Contains(added.Text, combo.Items.Cast<object>().Select(i => i.ToString()));
                // Nodes.Find searches all levels; exactly one match means the already-created
                // dialog got the category once.
                Assert.Single(select().Controls.OfType<TreeView>().Single().Nodes.Find(added.Name, true));
            }
        }

        [Fact]
        public void J09_ImportShowsProgressTheAddedAndTheFailedAndRefreshesTheLists()
        {
            // Eleven names whose last letter runs from A ('A' + 0) to K ('A' + 10).
            var people = Enumerable.Range(0, 11).Select(i => "Ann Lee " + (char)('A' + i)).ToArray();
            string person = "<Contact Name='{0}' Surname='' GivenName='' MidName='' Title='' IsCompany='0'>{1}</Contact>";
            // The file has eleven people in category Imported, one contact with two Home sections
            // that should fail, and one company: thirteen contacts in all.
            File.WriteAllText(file, "<OpenContacts><Contacts>"
                + string.Concat(people.Select(n => string.Format(person, n, "<Categories><Category Name='Imported'/></Categories>")))
                + string.Format(person, "Bad Sections", "<Sections><Section Name='Home'><Fields><Field Name='Email' Value='a'/></Fields></Section><Section Name='Home'><Fields><Field Name='Phone' Value='1'/></Fields></Section></Sections>")
                + "<Contact Name='Acme Ltd' IsCompany='1'/></Contacts></OpenContacts>");
            using (var formFactory = Ui.StartOnNewDatabase("j09"))
            {
                // Both lists are shown before the import, so the test proves the import refreshes
                // windows that are already open.
                formFactory.ShowPersonWin();
                formFactory.ShowCompanyWin();

                // The path answers the open-file dialog and OK answers the error message box.
                var texts = Answering(() => Menu(formFactory, "Tools", "Import from XML..."), file, DialogResult.OK);

                Assert.Equal(new[] { "The following erros occurs when importing:\nBad Sections: There might be duplicated sections in this contact.\n" }, texts);
                using (var progress = Ui.Get<FmProgress>(formFactory, "progressFm"))
                    Assert.Equal(13, progress.Maximum);
                // The imported list keeps file order and holds only the twelve contacts that
                // succeeded.
                Assert.Equal(people.Concat(new[] { "Acme Ltd" }), Ui.Get<List<ContactListItem>>(formFactory, "importedContactList").Select(i => i.Name));
                Assert.Equal(people, Names(Ui.Get<AgileWin<MainContactUC>>(formFactory, "personWin")));
                Assert.Equal(new[] { "Acme Ltd" }, Names(Ui.Get<AgileWin<MainContactUC>>(formFactory, "companyWin")));
            }
        }

        [Fact]
        public void J10_ExportWritesAllPeopleAndCompaniesWithCategoryPathsForTheImport()
        {
            using (var formFactory = Ui.StartOnNewDatabase("j10"))
            {
                // One path creates Friends with School beneath it; the result maps each path to
                // its id.
                long school = ((ICategoryData)CategoryDataSource.Instance).AddCategories(new[] { "Friends/School" }, false, navigation)["Friends/School"];
                storage.UpdateCategoriesOfContact(Save(storage.CreateNewPerson(), "Ann Lee"), new List<long> { school });
                Save(storage.CreateNewCompany(), "Acme Ltd");

                // Only the save dialog is expected. A message box would find the answer queue
                // empty, and Dequeue would throw.
                Answering(() => Menu(formFactory, "Tools", "Export all to XML..."), file);
            }
            // A second new database, started after the first application is disposed, so anything
            // found can only come from the exported file.
            using (Ui.StartOnNewDatabase("j10-import"))
            {
                new Importer(storage, CategoryDataSource.Instance, navigation).ImportFromXml(file);

                IContactsSearch search = ContactsSearchData.Instance;
                Assert.Equal(new[] { "Acme Ltd" }, search.SearchAllCompanies().Select(c => c.Name));
                // Init must run before the representation can turn a category id back into its
                // path.
                var paths = new CategoryRepresentation(navigation);
                paths.Init();
                Assert.Equal("Friends/School", paths.GetCategoryPathOfPerson(navigation.GetCategoriesOfContact(search.SearchAllPeople().Single().Id).Single()));
            }
        }

        [Fact]
        public void J11_ClearLogTablesAsksAndEmptiesBothLogs()
        {
            using (var formFactory = Ui.StartOnNewDatabase("j11"))
            {
                // The field is set, saved, cleared and saved again, and a second person is
                // deleted; together these are expected to leave two log rows.
                Person ann = storage.CreateNewPerson();
                ann.Sections[0].Fields[0].Value = "ann@example.com";
                ann = (Person)storage.GetContact(Save(ann, "Ann Lee"));
                ann.Sections[0].Fields[0].Value = string.Empty;
                storage.SaveContact(ann);
                storage.DeleteContact(Save(storage.CreateNewPerson(), "Bob Hay"));
                Assert.Equal(2, Logged());

                // No leaves one message, the question, and the log untouched.
                Assert.Single(Answering(() => Menu(formFactory, "Tools", "Clear Log Tables of Sync"), null, DialogResult.No));
                Assert.Equal(2, Logged());
                // Yes answers the question, and OK answers the notice that follows.
                var texts = Answering(() => Menu(formFactory, "Tools", "Clear Log Tables of Sync"), null, DialogResult.Yes, DialogResult.OK);
                Assert.Equal(0, Logged());
                Assert.Equal("Sync log tables are cleared.", texts.Last()); // no window shows the notice
            }
        }

        [Fact]
        public void J12_SyncHidesTheWindowsAndBringsThemBackWithRefreshedLists()
        {
            using (var formFactory = Ui.StartOnNewDatabase("j12"))
            {
                formFactory.ShowPersonWin();
                var personWin = Ui.Get<AgileWin<MainContactUC>>(formFactory, "personWin");
                Save(storage.CreateNewPerson(), "Ann Lee");
                // Ann was saved straight to storage, so the open list does not show her yet; her
                // name after sync proves the list was refreshed.
                Assert.Empty(Names(personWin));
                // Opening Sync creates the agent and its form, which are then reached by field
                // name.
                Menu(formFactory, "Sync");
                var agent = Ui.Get<CxSync>(formFactory, "syncAgent");
                bool? visibleInSync = null;
                // Records visibility while sync runs, to prove the windows were hidden then.
                agent.BeginSyncEvent += (sender, e) => visibleInSync = personWin.Form.Visible;
                var boxes = Ui.AllControls(agent.SyncForm).OfType<TextBox>().ToList();
                boxes[0].Text = file;
                // The agent is disposed once the click returns.
                using (agent)
                    Ui.AllControls(agent.SyncForm).OfType<Button>().Single(b => b.Text == "Sync").PerformClick();
                Directory.Delete(file, true);

                // The last text box carries the sync status.
                Assert.StartsWith("Sync done", boxes.Last().Text);
                Assert.False(visibleInSync);
                Assert.True(personWin.Form.Visible);
                Assert.Equal(new[] { "Ann Lee" }, Names(personWin));
            }
        }

        /// <summary>
        /// Sets the name, saves, and returns the id storage assigned.
        /// </summary>
        long Save(Contact contact, string name)
        {
            contact.FullName = name;
            return storage.SaveContact(contact).Id;
        }

        /// <summary>
        /// Opens its own connection with the application's connection string. It adds both log
        /// counts in one query against rdb$database, Firebird's single-row system table.
        /// </summary>
        static int Logged()
        {
            using (var connection = new FbConnection(ContactsData.Instance.ConnectionString))
            using (var command = new FbCommand("select (select count(*) from DeletionLog) + (select count(*) from FieldDeletionLog) from rdb$database", connection))
            {
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Captions run from the top-level item down.
        /// </summary>
        static void Menu(FormFactory formFactory, params string[] path)
        {
            Ui.ClickMenu(Ui.Get<TrayIcon>(formFactory, "trayIcon").ProgramMenu, path);
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all levels; Single throws unless exactly one control has the name.
            return (T)root.Controls.Find(name, true).Single();
        }

        static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        /// <summary>
        /// Gives the text each item of the window's contact list shows.
        /// </summary>
        static string[] Names(AgileWin<MainContactUC> win)
        {
            var list = Ui.Get<ContactListUC<ContactListItem>>(win.Context, "contactListUC");
            return list.Controls.OfType<ListBox>().Single().Items.Cast<object>().Select(i => i.ToString()).ToArray();
        }

        /// <summary>
        /// Runs action while each modal dialog is answered once it waits: a file dialog with path,
        /// a message box with the next answer. Gives the texts of the message boxes.
        /// </summary>
        static List<string> Answering(Action action, string path, params DialogResult[] answers)
        {
            var texts = new List<string>();
            // Idle can fire again before an answered dialog closes; this set keeps a dialog from
            // being answered twice.
            var answered = new HashSet<Form>();
            var next = new Queue<DialogResult>(answers);
            // Mono's file dialog opens in the folder stored in ~/.mono/mwf_config, which may be the
            // test output of a checkout deleted since; then it complains before it opens.
            if (path != null)
                File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "mwf_config"));
            // Idle is raised while a modal loop waits, so the answers run inside the blocking menu
            // click.
            EventHandler idle = delegate
            {
                // Takes the newest modal form not yet answered.
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !answered.Contains(f));
                if (dialog == null)
                    return;
                answered.Add(dialog);
                var controls = Ui.AllControls(dialog).ToList();
                // Only the file dialog has combo boxes, which is how it is told from a message
                // box.
                if (controls.OfType<ComboBox>().Any())
                {
                    // The file name box is the plain, editable combo; derived combo types are
                    // skipped.
                    controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                    controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                }
                else
                {
                    texts.Add(Ui.Get<string>(dialog, "msgbox_text"));
                    // Setting DialogResult closes the modal form. Dequeue throws when more message
                    // boxes come than answers were given.
                    dialog.DialogResult = next.Dequeue();
                }
            };
            Application.Idle += idle;
            try
            {
                action();
            }
            finally
            {
                // The handler is removed even if the action throws, so later tests cannot have
                // their dialogs answered by it.
                Application.Idle -= idle;
            }
            return texts;
        }
    }
}
