namespace Pelridex.Contacts
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Section of contact, i.e. name, address, telephone numbers. Analagous to root element in <see cref="http://tools.ietf.org/html/rfc2426>vCard 3.0</see>
    /// </summary>
    public class Section
    {
        #region private fields
        internal Contact contact;
        #endregion

        #region constructors
        protected Section()
        {
            this.Fields = new BindingList<Field>();
            // Adding a field to the list sets its back-reference to this section. Removing one
            // does not clear it.
            this.Fields.ListChanged += Fields_ListChanged;
        }

        public Contact Contact
        {
            get
            {
                return this.contact;
            }
        }

        void Fields_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    Fields[e.NewIndex].section = this;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The Id stays 0, so the updater treats this section as new. The memo starts as an empty
        /// string rather than null.
        /// </summary>
        public Section(string name)
            : this()
        {
            this.Name = name;
            this.Memo = string.Empty;
        }

        public Section(long id, string name, string memo)
            : this()
        {
            this.Id = id;
            this.Name = name;
            this.Memo = memo;
        }

        #endregion

        #region public properties
        /// <summary>
        /// Identity of Section.
        /// </summary>
        public long Id { get; private set; }

        /// <summary>
        /// Elements in vCard identified by a section name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A string that differentiates an instance of a section type from another, e.g. Work or Home address, Hospital A or Hospital B address etc
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// Order of this Section in owner contact's list of Sections.
        /// </summary>
        public int Order { get { return this.contact.Sections.IndexOf(this); } }

        public BindingList<Field> Fields { get; private set; }

        public bool FieldExists(Field field)
        {
            return !(this.Fields.IndexOf(field) == -1);
        }
        #endregion

        #region public methods
        public Field AddField(string fieldName, string fieldValue)
        {
            Field f = new Field(fieldName, fieldValue);
            this.Fields.Add(f);
            return f;
        }

        /// <summary>
        /// Returns false when the section is already detached. Fields stay attached to the section.
        /// </summary>
        public bool DetachFromContact()
        {
            if (this.contact != null)
            {
                this.contact.Sections.Remove(this);
                this.contact = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves a field to the specific order, in the current section. However, no action will go to database storage.
        /// </summary>
        /// <param name="field">Field to move</param>
        /// <param name="index">zero based index</param>
        /// <returns>true if done; false if not able to</returns>
        public bool MoveField(Field field, int index)
        {
            if (index > this.Fields.Count - 1 || index < 0)
                return false;

            if (index < field.Order || index < this.Fields.Count - 1)
            {
                this.Fields.Remove(field);
                this.Fields.Insert(index, field);
                return true;
            }
            else if (index == this.Fields.Count - 1)
            {
                this.Fields.Remove(field);
                this.Fields.Add(field);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Moves a section to the specific order, in the current contact.
        /// </summary>
        /// <param name="index">zero based index</param>
        /// <returns>true if done; false if not able to</returns>
        public bool MoveTo(int index)
        {
            return this.contact.MoveSection(this, index);
        }
        #endregion
    }

    public class FieldComparer : EqualityComparer<Field>
    {
        #region IEqualityComparer<Field> Members

        public override bool Equals(Field x, Field y)
        {
            // Only Name and Value are compared. Id and position are ignored.
            return x.Value == y.Value && x.Name == y.Name;
        }

        public override int GetHashCode(Field obj)
        {
            return (obj.Name + obj.Value).GetHashCode();
        }

        #endregion
    }

    public class SectionComparer : EqualityComparer<Section>
    {
        #region IEqualityComparer<Section> Members

        /// <summary>
        /// Fields are compared by position, so the same fields in a different order are not equal.
        /// </summary>
        public override bool Equals(Section x, Section y)
        {
            bool equals = x.Name == y.Name && x.Memo == y.Memo && x.Fields.Count == y.Fields.Count;
            if (!equals)
                return false;

            FieldComparer fieldComparer = new FieldComparer();           
            for (int i = 0; i < x.Fields.Count; i++)
            {
                if (!fieldComparer.Equals(x.Fields[i], y.Fields[i]))
                    return false;
            }

            return true;
        }

        public override int GetHashCode(Section obj)
        {
            return (obj.Name ?? string.Empty).GetHashCode();
        }

        #endregion
    }

}
