using System;
using System.Text;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Shows an exception's message, and the messages of its inner exceptions, in a modal box.
	/// </summary>
	public static class ExceptionMessageBox
	{
		public static void Show(IWin32Window owner, Exception ex)
		{
			StringBuilder text = new StringBuilder(ex.Message);
			for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
			{
				text.AppendLine();
				text.Append(inner.Message);
			}
			MessageBox.Show(owner, text.ToString(), ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
