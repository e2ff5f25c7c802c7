// Stands in for AboutInfo of the SyncML client library: what the sync window says about itself.
namespace Pelridex.SyncML.Windows
{
    public struct AboutInfo
    {
        public string Copyright;
        public string ProductName;
        public string WebSite;
        public string Version;
    }
}
