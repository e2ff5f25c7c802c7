namespace Pelridex.Contacts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Pelridex.Contacts.Xml;

    /// <summary>
    /// Import XML file containing contacts
    /// </summary>
    public class Importer
    {
        private IContactsStorage contactsStorage;
        private ICategoryData categoryDataSource;
        private INavigationData navData;

        /// <summary>
        /// importer. Data source must be set before importing.
        /// </summary>
        /// <param name="contactsStorage"></param>
        /// <param name="categoryDataSource"></param>
        /// <param name="navData"></param>
        public Importer(IContactsStorage contactsStorage, ICategoryData categoryDataSource, INavigationData navData)
        {
            this.contactsStorage = contactsStorage;
            this.categoryDataSource = categoryDataSource;
            this.navData = navData;
        }

        /// <summary>
        /// Raised to prompt user to confirm or cancel the import.
        /// </summary>
        public event EventHandler<ConfirmationEventArgs> FailsOnImportingContact;

        /// <summary>
        /// Raised if large volumn of contacts shall be imported.
        /// </summary>
        public event EventHandler<LargeVolumnExpectedEventArgs> ExpectLargeVolumn;

        /// <summary>
        /// Raised when importing People of contacts is finished.
        /// </summary>
        public event EventHandler<ImportFinishedEventArgs> ImportPeopleFinished;

        /// <summary>
        /// Raised when importing Companies contacts is finished.
        /// </summary>
        public event EventHandler<ImportFinishedEventArgs> ImportCompaniesFinished;

        /// <summary>
        /// Raised when a contact has added into database.
        /// </summary>
        public event EventHandler<ContactListItemEventArgs> ItemImportedDone;

        /// <summary>
        /// Import contacts from a local or shared file. Raise either ImportPeopleFinished or ImportCompaniesFinished when done.
        /// </summary>
        /// <param name="filePath"></param>
        public void ImportFromXml(string filePath)
        {
            IList<Contact> contactList;
            IList<RelationshipLink> relationshipLinkList;
            XElement contactsElement, xContacts;

            try
            {
                Trace.WriteLine("Reading XML file ...");
                // DTDs are prohibited and no resolver is set, so the file cannot pull in external
                // entities or documents. A file that contains a DTD fails with an XmlException.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader reader = XmlReader.Create(filePath, readerSettings))
                {
                    xContacts = XElement.Load(reader);
                }
                // The root element must have a "Contacts" child. If it is missing, contactsElement
                // is null, and whatever the XmlToContact helpers throw on null is not caught here
                // unless it is an XmlException.
                contactsElement = xContacts.Element("Contacts");
                contactList = XmlToContact.CreateContacts(contactsElement);
                relationshipLinkList = Pelridex.Contacts.Xml.XmlToContact.CreateRelationships(contactsElement);
            }
            catch (XmlException ex)
            {
                // Only XmlException is wrapped. File-access errors such as a missing path pass up
                // unchanged.
                throw new FriendlyException("The XML file is invalid for containing contacts.", ex);
            }

            IList<ContactListItem> importedPeople = new List<ContactListItem>();
            IList<ContactListItem> importedCompanies = new List<ContactListItem>();

            // More than 10 contacts counts as large. For example, 11 contacts fire
            // ExpectLargeVolumn with Count 11, while 10 contacts do not fire it.
            if (contactList.Count > 10)
                EventsHelper.Fire(ExpectLargeVolumn, this, new LargeVolumnExpectedEventArgs(contactList.Count));

            Trace.WriteLine("Importing contacts to database ...");
            foreach (var item in contactList)
            {
                try
                {
                    Contact doneContact = contactsStorage.SaveContact(item);
                    // A null result is treated as not saved. It is silently left out of both lists
                    // and records no error message.
                    if (doneContact != null)
                    {
                        if (doneContact.IsCompany)
                            importedCompanies.Add(new ContactListItem(doneContact.Id, item.FullName));
                        else
                            importedPeople.Add(new ContactListItem(doneContact.Id, item.FullName));


                        // Write the stored id back onto the parsed contact.
                        // ImportCategoriesOfContacts later matches contacts by name and reads this
                        // Id, so without this line every contact keeps Id 0 and gets no
                        // categories.
                        item.Id = doneContact.Id;
                        EventsHelper.Fire(ItemImportedDone, this, new ContactListItemEventArgs(new ContactListItem(item.Id, item.FullName), item.IsCompany));
                    }
                }
                catch (SavingContactException sx)
                {
                    string reason = string.Empty;
                    switch (sx.Reason)
                    {
                        case ReasonOfFailingSavingContact.ContactExists:
                            reason = "A contact with identical name may already exist.";
                            break;
                        case ReasonOfFailingSavingContact.DuplicatedSection:
                            reason = "There might be duplicated sections in this contact.";
                            break;
                        case ReasonOfFailingSavingContact.SavingFieldFails:
                            reason = "Fail to save field.";
                            break;
                        case ReasonOfFailingSavingContact.ContactNameEmpty:
                            reason = "Contact name empty.";
                            break;
                        case ReasonOfFailingSavingContact.DatabaseError:
                            reason = "Database may be down.";
                            break;
                        case ReasonOfFailingSavingContact.Unknown:
                            reason = "Unknow reason.";
                            break;
                        default:
                            break;
                    }
                    // errorMessages is never cleared, so messages from earlier imports on the same
                    // Importer pile up. A reason that matches no case is stored as an empty
                    // string.
                    errorMessages.Add(new ErrorMessageOfItem(item.FullName, reason));
                }
                catch (Exception ex)
                {
                    // For unexpected failures, handlers decide whether to go on. If args.Ok is
                    // left false, the remaining contacts are skipped, but links and categories are
                    // still imported.
                    ConfirmationEventArgs args = new ConfirmationEventArgs(ex.Source + "~" + ex.Message);
                    EventsHelper.Fire(FailsOnImportingContact, this, args);
                    if (!args.Ok)
                        break;
                }
            }

            // Links and categories are imported only after the save loop has finished, so that the
            // contacts they refer to are already stored and carry their ids. They still run after
            // the user cancels the loop with a break.
            ImportRelationshipLinks(relationshipLinkList);
            bool categoriesImported = ImportCategoriesOfContacts(contactList, contactsElement);

            // Both events always fire, even when no contact was saved. With an empty list they
            // still report whether categories were imported.
            EventsHelper.Fire(ImportPeopleFinished, this, new ImportFinishedEventArgs(importedPeople, categoriesImported)); //fire empty result for only categories imported.
            EventsHelper.Fire(ImportCompaniesFinished, this, new ImportFinishedEventArgs(importedCompanies, categoriesImported));
        }

        private void ImportRelationshipLinks(IList<RelationshipLink> links)
        {
            foreach (var item in links)
            {
                try
                {
                    contactsStorage.CreateLink(item);
                }
                catch (FirebirdSql.Data.FirebirdClient.FbException ex)
                {
                    ConfirmationEventArgs args = new ConfirmationEventArgs(string.Format("When importing relationship {0} between {1} and {2}:", item.RelationshipTags, item.Main.FullName, item.Other.FullName) + ex.Source + "~" + ex.Message);
                    EventsHelper.Fire(FailsOnImportingContact, this, args);
                    // A refusal stops the remaining links only. Category import still follows.
                    if (!args.Ok)
                        break;
                }
            }
        }

        /// <summary>
        /// Import categories of contacts via an XML element named Contacts from a local or shared file.
        /// </summary>
        /// <param name="contactList"></param>
        /// <param name="contactsElement"></param>
        /// <returns>True if some categories found and imported; False if none of categories found.</returns>
        private bool ImportCategoriesOfContacts(IList<Contact> contactList, XElement contactsElement)
        {
            IList<XmlToContact.ContactAndCategories> contactAndCategoriesList = Pelridex.Contacts.Xml.XmlToContact.GetContactCategoryPairs(contactsElement);
            // With no contact-to-category pairs, no categories are added at all and the caller is
            // told false.
            if (contactAndCategoriesList.Count == 0)
                return false;

            IEnumerable<string> peopleCategoryPathArray = Pelridex.Contacts.Xml.XmlToContact.GetDistinctCategoryPathsOfPeople(contactsElement);
            IEnumerable<string> companyCategoryPathArray = Pelridex.Contacts.Xml.XmlToContact.GetDistinctCategoryPathsOfCompanies(contactsElement);

            //Add categories, while categories found in database are skipped adding. Due to stupid of database design, category searching must have twice trips to database IO. 
            //Too much of trouble for searching category again and again.
            var personCategoryDictionary = categoryDataSource.AddCategories(peopleCategoryPathArray, false, navData);
            var companyCategoryDictionary = categoryDataSource.AddCategories(companyCategoryPathArray, true, navData);
            Debug.Assert(personCategoryDictionary != null);

            foreach (XmlToContact.ContactAndCategories item in contactAndCategoriesList)
            {
                long contactId = 0;
                bool isCompany = false;
                foreach (var contact in contactList)
                {
                    if (contact.IsCompany)
                    {
                        if (contact.FullName == item.ContactName.FullName)
                        {
                            contactId = contact.Id;
                            isCompany = true;
                            break;
                        }

                        continue;
                    }


                    // Non-company entries are cast to Person with "as". Any non-company contact
                    // that is not a Person gives null here and throws on the next line.
                    var person = contact as Person;
                    // People are matched on full name plus surname, given and middle name.
                    // Companies are matched on full name alone. The first match in contactList
                    // wins, so two contacts with identical names both take the first one's id.
                    if (person.FullName == item.ContactName.FullName
                        && person.Surname == item.ContactName.Surname
                        && person.GivenName == item.ContactName.GivenName
                        && person.MiddleName == item.ContactName.MiddleName)
                    {
                        contactId = person.Id;
                        isCompany = false;
                        break;
                    }
                }

                // contactId stays 0 when no saved contact matches the name, for example when the
                // save failed or the contact is absent from contactList. Only a positive id reaches
                // UpdateCategoriesOfContact.
                if (contactId > 0) //Only contacts added to database get their categories updated. Unusual otherwise, for example, if duplication of contact names found.
                {
                    IList<long> categoryIdList = new List<long>();
                    foreach (var categoryPath in item.CategoryPaths)
                    {
                        long categoryId;
                        if (isCompany)
                        {
                            // Paths missing from the dictionary are skipped. A contact whose paths
                            // all miss is updated with an empty list.
                            if (companyCategoryDictionary.TryGetValue(categoryPath, out categoryId))
                                categoryIdList.Add(categoryId);
                        }
                        else
                        {
                            if (personCategoryDictionary.TryGetValue(categoryPath, out categoryId))
                                categoryIdList.Add(categoryId);
                        }
                    }

                    contactsStorage.UpdateCategoriesOfContact(contactId, categoryIdList);
                }
            }

            return true;
        }

        /// <summary>
        /// This collection is exposed directly, so callers read the same instance that the import
        /// appends to.
        /// </summary>
        private Collection<ErrorMessageOfItem> errorMessages = new Collection<ErrorMessageOfItem>();
        /// <summary>
        /// ErrorMessages of contacts failed to be imported to database.
        /// </summary>
        public Collection<ErrorMessageOfItem> ErrorMessages { get { return this.errorMessages; } }

        /// <summary>
        /// Start an async task to import an XML file to database, via the local or shared path {filePath}
        /// </summary>
        /// <param name="filePath"></param>
        public void ImportFromXmlAsync(string filePath)
        {
            // BeginInvoke runs ImportFromXml on a thread-pool thread with no callback, so events
            // fire on that thread. EndInvoke is never called, so an exception thrown there is
            // never observed by the caller.
            Action<string> action = new Action<string>(this.ImportFromXml);
            action.BeginInvoke(filePath, null, null);
        }
    }

    /// <summary>
    /// EventArgs for finishing the importing first batch of People of contacts, following by the Companies of contacts.
    /// </summary>
    /// <remarks>
    /// If an XML file contains relationships of contacts, the relationships are imported when firing the Companies event. 
    /// </remarks>
    public class ImportFinishedEventArgs : System.EventArgs
    {
        private IList<ContactListItem> importedContacts;
        /// <summary>
        /// Contacts imported and are presentable at the UI.
        /// </summary>
        public IList<ContactListItem> ImportedContacts { get { return this.importedContacts; } }

        /// <summary>
        /// True if some categories found and imported. False if some categories found, but the category import fails due to unknow reasons. Meaningful only for ImportPeopleFinished event.
        /// </summary>
        public bool CategoriesImported { get; private set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="importedContacts"></param>
        public ImportFinishedEventArgs(IList<ContactListItem> importedContacts)
        {
            this.importedContacts = importedContacts;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="importedContacts"></param>
        /// <param name="categoriesImported"></param>
        public ImportFinishedEventArgs(IList<ContactListItem> importedContacts, bool categoriesImported)
        {
            this.importedContacts = importedContacts;
            CategoriesImported = categoriesImported;
        }
    }

    /// <summary>
    /// Carries the number of contacts read from the file, raised only when it exceeds 10.
    /// </summary>
    public class LargeVolumnExpectedEventArgs : System.EventArgs
    {
        public int Count { get; private set; }
        public LargeVolumnExpectedEventArgs(int count)
        {
            Count = count;
        }
    }

    /// <summary>
    /// Pairs a contact's full name with a readable reason its save failed.
    /// </summary>
    public class ErrorMessageOfItem
    {
        public string Name { get; set; }

        public string Message { get; set; }

        public ErrorMessageOfItem(string name, string message)
        {
            Name = name;
            Message = message;
        }
    }
}
