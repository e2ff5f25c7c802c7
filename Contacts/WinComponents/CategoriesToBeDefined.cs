using System.Collections.Generic;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// The categories chosen in CategoriesSelectUC, and whether a contact's existing categories are
	/// kept (the chosen ones are added) rather than replaced.
	/// </summary>
	public class CategoriesToBeDefined
	{
		public CategoriesToBeDefined(IList<long> categoryIds, bool keepExistingCategories)
		{
			this.CategoryIds = categoryIds;
			this.KeepExistingCategories = keepExistingCategories;
		}

		public IList<long> CategoryIds { get; private set; }

		public bool KeepExistingCategories { get; private set; }
	}
}
