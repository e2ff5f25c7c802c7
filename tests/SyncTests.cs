/*
 * Checks that two databases exchange additions, renames and deletions through sync clients that
 * share one folder. Device creates a database and a client built around the process-wide storage.
 * Sync switches to a device's database with TestDatabase.Use before synchronising, so storage and
 * search calls act on whichever database was selected last. Dispose removes the exchange folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pelridex.Contacts;
using Pelridex.Contacts.Database;
using Pelridex.Contacts.Sync;
using Pelridex.SyncML.OpenContacts;
using Pelridex.SyncML.SyncMLDataSourceShared;
using Xunit;

namespace Contacts.Tests
{
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// The storage singleton follows TestDatabase.Use, so one reference serves both devices.
        /// </summary>
        IContactsStorage storage = ContactsData.Instance;
        /// <summary>
        /// The folder both devices synchronise through within one test.
        /// </summary>
        string folder = Path.Combine(Path.GetTempPath(), "contacts-sync-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            var unused = TestDatabase.Shared;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// A database with the sync client as FormFactory.Sync and CxSync build it.
        /// </summary>
        class Device
        {
            public string ConnectionString;
            public ILocalDataSource Client;

            public Device(string name)
            {
                ConnectionString = TestDatabase.Create(name);
                var changeLogToXml = new ChangeLogXmlBuilder();
                changeLogToXml.Init(ConnectionString, 1);
                // Incoming changes are written through ContactsData.Instance, not through this
                // device's connection string, which is why Sync selects the device's database
                // first.
                Client = new OCLocalDataSource(new CxPlatformProvider(new ChangeLogXmlToDb(ContactsData.Instance), changeLogToXml));
            }
        }

        string Sync(Device device, string name, bool refresh = false)
        {
            TestDatabase.Use(device.ConnectionString);
            return device.Client.Synchronize(folder, name, refresh);
        }

        long Save(string fullName)
        {
            Person person = storage.CreateNewPerson();
            person.FullName = fullName;
            person.Sections[0].Fields[0].Value = fullName.Split(' ')[0] + "@example.com";
            return storage.SaveContact(person).Id;
        }

        string[] People()
        {
            // Names of every person in the database that is currently selected.
            return ((IContactsSearch)ContactsSearchData.Instance).SearchAllPeople().Select(c => c.Name).ToArray();
        }

        [Fact]
        public void J12_SyncCarriesAdditionsUpdatesAndDeletionsBetweenTwoDatabases()
        {
            var a = new Device("sync-a");
            var b = new Device("sync-b");
            TestDatabase.Use(a.ConnectionString);
            long annOfA = Save("Ann Lee");
            long bobOfA = Save("Bob Hay");
            TestDatabase.Use(b.ConnectionString);
            Save("Carl Orr"); // so that B's ids differ from A's

            Sync(a, "A");
            // A sends first, and B then receives Ann and Bob; B's own Carl is still there next to
            // them.
            Assert.Contains("Ann Lee", Sync(b, "B"));
            Assert.Equal(new[] { "Ann Lee", "Bob Hay", "Carl Orr" }, People());
            // B's copy of Ann has B's own id, so it is found by name.
            long annOfB = ((IContactsSearch)ContactsSearchData.Instance).SearchAllPeople().Single(c => c.Name == "Ann Lee").Id;

            Thread.Sleep(2000); // change logs leave out the anchor's own second and the next
            TestDatabase.Use(a.ConnectionString);
            Contact ann = storage.GetContact(annOfA);
            ann.FullName = "Ann Smith";
            storage.SaveContact(ann);
            storage.DeleteContact(bobOfA);
            Sync(a, "A");
            // A's second sync has also brought in Carl, whom B uploaded earlier.
            Assert.Equal(new[] { "Ann Smith", "Carl Orr" }, People());

            Sync(b, "B");
            Assert.Equal(new[] { "Ann Smith", "Carl Orr" }, People());
            // B's own record, under B's id, carries the rename.
            Assert.Equal("Ann Smith", storage.GetContactName(annOfB));

            // A refresh sync repeated afterwards must leave the same names, with no duplicates.
            Sync(b, "B", true);
            Assert.Equal(new[] { "Ann Smith", "Carl Orr" }, People());
        }

    }
}
