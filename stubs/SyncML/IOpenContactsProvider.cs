// Stands in for IOpenContactsProvider of the SyncML client library: what the client asks of the
// contacts program (implemented by CxPlatformProvider).
using System;

namespace Pelridex.SyncML.Common
{
    public interface IOpenContactsProvider
    {
        /// <summary>
        /// Names touched by the applied change logs, one a line.
        /// </summary>
        string AddedNames { get; }
        string UpdatedNames { get; }
        string DeletedNames { get; }
        string ErrorMessage { get; }

        bool BeginSync(string message);

        void EndSync(string message);

        /// <summary>
        /// The local changes since lastAnchor as change log XML; DateTime.MinValue gives everything.
        /// </summary>
        string GetChangeLogXml(DateTime lastAnchor);

        /// <summary>
        /// Applies a change log XML and returns the id map, one "localId=incomingId" a line.
        /// </summary>
        string ApplyChangeLogXml(string xml);

        string GetContactName(string localId);

        bool DeleteAllContacts();
    }
}
