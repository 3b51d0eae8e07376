// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: one table of a sync scope, by name.
namespace Microsoft.Synchronization.Data
{
    public class DbSyncTableDescription
    {
        public DbSyncTableDescription(string tableName)
        {
            GlobalName = tableName;
        }

        public string GlobalName { get; }
    }
}
