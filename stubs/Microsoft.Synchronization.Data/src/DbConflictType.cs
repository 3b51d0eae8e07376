// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: the kind of a failed change.
namespace Microsoft.Synchronization.Data
{
    public enum DbConflictType
    {
        ErrorsOccurred = 0,
        LocalUpdateRemoteUpdate = 1
    }
}
