// The sync server replacement that the SyncML client talks to here, instead of a SyncML server:
// it keeps every device's change logs in one folder, learns from the id maps the devices return
// which of their local ids are the same contact, and gives each device the changes of the others
// since its last sync, with ids translated to that device's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Pelridex.SyncML.Common
{
    public class SyncServer
    {
        string folder;

        /// <summary>
        /// Device elements hold how many logs each device has seen; Id elements tie a device's local
        /// id to a contact key shared by all devices.
        /// </summary>
        XElement state;

        public SyncServer(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Stores the device's change log, then calls apply once per other device with that one's
        /// changes (so the sender ids of New elements never clash) and learns the id pairs from the id
        /// map that apply returns. A refresh gives the device everything, its own earlier changes
        /// included, as new contacts.
        /// </summary>
        public void Synchronize(string device, string changeLogXml, bool refresh, Func<string, string> apply)
        {
            Directory.CreateDirectory(folder);
            state = File.Exists(StatePath) ? XElement.Load(StatePath) : new XElement("SyncServer");
            int logCount = Directory.GetFiles(folder, "log-*.xml").Length;
            XElement deviceElement = state.Elements("Device").FirstOrDefault(e => (string)e.Attribute("Name") == device);
            if (deviceElement == null)
            {
                deviceElement = new XElement("Device", new XAttribute("Name", device), new XAttribute("Position", 0));
                state.Add(deviceElement);
            }

            // The latest change of each contact wins; it keeps its sender.
            var latest = new Dictionary<string, KeyValuePair<string, XElement>>();
            for (int i = refresh ? 1 : (int)deviceElement.Attribute("Position") + 1; i <= logCount; i++)
            {
                XElement log = XElement.Load(LogPath(i));
                string sender = (string)log.Attribute("Device");
                if (sender != device || refresh)
                {
                    foreach (XElement change in log.Element("OpenContactsChangeLog").Element("Changes").Elements().Elements())
                        latest[ContactOf(sender, (string)change.Attribute("ID"))] = new KeyValuePair<string, XElement>(sender, change);
                }
            }

            new XElement("Log", new XAttribute("Device", device), XElement.Parse(changeLogXml)).Save(LogPath(logCount + 1));
            if (refresh)
                state.Elements("Id").Where(e => (string)e.Attribute("Device") == device).Remove();
            state.Save(StatePath);

            foreach (var fromSender in latest.GroupBy(p => p.Value.Key))
            {
                XElement deletions = new XElement("Delete"), additions = new XElement("New"), updates = new XElement("Update");
                var contactsOfNewIds = new Dictionary<string, string>();
                foreach (var p in fromSender)
                {
                    XElement change = p.Value.Value;
                    string localId = LocalIdOf(device, p.Key);
                    if (change.Name == "D")
                    {
                        // A contact the device never got needs no deletion.
                        if (localId != null)
                            deletions.Add(new XElement("D", new XAttribute("ID", localId)));
                    }
                    else if (localId == null)
                    {
                        additions.Add(change);
                        contactsOfNewIds[(string)change.Attribute("ID")] = p.Key;
                    }
                    else
                    {
                        XElement update = new XElement(change);
                        update.SetAttributeValue("ID", localId);
                        updates.Add(update);
                    }
                }

                XElement changes = new XElement("Changes", new[] { deletions, additions, updates }.Where(e => e.HasElements));
                if (!changes.HasElements)
                    continue;
                string idMap = apply(new XElement("OpenContactsChangeLog", new XElement("Source", fromSender.Key), changes).ToString(SaveOptions.DisableFormatting));

                // Each line is "localId=incomingId"; the map may also repeat pairs of earlier runs,
                // so the last pair of an incoming id is the one made now.
                var pairs = new Dictionary<string, string>();
                foreach (string line in idMap.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] ids = line.Split('=');
                    if (contactsOfNewIds.ContainsKey(ids[1]))
                        pairs[ids[1]] = ids[0];
                }
                foreach (var pair in pairs)
                    Join(device, pair.Value, contactsOfNewIds[pair.Key]);
                state.Save(StatePath);
            }

            deviceElement.SetAttributeValue("Position", logCount + 1);
            state.Save(StatePath);
        }

        string StatePath
        {
            get { return Path.Combine(folder, "server.xml"); }
        }

        string LogPath(int number)
        {
            return Path.Combine(folder, "log-" + number.ToString("D6") + ".xml");
        }

        IEnumerable<XElement> IdsOf(string device)
        {
            return state.Elements("Id").Where(e => (string)e.Attribute("Device") == device);
        }

        /// <summary>
        /// The contact key of a device's local id; an id seen for the first time starts its own.
        /// </summary>
        string ContactOf(string device, string localId)
        {
            XElement id = IdsOf(device).FirstOrDefault(e => (string)e.Attribute("Local") == localId);
            if (id == null)
            {
                id = new XElement("Id", new XAttribute("Device", device), new XAttribute("Local", localId), new XAttribute("Contact", device + ":" + localId));
                state.Add(id);
            }

            return (string)id.Attribute("Contact");
        }

        /// <summary>
        /// Null when the device has no id for the contact.
        /// </summary>
        string LocalIdOf(string device, string contact)
        {
            return IdsOf(device).Where(e => (string)e.Attribute("Contact") == contact).Select(e => (string)e.Attribute("Local")).FirstOrDefault();
        }

        /// <summary>
        /// Ties the device's local id to the contact. When the device merged it into a contact it
        /// already had, the ids of both keys become one contact.
        /// </summary>
        void Join(string device, string localId, string contact)
        {
            string former = ContactOf(device, localId);
            foreach (XElement id in state.Elements("Id").Where(e => (string)e.Attribute("Contact") == former).ToList())
                id.SetAttributeValue("Contact", contact);
        }
    }
}
