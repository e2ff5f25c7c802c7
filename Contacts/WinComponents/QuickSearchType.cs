namespace Pelridex.Contacts.WinComponents {
    ///<remarks>
    ///To determine the enabled types of search. Potentially other types could be added.
    ///</remarks>
    enum QuickSearchType {
        ///<summary>
        ///Search initials, or search Name at as much as possible
        ///</summary>
        Initial,
        /// <summary>
        /// Values follow declaration order, so Name is 1 and Category is 2.
        /// </summary>
        Name,
        Category
    }
}
