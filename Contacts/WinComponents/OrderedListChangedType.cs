namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// What changed in a ListUc; the "No" members report a request that changed nothing.
	/// </summary>
	public enum OrderedListChangedType
	{
		ItemAdded,
		ItemDeleted,
		ItemMoved,
		NoItemSelected,
		NoMove,
		Reset
	}
}
