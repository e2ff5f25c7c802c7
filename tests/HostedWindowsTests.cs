/*
 * Hosts a control in an AgileWin around a CommonForm, the way the window factory does, and drives
 * it by clicking its named buttons. One test adds, renames and deletes a predefined section and
 * checks each step in the shared settings storage. The other runs the relationship picker as a
 * modal dialog and closes it with its accept or cancel button, using a timer that fires inside the
 * modal loop.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Pelridex.Contacts;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// The windows FormFactory hosts, each driven through the members FormFactory uses.
    /// </summary>
    public class HostedWindowsTests
    {
        ISettingsData settingsData = SettingsData.Instance;

        public HostedWindowsTests()
        {
            // Reading TestDatabase.Shared sets up the database before SettingsData is used.
            var unused = TestDatabase.Shared;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers all descendants, and Single throws unless exactly one control has
            // that name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void PredefinedSectionIsAddedRenamedAndDeletedInTheDatabase()
        {
            using (var win = new AgileWin<PredefinedSectionsUC>(new CommonForm(), new PredefinedSectionsUC(settingsData), "Predefined Sections"))
            {
                win.ShowUp();
                var fieldNames = Find<ComboBox>(win.Form, "cmbFieldNames");
                var sectionName = Find<TextBox>(win.Form, "txtSectionName");
                Find<Button>(win.Form, "btnNew").PerformClick();
                sectionName.Text = "Hobby";
                foreach (string field in new[] { "Email", "Web" })
                {
                    // Each selected field name is added to the section being edited when Add Field
                    // is clicked.
                    fieldNames.SelectedItem = field;
                    Find<Button>(win.Form, "btnAddField").PerformClick();
                }
                Find<Button>(win.Form, "btnSave").PerformClick();

                // The fields are sorted here, so the test does not depend on the stored order.
                Assert.Equal(new[] { "Email", "Web" }, settingsData.GetFieldsOfPredefinedSection("Hobby").Cast<string>().OrderBy(s => s));

                sectionName.Text = "Leisure";
                // Saving under a new name renames the existing section instead of adding a second
                // one, so Hobby disappears.
                Find<Button>(win.Form, "btnSave").PerformClick();
                var sections = settingsData.GetPredefinedSectionNames().Cast<string>().ToList();
                Assert.Contains("Leisure", sections);
                Assert.DoesNotContain("Hobby", sections);

                // Delete removes the section currently being edited, which is Leisure.
                Find<Button>(win.Form, "btnDelete").PerformClick();
                Assert.DoesNotContain("Leisure", settingsData.GetPredefinedSectionNames().Cast<string>());
            }
        }

        [Fact]
        public void RelationshipDialogGivesThePickedNameOnOkAndCancelsOnCancel()
        {
            var uc = new RelationshipUc();
            uc.RefreshList(new System.Collections.Specialized.StringCollection { "Colleague", "Friend" });
            var form = new CommonForm();
            // Giving the form the control's own buttons lets PerformClick close the dialog with
            // that button's DialogResult.
            form.AcceptButton = uc.AcceptButton;
            form.CancelButton = uc.CancelButton;
            using (var win = new AgileWin<RelationshipUc>(form, uc, "Relationship"))
            {
                win.Context.SetMainName("Ann Lee");
                win.Context.SetOtherName("Bob Lee");
                // The name is cleared first, so Friend can only come from the OK click.
                win.Context.RelationshipName = null;
                var box = Find<ComboBox>(form, "cmbRelationship");

                Assert.Equal(DialogResult.OK, ShowDialogAndThen(form, () =>
                {
                    // Index 1 of the list given above is Friend.
                    box.SelectedIndex = 1;
                    form.AcceptButton.PerformClick();
                }));
                Assert.Equal("Friend", win.Context.RelationshipName);
                Assert.Equal(DialogResult.Cancel, ShowDialogAndThen(form, () => form.CancelButton.PerformClick()));
            }
        }

        /// <summary>
        /// Runs the action from within the dialog's modal loop.
        /// </summary>
        static DialogResult ShowDialogAndThen(Form form, System.Action action)
        {
            // This timer ticks on the UI thread, so its Tick runs inside the message loop that
            // ShowDialog pumps.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The timer is stopped first so the action runs only once, even if the dialog
                    // stays open.
                    timer.Stop();
                    action();
                };
                timer.Start();
                return form.ShowDialog();
            }
        }

    }
}
