// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: a named sync scope and the tables it covers.
using System.Collections.ObjectModel;

namespace Microsoft.Synchronization.Data
{
    public class DbSyncScopeDescription
    {
        public DbSyncScopeDescription(string scopeName)
        {
        }

        public Collection<DbSyncTableDescription> Tables { get; } = new Collection<DbSyncTableDescription>();
    }
}
