// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data.SqlServer, which no registry serves: a provider for one scope of a SQL Server database; a session opens its connection (a database it cannot reach fails with the SqlException of that connection).
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.Synchronization.Data.SqlServer
{
    public class SqlSyncProvider : SyncProvider
    {
        private bool _openedBySession;

        public SqlSyncProvider(string scopeName, SqlConnection connection)
        {
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        public SqlConnection Connection { get; }

        public uint MemoryDataCacheSize { get; set; }

        public long ApplicationTransactionSize { get; set; }

        public string BatchingDirectory { get; set; }

        public int CommandTimeout { get; set; }

        public event EventHandler<DbBatchSpooledEventArgs> BatchSpooled;

        public event EventHandler<DbBatchAppliedEventArgs> BatchApplied;

        public event EventHandler<DbApplyChangeFailedEventArgs> ApplyChangeFailed;

        public event EventHandler<DbChangesAppliedEventArgs> ChangesApplied;

        public override void BeginSession(SyncProviderPosition position)
        {
            if (Connection.State != ConnectionState.Open)
            {
                Connection.Open();
                _openedBySession = true;
            }
        }

        public override void EndSession()
        {
            if (_openedBySession && Connection.State == ConnectionState.Open)
            {
                Connection.Close();
            }
            _openedBySession = false;
        }
    }
}
