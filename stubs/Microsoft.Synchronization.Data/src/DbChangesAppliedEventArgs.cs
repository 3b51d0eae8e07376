// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization.Data, which no registry serves: raised once the changes are applied, inside the apply transaction.
using System;
using System.Data;

namespace Microsoft.Synchronization.Data
{
    public class DbChangesAppliedEventArgs : EventArgs
    {
        public DbChangesAppliedEventArgs(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        public IDbConnection Connection { get; }

        public IDbTransaction Transaction { get; }
    }
}
