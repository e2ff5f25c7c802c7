/*
 * Reads Open Contact XML back into the contact model in separate passes over the same Contacts
 * element: full Contact objects, relationship links between names, contact-to-category pairs, and
 * distinct category paths split into people and companies. The passes share no state, so the links
 * and pairs identify a contact only by a ContactName built from its name attributes, and the
 * caller has to match them to contacts by name. ReadAttribute turns a missing optional attribute
 * into an empty string, while required attributes are read directly, so a missing one throws.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Pelridex.Contacts.Xml
{
    /// <summary>
    /// Basically this convert the Open Contact XML Contact to Contact in Contact project.
    /// </summary>
    public static class XmlToContact
    {
        /// <summary>
        /// Converts a Open Contact XML Contact element to a Contact in this project.
        /// </summary>
        public static Contact CreateContact(XElement contactElement)
        {
            // IsCompany must be present; only the exact text "1" makes a Company, so "0", "true"
            // or anything else produces a Person, which then needs Surname, GivenName, MidName and
            // Title attributes.
            bool isCompany = contactElement.Attribute("IsCompany").Value == "1";
            Contact contact;
            XElement notesElement = contactElement.Element("Notes");
            string notesValue = string.Empty;
            if (notesElement != null)
                notesValue = notesElement.Value;
            if (isCompany)
            {
                contact = new Company(0, contactElement.Attribute("Name").Value, notesValue);
            }
            else
            {
                // The Person constructor takes the surname before the given name, an order that
                // differs from the attribute order the writer uses.
                contact = new Person(0, contactElement.Attribute("Name").Value,
                    contactElement.Attribute("Surname").Value, contactElement.Attribute("GivenName").Value, contactElement.Attribute("MidName").Value, contactElement.Attribute("Title").Value, notesValue);
            }

            #region Sections
            // Without a Sections element the contact is returned at once; the Companies, Contacts
            // and Categories children are not read here, only by CreateRelationships and
            // GetContactCategoryPairs.
            XElement sectionsElement = contactElement.Element("Sections");
            if (sectionsElement == null)
                return contact;

            var sections = sectionsElement.Elements("Section");
            if (sections != null)
            {
                foreach (var sectionElement in sections)
                {
                    // Section notes fall back to an empty string when the Notes child is absent,
                    // which matches the writer omitting empty notes.
                    XElement sectionNotesElement = sectionElement.Element("Notes");
                    string sectionNotes = string.Empty;
                    if (sectionNotesElement != null)
                        sectionNotes = sectionNotesElement.Value;
                    // Each section needs a Name attribute, and sections are added in document
                    // order.
                    var section = new Section(0, sectionElement.Attribute("Name").Value, sectionNotes);
                    contact.Sections.Add(section);
                    // A section without a Fields element is kept as a section with no fields.
                    XElement fieldsElement = sectionElement.Element("Fields");
                    if (fieldsElement != null)
                    {
                        var fields = fieldsElement.Elements("Field");
                        if (fields != null)
                        {
                            foreach (var fieldElement in fields)
                            {
                                // Each Field needs both Name and Value attributes; fields keep
                                // their document order.
                                section.Fields.Add(new Field(0, fieldElement.Attribute("Name").Value, fieldElement.Attribute("Value").Value));
                            }
                        }
                    }


                }
            }
            #endregion


            return contact;
        }

        /// <summary>
        /// Read a Contacts XML element feed from an Open Contact XML file, and convert to Contact list.
        /// </summary>
        public static IList<Contact> CreateContacts(XElement contactsElement)
        {
            // A null element yields an empty collection rather than null.
            var contacts = new Collection<Contact>();
            if (contactsElement == null)
                return contacts;
            // Only direct Contact children are read, so the Contact elements nested inside a
            // contact's Contacts block are not turned into separate contacts.
            var contactElements = contactsElement.Elements("Contact");
            foreach (var element in contactElements)
            {
                contacts.Add(CreateContact(element));
            }

            return contacts;
        }

        /// <summary>
        /// Returns an empty string for a missing attribute, so optional name parts, such as Surname
        /// on a company element, need no separate null checks.
        /// </summary>
        static string ReadAttribute(XAttribute attribute)
        {
            if (attribute != null)
                return attribute.Value;
            else
                return string.Empty;

        }

        /// <summary>
        /// Read a Contacts XML element feed from an Open Contact XML file, and create relationship pairs for those contacts that are linked.
        /// </summary>
        public static IList<RelationshipLink> CreateRelationships(XElement contactsElement)
        {
            var relationships = new Collection<RelationshipLink>();

            // Unlike CreateContacts, this method has no null check, so contactsElement must not be
            // null.
            var contactElements = contactsElement.Elements("Contact");
            foreach (var element in contactElements)
            {
                // The Main side of every link from this element is built from its name attributes;
                // a company element has only Name, so its other parts become empty strings.
                var contact = new ContactName();
                contact.FullName = ReadAttribute(element.Attribute("Name"));
                contact.Surname = ReadAttribute(element.Attribute("Surname"));
                contact.GivenName = ReadAttribute(element.Attribute("GivenName"));
                contact.MiddleName = ReadAttribute(element.Attribute("MidName"));

                #region Companies
                XElement companiesElement = element.Element("Companies");
                if (companiesElement != null)
                {
                    var companyElements = companiesElement.Elements("Company");
                    foreach (var companyElement in companyElements)
                    {
                        var company = new ContactName();
                        // A related company needs a Name attribute, while a missing Relat gives
                        // empty relationship tags.
                        company.FullName = companyElement.Attribute("Name").Value;
                        var relationship = new RelationshipLink();
                        relationship.Main = contact;
                        relationship.Other = company;
                        relationship.RelationshipTags = ReadAttribute(companyElement.Attribute("Relat"));
                        relationships.Add(relationship);
                    }
                }
                #endregion


                #region Contacts
                XElement contactsEle = element.Element("Contacts");
                if (contactsEle != null)
                {
                    var relatedContactElements = contactsEle.Elements("Contact");
                    foreach (var contactElement in relatedContactElements)
                    {
                        // The writer emits only Name and Relat for related contacts, so for files
                        // produced by ContactToXml the surname, given name and middle name here
                        // come out empty.
                        var aContact = new ContactName();
                        aContact.FullName = ReadAttribute(contactElement.Attribute("Name"));
                        aContact.Surname = ReadAttribute(contactElement.Attribute("Surname"));
                        aContact.GivenName = ReadAttribute(contactElement.Attribute("GivenName"));
                        aContact.MiddleName = ReadAttribute(contactElement.Attribute("MidName"));

                        var relationship = new RelationshipLink();
                        relationship.Main = contact;
                        relationship.Other = aContact;
                        relationship.RelationshipTags = ReadAttribute(contactElement.Attribute("Relat"));
                        relationships.Add(relationship);
                    }
                }
                #endregion
            }

            return relationships;
        }



        #region CategoriesToContacts
        /// <summary>
        /// Categories are connected to contacts in the many-to-many way.
        /// This pair is used to feed the CategoryContacts database table.
        /// </summary>
        public class ContactAndCategories
        {
            /// <summary>
            /// The list is created in the constructor and exposed only through a getter, so callers
            /// add paths through CategoryPaths but cannot replace the list.
            /// </summary>
            private IList<string> categoryPaths;

            public ContactName ContactName { get; set; }

            public IList<string> CategoryPaths
            {
                get
                {
                    return categoryPaths;
                }
            }

            public ContactAndCategories()
            {
                categoryPaths = new List<string>();
            }
        }

        /// <summary>
        /// Read a Contacts XML element feed from an Open Contact XML file, and create ContactName - categories pair list.
        /// </summary>
        public static IList<ContactAndCategories> GetContactCategoryPairs(XElement contactsElement)
        {
            // contactsElement must not be null here, and only direct Contact children are
            // examined.
            var pairList = new Collection<ContactAndCategories>();
            var contactElements = contactsElement.Elements("Contact");
            foreach (var contactElement in contactElements)
            {
                // Contacts without a Categories element are skipped entirely instead of being
                // paired with an empty list.
                XElement categoriesElement = contactElement.Element("Categories");
                if (categoriesElement != null)
                {
                    var contactName = new ContactName();
                    contactName.FullName = ReadAttribute(contactElement.Attribute("Name"));
                    contactName.Surname = ReadAttribute(contactElement.Attribute("Surname"));
                    contactName.GivenName = ReadAttribute(contactElement.Attribute("GivenName"));
                    contactName.MiddleName = ReadAttribute(contactElement.Attribute("MidName"));
                    var pair = new ContactAndCategories();
                    pair.ContactName = contactName;
                    var categoryElements = categoriesElement.Elements("Category");
                    foreach (var categoryElement in categoryElements)
                    {
                        // Each Category needs a Name attribute, which holds the category path text
                        // as written by ContactToXml.
                        pair.CategoryPaths.Add(categoryElement.Attribute("Name").Value);
                    }

                    // A Categories element with no Category children also produces no pair, so
                    // every returned pair has at least one path.
                    if (pair.CategoryPaths.Count > 0)
                        pairList.Add(pair);
                }
            }

            return pairList;
        }

        public static IEnumerable<string> GetDistinctCategoryPathsOfPeople(XElement contactsElement)
        {
            // Descendants searches the whole subtree, and Parent.Parent assumes each Category sits
            // in a Categories element directly under a Contact that has an IsCompany attribute;
            // paths are sorted by name before duplicates are removed.
            var categoryPaths = from category in contactsElement.Descendants("Category")
                                where category.Parent.Parent.Attribute("IsCompany").Value == "0"
                                orderby category.Attribute("Name").Value
                                select category.Attribute("Name").Value;

            // Distinct drops a path shared by several people; the query runs lazily, each time the
            // result is enumerated.
            return categoryPaths.Distinct();
        }

        public static IEnumerable<string> GetDistinctCategoryPathsOfCompanies(XElement contactsElement)
        {
            // This is the same query as for people but selects IsCompany "1", so a contact whose
            // IsCompany is neither "0" nor "1" appears in neither list.
            var categoryPaths = from category in contactsElement.Descendants("Category")
                                where category.Parent.Parent.Attribute("IsCompany").Value == "1"
                                orderby category.Attribute("Name").Value
                                select category.Attribute("Name").Value;

            return categoryPaths.Distinct();
        }



        #endregion
    }
}
