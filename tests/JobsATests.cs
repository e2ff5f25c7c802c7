/*
 * Runs program-level jobs from the tray menu and the tool box, either in process through
 * FormFactory or by starting the built program under mono. The child-process path copies the
 * executable with its own config that points at a chosen database, then polls xwininfo until a new
 * top-level window with the expected title appears. Tests that change the shared settings
 * singletons take a snapshot first and put the old values back in finally, so later tests start
 * from the same state.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Common.Database;
using Pelridex.Contacts;
using Pelridex.Contacts.Configuration;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// Start, Exit, Log, About, Preferences and the Tool Box, through the program menu.
    /// </summary>
    public class JobsATests
    {
        /// <summary>
        /// The tray icon and its menu are reached by field name through Ui.Get, because that is
        /// where the program menu lives.
        /// </summary>
        static ContextMenuStrip ProgramMenu(FormFactory formFactory) => Ui.Get<TrayIcon>(formFactory, "trayIcon").ProgramMenu;

        /// <summary>
        /// Runs the built program on the database until it opens a new top-level window whose
        /// xwininfo line holds the text, then ends it; gives that line, or null after a minute.
        /// </summary>
        static string RunProgramUntilWindow(string databaseFile, string window)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // A unique file name keeps concurrent runs apart, and the config is read from that
            // name plus ".config".
            string exe = Path.Combine(folder, "start-" + Guid.NewGuid().ToString("N") + ".exe");
            File.Copy(Path.Combine(folder, "Contacts.exe"), exe);
            string config = File.ReadAllText(Path.Combine(folder, "Contacts.exe.config"));
            // ${1} keeps the matched key and the opening quote, and only the value that follows is
            // replaced.
            config = Regex.Replace(config, "(\"DatabaseFile\" value=\")[^\"]*", "${1}" + databaseFile);
            config = Regex.Replace(config, "(\"DatabasePassword\" value=\")[^\"]*", "${1}" + (Environment.GetEnvironmentVariable("CONTACTS_DB_PASSWORD") ?? "masterkey"));
            File.WriteAllText(exe + ".config", config);
            // The windows open before the start are recorded, so Except keeps only the ones the
            // program opens.
            string[] before = TopLevelWindows();
            using (Process program = Process.Start("mono", exe))
            {
                try
                {
                    // Up to 120 checks half a second apart, about one minute in all. The sleep
                    // runs only after a check found nothing, and the loop stops early if the
                    // program exits.
                    for (int i = 0; i < 120 && !program.HasExited; i++, System.Threading.Thread.Sleep(500))
                    {
                        string found = TopLevelWindows().Except(before).FirstOrDefault(line => line.Contains(window));
                        if (found != null)
                            return found;
                    }
                    return null;
                }
                finally
                {
                    if (!program.HasExited)
                        program.Kill();
                    // Waiting for the exit first means the copied files are no longer held by the
                    // process when they are deleted.
                    program.WaitForExit();
                    File.Delete(exe);
                    File.Delete(exe + ".config");
                }
            }
        }

        static string[] TopLevelWindows()
        {
            // xwininfo prints each child of the root window on its own line, with the name in
            // quotes and the position as +x+y.
            var info = new ProcessStartInfo("xwininfo", "-root -children") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process xwininfo = Process.Start(info))
                return xwininfo.StandardOutput.ReadToEnd().Split('\n');
        }

        [Fact]
        public void J01_StartCreatesItsDatabaseAndShowsThePeopleWindow()
        {
            // A fresh file name means the program has to create the database on start.
            string file = "/var/lib/firebird/3.0/data/test-start-" + Guid.NewGuid().ToString("N") + ".fdb";
            // The title is matched with its quotes, so a longer name that merely contains it does
            // not count.
            Assert.NotNull(RunProgramUntilWindow(file, "\"Person\""));
        }

        [Fact]
        public void J02_ExitSavesTheContactAndTheLayoutsThatTheNextStartRestores()
        {
            WindowsLayoutsSettings layouts = WindowsLayoutsSettings.Instance;
            // All layout values are captured so the finally block can restore whatever the run
            // changes.
            var before = layouts.Properties.Cast<SettingsProperty>().ToDictionary(p => p.Name, p => layouts[p.Name]);
            try
            {
                using (FormFactory formFactory = Ui.StartOnNewDatabase("exit"))
                {
                    formFactory.ShowPersonWin();
                    formFactory.ShowCompanyWin();
                    var companyWin = Ui.Get<AgileWin<MainContactUC>>(formFactory, "companyWin");
                    companyWin.Form.Location = new Point(123, 45);
                    object companySection = Ui.Get<object>(Ui.Get<object>(companyWin.Context, "contactUC"), "companySection");
                    Ui.Get<TextBox>(companySection, "nameTextBox").Text = "Exit Ltd";

                    // Exit is clicked from within the message loop that Application.Run starts.
                    // The test only goes on after that loop has ended.
                    Ui.OnDialogShown(() => Ui.ClickMenu(ProgramMenu(formFactory), "Exit"));
                    Application.Run();
                    formFactory.SaveWindowsSettings();
                }
            }
            finally
            {
                foreach (var item in before)
                    layouts[item.Key] = item.Value;
            }

            Assert.Contains(((IContactsSearch)ContactsSearchData.Instance).SearchAllCompanies(), item => item.Name == "Exit Ltd");
            Assert.Contains("<CompanyWinVisible>True</CompanyWinVisible>", ((ISettingsData)SettingsData.Instance).GetWindowsSettings());
            string file = new FbConnectionStringBuilder(ContactsData.Instance.ConnectionString).Database;
            // A second run of the real program on the same database must place the company window
            // at the saved location, which xwininfo shows as +123+45.
            Assert.Contains("+123+45", RunProgramUntilWindow(file, "\"Company\""));
        }

        [Fact]
        public void J03_LogShowsTheTraceOutputSinceTheStart()
        {
            using (FormFactory formFactory = Ui.StartOnNewDatabase("log"))
            {
                // This is written before the log is opened, so it shows that the log keeps output
                // from the start.
                Trace.WriteLine("Traced before the log was opened");
                Ui.ClickMenu(ProgramMenu(formFactory), "Log");

                var log = Ui.Get<FmProgress>(formFactory, "progressFm");
                Assert.True(log.Visible);
                Assert.Equal("Log", log.Text);
                Assert.Contains("Traced before the log was opened", log.Controls["memo"].Text);

                Trace.WriteLine("Traced with a category", "Sync");
                Trace.Write(new Exception("Traced exception"));
                // Each message must appear exactly once, so a category or an exception is not
                // written twice.
                Assert.Single(Regex.Matches(log.Controls["memo"].Text, "Traced with a category"));
                Assert.Single(Regex.Matches(log.Controls["memo"].Text, "Traced exception"));
            }
        }

        [Fact]
        public void J04_AboutShowsTheDatabaseAndSystemInfo()
        {
            FirebirdLogOnInfo before = OCServerSettings.Instance.DatabaseInfo;
            OCServerSettings.Instance.DatabaseInfo = new FirebirdLogOnInfo { Host = "127.0.0.1", Database = "/data/about.fdb" };
            string shown = null;
            try
            {
                using (FormFactory formFactory = Ui.StartOnNewDatabase("about"))
                {
                    // The action reads the system information from the newest open form, the About
                    // dialog, before the queued OK closes it.
                    Ui.OnDialogShown(() => shown = Application.OpenForms.Cast<Form>().Last().Controls.Find("txtSysInfo", true).Single().Text);
                    Ui.AnswerNextDialog(DialogResult.OK);
                    Ui.ClickMenu(ProgramMenu(formFactory), "Help", "About...");
                }
            }
            finally
            {
                OCServerSettings.Instance.DatabaseInfo = before;
            }

            Assert.StartsWith("Host: 127.0.0.1", shown);
            Assert.Contains("Database: /data/about.fdb", shown);
            Assert.Contains("Monitor Count: ", shown);
        }

        [Fact]
        public void J05_PreferencesOkSavesTheOptionsToProfilesAndKeepsTheFonts()
        {
            WindowsOptions options = WindowsOptions.Instance;
            // EmailerType is left out of both the snapshot and the restore.
            var before = options.Properties.Cast<SettingsProperty>().Where(p => p.Name != "EmailerType")
                .ToDictionary(p => p.Name, p => options[p.Name]);
            try
            {
                using (FormFactory formFactory = Ui.StartOnNewDatabase("options"))
                {
                    Ui.ClickMenu(ProgramMenu(formFactory), "Settings", "Preferences...");
                    Form form = Ui.Get<AgileWin<OptionsUC>>(formFactory, "optionsWin").Form;
                    form.Controls.Find("PhonePrefix", true).Single().Text = "0011";
                    ((Button)form.Controls.Find("btnOk", true).Single()).PerformClick();

                    Assert.Equal("0011", options.PhonePrefix);
                    Assert.Contains("<PhonePrefix>0011</PhonePrefix>", ((ISettingsData)SettingsData.Instance).GetWindowsOptions());
                    // Both names pass through Font, which resolves them to an installed family, so
                    // a substituted font still compares equal.
                    Assert.Equal(new Font((string)before["FieldNameFontName"], 9f).Name, new Font(options.FieldNameFontName, 9f).Name);
                }
            }
            finally
            {
                // Only values that differ are written back, which leaves untouched settings as
                // they were.
                foreach (var item in before.Where(item => !Equals(options[item.Key], item.Value)))
                    options[item.Key] = item.Value;
            }
        }

        [Fact]
        public void J13_ToolBoxIsShownAtStartWhenItsStoredVisibilityIsSet()
        {
            WindowsLayoutsSettings layouts = WindowsLayoutsSettings.Instance;
            bool before = layouts.CommandsWinVisible;
            layouts.CommandsWinVisible = true;
            try
            {
                using (FormFactory formFactory = Ui.StartOnNewDatabase("toolbox"))
                {
                    // ShowStartupWindows reads the stored visibility, so the tool box appears only
                    // because the flag was set above.
                    formFactory.ShowStartupWindows();
                    Form toolBox = Ui.Get<AgileWin<CommandsUC>>(formFactory, "commandsWin").Form;
                    Assert.True(toolBox.Visible);
                    Ui.AllControls(toolBox).OfType<Button>().Single(button => button.Text == "Log").PerformClick();
                    Assert.True(Ui.Get<FmProgress>(formFactory, "progressFm").Visible);
                }
            }
            finally
            {
                layouts.CommandsWinVisible = before;
            }
        }
    }
}
