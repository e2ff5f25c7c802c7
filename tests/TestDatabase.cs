using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Common.Database;
using Pelridex.Contacts.Database;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Contacts.Tests
{
    /// <summary>
    /// Creates a new database on the local Firebird server from db/contacts.sql, the way the start
    /// does, and gives its connection string.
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
            FbConnection.CreateDatabase(connectionString);
            using (var dataAccess = new FirebirdDataAccess())
            {
                dataAccess.ConnectionString = connectionString;
                dataAccess.RunSqlFile(Path.Combine(RepositoryFolder, "db", "contacts.sql"));
            }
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

        public static string RepositoryFolder
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Contacts.csproj")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return dir;
            }
        }
    }
}
