// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: what a sync session is doing.
namespace Microsoft.Synchronization
{
    public enum SyncOrchestratorState
    {
        Ready = 0,
        Uploading = 1,
        Downloading = 2,
        UploadingAndDownloading = 3,
        DownloadingAndUploading = 4,
        Canceling = 5,
        Canceled = 6
    }
}
