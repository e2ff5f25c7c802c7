namespace Pelridex.Contacts
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents an individual. If inside Pelridex.Contacts, it's a person not an organization.
    /// The base class for a contact of person type.
    /// <remarks>A person may or may not have a structured name.
    /// Altought a person may have multiple parts for note (contacts), usually there should be one structured starting unit as the canonical one.
    /// </remarks>
    /// </summary>
    /// 
    public class Person : Contact
    {
        #region private fields
        private string title;
        private string surname;
        private string middleName;
        private string givenName;
        #endregion

        #region constructors

        public Person(long id, string name, string surname, string givenName, string middleName, string title, string memo)
            : base(id, name, memo)
        {
            this.Surname = surname;
            this.GivenName = givenName;
            this.MiddleName = middleName;
            this.Title = title;
            // Only a Person has the Contacts list. It starts out empty.
            this.Contacts = new Relationships<Relationship>(new List<Relationship>());
        }
        #endregion



        #region public properties


        /// <summary>
        /// Prenomial words to be on front of the person. 
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Family name, first of a person's name.
        /// </summary>
        public string Surname
        {
            get { return surname; }
            set { surname = value; }
        }

        /// <summary>
        /// Other given name of a person.
        /// </summary>
        public string MiddleName
        {
            get { return middleName; }
            set { middleName = value; }
        }

        /// <summary>
        /// The first name of a person.
        /// </summary>
        public string GivenName
        {
            get { return givenName; }
            set { givenName = value; }
        }

        /// <summary>
        /// Persons associated with this contact.
        /// </summary>
        /// <remarks>Not sure if the design of hosting in every contacts is correct.
        /// Associated companies are not hosted. They may contribute to the complexity issue.</remarks>
        public Relationships<Relationship> Contacts { get; private set; }

        #endregion

        /// <summary>
        /// A Person is never a company, so IsCompany is always false here.
        /// </summary>
        protected override bool CheckIfCompany()
        {
            return false;
        }
    }



}
