/*
 * Resolves sync conflicts on the Users table, including duplicate usernames, in two steps that
 * share state on one resolver instance. When applying a remote row fails on the IDX_Username
 * index, HandleErrorsOccurred records the row's ID, appends that ID to the username of the
 * matching rows in the context data set, and retries the row. After changes are applied,
 * HandleChangeApplied passes the recorded ID to a stored procedure in the same transaction.
 * Update-versus-update conflicts use the base class's newest-LastModifiedDate rule, other errors
 * are deferred as failures, and other conflict types continue.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

using Microsoft.Synchronization.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    /// <summary>
    /// A conflict resolver for the Users table relating to the Username column.
    /// </summary>
    public class UsersConflictResolver : ConflictResolver
    {
        /// <summary>
        /// A Guid representing the generated value for the username during the conflict.
        /// </summary>
        private Guid _usernameConflictId = Guid.Empty;

        ///<Summary>
        ///Custom conflict resolver for the Users table
        ///</Summary>
        public override ConflictResolver.ConflictResolutionResult Resolve()
        {
            ConflictResolutionResult result = new ConflictResolutionResult();
            // Default for conflict types not handled below.
            result.Action = ApplyAction.Continue;

            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "UsersConflictResolver.Resolve()");
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, this.GetConflictData());

            DbConflictType conflict = this.ResolutionArgs.Conflict.Type;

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
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "UsersConflictResolver.HandleErrorsOccurred()");

            // Acts only when the message names the IDX_Username index and a remote change exists.
            // Its first row's ID must parse as a Guid, and Context.DataSet must contain the table,
            // or this method throws.
            if (this.ResolutionArgs.Conflict.Type == DbConflictType.ErrorsOccurred &&
                this.ResolutionArgs.Error != null &&
                this.ResolutionArgs.Error.Message.Contains("IDX_Username") &&
                this.ResolutionArgs.Conflict.RemoteChange != null)
            {
                // Stored on the instance so HandleChangeApplied can find the renamed user later;
                // it stays Guid.Empty when no username conflict occurred.
                this._usernameConflictId = new Guid(this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["ID"].ToString());
                var currentUsername = this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["Username"].ToString();
                var conflictTableName = this.ResolutionArgs.Conflict.RemoteChange.TableName;
                // Edits the batch the framework is applying, so the retried row carries the new
                // username.
                foreach (DataRow row in this.ResolutionArgs.Context.DataSet.Tables[conflictTableName].Rows)
                {
                    // Deleted rows are skipped because reading their current values throws. IDs
                    // are compared with object.Equals on boxed values, so both must be of the same
                    // type to match.
                    if (row.RowState != DataRowState.Deleted && object.Equals(row["ID"], this.ResolutionArgs.Conflict.RemoteChange.Rows[0]["ID"]))
                    {
                        // Appends the ID in Guid's default hyphenated form: username "user1" with
                        // ID 0f8fad5b-d9cb-469f-a165-70867728950e becomes
                        // "user10f8fad5b-d9cb-469f-a165-70867728950e".
                        row["Username"] = string.Format(CultureInfo.InvariantCulture, "{0}{1}", currentUsername, this._usernameConflictId);
                    }
                }

                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "UsersConflictResolver.HandleErrorsOccurred(): Updating username to {0}{1}. Instructing the sync framework to try again", currentUsername, this._usernameConflictId);
                
                // RetryApplyingRow reapplies the renamed row in this session.
                result.Action = ApplyAction.RetryApplyingRow;

                return result;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "UsersConflictResolver.HandleErrorsOccurred(): Unknown error occurred, instructing the sync framework to try again next time.");
                
                // Deferred to the next sync and flagged as failed.
                result.Action = ApplyAction.RetryNextSync;
                result.Failed = true;

                return result;
            }
        }

        /// <summary>
        /// Handles the changes applied event.
        /// </summary>
        /// <param name="e">The <see cref="DbChangesAppliedEventArgs"/> instance containing the event data.</param>
        /// <exception cref="System.Exception">UPDATE Statement conflicted with (check|foreign key) constraint.</exception>
        public override void HandleChangeApplied(DbChangesAppliedEventArgs e)
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "UsersConflictResolver.HandleChangeApplied()");
            try
            {
                // Nothing runs unless HandleErrorsOccurred renamed a username on this same
                // instance earlier.
                if (this._usernameConflictId != Guid.Empty)
                {
                    using (IDbCommand command = new SqlCommand())
                    {
                        command.Connection = e.Connection;
                        command.CommandText = "usp_HandleUserSyncConflict";
                        command.CommandType = CommandType.StoredProcedure;

                        IDbDataParameter userParam = new SqlParameter("userId", SqlDbType.UniqueIdentifier);
                        userParam.Value = this._usernameConflictId;
                        command.Parameters.Add(userParam);
                        // Uses the transaction of the applied changes so that the procedure's work
                        // commits or rolls back with them.
                        command.Transaction = e.Transaction;

                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "Exception in HandleChangeApplied: {0}", ex.Message);
                // Rethrown after logging so the exception still propagates to the caller; a bare
                // throw keeps the original stack trace.
                throw;
            }
        }
    }
}
