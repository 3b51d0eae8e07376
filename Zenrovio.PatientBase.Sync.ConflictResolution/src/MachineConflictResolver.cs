using System;
using System.Data.SqlClient;

using Microsoft.Synchronization.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    /// <summary>
    /// A conflict resolver for the Machine table that always applies the remote change.
    /// </summary>
    public class MachineConflictResolver : ConflictResolver
    {

        ///<Summary>
        ///Custom conflict resolver for the Machine table
        ///</Summary>
        public override ConflictResolver.ConflictResolutionResult Resolve()
        {
            ConflictResolutionResult result = new ConflictResolutionResult();
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "MachineConflictResolver.Resolve()");
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, this.GetConflictData());
            // Every conflict type, including apply errors, is settled by forcing the remote row
            // over the local one.
            result.Action = ApplyAction.RetryWithForceWrite;
            return result;
        }                
    }
}
