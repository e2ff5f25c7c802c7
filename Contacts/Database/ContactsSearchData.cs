/*
 * Runs read-only contact searches and email lookups for the current OwnerId against the people
 * table, joined where needed with category and field tables. One shared instance is reached
 * through Instance. Every search builds SQL text and hands it to QueryAndReturnContactItems. That
 * method reads only the first two columns, so each query must select Id then FullName first. Email
 * lookups read their rows directly and rely on the sort order of the field type.
 */
using System;
using System.Collections.Generic;
using Pelridex.Common.Database;
using FirebirdSql.Data.FirebirdClient;

namespace Pelridex.Contacts.Database
{
    /// <summary>
    /// Search contacts by name and categories. To be used in all other tiers. That's why the class is "public sealed".
    /// </summary>
    public sealed class ContactsSearchData : OcDatabaseBase, IContactsSearch
    {
        ContactsSearchData()
        {
        }

        /// <summary>
        /// The single instance is created on the first read of Instance, when the runtime
        /// initialises Nested.
        /// </summary>
        public static ContactsSearchData Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        class Nested
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static Nested()
            {
            }

            internal static readonly ContactsSearchData instance = new ContactsSearchData();
        }

        /// <summary>
        /// Only Id and FullName are read back by QueryAndReturnContactItems; the name parts only
        /// widen the select.
        /// </summary>
        const String contactFields = "Id, FullName, surname, givenname, midname";

        /// <summary>
        /// With a non-empty initial, rows are filtered on the upper-cased initial, for example "a"
        /// becomes 'A', and no order by is applied. With null or empty, all of the owner's people
        /// are returned sorted by FullName. Both branches end in the same query call.
        /// </summary>
        IList<ContactListItem> IContactsSearch.SearchPeopleByInitial(string initial)
        {
            string sqlText;
            if (!string.IsNullOrEmpty(initial))
            {
                sqlText = string.Format("select {0} "
                    + "from people "
                    + "where isCompany=0 and initial={1} and OwnerId={2}", contactFields, SingleQuoted(initial.ToUpper()), OwnerId);
            }
            else
            {
                sqlText = string.Format("select {0} "
                    + "from people "
                    + "where OwnerId={1} and isCompany=0 order by FullName", contactFields, OwnerId);
                return QueryAndReturnContactItems(sqlText);

            }

            return QueryAndReturnContactItems(sqlText);

        }

        /// <summary>
        /// Same as SearchPeopleByInitial but with isCompany=1. The initial branch is unsorted, and
        /// the empty branch lists every company by FullName.
        /// </summary>
        IList<ContactListItem> IContactsSearch.SearchCompaniesByInitial(string initial)
        {

            string sqlText;
            if (!string.IsNullOrEmpty(initial))
            {
                sqlText = string.Format("select {0} "
                    + "from people "
                    + "where isCompany=1 and initial={1} and OwnerId={2}", contactFields, SingleQuoted(initial.ToUpper()), OwnerId);
            }
            else
            {
                sqlText = string.Format("select {0} "
                    + "from people "
                    + "where OwnerId={1} and isCompany=1 order by FullName", contactFields, OwnerId);
                return QueryAndReturnContactItems(sqlText);
            }

            return QueryAndReturnContactItems(sqlText);
        }

        /// <summary>
        /// Column 0 is read as Int64 and column 1 as a string; any other selected columns are
        /// ignored. An empty result gives an empty list, not null.
        /// </summary>
        private IList<ContactListItem> QueryAndReturnContactItems(string sqlText)
        {
            List<ContactListItem> contactItems = new List<ContactListItem>();
            using (ReaderHelper r = dbAccess.ReadQuery(sqlText))
            {
                while (r.Read())
                {
                    contactItems.Add(new ContactListItem(r.GetInt64(0), r.GetString(1)));
                }
            }
            return contactItems;


        }

        /// <summary>
        /// Category ids of zero or below are rejected before any query runs. Without distinct, each
        /// matching PeopleCategory row yields one item.
        /// </summary>
        IList<ContactListItem> IContactsSearch.SearchByCategory(long categoryId)
        {
            string sqlText;
            if (categoryId > 0)
            {
                sqlText = string.Format("select {0} "
                    + "from people, PeopleCategory "
                    + "where Id=ContactId and CategoryId={1} and people.OwnerId={2} order by FullName", contactFields, categoryId, OwnerId);
            }
            else
                throw new ArgumentOutOfRangeException("categoryId", "wrong category id, not in range");

            return QueryAndReturnContactItems(sqlText);
        }

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, so O'Brien is sent as
        /// O''Brien inside the literal. Firebird's containing matches a substring regardless of
        /// case, and an empty pattern matches every FullName.
        /// </summary>
        IList<ContactListItem> IContactsSearch.SearchPeopleByName(string partialName)
        {
            string sqlText = string.Format("select {0} from people where OwnerId={2} and isCompany=0 and FullName containing '{1}' order by FullName", contactFields, (partialName ?? string.Empty).Replace("'", "''"), OwnerId);
            return QueryAndReturnContactItems(sqlText);
        }

