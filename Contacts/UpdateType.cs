namespace Pelridex.Contacts
{
	/// <summary>
	/// Types of UpdateAction, to denote the type of editing activities.
	/// </summary>
	public enum UpdateType
	{
		/// <summary>
		/// No editing requested
		/// </summary>
		None = 0,
		/// <summary>
		/// The remaining values follow on from None: Update is 1, Add is 2 and Delete is 3.
		/// </summary>
		Update,
		Add,
		Delete
	}
}
