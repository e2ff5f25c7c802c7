/*
 * Event data pairing a message with a settable Ok answer flag.
 */
namespace Pelridex.Contacts
{
	public class ConfirmationEventArgs : MessageEventArgs
	{
		public bool Ok { get; set; }

		public ConfirmationEventArgs(string message)
			: base(message)
		{
		}

	}
}
