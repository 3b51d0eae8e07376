/*
 * Resolves sync conflicts on the ClientsRecent table. Resolve logs the conflict. ErrorsOccurred
 * conflicts go to HandleErrorsOccurred, and update-versus-update conflicts go to the base class's
 * newest-LastModifiedDate rule. Any other type keeps the default Continue action.
 * HandleErrorsOccurred acts only on a failure whose message names the IX_ClientInUse_U1 index: it
 * runs a stored procedure with the remote row's Client and UserID inside the sync transaction,
 * then asks for the row to be applied again. Every other error is marked failed and deferred to
 * the next sync. ResolutionArgs must be set before Resolve is called.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Microsoft.Synchronization.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    /// <summary>
    /// A conflict resolver for the ClientsRecent table relating to the client column.
    /// </summary>
    public class ClientsRecentConflictResolver : ConflictResolver
    {

        ///<Summary>
        ///Custom conflict resolver for the ClientsRecent table
        ///</Summary>
        public override ConflictResolver.ConflictResolutionResult Resolve()
        {
            ConflictResolutionResult result = new ConflictResolutionResult();
            // Default for conflict types other than the two handled below; Failed stays false, so
            // those conflicts are not reported as failures.
            result.Action = Microsoft.Synchronization.Data.ApplyAction.Continue;

            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "ClientsRecentConflictResolver.Resolve()");
            // GetConflictData catches its own exceptions, so this trace call still produces text
            // when the conflict data is incomplete.
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, this.GetConflictData());

            DbConflictType conflict = ResolutionArgs.Conflict.Type;

            if (conflict == DbConflictType.ErrorsOccurred)
            {
                result = this.HandleErrorsOccurred();
            }
            else if (conflict == DbConflictType.LocalUpdateRemoteUpdate)
            {
                result = this.ResolveLocalUpdateRemoteUpdate();
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "Encountered unexpected conflict type. Performing 'Continue' action.");
            }

            return result;
        }

        /// <summary>
        /// Handles a conflict caused whilst applying a change, such as a foreign key constraint on a dependent table.
        /// </summary>
        /// <returns></returns>
        private ConflictResolutionResult HandleErrorsOccurred()
        {
            ConflictResolutionResult result = new ConflictResolutionResult();
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "ClientsRecentConflictResolver.HandleErrorsOccurred()");

            // The message text is the only test of which constraint failed, and the null checks on
            // Error and RemoteChange guard the reads below. The first row of RemoteChange must
            // exist, and its Client and UserID values must parse as Guids, or new Guid throws out
            // of this method.
            if (this.ResolutionArgs.Conflict.Type == DbConflictType.ErrorsOccurred &&
                this.ResolutionArgs.Error != null &&
                this.ResolutionArgs.Error.Message.Contains("IX_ClientInUse_U1") &&
                this.ResolutionArgs.Conflict.RemoteChange != null)
            {
                using (IDbCommand command = new SqlCommand())
                {
                    command.Connection = this.ResolutionArgs.Connection;
                    command.CommandText = "usp_HandleClientsRecentSyncConflict";
                    command.CommandType = CommandType.StoredProcedure;

                    IDbDataParameter clientParam = new SqlParameter("client", SqlDbType.UniqueIdentifier);
                    IDbDataParameter userIdParam = new SqlParameter("userID", SqlDbType.UniqueIdentifier);

                    clientParam.Value = new Guid(this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["Client"].ToString());
                    userIdParam.Value = new Guid(this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["UserID"].ToString());

                    command.Parameters.Add(clientParam);
                    command.Parameters.Add(userIdParam);
                    // Enlisting in the sync transaction ties the procedure's changes to the same
                    // commit or rollback as the row being applied.
                    command.Transaction = this.ResolutionArgs.Transaction;

                    command.ExecuteNonQuery();
                }

                // RetryApplyingRow makes the framework try this row again in the current session,
                // after the procedure has run.
                result.Action = ApplyAction.RetryApplyingRow;

                return result;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "ClientsRecentConflictResolver.HandleErrorsOccurred(): Unknown error occurred, instructing the sync framework to try again next time.");

                // Failed is set so the caller can tell this deferred conflict apart from a
                // resolved one.
                result.Action = ApplyAction.RetryNextSync;
                result.Failed = true;

                return result;
            }
        }

    }
}
