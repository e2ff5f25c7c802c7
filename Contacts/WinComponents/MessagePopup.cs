using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Non-blocking notice: a balloon over the owner that goes away by itself.
	/// </summary>
	public static class MessagePopup
	{
		const int duration = 5000;
		static ToolTip toolTip = new ToolTip();

		public static void ShowMessage(MessageType type, string text, Control owner)
		{
			// FormFactory passes null when no window is visible (tray menu); then a message box tells it.
			if (owner == null)
			{
				MessageDialog.Show(type, text, null, MessageBoxButtons.OK);
				return;
			}
			toolTip.IsBalloon = true;
			toolTip.ToolTipTitle = type.ToString();
			switch (MessageDialog.GetIcon(type))
			{
				case MessageBoxIcon.Error:
					toolTip.ToolTipIcon = ToolTipIcon.Error;
					break;
				case MessageBoxIcon.Warning:
					toolTip.ToolTipIcon = ToolTipIcon.Warning;
					break;
				default:
					toolTip.ToolTipIcon = ToolTipIcon.Info;
					break;
			}
			toolTip.Show(text, owner, owner.Width / 2, owner.Height / 2, duration);
		}
	}
}
