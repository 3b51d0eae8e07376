/*
 * Exposes the sync operations of PatientBaseSyncService over gRPC by translating between the
 * generated request and reply messages and the sync contract types. Each override parses its
 * request fields (GUID strings through Guid.Parse, enums by numeric cast), calls one method on a
 * lazily created service instance, and wraps the result in a reply message. Calls that have no
 * result share a single empty reply. The work runs synchronously on the calling thread, and the
 * finished value is handed back through Task.FromResult. Dispose releases the service instance,
 * and the next call then builds a fresh one.
 */
using System.Threading.Tasks;
using Grpc.Core;
using Zenrovio.PatientBase.Sync.Service.Interface;

using SyncContract = Zenrovio.PatientBase.Sync.Contract;

namespace Zenrovio.PatientBase.Sync.Service.Host
{
    class PatientBaseSyncServiceGrpcImpl : PatientBaseSyncServiceGrpc.PatientBaseSyncServiceGrpcBase, System.IDisposable
    {
        /// <summary>
        /// One NoReturn instance serves as the reply for every operation that returns nothing, so
        /// no reply object is allocated per call.
        /// </summary>
        public static readonly NoReturn EmptyReturnValue = new NoReturn();

        /// <summary>
        /// This is null until the first call reaches Service, and null again after Dispose.
        /// </summary>
        private PatientBaseSyncService _service;

        /// <summary>
        /// Creates the PatientBaseSyncService on first access and returns that same instance
        /// afterwards. It is typed as the contract interface, so the overrides can use only the
        /// IPatientBaseSync members.
        /// </summary>
        private SyncContract.IPatientBaseSync Service
        {
            get
            {
                if (_service == null)
                {
                    _service = new PatientBaseSyncService();
                }
                return _service;
            }
        }

        public void Dispose()
        {
            // Disposes the instance only if one was ever created. Clearing the field makes a later
            // call through Service build a new instance rather than reuse the disposed one.
            _service?.Dispose();
            _service = null;
        }

        override public Task<NoReturn> SyncNow(NoParams request, ServerCallContext context)
        {
            Service.SyncNow();
            return Task.FromResult(EmptyReturnValue);
        }

        override public Task<NoReturn> Ping(NoParams request, ServerCallContext context)
        {
            Service.Ping();
            return Task.FromResult(EmptyReturnValue);
        }

        override public Task<NoReturn> ResetSyncSettings(NoParams request, ServerCallContext context)
        {
            Service.ResetSyncSettings();
            return Task.FromResult(EmptyReturnValue);
        }

        override public Task<NoReturn> CancelSync(NoParams request, ServerCallContext context)
        {
            Service.CancelSync();
            return Task.FromResult(EmptyReturnValue);
        }

        /// <summary>
        /// Defers to the generated base class, whose default implementation fails the call with an
        /// Unimplemented status instead of running a sync.
        /// </summary>
        override public Task<NoReturn> SyncNowUsingHelper(NoParams request, ServerCallContext context)
        {
            return base.SyncNowUsingHelper(request, context);
        }

        /// <summary>
        /// Guid.Parse throws FormatException for a string that is not a GUID, so a malformed
        /// CompanyIdGuid or MachineIdGuid fails the call before the service is invoked.
        /// </summary>
        override public Task<NoReturn> AcceptCloudInvitation(SyncParams request, ServerCallContext context)
        {
            Service.AcceptCloudInvitation(request.ConnectionString, System.Guid.Parse(request.CompanyIdGuid), System.Guid.Parse(request.MachineIdGuid));
            return Task.FromResult(EmptyReturnValue);
        }

        override public Task<NoReturn> AddSyncProgress(AddSyncProgressParams request, ServerCallContext context)
        {
            // The enum is converted by its integer value, so the gRPC SyncProgress and the
            // contract SyncProgress must keep matching numbers. For example, wire value 2 becomes
            // whichever contract member is numbered 2.
            Service.AddSyncProgress(request.ConnectionString, (SyncContract.SyncProgress)request.Progress, request.IsComplete);
            return Task.FromResult(EmptyReturnValue);
        }

        override public Task<IntReturn> GetInitialDownloadRowCount(StringParam request, ServerCallContext context)
        {
            IntReturn result = new IntReturn()
            {
                Result = Service.GetInitialDownloadRowCount(System.Guid.Parse(request.StrVal))
            };

            return Task.FromResult(result);
        }

        /// <summary>
        /// The contract result is copied field by field into the gRPC message. The GUIDs are sent
        /// in string form, and the result enum is cast by its number.
        /// </summary>
        override public Task<KeyValidation> ValidateMachineKey(ValidateMachineKeyParams request, ServerCallContext context)
        {
            try
            {
                SyncContract.KeyValidation sKeyValidation = Service.ValidateMachineKey(request.CompanyId, request.MachineKey, request.LocalDatabaseVersion);
                KeyValidation keyValidation = new KeyValidation()
                {
                    Data = new Interface.ValidationData()
                    {
                        CompanyIdGuid = sKeyValidation.Data.CompanyId.ToString(),
                        DatabaseVersion = sKeyValidation.Data.DatabaseVersion,
                        EncryptionKey = sKeyValidation.Data.EncryptionKey,
                        MachineIdGuid = sKeyValidation.Data.MachineId.ToString(),
                    },
                    Result = (ValidationResult)sKeyValidation.Result
                };
                return Task.FromResult(keyValidation);
            }
            catch (System.Exception ex)
            {
                // Logs the full exception text, stack trace included, as an Error event with id 1.
                // The bare throw then rethrows the same exception, so the caller still sees the
                // call fail.
                Diagnostics.SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, $"Exception in ValidateMachineKey: {ex.ToString()}");
                throw;
            }
        }

