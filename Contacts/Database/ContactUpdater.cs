/*
 * Writes contacts to a Firebird database: people, companies, their sections and fields, and links
 * between contacts. Most writes call a stored procedure on the connection and transaction held by
 * the data accessor. Deletes, relationship changes and the deletion log instead run formatted SQL
 * through the accessor. Inserts read the new row id back from a returned @ID parameter, and
 * updates require an existing non-zero id. Firebird errors are rethrown as SavingContactException
 * with a reason. When sync logging is on, each deleted field is recorded in fielddeletionlog
 * before its row is removed.
 */
using System;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Common.Database;

namespace Pelridex.Contacts.Database
{
    /// <summary>
    /// Implementation for inserting, updating and deleting contact, section and field in OpenContacts specific table design.
    /// </summary>
    /// <remarks>The demand of soft deletion, so deleted items could be backed up easily for cloud obejcts, makes it impossible for using updatable SQL View.</remarks>
    internal class ContactUpdater : ContactUpdaterBase
    {
        /// <summary>
        /// Constructor of the database accessor
        /// </summary>
        /// <param name="dbAccess">Database accessor</param>
        /// <param name="ownerId">The user index in the users table. When the database has multiple users, each user can only see and change its own contacts.</param>
        /// <param name="enableSyncLog">When true, to record the changes in synchronization logs. <seealso cref="XmlOc.SyncLog"/></param>
        public ContactUpdater(FirebirdDataAccess dbAccess, long ownerId, bool enableSyncLog)
        {
            // Each stored procedure call below reaches this accessor through the Connection and
            // Transaction properties, and each plain SQL statement goes through its RunSql.
            this.dbAccess = dbAccess;
            // Written as @OWNERID when a person or company is inserted, and as the ownerId column
            // of each field deletion log row.
            this.ownerId = ownerId;
            // Checked by DeleteSection and DeleteField to decide whether LogFieldDeletion runs
            // before the delete.
            this.enableSyncLog = enableSyncLog;
        }

        Common.Database.FirebirdDataAccess dbAccess;
        /// <summary>
        /// The default of 0 is always replaced by the constructor.
        /// </summary>
        long ownerId = 0;
        bool enableSyncLog;

        /// <summary>
        /// Read from the accessor on every use rather than cached, so each procedure is built with
        /// the connection the accessor holds at that moment.
        /// </summary>
        private FbConnection Connection
        {
            get { return dbAccess.Connection; }
        }

        /// <summary>
        /// Passed together with Connection, so a procedure runs inside whatever transaction the
        /// accessor currently holds.
        /// </summary>
        private FbTransaction Transaction
        {
            get { return dbAccess.Transaction; }
        }

        protected override bool UpdateSectionMain(Section section)
        {
            if (section.Id == 0)
                throw new ArgumentException("The section has to be existing to update.", "section");

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("UPDATE_SECTION", Connection, Transaction);
                sp.AddParameter("@SECTIONID", FbDbType.BigInt, section.Id);
                sp.AddStringParameter("@SECTIONNAME", section.Name);
                sp.AddStringParameter("@NOTES", section.Memo);
                sp.AddParameter("@ORDERNO", FbDbType.Integer, section.Order);
                sp.Execute();
                return true;
            }
            catch (FbException fbex)
            {
                // The numeric GDS code of the Firebird error is matched. A constraint violation here
                // is reported as a duplicate section name; a code not matched in either test falls
                // through to DatabaseError.
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of cconstraint
                {
                    // Thrown before the section is changed, so the caller can tell a name clash
                    // apart from other database errors.
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DuplicatedSection);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                } else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }


