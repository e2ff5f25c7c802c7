namespace Pelridex.Contacts
{

    /// <summary>
    /// Represents a company or an organization.
    /// If inside Pelridex.Contacts, "Organization" is the better term, referring to person or other companies, usually a gathering of people with certain purpose.
    /// A company may have all kinds of contacts, personal, corporate etc, though it has legal presence. 
    /// </summary>
    /// 
    public class Company : Contact
    {
        #region private fields
        #endregion

        #region constructors
        public Company(long id, string name, string memo)
            : base(id, name, memo)
        {
        }
        #endregion

        #region public properties
        #endregion

        /// <summary>
        /// A Company is always a company, so IsCompany is always true here.
        /// </summary>
        protected override bool CheckIfCompany()
        {
            return true;
        }
    }
}
