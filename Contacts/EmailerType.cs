namespace Pelridex.Contacts
{
	/// <summary>
	/// Types of email application to be used for constructing email messages.
	/// </summary>
	public enum EmailerType
	{
		/// <summary>
		/// Default as system's mailto handler
		/// </summary>
		Default,
		/// <summary>
		/// Microsoft Outlook
		/// </summary>
		MSOutlook,
		/// <summary>
		/// Custom email launcher as a process.
		/// </summary>
		EmailLauncher,
		/// <summary>
		/// Use ShellExecute on "mailto:"
		/// </summary>
		Shell,
		/// <summary>
		/// Outlook Express; last, because WindowsOptions stores the value as an int.
		/// </summary>
		OutlookExpress
	}
}
