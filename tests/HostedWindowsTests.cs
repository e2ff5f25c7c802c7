using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Pelridex.Contacts;
using Pelridex.Contacts.Configuration;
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
            var unused = TestDatabase.Shared;
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void OptionsOkWritesTheEditedValuesIntoWindowsOptionsBeforeOkClicked()
        {
            WindowsOptions options = WindowsOptions.Instance;
            var before = options.Properties.Cast<SettingsProperty>().Where(p => p.Name != "EmailerType")
                .ToDictionary(p => p.Name, p => options[p.Name]);
            string filePath = options.DefaultFilePath;
            try
            {
                using (var win = new AgileWin<OptionsUC>(new CommonForm(), new OptionsUC(options, settingsData), "Options"))
                {
                    string prefixWhenRaised = null;
                    win.Context.LoadSettings();
                    win.Context.OkClicked += (sender, e) => prefixWhenRaised = options.PhonePrefix;
                    win.ShowUp();
                    Find<TextBox>(win.Form, "PhonePrefix").Text = "0011";
                    Find<CheckBox>(win.Form, "EnableSyncLog").Checked = !options.EnableSyncLog;
                    Find<ComboBox>(win.Form, "EmailerType").SelectedItem = "Shell";
                    Find<Button>(win.Form, "btnOk").PerformClick();

                    Assert.Equal("0011", prefixWhenRaised);
                    Assert.Equal(!(bool)before["EnableSyncLog"], options.EnableSyncLog);
                    Assert.Equal(EmailerType.Shell, options.EmailerType);
                }
            }
            finally
            {
                foreach (var item in before.Where(item => !Equals(options[item.Key], item.Value)))
                    options[item.Key] = item.Value;
                options.DefaultFilePath = filePath;
            }
        }

        [Fact]
        public void PredefinedFieldsRaiseAddUpdateAndDeleteWithTheRowsSchema()
        {
            var raised = new List<string>();
            FieldUpdateEventArgs added = null, updated = null;
            using (var win = new AgileWin<PredefinedFieldsUC>(new CommonForm(), new PredefinedFieldsUC(), "Predefined Fields"))
            {
                win.Context.RefreshTable(new Dictionary<string, FieldProperties>
                    { { "Phone", new FieldProperties(FieldType.Phone, FieldActionType.Phone, false, false) } });
                win.Context.FieldAddingEvent += (sender, e) => added = e;
                win.Context.FieldUpdatingEvent += (sender, e) => updated = e;
                win.Context.FieldDeletingEvent += (sender, e) => raised.Add(e.Message);
                win.ShowUp();
                var grid = Find<DataGridView>(win.Form, "grid");

                grid.CurrentCell = grid.Rows[0].Cells[0];
                grid.Rows[0].Cells["MultiLine"].Value = true;
                Find<Button>(win.Form, "btnUpdate").PerformClick();
                int row = grid.Rows.Add("Pager", "num", "phone", true, false);
                grid.CurrentCell = grid.Rows[row].Cells[0];
                Find<Button>(win.Form, "btnAdd").PerformClick();
                Find<Button>(win.Form, "btnDelete").PerformClick();
            }

            Assert.Equal("Phone", updated.FieldName);
            Assert.Equal(FieldType.Phone, updated.FieldSchema.FieldType);
            Assert.True(updated.FieldSchema.MultiLine);
            Assert.Equal("Pager", added.FieldName);
            Assert.Equal(FieldType.Num, added.FieldSchema.FieldType);
            Assert.Equal(FieldActionType.Phone, added.FieldSchema.FieldAction);
            Assert.True(added.FieldSchema.AutoComplete);
            Assert.False(added.FieldSchema.MultiLine);
            Assert.Equal(new[] { "Pager" }, raised);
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
                    fieldNames.SelectedItem = field;
                    Find<Button>(win.Form, "btnAddField").PerformClick();
                }
                Find<Button>(win.Form, "btnSave").PerformClick();

                Assert.Equal(new[] { "Email", "Web" }, settingsData.GetFieldsOfPredefinedSection("Hobby").Cast<string>().OrderBy(s => s));

                sectionName.Text = "Leisure";
                Find<Button>(win.Form, "btnSave").PerformClick();
                var sections = settingsData.GetPredefinedSectionNames().Cast<string>().ToList();
                Assert.Contains("Leisure", sections);
                Assert.DoesNotContain("Hobby", sections);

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
            form.AcceptButton = uc.AcceptButton;
            form.CancelButton = uc.CancelButton;
            using (var win = new AgileWin<RelationshipUc>(form, uc, "Relationship"))
            {
                win.Context.SetMainName("Ann Lee");
                win.Context.SetOtherName("Bob Lee");
                win.Context.RelationshipName = null;
                var box = Find<ComboBox>(form, "cmbRelationship");

                Assert.Equal(DialogResult.OK, ShowDialogAndThen(form, () =>
                {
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
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    action();
                };
                timer.Start();
                return form.ShowDialog();
            }
        }

        [Fact]
        public void ProgressFormInLogModeShowsTracedLines()
        {
            using (var progress = new FmProgress())
            {
                progress.ForProgress = false;
                progress.Show();
                Trace.WriteLine("Imported Ann Lee");

                Assert.Contains("Imported Ann Lee", Find<TextBox>(progress, "memo").Text);
            }
        }
    }
}
