/*
 * Turns a MessageType into a message box. The enum name becomes the caption, and GetIcon maps the
 * type to an icon, a mapping MessagePopup also uses to pick its balloon icon.
 */
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Modal message box whose caption and icon follow the message type.
	/// </summary>
	public static class MessageDialog
	{
		public static DialogResult Show(MessageType type, string text, IWin32Window owner, MessageBoxButtons buttons)
		{
			return MessageBox.Show(owner, text, type.ToString(), buttons, GetIcon(type));
		}

		internal static MessageBoxIcon GetIcon(MessageType type)
		{
			// Confirm and Confirmation share the question icon. Hint, Inform, Notification and any
			// other value fall to the information icon.
			switch (type)
			{
				case MessageType.Confirm:
				case MessageType.Confirmation:
					return MessageBoxIcon.Question;
				case MessageType.Error:
					return MessageBoxIcon.Error;
				case MessageType.Warning:
					return MessageBoxIcon.Warning;
				default:
					return MessageBoxIcon.Information;
			}
		}
	}
}