        override public Task<BoolReturn> CheckUserCredentials(CheckUserCredentialsParams request, ServerCallContext context)
        {
            BoolReturn boolReturn = new BoolReturn
            {
                Result = Service.CheckUserCredentials(System.Guid.Parse(request.CompanyId), request.Username, request.Password)
            };
            return Task.FromResult(boolReturn);
        }

        override public Task<BoolReturn> IsUsernameAvailable(UserNameParams request, ServerCallContext context)
        {
            BoolReturn boolReturn = new BoolReturn
            {
                Result = Service.IsUsernameAvailable(System.Guid.Parse(request.CompanyIdGuid), request.Username)
            };
            return Task.FromResult(boolReturn);
        }

        /// <summary>
        /// A null progress list from the service produces a reply with no Values instead of an
        /// error.
        /// </summary>
        override public Task<SyncProgressReturn> GetSyncProgress(StringParam request, ServerCallContext context)
        {
            try
            {
                System.Collections.Generic.List<SyncContract.SyncProgressItem> sitems = Service.GetSyncProgress(request.StrVal);
                SyncProgressReturn syncProgressReturn = new SyncProgressReturn();
                if (sitems != null)
                {
                    foreach (SyncContract.SyncProgressItem sitem in sitems)
                    {
                        syncProgressReturn.Values.Add(new Interface.SyncProgressItem()
                        {
                            BatchSize = sitem.BatchSize,
                            InProgress = sitem.InProgress,
                            IsComplete = sitem.IsComplete,
                            LastModifiedDate = sitem.LastModifiedDate.ToBinary(),
                            LocalBatchAppliedCount = sitem.LocalBatchAppliedCount,
                            LocalBatchSpooledCount = sitem.LocalBatchSpooledCount,
                            Message = sitem.Message ?? "",
                            Progress = (SyncProgress)sitem.Progress,
                            RemoteBatchAppliedCount = sitem.RemoteBatchAppliedCount,
                            RemoteBatchSpooledCount = sitem.RemoteBatchSpooledCount,
                            RemoteChangesAppliedCount = sitem.RemoteChangesAppliedCount
                        });
                    }
                }
                return Task.FromResult(syncProgressReturn);
            }
            catch (System.Exception e)
            {
                Diagnostics.SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, $"Exception in GetSyncProgress: {e.ToString()}");
                throw;
            }
        }

        override public Task<GetUserConflictsReturn> GetUserConflicts(GetUserConflictsParams request, ServerCallContext context)
        {
            try
            {
                // Each ConflictUserData becomes one entry in the reply. The GUIDs are sent as
                // strings, and ConflictType and UserSource are cast by their numeric values.
                System.Collections.Generic.List<SyncContract.ConflictUserData> sconflicts = Service.GetUserConflicts(System.Guid.Parse(request.CompanyIdGuid), request.ConnectionString);
                GetUserConflictsReturn undoUserConflictReturn = new GetUserConflictsReturn();

                foreach (SyncContract.ConflictUserData scd in sconflicts)
                {
                    undoUserConflictReturn.Values.Add(new Interface.ConflictUserData()
                    {
                        Active = scd.Active,
                        CompanyIdGuid = scd.CompanyId.ToString(),
                        FirstName = scd.FirstName ?? "",
                        ConflictType = (ConflictType)scd.ConflictType,
                        IdGuid = scd.Id.ToString(),
                        LastName = scd.LastName ?? "",
                        NewUsername = scd.NewUsername ?? "",
                        Password = scd.Password ?? "",
                        RemoteIdGuid = scd.RemoteId.ToString(),
                        Role = scd.Role,
                        UserSource = (UserSource)scd.UserSource,
                        Username = scd.Username ?? ""
                    });
                }
                return Task.FromResult(undoUserConflictReturn);
            }
            catch (System.Exception e)
            {
                Diagnostics.SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, $"Exception in GetUserConflicts: {e.ToString()}");
                throw;
            }
        }

        override public Task<StringReturn> GetEnvironment(NoParams request, ServerCallContext context)
        {
            StringReturn stringReturn = new StringReturn()
            {
                Result = Service.GetEnvironment() ?? ""
            };

            return Task.FromResult(stringReturn);
        }

        /// <summary>
        /// Provision and DoInitialSync take the same SyncParams as AcceptCloudInvitation, a
        /// connection string plus company and machine GUID strings, and parse them the same way.
        /// </summary>
        override public Task<NoReturn> Provision(SyncParams request, ServerCallContext context)
        {
            Service.Provision(request.ConnectionString, System.Guid.Parse(request.CompanyIdGuid), System.Guid.Parse(request.MachineIdGuid));
            return Task.FromResult(EmptyReturnValue);
        }

        override public Task<NoReturn> DoInitialSync(SyncParams request, ServerCallContext context)
        {
            Service.DoInitialSync(request.ConnectionString, System.Guid.Parse(request.CompanyIdGuid), System.Guid.Parse(request.MachineIdGuid));
            return Task.FromResult(EmptyReturnValue);
        }
    }
}
