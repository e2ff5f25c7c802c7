using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;

namespace Contacts.Tests
{
    /// <summary>
    /// Drives the program as a person would: the form factory built as the start builds it, menu
    /// items clicked by their text, and modal dialogs answered once they wait for the user.
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// A form factory with its tray icon over a new database, as app/Program.cs sets it up.
        /// </summary>
        public static FormFactory StartOnNewDatabase(string name)
        {
            TestDatabase.Use(TestDatabase.Create(name));
            var formFactory = new FormFactory(OCServerSettings.Instance, ContactsData.Instance, NavigationData.Instance, ContactsSearchData.Instance, CategoryDataSource.Instance, SettingsData.Instance);
            formFactory.InitializeTrayIcon();
            return formFactory;
        }

        /// <summary>
        /// A private field of the program's classes, such as FormFactory.personWin.
        /// </summary>
        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>
        /// Clicks the menu item reached by the texts in path, from the first menu strip found in
        /// root or from a drop-down.
        /// </summary>
        public static void ClickMenu(object root, params string[] path)
        {
            ToolStripItemCollection items = root is ToolStripDropDown
                ? ((ToolStripDropDown)root).Items
                : AllControls((Control)root).OfType<ToolStrip>().First().Items;
            ToolStripItem item = null;
            foreach (string text in path)
            {
                item = items.Cast<ToolStripItem>().First(i => i.Text == text);
                if (item is ToolStripDropDownItem)
                    items = ((ToolStripDropDownItem)item).DropDownItems;
            }
            item.PerformClick();
        }

        public static System.Collections.Generic.IEnumerable<Control> AllControls(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Runs the action once the next modal window waits for the user.
        /// </summary>
        public static void OnDialogShown(Action action)
        {
            EventHandler idle = null;
            idle = delegate
            {
                Application.Idle -= idle;
                action();
            };
            Application.Idle += idle;
        }

        /// <summary>
        /// Answers the next message box (a form of its own under Mono).
        /// </summary>
        public static void AnswerNextDialog(DialogResult answer)
        {
            OnDialogShown(() => Application.OpenForms.Cast<Form>().Last().DialogResult = answer);
        }
    }
}
