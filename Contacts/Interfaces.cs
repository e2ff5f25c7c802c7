using System;
using System.Collections.Generic;

namespace Pelridex.Contacts
{
    /// <summary>
    /// For navigation view
    /// </summary>
    public interface INavigationData
    {
        /// <summary>
        /// Distinct order based on some language (normaly collation system). 
        /// </summary>
        /// <param name="isCompany">true for company, false for person</param>
        /// <returns>distince order of contact's initials</returns>
        IList<string> GetContactsInitials(bool isCompany);

        /// <summary>
        /// List of categories including all nodes which could have no contacts attaching. Id = 0 means the root node, whose children should be a group
        /// </summary>
        /// <param name="isCompany">true for categories of companies; false for categories of people.</param>
        /// <returns>list of CategoryData</returns>
        /// <remarks>Should not include order 0 root node, as UI could add persons card at top level automatically if the model has persons node</remarks>
        IList<CategoryData> GetCategories(bool isCompany);

        /// <summary>
        /// Get categories directly linked to a contact.
        /// </summary>
        /// <param name="contactId"></param>
        /// <returns></returns>
        IList<long> GetCategoriesOfContact(long contactId);

        /// <summary>
        /// Get categories linked to contacts and categories linked to at least one of the contact in Int32 array.
        /// </summary>
        /// <param name="contacts"></param>
        /// <param name="fullySharedCategories">Categories that every contact are belonged as one of the elements</param>
        /// <param name="partiallySharedCategories">Categoried that ANY contacts are belonged as one of the elements</param>
        void GetCategoriesOfContacts(
                IList<long> contacts,
                out IList<long> fullySharedCategories,
                out IList<long> partiallySharedCategories);
        /// <summary>
        /// Update the categories of a contact. Unsigned categories will be deleted, while new assigned categories will be added.
        /// </summary>
        /// <param name="contactId"></param>
        /// <param name="categories"></param>
        /// <returns></returns>
        bool MergeCategoriesOfContact(long contactId, IList<long> categories);

    }

    /// <summary>
    /// Maintenance of the category tree in storage. Applicable for interprise applications.
    /// </summary>
    public interface ICategoryData
    {
        /// <summary>
        /// Update the hierachy of the category tree at storage.
        /// </summary>
        /// <param name="categoryId">Id of the node which has been re-parented.</param>
        /// <param name="parentId">Id of the new parent</param>
        void UpdateNodeParent(long categoryId, long parentId);

        /// <summary>
        /// Order of categories under the same parent. 
        /// </summary>
        /// <param name="categoryId">Id of the category whose order is changed.</param>
        /// <param name="newIndex">The new index of the category. Basically the list of all categories has changed.</param>
        void UpdateCategoryOrder(long categoryId, long newIndex);

        /// <summary>
        /// Delete a category at storage. 
        /// </summary>
        /// <param name="categoryId"></param>
        void DeleteCategory(long categoryId);

        /// <summary>
        /// Update the name of a category at storage.
        /// </summary>
        /// <param name="categoryId">Id of the category whose name has changed.</param>
        /// <param name="newName">The new name of the category.</param>
        void UpdateCategoryName(long categoryId, string newName);

        /// <summary>
        /// Add a new category under the specific parent.
        /// </summary>
        /// <param name="categoryName">The name of the new category.</param>
        /// <param name="categoryOrder">The order among other existing categories including new categories having the same parent.</param>
        /// <param name="parentId">The id of the parent category.</param>
        /// <returns>Id of the new category.</returns>
        long AddCategory(string categoryName, int categoryOrder, long parentId, bool isCompany);

        /// <param name="paths"></param>
        /// <param name="isCompany"></param>
        /// <param name="navData"></param>
        /// <returns>IDictionary where the keyes are earlier file names and value are RDBMS row Ids assigned</returns>
        IDictionary<string, long> AddCategories(IEnumerable<string> paths, bool isCompany, INavigationData navData);
    }

