using System;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Carries a text to whoever handles the event.
	/// </summary>
	public class MessageEventArgs : EventArgs
	{
		public string Message { get; private set; }

		public MessageEventArgs(string message)
		{
			Message = message;
		}
	}
}
