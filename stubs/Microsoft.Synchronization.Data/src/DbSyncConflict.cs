// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: the conflicting local and remote rows of one change.
using System.Data;

namespace Microsoft.Synchronization.Data
{
    public class DbSyncConflict
    {
        public DbSyncConflict(DbConflictType type, DataTable localChange, DataTable remoteChange)
        {
            Type = type;
            LocalChange = localChange;
            RemoteChange = remoteChange;
        }

        public DbConflictType Type { get; }

        public DataTable LocalChange { get; }

        public DataTable RemoteChange { get; }
    }
}
