/*
 * Loads and stores contacts for one owner in a Firebird database through one shared instance.
 * GetContact reads a row of the people table, builds a Company or a Person from its IsCompany
 * flag, then fills in its sections with their fields and its relationships in both directions.
 * Saving, deleting and category updates begin a transaction on the inherited dbAccess and roll it
 * back when one of the exceptions they catch is thrown. Init must run first, because it sets the
 * connection string, the settings and the ContactUpdater that saving and linking rely on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Common.Database;

namespace Pelridex.Contacts.Database
{
    public sealed class ContactsData : OcDatabaseBase, IContactsStorage, IContactsSource
    {
        /// <summary>
        /// Created by Init with the owner id and the sync-log option. SaveContact and CreateLink
        /// use it, so both need Init to have run first.
        /// </summary>
        private ContactUpdater contactUpdater;
        private string connectionString;
        private OCServerSettings settings;

        /// <summary>
        /// Calls the base Init first so that dbAccess is ready before the ContactUpdater is built
        /// on it. The sync-log flag is passed to the updater as a bool, so later changes to the
        /// option reach the updater only if Init runs again. DeleteContact, by contrast, reads the
        /// option on every call.
        /// </summary>
        public override void Init(string connectionStringOfApp, long ownerId)
        {
            base.Init(connectionStringOfApp, ownerId);
            this.connectionString = connectionStringOfApp;
            settings = OCServerSettings.Instance;
            contactUpdater = new ContactUpdater(dbAccess, ownerId, settings.WindowsOptions.EnableSyncLog);

        }

        public string ConnectionString
        {
            get
            {
                return connectionString;
            }
        }

        /// <summary>
        /// The one shared object, built by Nested's static constructor the first time this getter
        /// is read. Callers still have to call Init on it.
        /// </summary>
        public static ContactsData Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        private ContactsData()
            : base()
        {
        }

        /// <summary>
        /// Returns null when no people row has this id. Otherwise the kind of contact follows
        /// IsCompany: 1 gives a Company with only FullName and Notes, and any other value gives a
        /// Person with the name parts and title. Sections and relationships are loaded while the
        /// reader on the people row is still open.
        /// </summary>
        public Contact GetContact(long id)
        {
            using (var reader = this.dbAccess.ReadQuery("select * from people where id=" + id.ToString()))
            {
                if (!reader.Read())
                    return null;

                var isCompany = reader.GetInt16("IsCompany") == 1;
                var contact = isCompany ? (Contact)new Company(id, reader.GetString("FullName"), reader.GetString("Notes")) : (new Person(id, reader.GetString("FullName"), reader.GetString("Surname"), reader.GetString("GivenName"), reader.GetString("MidName"), reader.GetString("Title"), reader.GetString("Notes")))
                ;

                ReadSectionsIntoContact(contact);

                // All of a company's outgoing links go into Companies, whatever the other side is.
                // A person's outgoing links are split between Contacts and Companies.
                if (isCompany)
                    LoadForCompaniesAndAssociated(id, contact.Companies, contact.Associated);
                else
                    LoadForContactsAndCompaniesAndAssociated(id, ((Person)contact).Contacts, contact.Companies, contact.Associated);

                return contact;
            }
        }

        /// <summary>
        /// Makes two passes over contactsrelationships joined to people. The first takes rows where
        /// this contact is contactid, which are links it made, and names them after the other side.
        /// The second takes rows where it is other, which are links made to it, and names them
        /// after the contact that made them, marking each with the extra true argument.
        /// </summary>
        private void LoadForContactsAndCompaniesAndAssociated(long contactId, Relationships<Relationship> linkedContacts, Relationships<Relationship> linkedCompanies, Relationships<Relationship> associatedContacts)
        {
            using (var reader = this.dbAccess.ReadQuery("select other, relationship, fullname, isCompany from contactsrelationships,  people  where other = people.id and contactid=" + contactId.ToString()))
            {
                while (reader.Read())
                {
                    var id = reader.GetInt64("Other");
                    var fullName = reader.GetString("FullName");
                    var relationship = reader.GetString("Relationship");
                    // IsCompany 0 means a person. Any other value is filed as a company.
                    if (reader.GetInt16("IsCompany") == 0)
                        linkedContacts.Add(new Relationship(id, fullName, relationship));
                    else
                        linkedCompanies.Add(new Relationship(id, fullName, relationship));
                }
            }

            using (var reader = this.dbAccess.ReadQuery("select contactId, relationship, fullname, isCompany from contactsrelationships,  people  where contactId = people.id and other=" + contactId.ToString()))
            {
                while (reader.Read())
                {
                    var id = reader.GetInt64("contactId");
                    var fullName = reader.GetString("FullName");
                    var relationship = reader.GetString("Relationship");
                    associatedContacts.Add(new Relationship(id, fullName, relationship, true));
                }
            }
        }

        /// <summary>
        /// Makes the same two passes as for a person, but the first does not look at IsCompany.
        /// Every contact a company links to lands in linkedCompanies, people included.
        /// </summary>
        private void LoadForCompaniesAndAssociated(long contactId, Relationships<Relationship> linkedCompanies, Relationships<Relationship> associatedContacts)
        {
            using (var reader = this.dbAccess.ReadQuery("select other, relationship, fullname, isCompany from contactsrelationships,  people  where other = people.id and contactid=" + contactId.ToString()))
            {
                while (reader.Read())
                {
                    var id = reader.GetInt64("Other");
                    var fullName = reader.GetString("FullName");
                    var relationship = reader.GetString("Relationship");
                    linkedCompanies.Add(new Relationship(id, fullName, relationship));
                }
            }

            using (var reader = this.dbAccess.ReadQuery("select contactId, relationship, fullname, isCompany from contactsrelationships,  people  where contactId = people.id and other=" + contactId.ToString()))
            {
                while (reader.Read())
                {
                    var id = reader.GetInt64("contactId");
                    var fullName = reader.GetString("FullName");
                    var relationship = reader.GetString("Relationship");
                    associatedContacts.Add(new Relationship(id, fullName, relationship, true));
                }
            }
        }
  

        /// <summary>
        /// Sends the full exception text, then its message, then its stack trace to the trace
        /// listeners as three separate writes.
        /// </summary>
        private static void WriteTrace(Exception e)
        {
            Trace.WriteLine(e.ToString());
            Trace.WriteLine(e.Message);
            Trace.WriteLine(e.StackTrace);
        }

        #region IContactsStorage member
        /// <summary>
        /// The stored state is read before the transaction opens, so the updater gets old and new
        /// side by side. A contact made by CreateNewPerson or CreateNewCompany has id 0, and
        /// GetContact returns null when no row has that id. After the commit, the contact is read
        /// back under the id the updater reports, so the caller gets the database's version.
        /// </summary>
        Contact IContactsStorage.SaveContact(Contact contact)
        {
            try
            {
                var actualContact = this.GetContact(contact.Id);
                dbAccess.BeginTrans();
                contactUpdater.Proceed(actualContact, contact);
                dbAccess.CommitTrans();
                return GetContact(contactUpdater.ContactId);
            }
            catch (SavingContactException e)
            {
                // Rolls back and rethrows the exception unchanged, so its original reason reaches
                // the caller.
                dbAccess.RollbackTrans();
                WriteTrace(e);
                throw;
            }
            catch (FbException e)
            {
                dbAccess.RollbackTrans();
                WriteTrace(e);
                // A Firebird error with this code is reported as a database error; every other
                // Firebird error becomes Unknown.
                if (e.ErrorCode == 335544721)
                    throw new SavingContactException(e, ReasonOfFailingSavingContact.DatabaseError);
                else
                    throw new SavingContactException(e, ReasonOfFailingSavingContact.Unknown);
            }
            catch (NullReferenceException e)
            {
                // A null reference during the save is reported to the caller as a database error.
                dbAccess.RollbackTrans();
                WriteTrace(e);
                throw new SavingContactException(e, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        /// <summary>
        /// Deletion itself is the DELETE_CONTACT stored procedure, run on the base class's
        /// Connection and Transaction inside the transaction begun just before. The method either
        /// returns true or throws a FriendlyException wrapping the Firebird error, so false is
        /// never returned.
        /// </summary>
        bool IContactsStorage.DeleteContact(long id)
        {
            try
            {
                dbAccess.BeginTrans();
                var proc = new StoredProcedure("DELETE_CONTACT", this.Connection, this.Transaction);
                proc.AddParameter("ContactId", FbDbType.BigInt, id);
                proc.Execute();
                dbAccess.CommitTrans();

                // The log entry carries the local time, formatted as year-month-day and 24-hour
                // time to the second and quoted by SingleQuoted. Any field-level deletion entries
                // for this contact are then removed. Both writes run after the commit.
                if (settings.WindowsOptions.EnableSyncLog)
                {
                    // The owner id written to the log is the owner passed to Init.
                    dbAccess.RunSql(String.Format("Insert into DeletionLog (contactId, deletiontime, ownerid) Values({0}, {1}, {2})", id, OcDatabaseBase.SingleQuoted(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), OwnerId));
                    dbAccess.RunSql("delete from FieldDeletionLog where contactId=" + id.ToString());
                }

                return true;
            }
            catch (FbException e)
            {
                dbAccess.RollbackTrans();
                WriteTrace(e);
                throw new FriendlyException("Can not delete contact.", e);
            }
        }

        /// <summary>
        /// Builds an unsaved person with id 0 and empty strings. It then adds one section per
        /// predefined person section, in settings order, each holding its field names with empty
        /// values. Nothing is written to the database, and the layout is whatever OCServerSettings
        /// last reloaded.
        /// </summary>
        Person IContactsStorage.CreateNewPerson()
        {
            Person newPerson = new Person(0L, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty);
            Section section;
            foreach (var predefinedSection in settings.PredefinedSectionsOfNewPerson)
            {
                section = new Section(predefinedSection.SectionName);
                foreach (var fieldName in predefinedSection.FieldNames)
                    section.AddField(fieldName, String.Empty);

                newPerson.Sections.Add(section);
            }
            return newPerson;

        }

        /// <summary>
        /// Works the same way as CreateNewPerson, but uses the company section list.
        /// </summary>
        Company IContactsStorage.CreateNewCompany()
        {
            Company newCompany = new Company(0L, String.Empty, String.Empty);
            Section section;
            foreach (var predefinedSection in settings.PredefinedSectionsOfNewCompany)
            {
                section = new Section(predefinedSection.SectionName);
                foreach (var fieldName in predefinedSection.FieldNames)
                    section.AddField(fieldName, String.Empty);

                newCompany.Sections.Add(section);
            }
            return newCompany;
        }

        /// <summary>
        /// Raises DataChanged for handlers added through the interface event, with this object as
        /// sender.
        /// </summary>
        void IContactsStorage.NotifyConsumersToRefresh()
        {
            EventsHelper.Fire(dataChanged, this, new EventArgs());
        }

        /// <summary>
        /// Backing delegate for the explicit interface event. Only the accessors below change it,
        /// and they do so under a lock on this object.
        /// </summary>
        event EventHandler<EventArgs> dataChanged;

        event EventHandler<EventArgs> IContactsStorage.DataChanged
        {
            add
            {
                lock (this)
                {
                    dataChanged += value;
                }
            }

            remove
            {
                lock (this)
                {
                    dataChanged -= value;
                }
            }
        }

        /// <summary>
        /// Replaces the contact's categories rather than merging them. All of its PeopleCategory
        /// rows are deleted, then one row is inserted per id, all in one transaction. An empty list
        /// leaves the contact with no categories, and a duplicate id is sent as a second insert. A
        /// Firebird error becomes a FriendlyException without the inner exception; any other error
        /// is rethrown after rollback.
        /// </summary>
        bool IContactsStorage.UpdateCategoriesOfContact(long contactId, IList<long> categories)
        {
            try
            {
                dbAccess.BeginTrans();
                dbAccess.RunSql(String.Format("delete from PeopleCategory where contactId = {0}", contactId));
                foreach (var categoryId in categories)
                    dbAccess.RunSql(String.Format("insert into PeopleCategory (contactId, categoryId) values ({0}, {1})", contactId, categoryId));

                dbAccess.CommitTrans();

                return true;
            }
            catch (FbException e)
            {
                dbAccess.RollbackTrans();
                WriteTrace(e);
                throw new FriendlyException("Can not update categories.");
            }
            catch (Exception e)
            {
                dbAccess.RollbackTrans();
                WriteTrace(e);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Sections are read in orderno order, and each section's fields are read in orderno order,
        /// so the in-memory order matches the stored one. One field query runs per section while
        /// the section reader is still open. For example, a contact with three sections costs four
        /// queries.
        /// </summary>
        private void ReadSectionsIntoContact(Contact contact)
        {
            var id = contact.Id;
            using (var sectionReader = this.dbAccess.ReadQuery(String.Format("select * from sections where contactid={0} order by orderno", id)))
            {
                while (sectionReader.Read())
                {
                    Section section = new Section(sectionReader.GetInt64("Id"), sectionReader.GetString("Name"), sectionReader.GetString("Notes"));
                    contact.Sections.Add(section);
                    using (var fieldReader = this.dbAccess.ReadQuery(String.Format("select * from SectionFields where contactid={0} and sectionid={1} order by orderno", id, section.Id)))
                    {
                        while (fieldReader.Read())
                        {
                            Field field = new Field(fieldReader.GetInt64("Id"), fieldReader.GetString("FieldName"), fieldReader.GetString("FieldValue"));
                            section.Fields.Add(field);
                        }
                    }
                }
            }
        }



        #region ContactsCollector

        /// <summary>
        /// Empties both log tables for every contact and owner, with no transaction opened here.
        /// </summary>
        void IContactsStorage.ClearLogTables()
        {
            this.dbAccess.RunSql("Delete from DeletionLog");
            this.dbAccess.RunSql("Delete from FieldDeletionLog");
        }

        /// <summary>
        /// Matches all four name parts exactly. Returns the id of the first row the database
        /// yields, or 0 when none matches, which CreateLink treats as not found.
        /// </summary>
        private long GetContactId(ContactName name)
        {
            using (var reader = dbAccess.ReadQuery(String.Format("select id from people where fullname = {0} and givenname= {1} and surname={2} and midname={3}", SingleQuoted(name.FullName), SingleQuoted(name.GivenName), SingleQuoted(name.Surname), SingleQuoted(name.MiddleName))))
            {
                if (reader.Read())
                    return reader.GetInt64(0);
                else
                    return 0L;
            }
        }

        /// <summary>
        /// Both ends are looked up by name. If either is missing, the method returns false and adds
        /// no relationship; no transaction is opened here.
        /// </summary>
        bool IContactsStorage.CreateLink(RelationshipLink link)
        {
            var mainId = this.GetContactId(link.Main);
            if (mainId == 0L)
                return false;

            var otherId = this.GetContactId(link.Other);
            if (otherId == 0L)
                return false;

            contactUpdater.AddRelationship(mainId, otherId, link.RelationshipTags);
            return true;
        }

        /// <summary>
        /// Returns null when no row has this id.
        /// </summary>
        string IContactsStorage.GetContactName(long id)
        {
            using (var reader = dbAccess.ReadQuery("select FullName from people where id=" + id.ToString()))
            {
                if (!reader.Read())
                    return null;
                return reader.GetString(0);
            }
        }

        #endregion


        /// <summary>
        /// Returns an id rather than a flag: the first matching contact's id, or 0 when no contact
        /// has exactly these four values.
        /// </summary>
        long IContactsStorage.ContactsExists(string fullName, string surname, string givenName, string midName)
        {
            using (var reader = dbAccess.ReadQuery(String.Format("select id from people where fullname={0} and surname={1} and givenName={2} and midName={3}", SingleQuoted(fullName), SingleQuoted(surname), SingleQuoted(givenName), SingleQuoted(midName))))
            {
                if (!reader.Read())
                    return 0L;
                return reader.GetInt64(0);
            }
        }

        /// <summary>
        /// Each contact is deleted in its own transaction while the id reader stays open. A
        /// Firebird error is rolled back and traced, and the loop moves on to the next id, so
        /// earlier deletions stay committed. Unlike DeleteContact, nothing is written to
        /// DeletionLog.
        /// </summary>
        void IContactsStorage.DeleteAllContacts()
        {
            using (var idReader = this.dbAccess.ReadQuery("select id from people"))
            {
                while (idReader.Read())
                {
                    var id = idReader.GetInt64(0);
                    try
                    {
                        dbAccess.BeginTrans();
                        var proc = new StoredProcedure("DELETE_CONTACT", this.Connection, this.Transaction);
                        proc.AddParameter("ContactId", FbDbType.BigInt, id);
                        proc.Execute();
                        dbAccess.CommitTrans();
                    }
                    catch (FbException e)
                    {
                        dbAccess.RollbackTrans();
                        Trace.WriteLine("Can not delete contact: " + e.Message);
                        WriteTrace(e);
                    }
                }
            }
        }

        /// <summary>
        /// Holds the shared instance. Its static constructor runs once, on first use of Nested, and
        /// the runtime makes that run thread-safe.
        /// </summary>
        private class Nested
        {
            internal static readonly ContactsData instance;

            static Nested()
            {
                instance = new ContactsData();
            }
        }
    }
}
