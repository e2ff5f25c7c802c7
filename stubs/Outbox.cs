// Shared by the delivery stand-ins: what they hand over is appended as one line to outbox.log.
using System;
using System.IO;

namespace Stubs
{
    internal static class Outbox
    {
        /// <summary>
        /// The folder named by CONTACTS_OUTBOX, or contacts-outbox under the temp folder.
        /// </summary>
        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("CONTACTS_OUTBOX");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "contacts-outbox") : folder;
            }
        }

        internal static void Append(string line)
        {
            Directory.CreateDirectory(Folder);
            // Line breaks inside the text are written as \n so that one delivery stays one line.
            line = line.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\\n");
            File.AppendAllText(Path.Combine(Folder, "outbox.log"), line + "\n");
        }
    }
}
