/*
 * Turns a CSIDL folder number into a path through shell32's SHGetFolderPath, and throws
 * FriendlyException on failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Win32 API functions.
	/// </summary>
	public sealed class NativeMethods
	{
		private NativeMethods() { }

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		internal static extern int SHGetFolderPath(IntPtr hwnOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);

		/// <summary>
		/// Get Windows API: SHGetFolderPath
		/// refer http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/shell/reference/shellfolderapi/shgetfolderpath.asp
		/// </summary>
		/// <param name="csidl">Windows CSIDL enum type.</param>
		public static string GetCSIDLFolder(int csidl)
		{
			// 260 is the Windows MAX_PATH size the API writes into.
			StringBuilder strBuffer = new StringBuilder(260);

			// A null owner and token mean the current user, flag 0 asks for the current path, and
			// any non-negative HRESULT counts as success.
			if (NativeMethods.SHGetFolderPath(IntPtr.Zero, csidl, IntPtr.Zero, 0, strBuffer) >= 0)
				return strBuffer.ToString();
			else
				throw new FriendlyException("SHGetFolderPath can't not return valud folder path.");
		}


	}
}
