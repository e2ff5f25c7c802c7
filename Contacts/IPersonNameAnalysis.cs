using System.Runtime.InteropServices;

namespace Pelridex.Contacts
{
    /// <summary>
    /// The fixed GUID identifies the interface to COM clients, so changing it breaks existing
    /// registrations.
    /// </summary>
    [Guid("D1C68AFA-8785-4011-A34D-CD867EBC8C7F")]
    public interface IPersonNameAnalysis
    {
        /// <summary>
        /// True if the analysis result is valid.
        /// </summary>
        bool AnalyzeName(string fullName);
    }
}
