/*
 * Adapts a change-log apply agent and a change-log builder to the Open Contacts provider
 * interface, turning their results into plain strings. Incoming change-log XML is parsed and
 * handed to the apply agent. Its id map, its added, updated and deleted name lists and its error
 * messages are then read back as newline-separated text. Outgoing changes come from the builder as
 * unformatted XML. BeginSync and EndSync only raise events for listeners.
 */
using System;
using System.Text;
using System.Xml.Linq;
using Pelridex.SyncML.Common;
using Pelridex.Contacts.Database;

namespace Pelridex.Contacts.Sync
{
    /// <summary>
    /// Open Contacts provider.
    /// </summary>
    public sealed class CxPlatformProvider : IOpenContactsProvider
    {
        /// <summary>
        /// Shared by the apply, name, error, lookup and delete members, so the name and error
        /// properties report whatever state this agent holds.
        /// </summary>
        ChangeLogXmlToDb agentOfApplyChanges;
        ChangeLogXmlBuilder agentOfGetChanges;

        /// <summary>
        /// Construct a provider for Open Contacts.
        /// </summary>
        public CxPlatformProvider(ChangeLogXmlToDb agentOfApplyChanges, ChangeLogXmlBuilder agentOfGetChanges)
        {
            this.agentOfApplyChanges = agentOfApplyChanges;
            this.agentOfGetChanges = agentOfGetChanges;
        }

        /// <summary>
        /// Each name gets its own line terminator: an empty list yields an empty string, and names
        /// "A" and "B" yield "A", newline, "B", newline.
        /// </summary>
        string IOpenContactsProvider.AddedNames
        {
            get
            {
                StringBuilder sb = new StringBuilder(500);
                foreach (var name in this.agentOfApplyChanges.NamesOfAddedContacts)
                {
                    sb.AppendLine(name);
                }

                return sb.ToString();
            }
        }

        string IOpenContactsProvider.ApplyChangeLogXml(string xml)
        {
            // XElement.Parse throws on malformed XML before the agent is called, and the exception
            // reaches the caller.
            agentOfApplyChanges.Proceed(XElement.Parse(xml));
            StringBuilder sb = new StringBuilder(500);
            foreach (var pair in agentOfApplyChanges.IdMap)
            {
                // Lines are written value first, then key: a pair with key 5 and value "abc"
                // becomes "abc=5".
                sb.AppendLine(pair.Value.ToString() + "=" + pair.Key.ToString());
            }

            return sb.ToString();
        }

        public event EventHandler<MessageEventArgs> BeginSyncEvent;
        public event EventHandler<MessageEventArgs> EndSyncEvent;
        bool IOpenContactsProvider.BeginSync(string message)
        {
            // The null check lets the sync start with no subscribers; the method reports true in
            // every case.
            if (BeginSyncEvent != null)
                BeginSyncEvent(this, new MessageEventArgs(message));
            return true;
        }

        string IOpenContactsProvider.DeletedNames
        {
            get
            {
                StringBuilder sb = new StringBuilder(500);
                foreach (var name in this.agentOfApplyChanges.NamesOfDeletedContacts)
                {
                    sb.AppendLine(name);
                }

                return sb.ToString();
            }
        }

        void IOpenContactsProvider.EndSync(string message)
        {
            if (EndSyncEvent != null)
                EndSyncEvent(this, new MessageEventArgs(message));
        }

        string IOpenContactsProvider.ErrorMessage
        {
            get
            {
                StringBuilder sb = new StringBuilder(500);
                foreach (var message in this.agentOfApplyChanges.ErrorMessages)
                {
                    sb.AppendLine(message);
                }

                return sb.ToString();
            }
        }

        string IOpenContactsProvider.GetChangeLogXml(DateTime lastAnchor)
        {
            // DisableFormatting emits the XML without indentation or added whitespace.
            return this.agentOfGetChanges.GenerateXml(lastAnchor).ToString(SaveOptions.DisableFormatting);
        }

        string IOpenContactsProvider.GetContactName(string localId)
        {
            long contactId;
            // A non-numeric id such as "abc", or one beyond the long range, fails the parse, is
            // traced, and yields an empty string instead of an exception.
            if (long.TryParse(localId, out contactId))
            {
                return this.agentOfApplyChanges.GetContactName(contactId);
            }
            System.Diagnostics.Trace.WriteLine(String.Format("LocalId {0} is invalid.",localId));
            return String.Empty;
        }

        string IOpenContactsProvider.UpdatedNames
        {
            get
            {
                StringBuilder sb = new StringBuilder(500);
                foreach (var name in this.agentOfApplyChanges.NamesOfUpdatedContacts)
                {
                    sb.AppendLine(name);
                }

                return sb.ToString();
            }
        }

        bool IOpenContactsProvider.DeleteAllContacts()
        {
            // True is returned unconditionally; a failure could only surface as an exception from
            // the agent.
            agentOfApplyChanges.DeleteAllContacts();
            return true;
        }
    }

}
