/*
 * Fallback resolver for tables without a dedicated one. Update-versus-update conflicts follow the
 * base class's newest-LastModifiedDate rule, error conflicts are traced at Error level and
 * deferred to the next sync as failures, and any other conflict type continues.
 */
using System;
using System.Data.SqlClient;

using Microsoft.Synchronization.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    public class GenericConflictResolver : ConflictResolver
    {
      
        public override ConflictResolver.ConflictResolutionResult Resolve()
        {
            ConflictResolutionResult result = new ConflictResolutionResult();
           
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "GenericConflictResolver.Resolve()");

            // The conflict dump is traced only on these two branches, not for unexpected types.
            if (this.ResolutionArgs.Conflict.Type == DbConflictType.LocalUpdateRemoteUpdate)
            {
               SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, this.GetConflictData());
               return this.ResolveLocalUpdateRemoteUpdate();
            }
            else if (this.ResolutionArgs.Conflict.Type == DbConflictType.ErrorsOccurred)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, (int)EventLogEntryCode.ConflictResolutionFailure, this.GetConflictData());
                // No error is inspected or repaired here; every ErrorsOccurred conflict is
                // deferred.
                result.Failed = true;

                result.Action = ApplyAction.RetryNextSync;

                return result;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "Encountered unexpected conflict type. Performing 'Continue' action.");
                result.Action = ApplyAction.Continue;
                return result;
            }            
        }
    }
}
