/*
 * Builds an XML change log of contacts since a given anchor time by reading DeletionLog, People,
 * SectionFields and related tables. GenerateXml resets the shared fields, formats the anchor as a
 * quoted SQL literal, then adds deletions (only when a real anchor is given), new contacts and
 * updated contacts under the Changes element and returns the root. The Delete, New and Update
 * elements are created lazily on first use, so a kind with no rows leaves no empty element and the
 * elements appear in the order they were first needed. ProcessLoggedContacts turns each People row
 * into a C element holding its name and notes columns and all of its section fields.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data.Common;
using System.Data;
using Pelridex.Common.Database;
using Pelridex.Contacts;
using System.Diagnostics;
using Pelridex.Contacts.Database;

namespace Pelridex.Contacts.Database
{
    /// <summary>
    /// Generate XML for change log
    /// </summary>
    public class ChangeLogXmlBuilder : OcDatabaseBase
    {
        XElement xml;
        XElement changesElement;
        /// <summary>
        /// Quoted anchor text that every query compares against.
        /// </summary>
        string lastAnchorText;

        XElement deletionElement;

        XElement DeletionElement
        {
            get
            {
                // Created and attached to Changes only on first use, so a log with no deletions
                // has no Delete element.
                if (deletionElement == null)
                {
                    deletionElement = new XElement("Delete");
                    changesElement.Add(deletionElement);
                }

                return deletionElement;
            }
        }

        XElement updateElement;

        XElement UpdateElement
        {
            get
            {
                if (updateElement == null)
                {
                    updateElement = new XElement("Update");
                    changesElement.Add(updateElement);
                }

                return updateElement;
            }
        }

        XElement newElement;

        XElement NewElement
        {
            get
            {
                if (newElement == null)
                {
                    newElement = new XElement("New");
                    changesElement.Add(newElement);
                }

                return newElement;
            }
        }

        public ChangeLogXmlBuilder()
        {
        }

        public XElement GenerateXml(DateTime lastAnchor)
        {
            Trace.WriteLine("Generating XML of change log...");
            // DateTime.MinValue means there is no earlier anchor, so deletions are not reported.
            var retrieveDeletion = lastAnchor > DateTime.MinValue;
            // The anchor moves forward one second and the format drops fractions; for example
            // 10:00:00.4 becomes '... 10:00:01', and each query then takes only rows strictly
            // later than that.
            lastAnchor = lastAnchor.AddSeconds(1);
            lastAnchorText = "'" + lastAnchor.ToString("yyyy-MM-dd HH:mm:ss")+"'";
            
            changesElement = new XElement("Changes");
            xml = new XElement("OpenContactsChangeLog",
                new XElement("LastAnchor", lastAnchorText),
                new XElement("Source", "Contacts Express"),
                new XElement("SourceVersion", "2.0"),
                changesElement
                );
            // Clearing the lazy elements stops a second call from adding rows to the tree built by
            // an earlier call.
            deletionElement = null;
            updateElement = newElement = null;

            if (retrieveDeletion)
                HandleDeletedContacts();
            HandleNewContacts();
            HandleUpdatedContacts();            
            return xml;
        }

        // <D ID="2"/> 

        private void HandleDeletedContacts()
        {
            // Only deletions strictly after the anchor are listed, one D element with the contact
            // id each.
            using (ReaderHelper reader = dbAccess.ReadQuery(string.Format("select ContactId as id from DeletionLog where DeletionTime>{0}", lastAnchorText)))
            {
                while (reader.Read())
                {
                    DeletionElement.Add(new XElement("D", new XAttribute("ID", reader.GetInt64("Id"))));
                }
            }
        }

        /// <summary>
        /// isNew is true for new contacts and false for updated ones. Each row must contain
        /// IsCompany, Id and the six name and notes columns read below.
        /// </summary>
        private void ProcessLoggedContacts(ReaderHelper reader, bool isNew)
        {
            // The lambda reads the named column from whichever row the reader is on; People's own
            // columns get an empty Section to tell them apart from section fields.
            Func<string, XElement> generateFieldElement = fieldName =>
            {
                return new XElement("Field",
                     new XAttribute("Name", fieldName),
                       new XAttribute("Section", string.Empty),
                       reader.GetString(fieldName));
            };

            while (reader.Read())
            {
                short isCompany = reader.GetInt16("IsCompany");
                long contactId = reader.GetInt64("Id");

                // The element is attached before its fields are added; fields added later still
                // appear inside it in the output.
                XElement contactElement = new XElement("C",  //person or company
                    new XAttribute("ID", contactId),
                    new XAttribute("IsCompany", isCompany)
                    );

                if (isNew)
                    NewElement.Add(contactElement);
                else
                    UpdateElement.Add(contactElement);

                XElement fieldElement = generateFieldElement("FullName");
                // The full name is kept only for the trace message at the end of the row.
                string fullName = fieldElement.Value;
                if (fieldElement != null)
                    contactElement.Add(fieldElement);

                fieldElement = generateFieldElement("Surname");
                if (fieldElement != null)
                    contactElement.Add(fieldElement);
                fieldElement = generateFieldElement("GivenName");
                if (fieldElement != null)
                    contactElement.Add(fieldElement);
                fieldElement = generateFieldElement("MidName");
                if (fieldElement != null)
                    contactElement.Add(fieldElement);
                fieldElement = generateFieldElement("Title");
                if (fieldElement != null)
                    contactElement.Add(fieldElement);
                fieldElement = generateFieldElement("Notes");
                if (fieldElement != null)
                    contactElement.Add(fieldElement);

                // A second query runs for each contact while the outer reader is still open, and
                // each section field gets its section name as the Section attribute.
                using (ReaderHelper fieldReader = dbAccess.ReadQuery("select Sections.Name as SectionName, FieldName, FieldValue from SectionFields, sections where sections.id=sectionfields.sectionId and sections.ContactId =" + contactId.ToString()))
                {
                    while (fieldReader.Read())
                    {
                        contactElement.Add(new XElement("Field",
                            new XAttribute("Name", fieldReader.GetString("FieldName")),
                            new XAttribute("Section", fieldReader.GetString("SectionName")), fieldReader.GetString("FieldValue")));
                    }
                }
                Trace.WriteLine((isNew ? "To add " : "To update ") + fullName);
            }
        }

        // <C ID="2" IsCompany="0">
        //      <Field Name="开始日期" Section="postal_address">2005-12-24</Field>
        //  </C>
        private void HandleNewContacts()
        {
            // Only contacts created strictly after the anchor count as new.
            using (ReaderHelper reader = dbAccess.ReadQuery(string.Format("select * from People where CreateDate>{0}", lastAnchorText)))
            {
                ProcessLoggedContacts(reader, true);
            }
        }

        private void HandleUpdatedContacts()
        {
            // A contact counts as updated only if it was created at or before the anchor and then
            // had its own row, a section field or a field deletion changed after it. Contacts with
            // field deletions are included even when they are new. The left join keeps contacts
            // that have no section fields.
            using (ReaderHelper reader = dbAccess.ReadQuery(string.Format("select distinct People.* from people left join sectionfields on sectionfields.contactId=people.ID where " + 
                "(( People.CreateDate<={0}  and People.DateModified>{0}) or (sectionfields.datemodified>{0} and People.CreateDate<={0})) " + 
                "union distinct select distinct People.* from People, fielddeletionlog where contactId=people.ID and fielddeletionlog.changetime > {0}", lastAnchorText)))
            {
                // Because of the field-deletion branch, a contact listed under New can also appear
                // here under Update.
                ProcessLoggedContacts(reader, false);
            }

        }


    }
}
