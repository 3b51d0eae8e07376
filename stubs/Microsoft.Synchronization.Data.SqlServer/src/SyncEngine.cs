// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data.SqlServer, which no registry serves: the database work of provisioning is the library's engine, which is not here.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.Synchronization.Data.SqlServer
{
    internal static class SyncEngine
    {
        /// <summary>
        /// Connects as the library would before touching the database, so an unreachable server
        /// fails with its SqlException; a reachable one fails because the engine is missing.
        /// </summary>
        internal static void Require(SqlConnection connection, string operation)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            bool opened = false;
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
                opened = true;
            }

            if (opened)
            {
                connection.Close();
            }

            throw new InvalidOperationException(operation + " needs the Sync Framework provisioning engine, which is not available.");
        }
    }
}
