/*
 * Chooses and prepares the conflict resolver for a failed sync apply. CreateResolver traces the
 * error message and, for ErrorsOccurred conflicts, the full conflict dump. It then reads the table
 * name from the remote change or, failing that, the local change. Users, Machine, ClientsRecent
 * and FittingPreferences each get their own resolver, and every other name gets
 * GenericConflictResolver. The event args are stored on the chosen resolver before it is returned.
 * When neither change carries a table name the method returns null, so callers must check for it.
 */
using System;

using Microsoft.Synchronization.Data;

using Zenrovio.PatientBase.Sync.Diagnostics;


namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    public class CrFactory
    {
        /// <summary>
        /// Private constructor: the type is used only through its static members.
        /// </summary>
        private CrFactory() { }

        public static IConflictResolution CreateResolver(DbApplyChangeFailedEventArgs args)
        {
            IConflictResolution resolver = null;
            if (args.Error != null)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.SyncError, "Error is not null. Message = {0}", args.Error.Message);
            }

            if (args.Conflict.Type == DbConflictType.ErrorsOccurred)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.SyncError, ConflictResolver.GetConflictData(args));
            }

            var tableName = CrFactory.GetTableNameFromConflict(args);

            // A null or empty name means no resolver is built.
            if (string.IsNullOrEmpty(tableName) == false)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "CreateResolver for table {0}.", tableName);
                // Determine the appropriate action and return which resolver should be fired.
                switch (tableName)
                {
                    case "Users":
                        SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "Instantiating UsersConflictResolver.");
                        resolver = new UsersConflictResolver();
                        break;
                    case "Machine":
                        SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "Instantiating MachineConflictResolver.");
                        resolver = new MachineConflictResolver();
                        break;
                    case "ClientsRecent":
                        SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "Instantiating ClientsRecentConflictResolver.");
                        resolver = new ClientsRecentConflictResolver();
                        break;
                    case "FittingPreferences":
                        SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "Instantiating FittingPreferencesConflictResolver.");
                        resolver = new FittingPreferencesConflictResolver();
                        break;
                    default:
                        SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "Instantiating GenericConflictResolver.");
                        resolver = new GenericConflictResolver();
                        break;
                }
                // Assigned here so that the resolver's Resolve and HandleChangeApplied can read
                // the conflict, connection and transaction.
                resolver.ResolutionArgs = args;
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Information, (int)EventLogEntryCode.ConflictResolverFactory, "Could not create a resolver object because the name of the table that is the source of the conflict could not be determined.");
            }

            return resolver;
        }

        private static string GetTableNameFromConflict(DbApplyChangeFailedEventArgs args)
        {
            var tableName = string.Empty;

            // The remote change's name wins when both exist; a conflict with neither change yields
            // the empty string.
            if (args.Conflict.RemoteChange != null)
            {
                tableName = args.Conflict.RemoteChange.TableName;
            }
            else if (args.Conflict.LocalChange != null)
            {
                tableName = args.Conflict.LocalChange.TableName;
            }

            return tableName;
        }

    }
}