        protected override long AddSectionMain(Section section)
        {
            if (section.Id != 0)
                throw new ArgumentException("Section has to be new to be added", "section");

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("INSERT_SECTION", Connection, Transaction);
                sp.AddParameter("@CONTACTID", FbDbType.BigInt, this.ContactId);
                sp.AddStringParameter("@SECTIONNAME", section.Name);
                sp.AddStringParameter("@MEMO", section.Memo);
                sp.AddParameter("@ORDERNO", FbDbType.Integer, section.Order);
                sp.AddReturnedParameter("@ID", FbDbType.BigInt);
                sp.Execute();
                // Convert.ToInt64 turns a null returned value into 0.
                return Convert.ToInt64(sp.ReturnedValue);
            }
            catch (FbException fbex)
            {
                // Errors map the same way as in UpdateSectionMain: a constraint violation becomes
                // DuplicatedSection, and any other code becomes DatabaseError.
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of cconstraint
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DuplicatedSection);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }

        }

        /// <summary>
        /// A section with id 0 was never stored, so it counts as deleted without running any SQL.
        /// </summary>
        protected override bool DeleteSection(Section section)
        {
            if (section.Id == 0)
                return true; //the section is not even in the database and should not do anything.

            // Every field of the section is logged before any row is deleted.
            if (this.enableSyncLog)
            {
                foreach (var item in section.Fields)
                {
                    LogFieldDeletion(item);
                }
            }
            // The section's fields are removed before the section row. The count is ignored, so a
            // section with no fields simply deletes nothing here.
            dbAccess.RunSql(string.Format("delete from sectionFields where sectionId = {0}", section.Id));

            // Gives true only when exactly one section row was removed. An id with no stored row
            // gives false.
            return dbAccess.RunSql(string.Format("delete from sections where id = {0}", section.Id)) == 1;
        }

        /// <summary>
        /// Only a positive id is rejected, so a field with id 0 or a negative id is treated as new.
        /// Sections, by contrast, need exactly 0. Both the current ContactId and the given
        /// sectionId are stored with the field.
        /// </summary>
        protected override long AddField(long sectionId, Field field)
        {
            if (field.Id > 0)
                throw new ArgumentException("Field should be new to be added.", "field");

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("INSERT_FIELD", Connection, Transaction);
                sp.AddParameter("@CONTACTID", FbDbType.BigInt, this.ContactId);
                sp.AddParameter("@SECTIONID", FbDbType.BigInt, sectionId);
                sp.AddStringParameter("@FIELDNAME", field.Name);
                sp.AddStringParameter("@FIELDVALUE", field.Value);
                sp.AddParameter("@ORDERNO", FbDbType.Integer, field.Order);
                sp.AddReturnedParameter("@ID", FbDbType.BigInt);
                sp.Execute();
                return Convert.ToInt64(sp.ReturnedValue);
            }
            catch (FbException fbex)
            {
                // A constraint violation on a field is reported as a field that fails to save.
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of cconstraint
                {
                    // Fields report a constraint violation as SavingFieldFails rather than
                    // DuplicatedSection.
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.SavingFieldFails);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        /// <summary>
        /// Needs a stored field id, though it does not need the section id. The result is true
        /// whenever UPDATE_FIELD raises no FbException.
        /// </summary>
        protected override bool UpdateField(Field field)
        {
            if (field.Id == 0)
                throw new ArgumentException("The field should be existing.", "field");

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("UPDATE_FIELD", Connection, Transaction);
                sp.AddParameter("@FIELDID", FbDbType.BigInt, field.Id);
                sp.AddStringParameter("@FIELDNAME", field.Name);
                sp.AddStringParameter("@FIELDVALUE", field.Value);
                sp.AddParameter("@ORDERNO", FbDbType.Integer, field.Order);
                sp.Execute();
                return true;
            }
            catch (FbException fbex)
            {
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of cconstraint
                {
                    // Matches AddField's mapping, so inserts and updates of fields fail with the
                    // same reasons.
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.SavingFieldFails);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        /// <summary>
        /// Logging, when enabled, happens before the delete. The result is true only when exactly
        /// one row with this id was removed.
        /// </summary>
        protected override bool DeleteField(Field field)
        {
            if (this.enableSyncLog)
                LogFieldDeletion(field);

            return dbAccess.RunSql(string.Format("Delete from SectionFields where id = {0}", field.Id)) == 1;
        }

        /// <summary>
        /// A log row is written only when both names are found for the field id. Otherwise nothing
        /// is recorded and no error is raised.
        /// </summary>
        private void LogFieldDeletion(Field field)
        {
            string sectionName, fieldName;
            if (this.FindOriginalSectionNameAndFieldName(field.Id, out sectionName, out fieldName))
            {
                // The ids are inlined as numbers. The names and the local timestamp, formatted
                // yyyy-MM-dd HH:mm:ss, are inlined through SingleQuoted.
                dbAccess.RunSql(string.Format("insert into fielddeletionlog (ownerId, contactid, sectionname, fieldname, changetime) values({0}, {1}, {2}, {3}, {4})",
                    this.ownerId, this.ContactId, SingleQuoted(sectionName), SingleQuoted(fieldName), SingleQuoted(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))));
            }
        }

        /// <summary>
        /// A null or empty full name is refused with ContactNameEmpty before any database call.
        /// </summary>
        protected override bool UpdatePersonMain(Person person)
        {
            if (string.IsNullOrEmpty(person.FullName))
                throw new SavingContactException("Person to be updated has empty name.", ReasonOfFailingSavingContact.ContactNameEmpty);

            // The first character of the full name, upper-cased, is stored as the index initial.
            // For example, "x-ray" gives "X".
            string initial = person.FullName[0].ToString().ToUpper();

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("UPDATE_PERSON", Connection, Transaction);
                sp.AddParameter("@CONTACTID", FbDbType.BigInt, this.ContactId);
                sp.AddStringParameter("@INITIAL", initial.ToUpper());
                sp.AddStringParameter("@FULLNAME", person.FullName);
                sp.AddStringParameter("@SURNAME", person.Surname);
                sp.AddStringParameter("@GIVENNAME", person.GivenName);
                sp.AddStringParameter("@MIDDLENAME", person.MiddleName);
                sp.AddStringParameter("@TITLE", person.Title);
                sp.AddStringParameter("@NOTES", person.Memo);
                sp.Execute();
                return true;
            }
            catch (FbException fbex)
            {
                // For people and companies, any constraint violation is reported as
                // ContactExists.
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of constraint
                {
                    // A constraint violation on a person or company becomes ContactExists, while
                    // any other code becomes DatabaseError.
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.ContactExists);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        protected override bool UpdateCompanyMain(Company company)
        {
            if (string.IsNullOrEmpty(company.FullName))
                throw new SavingContactException("Company to be updated has empty name.", ReasonOfFailingSavingContact.ContactNameEmpty);

            string initial = company.FullName[0].ToString().ToUpper();

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("UPDATE_COMPANY", Connection, Transaction);
                sp.AddParameter("@CONTACTID", FbDbType.BigInt, this.ContactId);
                sp.AddStringParameter("@INITIAL", initial.ToUpper());
                sp.AddStringParameter("@FULLNAME", company.FullName);
                sp.AddStringParameter("@NOTES", company.Memo);
                sp.Execute();
                return true;
            }
            catch (FbException fbex)
            {
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of constraint
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.ContactExists);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        protected override long AddPersonMain(Person person)
        {
            if (string.IsNullOrEmpty(person.FullName))
                throw new SavingContactException("Person to be updated has empty name.", ReasonOfFailingSavingContact.ContactNameEmpty);

            string initial = person.FullName[0].ToString().ToUpper();

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("INSERT_PERSON", Connection, Transaction);
                sp.AddParameter("@OWNERID", FbDbType.BigInt, this.ownerId);
                sp.AddStringParameter("@INITIAL", initial);
                sp.AddStringParameter("@FULLNAME", person.FullName);
                sp.AddStringParameter("@SURNAME", person.Surname);
                sp.AddStringParameter("@GIVENNAME", person.GivenName);
                sp.AddStringParameter("@MIDDLENAME", person.MiddleName);
                sp.AddStringParameter("@TITLE", person.Title);
                sp.AddStringParameter("@MEMO", person.Memo);
                sp.AddReturnedParameter("@ID", FbDbType.BigInt);
                sp.Execute();
                return Convert.ToInt64(sp.ReturnedValue);
            }
            catch (FbException fbex)
            {
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of constraint
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.ContactExists);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        protected override long AddCompanyMain(Company company)
        {
            if (string.IsNullOrEmpty(company.FullName))
                throw new SavingContactException("Company to be updated has empty name.", ReasonOfFailingSavingContact.ContactNameEmpty);

            string initial = company.FullName[0].ToString().ToUpper();

            try
            {
                StoredProcedureWithReturnedValue sp = new StoredProcedureWithReturnedValue("INSERT_COMPANY", Connection, Transaction);
                sp.AddParameter("@OWNERID", FbDbType.BigInt, this.ownerId);
                sp.AddStringParameter("@INITIAL", initial);
                sp.AddStringParameter("@FULLNAME", company.FullName);
                sp.AddStringParameter("@MEMO", company.Memo);
                sp.AddReturnedParameter("@ID", FbDbType.BigInt);
                sp.Execute();
                return Convert.ToInt64(sp.ReturnedValue);
            }
            catch (FbException fbex)
            {
                if (fbex.ErrorCode == 335544665)  //Aborting, Violation of constraint
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.ContactExists);
                }
                else if (fbex.ErrorCode == 335544721)
                {
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
                }
                else
                    throw new SavingContactException(fbex, ReasonOfFailingSavingContact.DatabaseError);
            }
        }

        /// <summary>
        /// Handle 's symbol problem of Firebird database
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        protected static string SingleQuoted(string text)
        {
            // Each apostrophe is doubled and the whole text is wrapped in apostrophes, so it's
            // becomes 'it''s'. A null text throws from Replace.
            string s = text.Replace("'", "''");
            return "'" + s + "'";
        }

        /// <summary>
        /// Add <seealso cref="Relationship"/> as a link to another contact. This creates no change to the other contact.
        /// </summary>
        /// <param name="relationship">New Relationship to be added to the Contact</param>
        protected override void AddRelationship(Relationship relationship)
        {
            // The other contact's id is taken from relationship.Id, and the relationship name from
            // RelationshipTags. Only a row for this contact is inserted.
            AddRelationship(this.ContactId, relationship.Id, relationship.RelationshipTags);
        }

        public override void AddRelationship(long contactId, long otherId, string relationshipName)
        {
            // Each call inserts one row, with the relationship name quoted through SingleQuoted.
            dbAccess.RunSql(string.Format("Insert into ContactsRelationships (contactId, other, Relationship) values ({0}, {1}, {2})", contactId, otherId, SingleQuoted(relationshipName)));
        }

        protected override void DeleteRelationship(Relationship relationship)
        {
            // Uses the same mapping as AddRelationship, so it removes the row that call created.
            DeleteRelationship(this.ContactId, relationship.Id, relationship.RelationshipTags);
        }

        /// <summary>
        /// To remove a <seealso cref="Relationship"/> from the the ContactsRelationships of the database.
        /// </summary>
        protected override void DeleteRelationship(long contactId, long otherId, string relationshipName)
        {
            // Only rows matching all three values are removed. The count is ignored, so deleting a
            // relationship that is not stored does nothing and raises no error.
            dbAccess.RunSql(string.Format("delete from ContactsRelationships where contactId = {0} and other={1} and relationship={2}",
                contactId, otherId, SingleQuoted(relationshipName)));

        }


    }
}