        IList<ContactListItem> IContactsSearch.SearchCompaniesByName(string partialName)
        {
            string sqlText = string.Format("select {0} from people where OwnerId={2} and isCompany=1 and FullName containing '{1}' order by FullName", contactFields, (partialName ?? string.Empty).Replace("'", "''"), OwnerId);
            return QueryAndReturnContactItems(sqlText);
        }

        /// <summary>
        /// distinct collapses the repeats a contact gets when it belongs to several of the given
        /// categories. The columns are listed inline but keep Id and FullName first.
        /// </summary>
        IList<ContactListItem> IContactsSearch.SearchByCategories(IList<long> categoriesIds)
        {
            string sqlText = string.Format("select distinct Id, FullName, surname, givenname, midname "
                    + "from people, PeopleCategory "
                    + "where Id=ContactId and  CategoryId in ({0}) and people.OwnerId={1} "
                    + "order by FullName", Functions.IdListToCommaText(categoriesIds), OwnerId);
            return QueryAndReturnContactItems(sqlText);
        }

        IList<ContactListItem> IContactsSearch.SearchAllCompanies()
        {
            const String sqlText = "select {0} from people where OwnerId={1} and isCompany=1 order by FullName";
            return QueryAndReturnContactItems(string.Format(sqlText, contactFields, OwnerId));
        }

        IList<ContactListItem> IContactsSearch.SearchAllPeople()
        {
            const String sqlText = "select {0} from people where OwnerId={1} and isCompany=0 order by FullName";
            return QueryAndReturnContactItems(string.Format(sqlText, contactFields, OwnerId));
        }

        /// <summary>
        /// Returns the first matching field value. Ordering by FieldType puts 'aemail' ahead of
        /// 'email', so an 'aemail' value is preferred. With no email field, an empty string is
        /// returned.
        /// </summary>
        string IContactsSearch.GetEmailAddressOfContact(long id)
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format(
              "select FieldValue " +
               " from people, SectionFields, predefinedfields" +
                " where people.id=sectionfields.ContactId and SectionFields.FieldName = predefinedfields.fieldname and people.id={0} and people.ownerid={1} and (FieldType='email' or FieldType='aemail') order by FieldType", id, OwnerId)))
            {
                while (r.Read())
                    return r.GetString(0);
            }

            return string.Empty;
        }


        /// <summary>
        /// Returns at most one address per contact. Contacts without any email field are absent
        /// from the result. lastId starts at 0, so the first row starts a new entry unless its Id
        /// is 0.
        /// </summary>
        IList<EmailAddressOfContact> IContactsSearch.SearchEmailAddressesOfContacts(IList<long> contactIds)
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select people.id, fullname, fieldvalue from people, sectionfields, predefinedfields where people.id = sectionfields.contactid " +
                " and sectionfields.fieldname = predefinedfields.fieldname and people.ownerid = {0} and people.id in ({1}) and (fieldtype = 'email' or " +
                "(fieldtype='aemail')) " +
                "order by fullname, people.id, fieldtype", OwnerId, Functions.IdListToCommaText(contactIds))))
            {
                List<EmailAddressOfContact> emailContacts = new List<EmailAddressOfContact>();
                long lastId = 0;
                while (r.Read())
                {
                    EmailAddressOfContact email;

                    long id = r.GetInt64("Id");  //Can not use GetInt32!!
                    // Rows of one contact arrive together because the order by takes the id before
                    // the field type. Only the first row per id is kept, which is its 'aemail'
                    // value when present, else 'email'.
                    if (lastId != id)
                    {
                        email = new EmailAddressOfContact();
                        email.Id = id;
                        email.Name = r.GetString("FullName");
                        email.EmailAddress = r.GetString("fieldvalue");
                        lastId = id;
                        emailContacts.Add(email);
                    }
                }
                return emailContacts;
            }

        }

    }

}