    /// <summary>
    /// For applications which data are collected by change logs. So far for HospiRow.
    /// </summary>
    public interface IChangeLog
    {
        IList<DeletedField> GetDeletedFields();
    }

    /// <summary>
    /// Search contacts that match given criteria
    /// </summary>
    public interface IContactsSearch
    {
        IList<ContactListItem> SearchPeopleByInitial(string initial);

        IList<ContactListItem> SearchCompaniesByInitial(string initial);

        IList<ContactListItem> SearchByCategory(long categoryId);

        IList<ContactListItem> SearchPeopleByName(string partialName);

        IList<ContactListItem> SearchCompaniesByName(string partialName);

        IList<ContactListItem> SearchAllCompanies();

        IList<ContactListItem> SearchAllPeople();

        IList<ContactListItem> SearchByCategories(IList<long> categoriesIds);

        string GetEmailAddressOfContact(long id);

        IList<EmailAddressOfContact> SearchEmailAddressesOfContacts(IList<long> contactIds);
    }

    /// <summary>
    /// Get Contact instance from implementation's own storage mechanism. 
    /// </summary>
    public interface IContactsSource
    {
        /// <summary>
        /// Resolves the contact from storage.
        /// </summary>
        /// <param name="id">Id of the contact.</param>
        /// <returns>Contact instance. If the Id doesn't point at any record, null returns.</returns>
        Contact GetContact(long id);
    }


    /// <summary>
    /// Organized data of contacts into storage, retrieval, deletion etc.
    /// </summary>
    public interface IContactsStorage : IContactsSource
    {

        /// <summary>
        /// Save scripts hosting in Contact instance as a Conatct database record.
        /// </summary>
        /// <param name="contact">Contact script</param>
        /// <returns>new Contact instance from including scripts from storage. E.g. new Id is returned if the passed in contact is a new contact.</returns>
        Contact SaveContact(Contact contact);

        /// <summary>
        /// Delete Contact script by Id from storage.
        /// </summary>
        /// <param name="id">Id of the contact.</param>
        /// <returns>True if done; false if failed to do.</returns>
        bool DeleteContact(long id);

        /// <summary>
        /// Delete all contacts.
        /// </summary>
        void DeleteAllContacts();

        /// <summary>
        /// Resolves the name of the contact.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>Full name of the contact. Null if cannot be found. 
        /// Full name is the primary search key. It may be not unique if it has to be so, e.g. two persons choose the same full name.</returns>
        string GetContactName(long id);

        /// <summary>
        /// Creates a new person from storage
        /// </summary>
        /// <returns>New Person instance; null if unable to</returns>
        Person CreateNewPerson();

        /// <summary>
        /// Creates a new company from storage
        /// </summary>
        /// <returns>New Company instance; null if unable to</returns>
        Company CreateNewCompany();

        /// <summary>
        /// Notify all consumers to refresh setup, e.g. access the server for new data 
        /// if perchance the data have been modified by others.
        /// </summary>
        void NotifyConsumersToRefresh();


        event EventHandler<EventArgs> DataChanged;

        bool UpdateCategoriesOfContact(long contactId, IList<long> categories);

        /// <summary>
        /// log deletions and updates in RDBMS. Or Cache info of added records.
        /// Applicable for patching records at client side for Pelridex HospiRows
        /// </summary>
        void ClearLogTables();

        bool CreateLink(RelationshipLink link);

        /// <param name="fullName"></param>
        /// <param name="surname"></param>
        /// <param name="givenName"></param>
        /// <param name="midName"></param>
        /// <returns>0 if either none or don't care</returns>
        long ContactsExists(string fullName, string surname, string givenName, string midName);

    }

    /// <summary>
    /// Link field with field type. Used both for GUI and storage.
    /// </summary>
    public interface IQueryFieldType
    {
        /// <summary>
        /// Get field constrain for hospital area based on field name
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        FieldType GetFieldType(string fieldName);

        FieldActionType GetFieldActionType(string fieldName);
    }
}
