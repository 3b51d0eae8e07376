/*
 * Resolves sync conflicts on the FittingPreferences table. Resolve logs the conflict.
 * Update-versus-update conflicts always take the remote row by force-write, without comparing
 * modification dates, and ErrorsOccurred conflicts go to HandleErrorsOccurred. That method acts
 * only when the error message names the IDX_FittingPreferencesCompanyUserModuleID index: it passes
 * the remote row's ModuleID and UserID to a stored procedure inside the sync transaction and asks
 * for the row to be retried. Other errors are flagged as failed and left for the next sync, and
 * unexpected conflict types continue.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Microsoft.Synchronization.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    /// <summary>
    /// A conflict resolver for the FittingPreferences table relating to the user and module columns.
    /// </summary>
    public class FittingPreferencesConflictResolver : ConflictResolver
    {

        ///<Summary>
        ///Custom conflict resolver for the FittingPreferences table
        ///</Summary>
        public override ConflictResolver.ConflictResolutionResult Resolve()
        {
            ConflictResolutionResult result = new ConflictResolutionResult();
            result.Action = Microsoft.Synchronization.Data.ApplyAction.Continue;

            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "FittingPreferencesConflictResolver.Resolve()");
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, this.GetConflictData());

            DbConflictType conflict = ResolutionArgs.Conflict.Type;

            if (conflict == DbConflictType.ErrorsOccurred)
            {
                result = this.HandleErrorsOccurred();
            }
            else if (conflict == DbConflictType.LocalUpdateRemoteUpdate)
            {
                // Unlike the base class's date rule, the remote row wins here even when the local
                // row is newer.
                result.Action = Microsoft.Synchronization.Data.ApplyAction.RetryWithForceWrite;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "Encountered unexpected conflict type. Performing 'Continue' action.");
                // Same value as the default set at the top; only the log line differs on this
                // path.
                result.Action = Microsoft.Synchronization.Data.ApplyAction.Continue;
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
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "FittingPreferencesConflictResolver.HandleErrorsOccurred()");

            // Matching relies on the index name appearing in the error message text. The remote
            // change's first row must exist, and its UserID must parse as a Guid, or this method
            // throws.
            if (this.ResolutionArgs.Conflict.Type == DbConflictType.ErrorsOccurred &&
                this.ResolutionArgs.Error != null &&
                this.ResolutionArgs.Error.Message.Contains("IDX_FittingPreferencesCompanyUserModuleID") &&
                this.ResolutionArgs.Conflict.RemoteChange != null)
            {
                using (IDbCommand command = new SqlCommand())
                {
                    command.Connection = this.ResolutionArgs.Connection;
                    command.CommandText = "usp_HandleFittingPreferenceSyncConflict";
                    command.CommandType = CommandType.StoredProcedure;

                    IDbDataParameter moduleParam = new SqlParameter("moduleID", SqlDbType.NVarChar);
                    IDbDataParameter userIdParam = new SqlParameter("userID", SqlDbType.UniqueIdentifier);

                    // ModuleID is sent as text via ToString, so a DBNull value becomes an empty
                    // string.
                    moduleParam.Value = this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["ModuleID"].ToString();
                    userIdParam.Value = new Guid(this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["UserID"].ToString());

                    command.Parameters.Add(moduleParam);
                    command.Parameters.Add(userIdParam);
                    // Runs in the sync transaction so that the procedure's changes commit or roll
                    // back with the row.
                    command.Transaction = this.ResolutionArgs.Transaction;

                    command.ExecuteNonQuery();
                }

                // Retries the row in this session once the procedure has run.
                result.Action = ApplyAction.RetryApplyingRow;

                return result;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "FittingPreferencesConflictResolver.HandleErrorsOccurred(): Unknown error occurred, instructing the sync framework to try again next time.");

                // Deferred and marked failed so the caller can tell the conflict was not resolved.
                result.Action = ApplyAction.RetryNextSync;
                result.Failed = true;

                return result;
            }
        }

    }
}
