/*
 * Turns the flat category lists from an INavigationData into full slash-separated paths keyed by
 * category id, kept apart for people and for companies. Init loads both lists and builds both
 * maps, and must be called before the getters or properties are used, which return null until
 * then. A path is built by walking up ParentId links through the same list and joining the
 * ancestor names from the root down.
 */
using System.Collections.Generic;
using System.Linq;
using Pelridex.Contacts;


namespace Pelridex.Contacts.Database
{
    /// <summary>
    /// This would create paths from the categories in an instance of INavigationData.
    /// </summary>
    public class CategoryRepresentation
    {
        INavigationData navData;

        IList<CategoryData> allCategoriesOfPeople;
        IList<CategoryData> allCategoriesOfCompanies;
        IDictionary<long, string> categoryPathsOfPeople;
        IDictionary<long, string> categoryPathsOfCompanies;

        public CategoryRepresentation(INavigationData navData)
        {
            this.navData = navData;
        }

        /// <summary>
        /// must be called before use
        /// </summary>
        public void Init()
        {
            allCategoriesOfPeople = navData.GetCategories(false);
            allCategoriesOfCompanies = navData.GetCategories(true);
            // Example: Acme (Id 5, ParentId 3) under Clients (Id 3, ParentId 0) gets the path
            // "Clients/Acme" under key 5.
            categoryPathsOfPeople = CreateCategoryPaths(allCategoriesOfPeople);
            categoryPathsOfCompanies = CreateCategoryPaths(allCategoriesOfCompanies);
        }

        public string GetCategoryPathOfPerson(long categoryId)
        {
            string path;
            // An unknown id gives null instead of throwing.
            if (!categoryPathsOfPeople.TryGetValue(categoryId, out path))
                return null;
            return path;
        }

        public string GetCategoryPathOfCompany(long categoryId)
        {
            string path;
            if (!categoryPathsOfCompanies.TryGetValue(categoryId, out path))
                return null;
            return path;
        }

        public IDictionary<long, string> CategoryPathsOfPeople { get { return categoryPathsOfPeople; } }
        public IDictionary<long, string> CategoryPathsOfCompanies { get { return categoryPathsOfCompanies; } }

        IDictionary<long, string> CreateCategoryPaths(IList<CategoryData> categories)
        {
            Dictionary<long, string> thePaths = new Dictionary<long, string>();
            foreach (var c in categories)
            {
                // Add throws if the list holds two categories with the same Id.
                thePaths.Add(c.Id, GetParentPath(c.ParentId, categories) + c.Name);
            }
            return thePaths;
        }

        private string GetParentPath(long parentId, IList<CategoryData> categories)
        {
            // ParentId 0 marks the root and ends the recursion with an empty prefix.
            if (parentId == 0)
                return string.Empty;

            foreach (CategoryData c in categories)
            {
                // The recursion builds the ancestors' prefix first, then appends this name and a
                // trailing '/', so names run from root to leaf.
                if (c.Id == parentId)
                    return (GetParentPath(c.ParentId, categories) + c.Name + '/');
            }
            // If a parent id is not in the list, the walk stops there and the path starts at the
            // last ancestor that was found, as if it were a root.
            return string.Empty;
        }
    }
}
