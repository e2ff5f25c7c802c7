using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Common.Database;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;

namespace Pelridex.Contacts
{
    /// <summary>
    /// The start: connects to the configured database (creating it from db/contacts.sql when it
    /// does not exist yet), loads layouts and options, shows the tray icon and the startup
    /// windows, and runs until Exit.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Under Mono an exception that escapes a window's event handler would end the program;
            // it is shown, as under .NET on Windows, and the program goes on.
            Application.ThreadException += (sender, e) => ExceptionMessageBox.Show(null, e.Exception);

            var appSettings = ConfigurationManager.AppSettings;
            var logOnInfo = new FirebirdLogOnInfo
            {
                Host = appSettings["DatabaseHost"],
                Port = int.Parse(appSettings["DatabasePort"]),
                Database = appSettings["DatabaseFile"],
                User = appSettings["DatabaseUser"],
                Password = appSettings["DatabasePassword"],
                IsEmbedded = bool.Parse(appSettings["DatabaseEmbedded"])
            };
            string connectionString = FirebirdDataAccess.ComposeConnectionStringInfo(logOnInfo);
            CreateDatabaseIfMissing(connectionString);

            OCServerSettings settings = OCServerSettings.Instance;
            settings.DatabaseInfo = logOnInfo;
            // The options are loaded before anything reads WindowsOptions, whose settings provider
            // keeps the options element it first sees.
            SettingsData.Instance.Init(connectionString, 1);
            NavigationData.Instance.Init(connectionString, 1);
            ContactsSearchData.Instance.Init(connectionString, 1);
            CategoryDataSource.Instance.Init(connectionString, 1);
            settings.Init(SettingsData.Instance);

            using (var formFactory = new FormFactory(settings, ContactsData.Instance, NavigationData.Instance, ContactsSearchData.Instance, CategoryDataSource.Instance, SettingsData.Instance))
            {
                formFactory.LoadWindowsLayoutsSettings();
                formFactory.LoadWindowsOptions();
                ContactsData.Instance.Init(connectionString, 1);
                formFactory.InitializeTrayIcon();
                formFactory.ShowStartupWindows();
                Application.Run();
                formFactory.SaveWindowsSettings();
            }
        }

        static void CreateDatabaseIfMissing(string connectionString)
        {
            try
            {
                using (var connection = new FbConnection(connectionString))
                    connection.Open();
            }
            catch (FbException)
            {
                FbConnection.CreateDatabase(connectionString);
                using (var dataAccess = new FirebirdDataAccess())
                {
                    dataAccess.ConnectionString = connectionString;
                    dataAccess.RunSqlFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db", "contacts.sql"));
                }
            }
        }
    }
}
