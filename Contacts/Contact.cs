namespace Pelridex.Contacts
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public class DeletedField
    {
        public string FieldName { get; set; }
        public string SectionName { get; set; }

        public DeletedField(string fieldName, string sectionName)
        {
            this.FieldName = fieldName;
            this.SectionName = sectionName;
        }
    }


    public class EmailAddressOfContact
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string EmailAddress { get; set; }

        public EmailAddressOfContact()
        {
        }


    }

    public class ContactName
    {
        public string FullName { get; set; }

        public string Surname { get; set; }

        public string GivenName { get; set; }

        public string MiddleName { get; set; }

        public ContactName()
        {
        }
    }

    public class RelationshipLink
    {
        public ContactName Main { get; set; }

        public ContactName Other { get; set; }

        public string RelationshipTags { get; set; }

        public RelationshipLink()
        {
        }
    }

    /// <summary>
    /// A contact (a person or a company) record 
    /// </summary>
    /// <remarks>Currently thought to be too complex and would create problems instead of resolving conflicts.
    /// It may be better to simplify both the concept of contact and db, hardcode instead of trying to make everything too generic.
    /// </remarks>
    public abstract class Contact
    {
        protected Contact(long id, string name, string memo)
        {
            Id = id;
            FullName = name;
            Memo = memo;
            Sections = new BindingList<Section>();
            // This handler sets the back-reference of every added section, which is what
            // Section.Order and DetachFromContact need.
            Sections.ListChanged += new ListChangedEventHandler(Sections_ListChanged);
            this.Companies = new Relationships<Relationship>(new List<Relationship>());
            this.Associated = new Relationships<Relationship>(new List<Relationship>());
        }

        /// <summary>
        /// Both lists start out empty, never null, so callers can go through them without null
        /// checks.
        /// </summary>
        public Relationships<Relationship> Companies { get; private set; }  //companies associated with this person or company

        public Relationships<Relationship> Associated { get; private set; }  //person or other companies associated with this company

        /// <summary>
        /// Only additions are handled. Removing a section from the list does not clear its contact
        /// reference; DetachFromContact clears it.
        /// </summary>
        void Sections_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    Sections[e.NewIndex].contact = this;
                    break;
                default:
                    break;
            }
}

        /// <summary>
        /// Id, the primary key, of corresponding contact record in persistent storage. 
        /// If not having  corresponding record in storage, Id = 0.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Corresponding to structured name in vCard. FullName could be different from the formalized name derived from the name elements of vCard.
        /// i.e.
        /// 1. Full name for a person normally consists of Surname + Given name + Middle name. So the formalized full name will be one kind of structured name.
        /// While FullName here could just be a string that a user likes, even one word exists only once in the whole contact store.
        /// 2, Company full name may not be as the vCard definition, that descends to number of employees etc. Company and employees are different types in this solution.
        /// </summary>
        public string FullName { get; set; }

        public string Memo { get; set; }

        /// <summary>
        /// true means this Contact is of company type.
        /// </summary>
        public bool IsCompany { get { return CheckIfCompany(); } }

        protected abstract bool CheckIfCompany();

        /// <summary>
        /// Contact sections including one full name section and other sections for contact details
        /// </summary>
        public BindingList<Section> Sections { get; private set; }


        /// <summary>
        /// Moves a section to the specific order, in the list. No save to storage.
        /// </summary>
        /// <param name="section">Section to move</param>
        /// <param name="index">zero based index</param>
        /// <returns>true if done; false if not able to</returns>
        public bool MoveSection(Section section, int index)
        {
            // An index outside 0 to Count-1 is refused, and the list is left unchanged.
            if (index > Sections.Count - 1 || index < 0)
                return false;

            // section.Order is read before the remove, while the section still holds its old
            // position.
            if (index < section.Order || index < Sections.Count - 1)
            {
                Sections.Remove(section);
                Sections.Insert(index, section);
                return true;
            }
            else if (index == Sections.Count - 1)
            {
                Sections.Remove(section);
                Sections.Add(section);
                return true;
            }

            return true;
        }
    }
}
