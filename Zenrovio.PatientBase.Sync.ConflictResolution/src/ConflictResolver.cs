/*
 * Defines the contract and shared behaviour for per-table sync conflict resolvers.
 * IConflictResolution exposes three things: the failed-apply event data, a Resolve step that
 * returns an apply action plus a failure flag, and a hook called after changes are applied.
 * ConflictResolver implements the hook as a no-op and supplies a last-writer-wins rule based on
 * each row's LastModifiedDate column. It also builds a multi-line text dump of a conflict for
 * tracing. Subclasses read ResolutionArgs, so it has to be assigned before Resolve or either
 * helper runs.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;

using Microsoft.Synchronization.Data;

using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    public interface IConflictResolution
    {
        /// <summary>
        /// CrFactory assigns this right after constructing a resolver; Resolve and the helpers read
        /// the conflict, error, connection and transaction from it.
        /// </summary>
        DbApplyChangeFailedEventArgs ResolutionArgs { get; set; }
        ConflictResolver.ConflictResolutionResult Resolve();
        /// <summary>
        /// Called with the changes-applied event data; ConflictResolver does nothing here, and
        /// UsersConflictResolver overrides it to finish work started during Resolve.
        /// </summary>
        void HandleChangeApplied(DbChangesAppliedEventArgs changesAppliedEventArgs);
    }

    public abstract class ConflictResolver : IConflictResolution
    {
        public DbApplyChangeFailedEventArgs ResolutionArgs { get; set; }

        public abstract ConflictResolutionResult Resolve();

        public virtual void HandleChangeApplied(DbChangesAppliedEventArgs changesAppliedEventArgs)
        {
            // do nothing
        }

        /// <summary>
        /// Resolve conflict in favorof last modified record
        /// </summary>
        /// <returns>ConflictResolutionResult representing the resolution action and whether or not the conflict resulted in failure</returns>
        protected ConflictResolutionResult ResolveLocalUpdateRemoteUpdate()
        {
            // Failed stays false on both paths, since either outcome counts as resolved.
            ConflictResolutionResult result = new ConflictResolutionResult();
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "ConflictResolver.ResolveLocalUpdateRemoteUpdate()");

            // Both change tables must hold a first row with a LastModifiedDate value that converts
            // to DateTime; otherwise the indexer or the conversion throws out of this method.
            DateTime remoteModifiedDate = Convert.ToDateTime(ResolutionArgs.Conflict.RemoteChange.Rows[0]["LastModifiedDate"], CultureInfo.InvariantCulture);
            DateTime localModifiedDate = Convert.ToDateTime(ResolutionArgs.Conflict.LocalChange.Rows[0]["LastModifiedDate"], CultureInfo.InvariantCulture);

            // Strict comparison means ties keep the local row. For example, local 10:00 against
            // remote 10:05 force-writes the remote row, while two rows both stamped 10:05 take the
            // Continue branch.
            if (localModifiedDate < remoteModifiedDate)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "ConflictResolver.ResolveLocalUpdateRemoteUpdate(): The remote change is newer and will be applied.");
                
                // RetryWithForceWrite reapplies the remote row over the local one.
                result.Action = ApplyAction.RetryWithForceWrite;

                return result;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolution, "ConflictResolver.ResolveLocalUpdateRemoteUpdate(): The local change is newer and will be applied.");
                result.Action = ApplyAction.Continue;

                return result;
            }
        }

        #region Helper Functions

        /// <summary>
        /// Builds the trace text in this order: conflict type, the error message for
        /// ErrorsOccurred, table name, the first row of the local and then the remote change as
        /// pipe-separated values, then every row of the context table with the same name. Any
        /// exception while building stops the dump and appends its message, so callers get a string
        /// that may be partial.
        /// </summary>
        public static string GetConflictData(DbApplyChangeFailedEventArgs resolutionArgs)
        {
            var stringBuilder = new StringBuilder();

            try
            {
                stringBuilder.AppendFormat("Conflict Type: {0}", resolutionArgs.Conflict.Type);
                stringBuilder.AppendLine();

                if (resolutionArgs.Conflict.Type == DbConflictType.ErrorsOccurred && resolutionArgs.Error != null)
                {
                    stringBuilder.AppendFormat("Error Info: {0}", resolutionArgs.Error.Message);
                    stringBuilder.AppendLine();
                }

                // Display the conflict details.
                var conflictTableName = string.Empty;
                if (resolutionArgs.Conflict.LocalChange != null)
                {
                    var localTable = resolutionArgs.Conflict.LocalChange;
                    var localNumberOfColumns = localTable.Columns.Count;
                    conflictTableName = localTable.TableName;
                    stringBuilder.AppendFormat("Conflict Table Name: = {0}", conflictTableName);
                    stringBuilder.AppendLine();

                    stringBuilder.Append("Local conflict data: ");
                    stringBuilder.AppendLine();

                    // Only row 0 is printed; an empty Rows collection throws, and the exception
                    // ends up in the catch below.
                    for (var i = 0; i < localNumberOfColumns; i++)
                    {
                        stringBuilder.AppendFormat(" {0} |", localTable.Rows[0][i]);
                    }
                    stringBuilder.AppendLine();
                }
                else
                {
                    stringBuilder.Append("LocalChange data is null.");
                    stringBuilder.AppendLine();
                }

                if (resolutionArgs.Conflict.RemoteChange != null)
                {
                    var remoteTable = resolutionArgs.Conflict.RemoteChange;
                    var remoteNumberOfColumns = remoteTable.Columns.Count;

                    if (conflictTableName.Length == 0)
                    {
                        conflictTableName = remoteTable.TableName;
                        stringBuilder.AppendFormat("Conflict Table Name: = {0}", conflictTableName);
                        stringBuilder.AppendLine();
                    }

                    stringBuilder.Append("Remote conflict data: ");
                    stringBuilder.AppendLine();

                    for (var i = 0; i < remoteNumberOfColumns; i++)
                    {
                        stringBuilder.AppendFormat(" {0} |", remoteTable.Rows[0][i]);
                    }
                    stringBuilder.AppendLine();
                }
                else
                {
                    stringBuilder.Append("RemoteChange data is null.");
                    stringBuilder.AppendLine();
                }

                if (resolutionArgs.Context != null)
                {
                    if (resolutionArgs.Context.DataSet != null)
                    {
                        // If the local and remote changes were both null, the name is still empty
                        // here. DataTableCollection's string indexer returns null when no table
                        // matches, and the next line then throws into the catch.
                        var contextDataTable = resolutionArgs.Context.DataSet.Tables[conflictTableName];
                        stringBuilder.AppendFormat("Context Data: Table Name = {0}", contextDataTable.TableName);
                        stringBuilder.AppendLine();
                        foreach (DataRow row in contextDataTable.Rows)
                        {
                            stringBuilder.Append("   Row: ");
                            for (var i = 0; i < contextDataTable.Columns.Count; i++)
                            {
                                stringBuilder.AppendFormat(" {0} |", row[i]);
                            }
                            stringBuilder.AppendLine();
                        }

                    }
                    else
                    {
                        stringBuilder.Append("Context data set is null.");
                        stringBuilder.AppendLine();
                    }
                }
                else
                {
                    stringBuilder.Append("Context set is null.");
                    stringBuilder.AppendLine();
                }
            }
            catch (Exception e)
            {
                stringBuilder.AppendFormat("Error generating conflict data: {0}", e.Message);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Instance shortcut that dumps this resolver's own ResolutionArgs.
        /// </summary>
        protected string GetConflictData()
        {
            return ConflictResolver.GetConflictData(this.ResolutionArgs);

        }
        #endregion

        #region Nested Classes
        /// <summary>
        /// The resolution action and whether or not the conflict resulted in failure.
        /// </summary>
        public class ConflictResolutionResult
        {
            /// <summary>
            /// The action the sync framework takes for the conflicting row.
            /// </summary>
            public ApplyAction Action;
            /// <summary>
            /// True when the conflict was deferred rather than resolved; the per-table resolvers
            /// set it together with RetryNextSync.
            /// </summary>
            public bool Failed;
        }
        #endregion
    }
}
