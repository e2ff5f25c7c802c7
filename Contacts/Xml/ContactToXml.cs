/*
 * Builds Open Contact XML from in-memory contacts, going from one contact element up to a whole
 * saved file. CreateOcXml wraps a version header, a locale with a UTC creation stamp and the
 * output of CreateXmlOfContacts. That method calls CreateContactXml once per contact, pairing it
 * with the category list at the same index. Each contact element carries name attributes, optional
 * notes, sections with fields, related companies and people, and category names. An empty
 * collection produces no wrapper element for it.
 */
using System.Xml.Linq;
using System.Collections.Generic;


namespace Pelridex.Contacts.Xml
{
    /// <summary>
    /// Contact project defines the contact model specifically design for Open Contact XML.
    ///
    /// Basically this convert Contact in Contact project to Open Contact XML.
    /// </summary>
    public class ContactToXml
    {
        /// <summary>
        /// Convert a Contact to XML feed by Open Contact XML format.
        /// </summary>
        /// <param name="categoryNames">category names of the contact contained in the whole Open Contact XML</param>
        public static XElement CreateContactXml(Contact contact, IList<string> categoryNames)
        {
            // A Person gets the full set of name attributes and IsCompany 0; any other Contact
            // gets only Name and IsCompany 1, which XmlToContact.CreateContact reads back as a
            // Company.
            var p = contact as Person;
            XElement result;
            if (p != null)
            {
                result = new XElement("Contact",
                    new XAttribute("Name", p.FullName),
                    new XAttribute("GivenName", p.GivenName),
                    new XAttribute("Surname", p.Surname),
                    new XAttribute("MidName", p.MiddleName),
                    new XAttribute("Title", p.Title),
                    new XAttribute("IsCompany", 0));
            }
            else
            {
                result = new XElement("Contact",
            new XAttribute("Name", contact.FullName),
            new XAttribute("IsCompany", 1));
            }

            // Notes is left out when the memo is null or empty, and the reader then falls back to
            // an empty string, so both cases come back as empty.
            if (!string.IsNullOrEmpty(contact.Memo))
                result.Add(new XElement("Notes", contact.Memo));

            #region Sections
            // Wrapper elements are added only when their collection has items, so a contact with
            // no sections has no Sections element at all.
            if (contact.Sections.Count > 0)
            {
                var sectionsElement = new XElement("Sections");
                result.Add(sectionsElement);
                foreach (var section in contact.Sections)
                {
                    var sectionElement = new XElement("Section",
                        new XAttribute("Name", section.Name));
                    sectionsElement.Add(sectionElement);
                    if (section.Fields.Count > 0)
                    {
                        var fieldsElement = new XElement("Fields");
                        sectionElement.Add(fieldsElement);
                        foreach (var field in section.Fields)
                        {
                            fieldsElement.Add(new XElement("Field",
                                new XAttribute("Name", field.Name),
                                new XAttribute("Value", field.Value)));
                        }
                    }

                    // Section notes are added after the Fields element inside the section.
                    if (!string.IsNullOrEmpty(section.Memo))
                        sectionElement.Add(new XElement("Notes", section.Memo));
                }
            }
            #endregion

            #region Companies and contacts
            // Each related company is written with only its name and relationship tags;
            // XmlToContact.CreateRelationships reads these back as links from this contact.
            if (contact.Companies.Count > 0)
            {
                var companiesElements = new XElement("Companies");
                result.Add(companiesElements);
                foreach (var relationship in contact.Companies)
                {
                    companiesElements.Add(new XElement("Company",
                        new XAttribute("Name", relationship.Name),
                        new XAttribute("Relat", relationship.RelationshipTags)));
                }
            }

            // Related people are read only from a Person, so a company element gets no Contacts
            // child here.
            if (p != null && p.Contacts.Count > 0)
            {
                var contactsElements = new XElement("Contacts");
                result.Add(contactsElements);
                foreach (var relationship in p.Contacts)
                {
                    contactsElements.Add(new XElement("Contact",
                        new XAttribute("Name", relationship.Name),
                        new XAttribute("Relat", relationship.RelationshipTags)));
                }
            }
            #endregion

            // A null or empty list writes no Categories element, and
            // XmlToContact.GetContactCategoryPairs then leaves this contact out of its pairs.
            if (categoryNames != null && categoryNames.Count > 0)
            {
                var categoriesElem = new XElement("Categories");
                result.Add(categoriesElem);
                foreach (var name in categoryNames)
                    categoriesElem.Add(new XElement("Category", new XAttribute("Name", name)));
            }

            return result;
        }

        /// <summary>
        /// Convert contacts to XML feed in OpenContacts.xml format.
        /// </summary>
        /// <param name="categoriesOfContacts">categories of each contact</param>
        public static XElement CreateXmlOfContacts(IList<Contact> contacts, IList<IList<string>> categoriesOfContacts)
        {
            // When categoriesOfContacts is not null it is indexed in step with contacts, so it
            // needs at least as many entries as there are contacts; a null list gives every
            // contact no categories.
            var contactsElem = new XElement("Contacts");
            for (int i = 0; i < contacts.Count; i++)
            {
                contactsElem.Add(CreateContactXml(contacts[i], categoriesOfContacts == null ? null : categoriesOfContacts[i]));
            }

            return contactsElem;
        }

        /// <summary>
        /// Convert contacts to OpenContacts.xml file.
        /// </summary>
        /// <param name="fileName">full path, name and extension</param>
        public static void CreateOcXml(IList<Contact> contacts, IList<IList<string>> categoryPathsOfContacts, string fileName)
        {
            // CreateDate is the current time converted to UTC, written as year, month and day, a
            // literal T, hours, minutes and seconds, and a literal trailing Z.
            var openContactsElem = new XElement("OpenContacts",
                new XElement("Version_Info",
                    new XAttribute("MajorVersion", 1),
                    new XAttribute("MinorVersion", 4)),
                new XElement("Locale",
                    new XAttribute("Lang", "en"),
                    new XAttribute("CreateDate", System.DateTime.Now.ToUniversalTime().ToString("yyyyMMddTHHmmssZ"))),
                CreateXmlOfContacts(contacts, categoryPathsOfContacts));

            // DisableFormatting writes the XML without indentation or added whitespace.
            openContactsElem.Save(fileName, SaveOptions.DisableFormatting);

        }

    }
}
