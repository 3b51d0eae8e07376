// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: a change the provider could not apply, and the action the handler chooses for it.
using System;
using System.Data;

namespace Microsoft.Synchronization.Data
{
    public class DbApplyChangeFailedEventArgs : EventArgs
    {
        public DbApplyChangeFailedEventArgs(DbSyncConflict conflict, DbSyncContext context, Exception error, IDbConnection connection, IDbTransaction transaction)
        {
            Conflict = conflict;
            Context = context;
            Error = error;
            Connection = connection;
            Transaction = transaction;
        }

        public DbSyncConflict Conflict { get; }

        public DbSyncContext Context { get; }

        public Exception Error { get; }

        public IDbConnection Connection { get; }

        public IDbTransaction Transaction { get; }

        public ApplyAction Action { get; set; }
    }
}
