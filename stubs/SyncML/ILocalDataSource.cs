// Stands in for ILocalDataSource of the SyncML client library: the local side of a sync as the
// sync window drives it.
namespace Pelridex.SyncML.SyncMLDataSourceShared
{
    public interface ILocalDataSource
    {
        /// <summary>
        /// Syncs the local contacts, as device deviceName, with the server kept in serverFolder and
        /// returns the log of the outcome.
        /// </summary>
        string Synchronize(string serverFolder, string deviceName, bool refreshFromServer);
    }
}
