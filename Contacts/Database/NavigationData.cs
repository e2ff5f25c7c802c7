/*
 * Answers navigation queries: which initials and categories the owner's persons or companies have,
 * and which categories one contact or a set of contacts belongs to. Only MergeCategoriesOfContact
 * writes anything, adding missing category links inside a transaction. One shared instance is
 * built lazily by Nested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Common.Database;

namespace Pelridex.Contacts.Database
{
    public sealed class NavigationData : OcDatabaseBase, INavigationData
    {
        /// <summary>
        /// The largest number of contact ids put into one IN list. Larger sets are queried in
        /// batches of this size.
        /// </summary>
        const int dbListLimit = 1000;

        private NavigationData()
            : base()
        {
        }

        public static NavigationData Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        /// <summary>
        /// Returns all category ids linked to the contact, in the order the database gives them,
        /// with no owner filter. The list is empty when there are none. MergeCategoriesOfContact
        /// calls this inside its transaction.
        /// </summary>
        public IList<long> GetCategoriesOfContact(long contactId)
        {
            IList<long> categoryIds = new List<long>();
            using (var reader = this.dbAccess.ReadQuery(String.Format("select CategoryId from PeopleCategory where ContactId ={0}", contactId)))
            {
                while (reader.Read())
                {
                    categoryIds.Add(reader.GetInt64(0));
                }

                return categoryIds;
            }
        }

        /// <summary>
        /// Returns the distinct initials of the owner's persons or companies, sorted by the
        /// database. isCompany true maps to 1 and false to 0.
        /// </summary>
        IList<string> INavigationData.GetContactsInitials(bool isCompany)
        {
            List<string> initials = new List<string>();
            using (var reader = dbAccess.ReadQuery(String.Format("select distinct initial from people where IsCompany={0} and OwnerId={1} order by initial", (isCompany ? 1 : 0), OwnerId)))
            {
                while (reader.Read())
                {
                    initials.Add(reader.GetString(0));
                }

                return initials;
            }

        }


        /// <summary>
        /// Rows are ordered by parentId, then orderNo, so children of the same parent come together
        /// in their stored order.
        /// </summary>
        IList<CategoryData> INavigationData.GetCategories(bool isCompany)
        {
            List<CategoryData> list = new List<CategoryData>();
            using (var reader = dbAccess.ReadQuery(String.Format("select * from categories where IsCompany={0} and OwnerId={1} order by parentId, orderNo", (isCompany ? 1 : 0), OwnerId)))
            {
                while (reader.Read())
                {
                    list.Add(new CategoryData(reader.GetInt64("Id"), reader.GetString("Name"), reader.GetInt64("ParentId"), reader.GetInt32("OrderNo")));
                }
            }

            return list;
        }


        /// <summary>
        /// A category counted for every given contact is fully shared; fewer means partly shared.
        /// Counts assume each contact-category pair occurs once. With 2500 contacts the lookup runs
        /// three times, over 1000, 1000 and 500 ids, and the counts of the batches are added up
        /// before they are compared with the full total of 2500.
        /// </summary>
        void INavigationData.GetCategoriesOfContacts(IList<long> contacts, out IList<long> fullySharedCategories, out IList<long> partiallySharedCategories)
        {
            IList<long> fullySharedCategoriesInternal = new Collection<long>();
            IList<long> partiallySharedCategoriesInternal = new Collection<long>();
            Dictionary<long, int> counts = new Dictionary<long, int>();
            // Runs one grouped count for a comma list of ids and adds each category's count to the
            // total from earlier batches. TryGetValue leaves 0 for a category not seen yet.
            Action<StringBuilder> lookup = someContacts =>
            {
                using (var reader = dbAccess.ReadQuery(String.Format("select CategoryId, count(*) as CategoryCount from peoplecategory where ContactId in ({0}) group by categoryid", someContacts.ToString())))
                {
                    while (reader.Read())
                    {
                        var count = reader.GetInt32("CategoryCount");
                        var categoryId = reader.GetInt64("CategoryId");
                        int countOfEarlierBatches;
                        counts.TryGetValue(categoryId, out countOfEarlierBatches);
                        counts[categoryId] = countOfEarlierBatches + count;
                    } //end while
                }//end using reader
            }; //end of action
            StringBuilder sb = new StringBuilder();

            // i counts the ids appended so far. A batch is sent when i reaches a multiple of the
            // limit or the last id, and a comma follows only when more ids join the same batch.
            // For example, ids 1, 2 and 3 send "1,2,3" once. An empty list sends no query and
            // returns two empty lists.
            int i = 0;
            foreach (var c in contacts)
            {
                sb.Append(c);
                i++;
                if (i % dbListLimit == 0 || i == contacts.Count) //multiple of dbListLimit, or last item
                {
                    lookup(sb);
                    sb = new StringBuilder();
                }
                else
                    sb.Append(",");

            } //end foreach

            foreach (var categoryCount in counts)
            {
                // A count above the total, which can happen only if a pair repeats, lands in
                // neither list.
                if (categoryCount.Value == contacts.Count)
                    fullySharedCategoriesInternal.Add(categoryCount.Key);
                else if (categoryCount.Value < contacts.Count)
                    partiallySharedCategoriesInternal.Add(categoryCount.Key);
            }

            fullySharedCategories = fullySharedCategoriesInternal;
            partiallySharedCategories = partiallySharedCategoriesInternal;
        }


        /// <summary>
        /// Adds only the category ids the contact lacks and keeps the ones it has. Each id is
        /// checked against the list read at the start, so a duplicate in the input is sent twice.
        /// The method returns true or throws.
        /// </summary>
        bool INavigationData.MergeCategoriesOfContact(long contactId, IList<long> categories)
        {
            try
            {
                dbAccess.BeginTrans();
                var actualCategories = this.GetCategoriesOfContact(contactId);
                foreach (var categoryId in categories)
                {
                    if (!actualCategories.Contains(categoryId))
                        dbAccess.RunSql(String.Format("insert into PeopleCategory (contactId, categoryId) values ({0}, {1})", contactId, categoryId));
                }

                dbAccess.CommitTrans();
                return true;
            }
            catch (FbException)
            {
                dbAccess.RollbackTrans();
                throw new FriendlyException("Can not update categories.");
            }
            catch (Exception)
            {
                dbAccess.RollbackTrans();
                throw;
            }

        }

        /// <summary>
        /// Holds the shared instance, created once on first use of Nested.
        /// </summary>
        private class Nested
        {
            internal static readonly NavigationData instance;

            static Nested()
            {
                instance = new NavigationData();
            }
        }
    }



}
