// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: whether provisioning creates a sync object.
namespace Microsoft.Synchronization.Data
{
    public enum DbSyncCreationOption
    {
        Skip = 0,
        Create = 1,
        CreateOrUseExisting = 2
    }
}
