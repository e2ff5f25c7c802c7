/*
 * Creates, renames, moves, reorders and deletes contact categories through the inherited dbAccess,
 * using one shared instance reached through Instance. AddCategory inserts a single category with
 * the INSERT_CATEGORY stored procedure inside its own transaction and returns the new id.
 * AddCategories builds a map from slash-separated paths to ids using CategoryRepresentation, then
 * walks each requested path level by level and calls AddCategory for every level it cannot find.
 * DeleteCategory removes a category row and its PeopleCategory links together in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelridex.Common.Database;
using FirebirdSql.Data.FirebirdClient;
using Pelridex.Contacts.Configuration;
using Pelridex.Contacts;

namespace Pelridex.Contacts.Database
{
    public sealed class CategoryDataSource : OcDatabaseBase, ICategoryData
    {
        /// <summary>
        /// Private, so the only instance is the one built by Nested.
        /// </summary>
        CategoryDataSource()
        {
            
        }

        /// <summary>
        /// Singleton, thread safe instance.
        /// </summary>
        public static CategoryDataSource Instance
        {
            get
            {
                // Nested is first touched here, so the instance is created on the first read of
                // Instance rather than when CategoryDataSource itself is loaded.
                return Nested.instance;
            }
        }

        private class Nested
        {
            /// <summary>
            /// The runtime runs a type initializer once, so this one instance is shared by every
            /// caller.
            /// </summary>
            internal static readonly CategoryDataSource instance = new CategoryDataSource();

            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static Nested()
            {
            }
        }

        /// <param name="parentId">0 if the category is root</param>
        void ICategoryData.UpdateNodeParent(long categoryId, long parentId)
        {
            // Only the row whose Id matches changes; children of the category keep their own
            // ParentId and so move with it.
            dbAccess.RunSql(string.Format("Update Categories set ParentId = {0} where Id = {1}", parentId, categoryId));
        }

        void ICategoryData.UpdateCategoryOrder(long categoryId, long newIndex)
        {
            // Only this row's OrderNo is written; siblings are not shifted, so the caller must
            // renumber them if order numbers must stay distinct.
            dbAccess.RunSql(string.Format("Update Categories set OrderNo = {0} where Id = {1}", newIndex, categoryId));
        }

        void ICategoryData.DeleteCategory(long categoryId)
        {
            try
            {
                // Both deletes share one transaction so a category and its people links disappear
                // together; if either fails, the rollback undoes both.
                dbAccess.BeginTrans();
                dbAccess.RunSql(string.Format("Delete from Categories where Id = {0}", categoryId));
                // Only links to this exact id are removed; categories whose ParentId is categoryId
                // are left in place.
                dbAccess.RunSql(string.Format("Delete from PeopleCategory where CategoryId = {0}", categoryId));
                dbAccess.CommitTrans();
            }
            catch (Exception)
            {
                dbAccess.RollbackTrans();
                // A bare throw keeps the original exception and its stack trace after the
                // rollback.
                throw;
            }

        }

       void ICategoryData.UpdateCategoryName(long categoryId, string newName)
        {
            // The new name passes through SingleQuoted before it is placed in the SQL text.
            dbAccess.RunSql(string.Format("Update Categories set Name = {0} where Id = {1}", SingleQuoted(newName), categoryId));
        }

       long ICategoryData.AddCategory(string categoryName, int categoryOrder, long parentId, bool isCompany)
        {
            try
            {
                dbAccess.BeginTrans();
                // The procedure is bound to the transaction that was just begun, so the rollback
                // below also undoes the insert.
                StoredProcedureWithReturnedValue spAddCategory = new StoredProcedureWithReturnedValue("INSERT_CATEGORY", base.Connection, this.Transaction);

                spAddCategory.AddParameter("@OWNERID", FbDbType.BigInt, base.OwnerId);
                spAddCategory.AddStringParameter("@NAME", categoryName);
                spAddCategory.AddParameter("@PARENTID", FbDbType.BigInt, parentId);
                // The flag is sent as a number, 1 for a company and 0 for a person.
                spAddCategory.AddParameter("@ISCOMPANY", FbDbType.SmallInt, isCompany?1:0);
                spAddCategory.AddParameter("@ORDERNO", FbDbType.Integer, categoryOrder);
                // @ID is the output parameter whose value ReturnedValue exposes once Execute has
                // run.
                spAddCategory.AddReturnedParameter("@ID", FbDbType.BigInt);

                spAddCategory.Execute();
                dbAccess.CommitTrans();

                return Convert.ToInt64(spAddCategory.ReturnedValue);
            }
            catch (Exception)
            {
                dbAccess.RollbackTrans();
                throw;
            }
        }


        /// <summary>
        /// Select each that is not existent, and create category by ascending. Threfore all the intermediate categories will be created as well. 
        /// </summary>
        /// <param name="navData">For obtaining current existing categories</param>
        IDictionary<string, long> ICategoryData.AddCategories(IEnumerable<string> newPaths, bool isCompany, INavigationData navData)
        {
            // Init must run before the path properties are read, since they are empty until then.
            CategoryRepresentation catRep=new CategoryRepresentation(navData);
            catRep.Init();
            IDictionary<long, string> theCatPaths = isCompany ? catRep.CategoryPathsOfCompanies : catRep.CategoryPathsOfPeople;
            // Ignoring case with the current culture means "Work/Clients" matches an existing
            // "work/clients" instead of being created again.
            Dictionary<string, long> idsByPath=new Dictionary<string,long>(StringComparer.CurrentCultureIgnoreCase);
            foreach (var item in theCatPaths)
            {
                // Two categories may share a path; the later one is reused.
                idsByPath[item.Value] = item.Key;
            }
            long result;
            foreach (var newPath in newPaths)
            {
                // Example: "Work/Clients/Acme" splits into Work, Clients and Acme, and the
                // prefixes "Work", "Work/Clients" and "Work/Clients/Acme" are checked in that
                // order.
                string[] cats = newPath.Split('/');
                // 0 is the root parent, so the first missing level is created at the top of the
                // tree.
                long lastCatId=0;
                string path=string.Empty;
                for (int i = 0; i < cats.Length; i++)
                {
                    var cat = cats[i];
                    if(i==0)
                        path= cat;
                    else
                        path=path+'/'+cat;
                    // An existing prefix becomes the parent of the next level without a database
                    // call.
                    if (idsByPath.TryGetValue(path, out result))
                    {
                        lastCatId = result;
                        continue;
                    }
                    // The count of siblings already under the same parent and of the same kind
                    // becomes the new category's order number; with 3 siblings the new one gets
                    // OrderNo 3 and goes last.
                    using (ReaderHelper reader = dbAccess.ReadQuery(string.Format("select count(*) as c from categories where isCompany = {0} and parentid = {1} ", isCompany ? 1 : 0, lastCatId.ToString())))
                    {
                        reader.Read();
                        var orderNo = reader.GetInt32("c");
                        result = ((ICategoryData)this).AddCategory(cat, orderNo, lastCatId, isCompany);
                        // Recording the new path lets later paths that share this prefix reuse the
                        // id instead of inserting it again; Add cannot meet a duplicate here
                        // because TryGetValue just missed.
                        idsByPath.Add(path, result);
                        lastCatId = result;
                    }
                }
            }
            // The map holds the existing paths as well as the new ones, so callers can look up
            // every requested path.
            return idsByPath;
        }

    }
}
