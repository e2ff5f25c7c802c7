/*
 * Drives the person, company and category editor controls on one hidden-away test form and checks
 * what reaches the database after each edit. Every test builds a control, hosts it through Show so
 * it has handles and can take focus, and then acts on it through the same public members its host
 * windows call. The helper methods below find inner controls by caption, name or position, because
 * the tests reach fields, sections and tree nodes only through the control tree. Contacts and
 * categories are written through the shared ContactsData and NavigationData singletons and read
 * back through them, so each test checks a full save and read round trip.
 */
using System;
using System.Collections.Generic;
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
    /// The 012 editor controls, driven the way MainContactUC and FormFactory drive them.
    /// </summary>
    public class EditorControlsTests : IDisposable
    {
        /// <summary>
        /// Storage and navigation are process-wide singletons that all tests share. Each test gets
        /// its own form, because xUnit creates a new instance of the class for every test.
        /// </summary>
        readonly IContactsStorage storage = ContactsData.Instance;
        readonly INavigationData navigation = NavigationData.Instance;
        readonly Form form = new Form();

        /// <summary>
        /// Fixed categories for the select control, which never reach the database. The node Name
        /// of each category is its id as text, so Find("3") locates the third entry.
        /// </summary>
        static readonly IList<CategoryData> categories = new[]
        {
            new CategoryData(1, "Family", 0, 0),
            new CategoryData(2, "Work", 0, 1),
            new CategoryData(3, "Clients", 2, 0),
        };

        public EditorControlsTests()
        {
            // Reading TestDatabase.Shared forces it to be set up before any test touches the
            // storage singletons.
            var unused = TestDatabase.Shared;
        }

        public void Dispose()
        {
            // Disposing the form also disposes every control Show added to it.
            form.Dispose();
        }

        [Fact]
        public void PersonEditedInPersonUCIsSavedWithFieldsAndSectionsInOrder()
        {
            // Id 0 marks a new contact, and the id that SaveContact returns is the one the storage
            // assigned.
            var person = new Person(0, "Tom Hill", "Hill", "Tom", "", "", "");
            person.Sections.Add(NewSection("Personal", "Email", "tom@example.com", "Phone", "111", "Mobile", "222"));
            person.Sections.Add(NewSection("Work", "Email", "hill@example.com"));
            long id = storage.SaveContact(person).Id;

            var uc = Show(new PersonUC(FieldSettings.Instance));
            // The control gets the stored copy, so the sections and fields carry database ids and
            // the later save updates this row.
            uc.Person = (Person)storage.GetContact(id);
            Box(uc, "Full Name:").Text = "Tom A. Hill";
            Box(uc, "Given Name:").Text = "Tommy";

            // Fields: add Web after Email, move Mobile up, delete Email.
            FocusOn(FieldsOf(uc, "Personal")[0]);
            // AddField inserts after the focused field, so Email, Phone, Mobile becomes Email,
            // new, Phone, Mobile, and the new field sits at index 1.
            uc.AddField();
            FieldUC web = FieldsOf(uc, "Personal")[1];
            web.FieldName = "Web";
            web.FieldValue = "tom.example.com";
            FocusOn(FieldsOf(uc, "Personal")[3]);
            // The focused Mobile moves up past Phone, which gives Email, Web, Mobile, Phone.
            uc.MoveFieldUp();
            FocusOn(FieldsOf(uc, "Personal")[0]);
            uc.DeleteField();

            // Sections: delete Work, add a section after Personal with a field, move it up.
            FocusOn(FieldsOf(uc, "Work")[0]);
            uc.DeleteSection();
            FocusOn(FieldsOf(uc, "Personal")[0]);
            uc.InsertBlankSection();
            // The predicate picks out the newly inserted section as the only one whose model has
            // no name and no fields. Single throws if that stops being unique.
            SectionUc extra = Sections(uc).Single(s => s.Model.Name == "" && s.Model.Fields.Count == 0);
            ((TextBox)extra.Controls.Find("sectionNameTextBox", true)[0]).Text = "Extra";
            // The focus is now inside the new section, so the field is added there, and
            // MoveSectionUp then moves that section ahead of Personal.
            uc.AddField();
            FieldUC skype = All(extra).OfType<FieldUC>().Single();
            skype.FieldName = "Skype";
            skype.FieldValue = "tom.hill";
            uc.MoveSectionUp();

            Assert.True(uc.Modified);
            // UpdateModel copies the control's contents into the Person. The model still holds a
            // blank entry in each deleted slot: the last section and the first field of Personal.
            uc.UpdateModel();
            Assert.Equal("Tom A. Hill", uc.Person.FullName);
            Assert.Equal(new[] { "Extra", "Personal", "" }, uc.Person.Sections.Select(s => s.Name));
            Assert.Equal(new[] { "", "Web", "Mobile", "Phone" }, uc.Person.Sections[1].Fields.Select(f => f.Name));

            // Saving the same Person again must update the existing row, so the id read back
            // equals the first one. The blank entries no longer appear in the stored copy.
            var read = (Person)storage.GetContact(storage.SaveContact(uc.Person).Id);
            Assert.Equal(id, read.Id);
            Assert.Equal(new[] { "Tom A. Hill", "Hill", "Tommy" }, new[] { read.FullName, read.Surname, read.GivenName });
            Assert.Equal(new[] { "Extra", "Personal" }, read.Sections.Select(s => s.Name));
            Assert.Equal(new[] { "Skype=tom.hill" }, read.Sections[0].Fields.Select(f => f.Name + "=" + f.Value));
            Assert.Equal(new[] { "Web=tom.example.com", "Mobile=222", "Phone=111" },
                read.Sections[1].Fields.Select(f => f.Name + "=" + f.Value));
        }

        [Fact]
        public void CompanyEditedInCompanyUCIsSavedAndItsFieldsFollowTheSchema()
        {
            var company = new Company(0, "Acme", "");
            company.Sections.Add(NewSection("Company", "Email", "info@acme.example", "City", "Sydney"));
            long id = storage.SaveContact(company).Id;

            var uc = Show(new CompanyUC(FieldSettings.Instance));
            bool associatedTab = false;
            // The flag records whether the control reports its Associated tab as selected.
            uc.AssociatedTabActivated += delegate { associatedTab = true; };
            uc.Company = (Company)storage.GetContact(id);

            // City is an autocomplete field; Address is multiline once picked as a field's name.
            FieldUC email = FieldsOf(uc, "Company")[0];
            FieldUC city = FieldsOf(uc, "Company")[1];
            // The value box of an autocomplete field suggests and appends as the user types.
            Assert.Equal(AutoCompleteMode.SuggestAppend, ValueBox(city).AutoCompleteMode);
            Assert.False(ValueBox(email).Multiline);
            // The name is changed while the name combo has focus, and the value box switches to
            // multiline only after the field's value is focused again.
            email.Controls.Find("nameComboBox", false)[0].Focus();
            email.FieldName = "Address";
            FocusOn(email);
            Assert.True(ValueBox(email).Multiline);
            email.FieldValue = "1 Main St";

            Box(uc, "Name:").Text = "Acme Ltd";
            // The Contacts tab is hidden for a company; the Associated tab is still reported as such.
            uc.Controls.Find("tabControl1", true).Cast<TabControl>().Single().SelectedIndex = 2;
            Assert.True(associatedTab);

            uc.UpdateModel();
            var read = (Company)storage.GetContact(storage.SaveContact(uc.Company).Id);
            Assert.Equal(id, read.Id);
            Assert.Equal("Acme Ltd", read.FullName);
            // The renamed field keeps its place, ahead of City, in the stored section.
            Assert.Equal(new[] { "Address=1 Main St", "City=Sydney" }, read.Sections[0].Fields.Select(f => f.Name + "=" + f.Value));
        }

        [Fact]
        public void CategoriesEditUCAddsRenamesMovesAndDeletesCategories()
        {
            // The control edits the categories in storage directly, so every menu action can be
            // checked at once through Stored.
            var uc = new CategoriesEditUC(CategoryDataSource.Instance, false);
            uc.RefreshCategories(navigation.GetCategories(false));
            Show(uc);
            TreeView tree = uc.Controls.OfType<TreeView>().Single();
            // tree.Nodes[0] is the root, so the new top category is added under it. Its node Name
            // holds the database id that later lookups use.
            TreeNode top = AddAndRename(uc, tree.Nodes[0], "Editor test");
            string topId = top.Name;

            TreeNode family = AddAndRename(uc, top, "Family");
            TreeNode work = AddAndRename(uc, top, "Work");

            // Opened again, a move alone is a change.
            form.Controls.Clear();
            // The control is rebuilt from storage, so no unsaved state from the first control is
            // left over.
            uc = Show(new CategoriesEditUC(CategoryDataSource.Instance, false));
            uc.RefreshCategories(navigation.GetCategories(false));
            tree = uc.Controls.OfType<TreeView>().Single();
            tree.SelectedNode = tree.Nodes.Find(work.Name, true)[0];
            ClickMenu(uc, "Move  Up");
            Assert.True(uc.Modified);
            // Each string is "name parentId orderNo". Moving Work up swaps the order numbers, from
            // 0 and 1 to 1 and 0.
            Assert.Equal(new[] { "Family " + topId + " 1", "Work " + topId + " 0" }, Stored(family, work));

            tree.SelectedNode = tree.Nodes.Find(work.Name, true)[0];
            ClickMenu(uc, "Move One Level Down");
            // Moving Work one level down makes it the first child of Family, its preceding
            // sibling, at order 0, and Family returns to order 0.
            Assert.Equal(new[] { "Family " + topId + " 0", "Work " + family.Name + " 0" }, Stored(family, work));

            tree.SelectedNode = tree.Nodes.Find(topId, true)[0];
            // The queued Yes answers the confirmation that the delete shows.
            Ui.AnswerNextDialog(DialogResult.Yes);
            ClickMenu(uc, "Delete Selected Category");
            // Deleting the top category also removes both of its subcategories from storage.
            Assert.Empty(Stored(top, family, work));
        }

        [Fact]
        public void SectionWithoutNotesIsNotModifiedWhenShown()
        {
            var person = new Person(7, "Uma Hill", "Hill", "Uma", "", "", "");
            // The section is given null as its third argument, and merely showing it must not mark
            // the control as modified.
            person.Sections.Add(new Section(8, "Personal", null));
            var uc = Show(new PersonUC(FieldSettings.Instance));
            uc.Person = person;
            Assert.False(uc.Modified);
        }

        [Fact]
        public void CategoriesSelectUCReturnsCheckedCategoriesOrNullWhenCancelled()
        {
            var uc = new CategoriesSelectUC();
            uc.Dock = DockStyle.Fill;
            form.Controls.Add(uc);
            uc.RefreshCategories(categories);
            // Category 1 starts checked. Bolding category 3 only changes how it is displayed, and
            // it stays unchecked.
            uc.CheckCategories(new List<long> { 1 });
            uc.BoldCategories(new List<long> { 3 });
            TreeView tree = uc.Controls.OfType<TreeView>().Single();

            // The action runs once the dialog opened by GetCheckedCategoriesForContacts is
            // showing. It checks 3, clears Keep Existing and confirms, so the result is 1 and 3.
            Ui.OnDialogShown(() =>
            {
                tree.Nodes.Find("3", true)[0].Checked = true;
                ((CheckBox)uc.Controls.Find("keepExistingCheckBox", true)[0]).Checked = false;
                ((Button)uc.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            CategoriesToBeDefined result = uc.GetCheckedCategoriesForContacts();
            Assert.Equal(new long[] { 1, 3 }, result.CategoryIds);
            Assert.False(result.KeepExistingCategories);

            Ui.OnDialogShown(() => ((Button)uc.Controls.Find("btnCancel", true)[0]).PerformClick());
            // Cancelling the dialog makes GetCheckedCategories return null rather than an empty
            // list.
            Assert.Null(uc.GetCheckedCategories());
        }

        T Show<T>(T control) where T : Control
        {
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            // Showing the form creates the window handles, which the Focus calls and the posted
            // messages need.
            form.Show();
            return control;
        }

        static Section NewSection(string name, params string[] namesAndValues)
        {
            var section = new Section(name);
            // namesAndValues alternates name and value. An odd count would make namesAndValues[i +
            // 1] run past the end.
            for (int i = 0; i < namesAndValues.Length; i += 2)
                section.AddField(namesAndValues[i], namesAndValues[i + 1]);
            return section;
        }

        static IEnumerable<Control> All(Control control)
        {
            // Depth-first and pre-order: each control comes before its own descendants.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>
        /// The text box that follows a caption in the header section.
        /// </summary>
        static TextBox Box(Control root, string caption)
        {
            Control label = All(root).Single(c => c is Label && c.Text == caption);
            // The text box is the entry right after the label in its parent's Controls collection,
            // so the lookup relies on the order of that collection, not on screen layout.
            return (TextBox)label.Parent.Controls[label.Parent.Controls.IndexOf(label) + 1];
        }

        static IEnumerable<SectionUc> Sections(Control root)
        {
            return All(root).OfType<SectionUc>();
        }

        static FieldUC[] FieldsOf(Control root, string sectionName)
        {
            SectionUc section = Sections(root).Single(s => s.Model.Name == sectionName);
            // Ordering by Top gives the order on screen, which is what the [0] and [3] indices in
            // the tests mean.
            return All(section).OfType<FieldUC>().OrderBy(f => f.Top).ToArray();
        }

        static TextBox ValueBox(FieldUC field)
        {
            return (TextBox)field.Controls.Find("valueTextBox", false)[0];
        }

        /// <summary>
        /// Focuses the field's value and lets the posted FieldSelected run.
        /// </summary>
        static void FocusOn(FieldUC field)
        {
            ValueBox(field).Focus();
            // DoEvents runs the message that the focus change posted, so the editor knows the
            // current field before the next call.
            Application.DoEvents();
        }

        /// <summary>
        /// Adds a last subcategory through the menu and renames it as a label edit would.
        /// </summary>
        static TreeNode AddAndRename(CategoriesEditUC uc, TreeNode parent, string name)
        {
            parent.TreeView.SelectedNode = parent;
            ClickMenu(uc, "Add Subcategory Last");
            TreeNode node = parent.LastNode;
            // The protected OnAfterLabelEdit is called through reflection to raise AfterLabelEdit
            // as if the user had finished editing, and that handler renames the category in
            // storage.
            typeof(TreeView).GetMethod("OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(node.TreeView, new object[] { new NodeLabelEditEventArgs(node, name) });
            // Raising the event does not change the node's text, so it is set here to match the
            // stored name.
            node.Text = name;
            return node;
        }

        static void ClickMenu(CategoriesEditUC uc, string text)
        {
            // The control has a single ToolStrip with one drop-down. The item text must match
            // exactly, including the double space in "Move  Up".
            uc.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripDropDownItem>().Single()
                .DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        /// <summary>
        /// Name, parent id and order of the given categories as stored.
        /// </summary>
        string[] Stored(params TreeNode[] nodes)
        {
            // A node's Name is the category id, so a node from an earlier tree still identifies
            // its row.
            var ids = nodes.Select(n => Convert.ToInt64(n.Name)).ToList();
            // Rows come back in the order the nodes were passed in. Deleted categories are simply
            // missing, which is how Assert.Empty detects them.
            return navigation.GetCategories(false).Where(c => ids.Contains(c.Id))
                .OrderBy(c => ids.IndexOf(c.Id)).Select(c => c.Name + " " + c.ParentId + " " + c.OrderNo).ToArray();
        }
    }
}
