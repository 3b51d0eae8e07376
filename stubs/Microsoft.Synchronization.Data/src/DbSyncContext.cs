// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: the changes being applied, one table per synced table.
using System.Data;

namespace Microsoft.Synchronization.Data
{
    public class DbSyncContext
    {
        public DataSet DataSet { get; set; }
    }
}
