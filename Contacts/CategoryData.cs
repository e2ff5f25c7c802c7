namespace Pelridex.Contacts
{
    using System;
    /// <summary>
    /// Copy out data of Category table
    /// </summary>
    /// 
    [Serializable]
    public class CategoryData
    {
        public long Id { get; private set; }
        public string Name { get; private set; }
        public long ParentId { get; private set; }
        public int OrderNo { get; private set; }

        /// <param name="id">Category Id</param>
        /// <param name="parentId">0 if this is root</param>
        public CategoryData(long id, string name, long parentId, int orderNo)
        {
            this.Id = id;
            this.Name = name;
            this.ParentId = parentId;
            this.OrderNo = orderNo;
        }
    }
}
