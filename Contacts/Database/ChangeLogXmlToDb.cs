/*
 * Applies an XML change log to local contact storage. Proceed first handles deletions under
 * Changes/Delete/D, then new contacts under Changes/New/C, then updates under Changes/Update/C.
 * Each C element becomes a detached Contact through ConstructContactFromCElement. That Contact is
 * then saved as new, or merged into a stored contact by MergeContacts. The five lists collect
 * names, errors and incoming-to-local id pairs; they are never cleared, so results from repeated
 * Proceed calls on one instance add up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelridex.Contacts;
using Pelridex.Contacts.Configuration;
using Pelridex.Common.Database;
using FirebirdSql.Data.FirebirdClient;
using System.Xml.Linq;

namespace Pelridex.Contacts.Database
{
    public class ChangeLogXmlToDb : OcDatabaseBase
    {
        /// <summary>
        /// Storage used for every lookup, save and delete; it is supplied once by the constructor.
        /// </summary>
        IContactsStorage contactsStorage;

        /// <summary>
        /// Each of these lists only ever grows. Callers read the live lists through the matching
        /// public properties.
        /// </summary>
        IList<string> namesOfDeletedContacts = new List<string>();
        IList<string> namesOfAddedContacts = new List<string>();
        IList<string> namesOfUpdatedContacts = new List<string>();
        IList<string> errorMessages = new List<string>();
        /// <summary>
        /// Pairs each incoming C element ID (Key) with the Id the contact got once saved locally
        /// (Value). One pair is added per New element, including those merged into an existing
        /// contact.
        /// </summary>
        IList<KeyValuePair<long, long>> idMap = new List<KeyValuePair<long, long>>();

        public ChangeLogXmlToDb(IContactsStorage contactStorage)
        {
            this.contactsStorage = contactStorage;
        }

        /// <summary>
        /// Runs the three passes in a fixed order: deletes, adds, then updates. A missing Changes
        /// element makes Element return null and the query throws. Unknown or failed contacts are
        /// reported through ErrorMessages instead of stopping the run. Exceptions from parsing or
        /// storage still propagate, and otherwise the method returns true.
        /// </summary>
        public bool Proceed(XElement changeLogXml)
        {
            //BEGIN deleting
            IEnumerable<XElement> deletedElements = from el in changeLogXml.Element("Changes").Elements("Delete").Elements("D")
                                                    select el;

            long id;
            string name;
            foreach (XElement element in deletedElements)
            {
                // A missing or non-numeric ID attribute throws here and aborts the remaining
                // passes.
                id = long.Parse(element.Attribute("ID").Value);
                // The name is read before the delete so it can still be reported afterwards. A
                // null name is taken to mean the contact does not exist locally.
                name = contactsStorage.GetContactName(id);
                if (name != null)
                {
                    contactsStorage.DeleteContact(id);
                    NamesOfDeletedContacts.Add(name);
                }
                else
                    errorMessages.Add(string.Format("Can not delete a contact with ID={0}, the contact might have been deleted without logging.", id));

            }
            //END deleting
            //BEGIN adding and updating
            IEnumerable<XElement> addedElements = from el in changeLogXml.Element("Changes").Elements("New").Elements("C")
                                                  select el;
            foreach (XElement element in addedElements)
            {
                // The returned contact is not needed here; HandleNewCElement records its own
                // results in IdMap and NamesOfAddedContacts.
                HandleNewCElement(element);

            }
            IEnumerable<XElement> updatedElements = from el in changeLogXml.Element("Changes").Elements("Update").Elements("C")
                                                    select el;
            foreach (XElement element in updatedElements)
            {
                HandleUpdateCElement(element);
            }

            return true;
            //END Adding and updating. 
        }

        /// <summary>
        /// The incoming ID is only recorded in IdMap and is not used to look anything up. A stored
        /// contact with the same name parts gets the incoming data merged into it instead of a
        /// duplicate being created. Either way, the saved contact's name is listed as added.
        /// </summary>
        private Contact HandleNewCElement(XElement element)
        {
            long incomingId = long.Parse(element.Attribute("ID").Value);
            long existingContactIdWithSameName;
            Contact contact = ConstructContactFromCElement(element, out existingContactIdWithSameName);
            Contact savedContact;

            // Zero from ContactsExists is taken as no match. Any other value is the local Id of
            // the stored contact to merge into.
            if (existingContactIdWithSameName == 0)
            {
                savedContact = contactsStorage.SaveContact(contact);

            }
            else
            {
                Contact contactInStorage = contactsStorage.GetContact(existingContactIdWithSameName);
                MergeContacts(contactInStorage, contact);
                savedContact = contactsStorage.SaveContact(contactInStorage);
            }

            IdMap.Add(new KeyValuePair<long, long>(incomingId, savedContact.Id));

            NamesOfAddedContacts.Add(savedContact.FullName);
            return savedContact;

        }

        /// <summary>
        /// Unlike a New element, the ID here is looked up directly as a local contact Id. Names are
        /// overwritten, while memo and fields are merged. When no contact has that Id, the element
        /// is skipped and an error is recorded.
        /// </summary>
        private Contact HandleUpdateCElement(XElement element)
        {
            long id = long.Parse(element.Attribute("ID").Value);
            Contact contactInStorage = contactsStorage.GetContact(id);
            if (contactInStorage==null)
            {
                ErrorMessages.Add(string.Format("Contact with ID {0} does not exist in local database. You might need slow sync.", id));
                return null;
            }

            Contact receivedContact = ConstructContactFromCElement( element);
            // Names are replaced first, then MergeContacts merges memo, sections and fields;
            // MergeContacts alone never touches the name parts.
            MergeContactNames(contactInStorage, receivedContact); 
            MergeContacts(contactInStorage, receivedContact);
            Contact savedContact = contactsStorage.SaveContact(contactInStorage);
            namesOfUpdatedContacts.Add(savedContact.FullName);
            return savedContact;

        }



        /// <summary>
        /// Copies FullName always, and the three person name parts only when contact1 is not a
        /// company. Title is not copied.
        /// </summary>
        static void MergeContactNames(Contact contact1, Contact contact2)
        {
            contact1.FullName = contact2.FullName;
            if (!contact1.IsCompany)
            {
                Person p1 = contact1 as Person;
                Person p2=contact2 as Person;
                p1.Surname = p2.Surname;
                p1.MiddleName = p2.MiddleName;
                p1.GivenName = p2.GivenName;
            }
            
        }

        /// <summary>
        /// Merge contact2 into contact 1
        /// </summary>
        /// <param name="contact1"></param>
        /// <param name="contact2"></param>
        static void MergeContacts(Contact contact1, Contact contact2)
        {
            // A differing non-empty memo is appended on a new line rather than replacing the old
            // one. For example, "A" merged with "B" gives "A", a newline, then "B". An identical
            // memo is not repeated, and an empty one is simply replaced.
            if (!string.IsNullOrEmpty(contact2.Memo) && contact1.Memo != contact2.Memo)
                contact1.Memo = string.IsNullOrEmpty(contact1.Memo) ? contact2.Memo : contact1.Memo + System.Environment.NewLine + contact2.Memo;

            // Sections are matched by name, and fields inside them by name. Stored sections and
            // fields missing from contact2 are left untouched, so a merge never removes data.
            // Example: stored "Home" holds Phone=1 and incoming "Home" holds Phone=2 and Email=x;
            // afterwards Phone is 2 and Email is added. Unmatched sections and fields are added as
            // the same objects from contact2, not copies.
            foreach (var section in contact2.Sections)
            {
                Section matchedSection = null;
                foreach (var storedSection in contact1.Sections)
                {
                    if (storedSection.Name == section.Name)
                    {
                        matchedSection = storedSection;
                        foreach (Field field in section.Fields)
                        {
                            Field matchedField = null;
                            foreach (Field storedField in storedSection.Fields)
                                if (storedField.Name == field.Name)
                                {
                                    matchedField = storedField;
                                    break;
                                }
                            if (matchedField == null)
                                storedSection.Fields.Add(field);
                            else
                                matchedField.Value = field.Value;

                        }
                        // Only the first stored section with a matching name receives the incoming
                        // fields.
                        break;
                    }
                }

                if (matchedSection == null)
                    contact1.Sections.Add(section);

            }
        }

        /// <summary>
        /// Builds an unsaved contact with Id 0. IsCompany must be exactly "1" for a company; any
        /// other value gives a person. Fields with an empty Section attribute carry the name parts
        /// and memo. All other fields are grouped into sections by their Section attribute. A Field
        /// element without Section or Name attributes throws.
        /// </summary>
        private static Contact ConstructContactFromCElement(XElement element)
        {
            bool isCompany = element.Attribute("IsCompany").Value == "1";

            IEnumerable<XElement> fieldElements = from fieldEl in element.Elements("Field") where string.IsNullOrEmpty(fieldEl.Attribute("Section").Value) select fieldEl;
            IEnumerable<XElement> sectionedFieldElements = from fieldEl in element.Elements("Field") where !string.IsNullOrEmpty(fieldEl.Attribute("Section").Value) select fieldEl;

            string name = string.Empty, surname = string.Empty, givenName = string.Empty, midName = string.Empty, title = string.Empty, memo=string.Empty;


            // Unrecognised top-level field names are ignored. When a name repeats, the last value
            // wins. A company uses only FullName and Notes.
            foreach (XElement fieldElement in fieldElements)
            {
                string fieldName = fieldElement.Attribute("Name").Value;
                string fieldValue = fieldElement.Value;

                if (fieldName == "FullName")
                    name = fieldValue;
                else if (fieldName == "Surname")
                    surname = fieldValue;
                else if (fieldName == "GivenName")
                    givenName = fieldValue;
                else if (fieldName == "MidName")
                    midName = fieldValue;
                else if (fieldName == "Notes")
                    memo = fieldValue;
                else if (fieldName == "Title")
                    title = fieldValue;
            }

            Contact c;
            if (isCompany)
            {
                c = new Company(0, name, memo);
            }
            else
            {
                c = new Person(0, name, surname, givenName, midName, title, memo);
            }



            XElement[] fields;
            Section s;

            // Each distinct section name yields one Section. The lazy sectionedFieldElements query
            // is re-run to collect that section's fields.
            IEnumerable<string> sectionNames = sectionedFieldElements.Select(el => el.Attribute("Section").Value).Distinct();
            foreach (var sectionName in sectionNames)
            {
                s = new Section(sectionName);
                c.Sections.Add(s);
                fields = (from fieldEl in sectionedFieldElements where fieldEl.Attribute("Section").Value == sectionName select fieldEl).ToArray();
                foreach (XElement fieldEl in fields)
                {
                    s.AddField(fieldEl.Attribute("Name").Value, fieldEl.Value);
                }
            }

            return c;
        }

        /// <summary>
        /// Also finds a stored contact with the same name parts. For a company, only FullName is
        /// compared, with empty strings for the other parts. The result goes to localId; zero means
        /// none.
        /// </summary>
        private Contact ConstructContactFromCElement(XElement element, out long localId)
        {
            var c = ConstructContactFromCElement(element);
            if (c.IsCompany)
                localId = contactsStorage.ContactsExists(c.FullName, string.Empty, string.Empty, string.Empty);
            else
            {
                Person p = c as Person;
                localId = contactsStorage.ContactsExists(p.FullName, p.Surname, p.GivenName, p.MiddleName);
            }

            return c;
        }

        /// <summary>
        /// Delete all contacts, facilitate unit tests
        /// </summary>
        /// 
        public void DeleteAllContacts()
        {
            // Contacts are removed first, then the log tables are cleared as well.
            contactsStorage.DeleteAllContacts();

            //Important! ClearLogTables
            contactsStorage.ClearLogTables();

        }

        public IList<string> NamesOfDeletedContacts
        {
            get
            {
                return namesOfDeletedContacts;
            }
        }

        public IList<string> NamesOfAddedContacts
        {
            get
            {
                return namesOfAddedContacts;
            }
        }

        public IList<string> NamesOfUpdatedContacts
        {
            get
            {
                return namesOfUpdatedContacts;
            }
        }

        public IList<string> ErrorMessages
        {
            get
            {
                return errorMessages;
            }
        }

        public IList<KeyValuePair<long, long>> IdMap
        {
            get
            {
                return idMap;
            }
        }

        /// <summary>
        /// Passes straight through to storage; a null result follows the same convention as in the
        /// delete pass.
        /// </summary>
        public string GetContactName(long id)
        {
            return contactsStorage.GetContactName(id);
        }
    }
}
