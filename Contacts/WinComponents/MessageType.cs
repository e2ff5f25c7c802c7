/*
 * Kinds of user message; each member's name also serves as the message caption.
 */
namespace Pelridex.Contacts.WinComponents
{
	public enum MessageType
	{
		Confirm,
		Confirmation,
		Error,
		Hint,
		Inform,
		Notification,
		Warning
	}
}
