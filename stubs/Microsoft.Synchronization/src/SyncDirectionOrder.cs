// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: the order in which a session moves changes.
namespace Microsoft.Synchronization
{
    public enum SyncDirectionOrder
    {
        Upload = 0,
        Download = 1,
        DownloadAndUpload = 3
    }
}
