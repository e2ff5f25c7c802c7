using System.Diagnostics;

namespace Pelridex.Common.Services
{
    /// <summary>
    /// Opens files with the program the desktop has for their type.
    /// </summary>
    public class FileOpen
    {
        string workingDirectory;

        /// <param name="workingDirectory">The folder the opening program starts in; empty for the
        /// current folder.</param>
        public FileOpen(string workingDirectory)
        {
            this.workingDirectory = workingDirectory;
        }

        public void Open(string path)
        {
            ProcessStartInfo info = new ProcessStartInfo(path);
            info.WorkingDirectory = workingDirectory;
            WebAccess.Open(info);
        }
    }
}
