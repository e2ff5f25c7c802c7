using System;

namespace Pelridex.Contacts
{
	/// <summary>
	/// An exception whose message is meant to be shown to the user.
	/// </summary>
	[Serializable]
	public class FriendlyException : Exception
	{
		public FriendlyException(string message) : base(message) { }

		public FriendlyException(string message, Exception innerException) : base(message, innerException) { }
	}
}
