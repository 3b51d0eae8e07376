// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data.SqlServer, which no registry serves: reading table and scope descriptions from a database; it connects (failing as that connection fails) and then reports the schema reader missing.
using System.Data.SqlClient;

namespace Microsoft.Synchronization.Data.SqlServer
{
    public static class SqlSyncDescriptionBuilder
    {
        public static DbSyncTableDescription GetDescriptionForTable(string tableName, SqlConnection connection)
        {
            SyncEngine.Require(connection, "Reading the description of table '" + tableName + "'");
            return null;
        }

        public static DbSyncScopeDescription GetDescriptionForScope(string scopeName, SqlConnection connection)
        {
            SyncEngine.Require(connection, "Reading the description of scope '" + scopeName + "'");
            return null;
        }
    }
}
