/*
 * Tests J14 to J22 drive the People and Companies windows. A test seeds contacts through the
 * storage singletons, then opens a window through FormFactory and works it by menu captions,
 * control names and label text. Results are checked both in the window's list and by reading
 * storage back. Dialogs opened by a menu are modal, so Pick and Relate queue their answers with
 * Ui.OnDialogShown before the click that opens them. xUnit builds a new instance for every test,
 * so each test starts its own database and disposes its factory afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelridex.Contacts;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// J14-J22: the People and Companies windows, driven through FormFactory and their menus.
    /// </summary>
    public class JobsCTests : IDisposable
    {
        /// <summary>
        /// Built once per test instance, so every test runs against its own new database.
        /// </summary>
        readonly FormFactory formFactory = Ui.StartOnNewDatabase("jobs-c");
        readonly IContactsStorage storage = ContactsData.Instance;
        readonly INavigationData navigation = NavigationData.Instance;
        readonly IContactsSearch search = ContactsSearchData.Instance;
        readonly ICategoryData categories = CategoryDataSource.Instance;

        public void Dispose() => formFactory.Dispose();

        /// <summary>
        /// The id goes straight to ShowPersonWin; tests that need a contact open pass its id.
        /// </summary>
        MainContactUC People(long id = 0)
        {
            formFactory.ShowPersonWin(id);
            return Ui.Get<AgileWin<MainContactUC>>(formFactory, "personWin").Context;
        }

        MainContactUC Companies()
        {
            formFactory.ShowCompanyWin();
            return Ui.Get<AgileWin<MainContactUC>>(formFactory, "companyWin").Context;
        }

        /// <summary>
        /// Adds one section named Main and reads the strings two at a time as name and value.
        /// Email, a, Phone, 1 gives two fields; an odd count throws at the last name. With no
        /// strings the section stays empty.
        /// </summary>
        long Save(Contact contact, params string[] namesAndValues)
        {
            contact.Sections.Add(new Section("Main"));
            for (int i = 0; i < namesAndValues.Length; i += 2)
                contact.Sections[0].AddField(namesAndValues[i], namesAndValues[i + 1]);
            return storage.SaveContact(contact).Id;
        }

        long Person(string name, params string[] fields) => Save(new Person(0, name, "", "", "", "", ""), fields);

        static T Find<T>(Control root, Func<T, bool> match) where T : Control => Ui.AllControls(root).OfType<T>().First(match);

        /// <summary>
        /// Takes the first contact list in the window.
        /// </summary>
        static ListBox List(Control window) => Ui.Get<ListBox>(Find<ContactListUC<ContactListItem>>(window, l => true), "listBox1");

        static string[] Names(Control window) => List(window).Items.Cast<object>().Select(i => i.ToString()).ToArray();

        static ToolStripDropDown ListMenu(Control window) => Ui.Get<ContextMenuStrip>(window, "menuContactList");

        /// <summary>
        /// Assumes the text box comes right after its label in the parent's Controls.
        /// </summary>
        static TextBox Box(Control window, string caption)
        {
            Control label = Find<Label>(window, c => c.Text == caption);
            return (TextBox)label.Parent.Controls[label.Parent.Controls.IndexOf(label) + 1];
        }

        // The field, entered as a click would enter it.
        static FieldUC Field(Control window, string name, string value = null)
        {
            // A null value matches any value; J19 passes an empty one to pick the newly added
            // empty Email.
            FieldUC field = Find<FieldUC>(window, f => f.FieldName == name && (value == null || f.FieldValue == value));
            field.Controls.Find("valueTextBox", false)[0].Focus();
            // DoEvents lets the focus messages be handled, so menus that act on the current field
            // see this one.
            Application.DoEvents();
            return field;
        }

        [Fact]
        public void J14_QuickSearchListsByInitialOrByNameWithPeopleAndCompaniesApart()
        {
            Person("John Smith");
            Person("Jane Doe");
            Person("Bob Jones");
            Save(new Company(0, "Jones Ltd", ""));
            MainContactUC people = People();
            // The list is ordered by full name.
            Assert.Equal(new[] { "Bob Jones", "Jane Doe", "John Smith" }, Names(people));

            ToolStripTextBox searchBox = Ui.Get<ToolStripTextBox>(people, "searchTextBox");
            // A nonzero width shows the search box really takes space in the toolbar.
            Assert.NotEqual(0, searchBox.Width);
            // The order is not asserted for the initial, so the names are sorted before comparing.
            searchBox.Text = "J";
            Assert.Equal(new[] { "Jane Doe", "John Smith" }, Names(people).OrderBy(n => n));
            // Jo matches Jones and John but not Jane, and the company Jones Ltd stays out of the
            // people list.
            searchBox.Text = "Jo";
            Assert.Equal(new[] { "Bob Jones", "John Smith" }, Names(people));
            Assert.Equal(new[] { "Jones Ltd" }, Names(Companies()));
        }

        [Fact]
        public void J15_NewPersonIsSavedWithSplitName()
        {
            MainContactUC window = People();
            OCServerSettings.Instance.ReloadFieldSettings();
            Ui.ClickMenu(window, "Record", "New");
            // A new person shows the Personal and Work sections, but only the one field given a
            // value is expected back after saving.
            Assert.Equal(new[] { "Personal", "Work" }, Ui.AllControls(window).OfType<SectionUc>().Select(s => s.Model.Name));
            Box(window, "Full Name:").Text = "Mary Lee";
            Field(window, "Email").FieldValue = "mary@example.com";
            Ui.ClickMenu(window, "Record", "Save");

            Assert.Equal(new[] { "Mary Lee" }, Names(window));
            var saved = (Person)storage.GetContact(search.SearchAllPeople().Single().Id);
            // Mary Lee is stored with surname Lee and given name Mary.
            Assert.Equal(new[] { "Lee", "Mary" }, new[] { saved.Surname, saved.GivenName });
            Assert.Equal("mary@example.com", saved.Sections.Single().Fields.Single().Value);
        }

        [Fact]
        public void J16_NewCompanyIsSavedThenEditedInPlace()
        {
            MainContactUC window = Companies();
            Ui.ClickMenu(window, "Record", "New");
            Box(window, "Name:").Text = "Acme";
            Ui.ClickMenu(window, "Record", "Save");
            Box(window, "Name:").Text = "Acme Ltd";
            // The second save edits the stored company, so only one remains.
            Ui.ClickMenu(window, "Record", "Save");

            Assert.Equal(new[] { "Acme Ltd" }, Names(window));
            Assert.Equal("Acme Ltd", search.SearchAllCompanies().Single().Name);
        }

        [Fact]
        public void J17_OpenedContactIsUpdatedOrDiscardedAndAnEmptyNameRefused()
        {
            long id = Person("John Smith", "Email", "john@example.com");
            MainContactUC window = People();
            List(window).SelectedIndex = 0;
            // The selected contact is opened through the list's context menu.
            Ui.ClickMenu(ListMenu(window), "Edit");
            Box(window, "Title:").Text = "Dr";
            Field(window, "Email").FieldValue = "js@example.com";
            Ui.ClickMenu(window, "Record", "Save");
            var saved = (Person)storage.GetContact(search.SearchAllPeople().Single().Id);
            Assert.Equal(new[] { "Dr", "js@example.com" }, new[] { saved.Title, saved.Sections[0].Fields[0].Value });

            Box(window, "Title:").Text = "Prof";
            // Discarding brings back the last saved title, Dr, not Prof.
            Ui.ClickMenu(window, "Record", "Discard Changes");
            Assert.Equal("Dr", Box(window, "Title:").Text);

            string caption = null;
            // The caption is read when the dialog shows, and the dialog is answered with OK.
            Ui.OnDialogShown(() => caption = Application.OpenForms.Cast<Form>().Last().Text);
            Ui.AnswerNextDialog(DialogResult.OK);
            Box(window, "Full Name:").Text = "";
            Ui.ClickMenu(window, "Record", "Save");
            Assert.Equal("Warning", caption);
            // The refused save leaves the stored name unchanged.
            Assert.Equal("John Smith", storage.GetContact(id).FullName);

            // A new record that is discarded stores nothing and leaves the form empty.
            Ui.ClickMenu(window, "Record", "New");
            Box(window, "Full Name:").Text = "Not Kept";
            Ui.ClickMenu(window, "Record", "Discard Changes");
            Assert.Equal(new[] { "John Smith" }, search.SearchAllPeople().Select(i => i.Name));
            Assert.Equal("", Box(window, "Full Name:").Text);
        }

        [Fact]
        public void J18_CurrentAndSelectedContactsAreDeletedAfterConfirmation()
        {
            long ann = Person("Ann Lee");
            Person("Bob Hill");
            Person("Cy Young");
            MainContactUC window = People(ann);
            // No keeps the contact, and Yes below deletes it.
            Ui.AnswerNextDialog(DialogResult.No);
            Ui.ClickMenu(window, "Record", "Delete");
            Assert.NotNull(storage.GetContact(ann));

            Ui.AnswerNextDialog(DialogResult.Yes);
            Ui.ClickMenu(window, "Record", "Delete");
            Assert.Null(storage.GetContact(ann));
            Assert.Equal(new[] { "Bob Hill", "Cy Young" }, Names(window));
            Assert.Equal("", Box(window, "Full Name:").Text);

            // After Select all, a single confirmation deletes every listed contact.
            Ui.ClickMenu(ListMenu(window), "Select all");
            Ui.AnswerNextDialog(DialogResult.Yes);
            Ui.ClickMenu(ListMenu(window), "Delete");
            Assert.Empty(Names(window));
            Assert.Empty(search.SearchAllPeople());
        }

        [Fact]
        public void J19_FieldsAndSectionsAreEditedThroughTheMenus()
        {
            long id = Person("Tom Hill", "Email", "tom@example.com", "Phone", "111");
            MainContactUC window = People(id);
            // Focusing Phone makes it the field that Move Field Up moves, above Email.
            Field(window, "Phone");
            Ui.ClickMenu(window, "Field", "Move Field Up");
            Ui.ClickMenu(window, "Section", "Add Section");
            // A section added from the menu starts with an empty name, which is how it is found.
            SectionUc extra = Find<SectionUc>(window, s => s.Model.Name == "");
            Ui.Get<TextBox>(extra, "sectionNameTextBox").Text = "Extra";
            Ui.ClickMenu(window, "Section", "Edit Notes");
            Ui.Get<TextBox>(extra, "memoTextBox").Text = "met at a fair";
            // Moving Extra up puts it before Main; the Work section added next comes last.
            Ui.ClickMenu(window, "Section", "Move Up");

            // Ctrl+3 in a field adds the third predefined section, Work.
            Control box = Field(window, "Email").Controls.Find("valueTextBox", false)[0];
            // ProcessCmdKey is protected, so it is called through reflection with a message built
            // on the box's handle.
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(box, new object[] { Message.Create(box.Handle, 0x100, IntPtr.Zero, IntPtr.Zero), Keys.Control | Keys.D3 });
            // The Work section's Email is the empty one, which tells it apart from Main's.
            Field(window, "Email", "").FieldValue = "hill@work.example";
            Ui.ClickMenu(window, "Record", "Save");

            Contact saved = storage.GetContact(id);
            Assert.Equal(new[] { "Extra", "Main", "Work" }, saved.Sections.Select(s => s.Name));
            Assert.Equal("met at a fair", saved.Sections[0].Memo);
            Assert.Equal(new[] { "Phone", "Email" }, saved.Sections[1].Fields.Select(f => f.Name));
            // Shown again, the section without fields has its notes below its name.
            extra = Find<SectionUc>(window, s => s.Model.Name == "Extra");
            Assert.True(Ui.Get<Panel>(extra, "memoPanel").Top >= Ui.Get<Panel>(extra, "sectionPanel").Bottom);
        }

        [Fact]
        public void J20_CategoriesOfTheContactAndOfSelectedContactsAreReplacedOrKept()
        {
            long work = categories.AddCategory("Work", 0, 0, false);
            long family = categories.AddCategory("Family", 1, 0, false);
            long ann = Person("Ann Lee");
            long bob = Person("Bob Hill");
            MainContactUC window = People(ann);

            // The answer is queued before the menu opens the dialog.
            Pick(work, true);
            Ui.ClickMenu(window, "Record", "Categories");
            Assert.Equal(new[] { work }, navigation.GetCategoriesOfContact(ann));
            // The window is enabled again once the dialog is done.
            Assert.True(window.ParentForm.Enabled);

            Ui.ClickMenu(ListMenu(window), "Select all");
            // With keep existing, Ann keeps Work and gains Family, while Bob gets Family alone.
            Pick(family, true);
            Ui.ClickMenu(ListMenu(window), "Categories");
            Assert.Equal(new[] { work, family }, navigation.GetCategoriesOfContact(ann).OrderBy(c => c));
            Assert.Equal(new[] { family }, navigation.GetCategoriesOfContact(bob));

            // Without keep existing, the pick replaces the categories of every selected contact,
            // leaving only Work.
            Pick(work, false);
            Ui.ClickMenu(ListMenu(window), "Categories");
            Assert.Equal(new[] { work }, navigation.GetCategoriesOfContact(ann));
            Assert.Equal(new[] { work }, navigation.GetCategoriesOfContact(bob));
        }

        // Answers the next categories dialog with only this category checked.
        void Pick(long category, bool keepExisting)
        {
            // Only the children of the first root node are set; each node's Name holds a category
            // id as text.
            Ui.OnDialogShown(() =>
            {
                var uc = Ui.Get<AgileWin<CategoriesSelectUC>>(formFactory, "personCategoriesSelectWin").Context;
                foreach (TreeNode node in Find<TreeView>(uc, t => true).Nodes[0].Nodes)
                    node.Checked = node.Name == category.ToString();
                ((CheckBox)uc.Controls.Find("keepExistingCheckBox", true)[0]).Checked = keepExisting;
                ((Button)uc.Controls.Find("btnOK", true)[0]).PerformClick();
            });
        }

        [Fact]
        public void J21_CategoriesComboFiltersTheList()
        {
            long work = categories.AddCategory("Work", 0, 0, false);
            // Clients is created under Work, so Ann is only in Work's subtree.
            storage.UpdateCategoriesOfContact(Person("Ann Lee"), new[] { categories.AddCategory("Clients", 0, work, false) });
            storage.UpdateCategoriesOfContact(Person("Bob Hill"), new[] { work });
            Person("Cy Young");
            MainContactUC window = People();
            ComboBox combo = Ui.Get<ComboBox>(window, "categoriesComboBox");
            // FindStringExact gives -1 for unknown text, which clears the selection.
            Action<string> pick = text => combo.SelectedIndex = combo.FindStringExact(text);

            // Work alone lists only direct members; with subcategories, Ann comes in through
            // Clients.
            pick("Work");
            Assert.Equal(new[] { "Bob Hill" }, Names(window));
            pick("Work with subcategories");
            Assert.Equal(new[] { "Ann Lee", "Bob Hill" }, Names(window));
            pick("All Categories");
            Assert.Equal(new[] { "Ann Lee", "Bob Hill", "Cy Young" }, Names(window));
        }

        [Fact]
        public void J22_CompanyIsLinkedChangedOpenedAndBroken()
        {
            long acme = Save(new Company(0, "Acme", ""), "Email", "info@acme.example");
            long ann = Person("Ann Lee");
            MainContactUC companies = Companies();
            // Acme is selected in the companies list; Link Company is expected to link that
            // company.
            List(companies).SelectedIndex = 0;
            MainContactUC window = People(ann);
            ToolStripItem action = Ui.Get<ToolStripItem>(window, "btnAction"), more = Ui.Get<ToolStripItem>(window, "btnMore");
            // The toolbar bounds are kept to compare after the tabs are switched back.
            var toolbar = new[] { action.Bounds, more.Bounds };
            Find<TabControl>(window, t => true).SelectedIndex = 1;
            ListBox links = Ui.Get<ListBox>(Find<ContactListUC<Relationship>>(window, l => true), "listBox1");

            Relate("Manager");
            Ui.ClickMenu(window, "Companies", "Link Company");
            Assert.Equal("Acme  <Manager)", links.Items[0].ToString());
            links.SelectedIndex = 0;
            Relate("Director");
            // The changed relationship reaches storage only after the save.
            Ui.ClickMenu(window, "Companies", "Change Relationship");
            Ui.ClickMenu(window, "Record", "Save");
            Assert.Equal(new Relationship(acme, "Director"), storage.GetContact(ann).Companies.Single());

            Ui.ClickMenu(companies, "Record", "New");
            // Edit Company shows the linked company in the companies window, replacing the new
            // record.
            Ui.ClickMenu(window, "Companies", "Edit Company");
            Assert.Equal("Acme", Box(companies, "Name:").Text);

            links.SelectedIndex = 0;
            // The link is removed once it is selected, broken and saved.
            Ui.ClickMenu(window, "Companies", "Break Relationship");
            Ui.ClickMenu(window, "Record", "Save");
            Assert.Empty(storage.GetContact(ann).Companies);

            // Back on Details, Action and >> are back where the tab menu pushed them out.
            Find<TabControl>(window, t => true).SelectedIndex = 0;
            Assert.Equal(toolbar, new[] { action.Bounds, more.Bounds });
        }

        // Answers the next relationship dialog with this relationship.
        void Relate(string relationship)
        {
            // The combo's text is set directly, so the relationship does not have to be one of its
            // items.
            Ui.OnDialogShown(() =>
            {
                var uc = Ui.Get<AgileWin<RelationshipUc>>(formFactory, "personRelationshipWin").Context;
                uc.Controls.Find("cmbRelationship", true)[0].Text = relationship;
                ((Button)uc.Controls.Find("btnOk", true)[0]).PerformClick();
            });
        }
    }
}
