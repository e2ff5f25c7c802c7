namespace Pelridex.Contacts
{
    /// <summary>
    /// Field of a section, a pair of name and value.
    /// </summary>
    public class Field
    {
        #region private fields
        internal Section section;
        #endregion

        #region constructors
        public Field(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// Only this constructor sets the Id. The other one leaves it at 0, which marks the field
        /// as new for the updater.
        /// </summary>
        public Field(long id, string name, string value)
        {
            this.Id = id;
            this.Name = name;
            this.Value = value;
        }
        #endregion

        #region public properties
        public Section Section
        {
            get
            {
                return this.section;
            }
        }

        /// <summary>
        /// 0 means the field has no record in storage.
        /// </summary>
        public long Id { get; private set; }

        public string Name { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Order of this Field in owner section's list of Fields.
        /// </summary>
        public int Order { get { return this.section.Fields.IndexOf(this); } }
        #endregion

        #region public methods
        /// <summary>
        /// Returns false when the field is already detached. After this call Order and MoveTo
        /// cannot be used.
        /// </summary>
        public bool DetachFromSection()
        {
            if (this.section != null)
            {
                this.section.Fields.Remove(this);
                this.section = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves this field to the specific order, in the current section.
        /// </summary>
        /// <param name="index">zero based index</param>
        /// <returns>true if done; false if not able to</returns>
        public bool MoveTo(int index)
        {
            return this.section.MoveField(this, index);
        }
        #endregion
    }
}
