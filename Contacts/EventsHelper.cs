using System;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Provides a helper method to run event handlers in their own try-catch blocks.
	/// </summary>
	public static class EventsHelper
	{
		/// <summary>
		/// Raises an event in such a way that an Exception in one handler does not stop the others.
		/// </summary>
		/// <typeparam name="T">An EventArgs type.</typeparam>
		/// <param name="eventProperty">The event to publish.</param>
		/// <param name="sender">The object that raises the event.</param>
		/// <param name="eventArgs">Provides information about the event.</param>
		public static void Fire<T>(EventHandler<T> eventProperty, object sender, T eventArgs)
		where T : EventArgs
		{
			// A null event means there are no subscribers.
			if (eventProperty == null) return;

			Delegate[] delgates = eventProperty.GetInvocationList();
			// A snapshot of the invocation list is used, so handlers that subscribe or unsubscribe
			// during the call do not affect this round.
			foreach (Delegate del in delgates)
			{
				var newEventHandler = (EventHandler<T>)del;
				try
				{
					// Every other exception from a handler is swallowed, so the caller is never
					// told that a handler failed.
					newEventHandler(sender, eventArgs);
				}
				catch (Exception x)
				{
					// Because we catch 1 exception does not mean there isn't more that we can invoke.
					// For AssertFailedException, these should be propagated.

					// http://blogs.msdn.com/b/webtest/archive/2007/11/24/testing-assertion-messages-in-unit-testing.aspx
					if (x.ToString().Contains("AssertFailedException")) throw;
				}
			}
		}
	}
}
