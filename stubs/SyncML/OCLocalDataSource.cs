// Stands in for OCLocalDataSource of the SyncML client library: runs one sync of the contacts
// program, through its IOpenContactsProvider, with the sync server replacement (SyncServer), and
// keeps each device's last anchor in the server folder.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Pelridex.SyncML.Common;
using Pelridex.SyncML.SyncMLDataSourceShared;

namespace Pelridex.SyncML.OpenContacts
{
    public class OCLocalDataSource : ILocalDataSource
    {
        IOpenContactsProvider provider;

        public OCLocalDataSource(IOpenContactsProvider provider)
        {
            this.provider = provider;
        }

        public string Synchronize(string serverFolder, string deviceName, bool refreshFromServer)
        {
            string anchorsPath = Path.Combine(serverFolder, "client-anchors.xml");
            XElement anchors = File.Exists(anchorsPath) ? XElement.Load(anchorsPath) : new XElement("Anchors");
            XElement anchor = anchors.Elements("Anchor").FirstOrDefault(a => (string)a.Attribute("Device") == deviceName);
            StringBuilder log = new StringBuilder();

            if (!provider.BeginSync("Sync of " + deviceName + " with " + serverFolder))
                return "The sync did not begin.";
            try
            {
                // No anchor (first sync, or a refresh after deleting all contacts) sends everything.
                DateTime lastAnchor = DateTime.MinValue;
                if (refreshFromServer)
                    provider.DeleteAllContacts();
                else if (anchor != null)
                    lastAnchor = (DateTime)anchor.Attribute("Time");

                new SyncServer(serverFolder).Synchronize(deviceName, provider.GetChangeLogXml(lastAnchor), refreshFromServer, provider.ApplyChangeLogXml);

                // Taken after the server's changes are applied, so they are not sent back next time.
                if (anchor != null)
                    anchor.Remove();
                anchors.Add(new XElement("Anchor", new XAttribute("Device", deviceName), new XAttribute("Time", DateTime.Now)));
                anchors.Save(anchorsPath);
                log.AppendLine("Sync done at " + DateTime.Now.ToString());
            }
            catch (Exception e)
            {
                log.AppendLine("Sync failed: " + e.Message);
            }
            finally
            {
                provider.EndSync("Sync of " + deviceName + " ended.");
            }

            log.AppendLine("Added:").Append(provider.AddedNames);
            log.AppendLine("Updated:").Append(provider.UpdatedNames);
            log.AppendLine("Deleted:").Append(provider.DeletedNames);
            log.AppendLine("Errors:").Append(provider.ErrorMessage);
            return log.ToString();
        }
    }
}
