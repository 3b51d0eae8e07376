// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: what a conflict handler tells the provider to do with a row.
namespace Microsoft.Synchronization.Data
{
    public enum ApplyAction
    {
        Continue = 0,
        RetryApplyingRow = 1,
        RetryWithForceWrite = 2,
        RetryNextSync = 3
    }
}
