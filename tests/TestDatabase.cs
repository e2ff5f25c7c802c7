using System;
using System.Reflection;
using Pelridex.Common.Database;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.WinComponents;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Contacts.Tests
{
    /// <summary>
    /// Creates a new database on the local Firebird server through the start's own step, and gives
    /// its connection string.
    /// </summary>
    public static class TestDatabase
    {
        public static string Create(string name)
        {
            var info = new FirebirdLogOnInfo
            {
                Host = Environment.GetEnvironmentVariable("CONTACTS_DB_HOST") ?? "127.0.0.1",
                Port = 3050,
                User = "SYSDBA",
                Password = Environment.GetEnvironmentVariable("CONTACTS_DB_PASSWORD") ?? "masterkey",
                Database = "/var/lib/firebird/3.0/data/test-" + name + "-" + Guid.NewGuid().ToString("N") + ".fdb"
            };
            string connectionString = FirebirdDataAccess.ComposeConnectionStringInfo(info);
            // The start's own step: a missing database is created from db/contacts.sql, which the
            // build copies beside the tests as beside Contacts.exe.
            typeof(FormFactory).Assembly.GetType("Pelridex.Contacts.Program")
                .GetMethod("CreateDatabaseIfMissing", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { connectionString });
            return connectionString;
        }

        static string shared;
        static bool settingsLoaded;

        /// <summary>
        /// The database most tests share; the data classes are pointed at it on every call.
        /// </summary>
        public static string Shared
        {
            get
            {
                if (shared == null)
                    shared = Create("shared");
                Use(shared);
                return shared;
            }
        }

        /// <summary>
        /// Initialises the data classes as the start does (owner 1). The settings are loaded once,
        /// as the program loads them once.
        /// </summary>
        public static void Use(string connectionString)
        {
            foreach (OcDatabaseBase data in new OcDatabaseBase[] { ContactsData.Instance, SettingsData.Instance, NavigationData.Instance, ContactsSearchData.Instance, CategoryDataSource.Instance })
            {
                // An open connection keeps its old connection string.
                data.CloseConnection();
                data.Init(connectionString, 1);
            }
            if (!settingsLoaded)
            {
                OCServerSettings.Instance.Init(SettingsData.Instance);
                OCServerSettings.Instance.ReloadFieldSettings();
                settingsLoaded = true;
            }
        }
    }
}
