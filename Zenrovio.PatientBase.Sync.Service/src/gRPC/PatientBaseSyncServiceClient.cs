/*
 * Client for the sync gRPC service. It turns Guids into strings for requests and parses strings
 * back into Guids in responses. Methods are instance members, but they all share one static lazily
 * built client, so every instance talks over the same channel. Void methods ignore the response
 * and rely on the call throwing RpcException to signal failure.
 */
using Google.Protobuf.Collections;
using Grpc.Core;
using Grpc.Net.Client;
using Zenrovio.PatientBase.Sync.Service.Interface;
using System;
using System.Collections.Generic;
using static Zenrovio.PatientBase.Sync.Service.gRPC.PatientBaseSyncServiceConstants;

namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
  /// <summary>
  /// Holds no instance state, so any number of instances behave identically.
  /// </summary>
  public class PatientBaseSyncServiceClient
  {
    static readonly NoParams EmptyParams = new NoParams();

    private static PatientBaseSyncServiceGrpc.PatientBaseSyncServiceGrpcClient _instance;

    internal static PatientBaseSyncServiceGrpc.PatientBaseSyncServiceGrpcClient Instance
    {
      get
      {
        if (_instance == null)
        {
          // Uses the sync port, 62579.
          string connectStr = $"http://{HostName}:{SyncServicePort}";
          var channel = GrpcChannel.ForAddress(connectStr);
          _instance = new PatientBaseSyncServiceGrpc.PatientBaseSyncServiceGrpcClient(channel);
        }

        return _instance;
      }
    }

    public void SyncNow()
    {
      Instance.SyncNow(EmptyParams);
    }

    public void DoInitialSync(string connectionString, Guid companyId, Guid machineId)
    {

      // Guid.ToString() gives the hyphenated 36-character form, and the service receives that
      // text.
      Instance.DoInitialSync(new SyncParams { ConnectionString = connectionString, CompanyIdGuid = companyId.ToString(), MachineIdGuid = machineId.ToString() });
    }

    public void Provision(string connectionString, Guid companyId, Guid machineId)
    {
      Instance.Provision(new SyncParams { ConnectionString = connectionString, CompanyIdGuid = companyId.ToString(), MachineIdGuid = machineId.ToString() });
    }

    public void CancelSync()
    {
      Instance.CancelSync(EmptyParams);
    }

    public KeyValidation ValidateMachineKey(string companyId, string machineKey, string localDatabaseVersion)
    {
      // The wire response carries ids as text, and the block below turns it into a KeyValidation
      // with typed Guid fields.
      var kv = Instance.ValidateMachineKey(new ValidateMachineKeyParams { CompanyId = companyId, MachineKey = machineKey, LocalDatabaseVersion = localDatabaseVersion });

      var result =  new KeyValidation
      {
        Data = new ValidationData
        {
          CompanyId = Guid.Parse(kv.Data.CompanyIdGuid),
          DatabaseVersion = kv.Data.DatabaseVersion,
          EncryptionKey = kv.Data.EncryptionKey,
          MachineId = Guid.Parse(kv.Data.MachineIdGuid),
        },
        Result = kv.Result,
      };

      return result;
    }

    public int GetInitialDownloadRowCount(Guid companyId)
    {
      return Instance.GetInitialDownloadRowCount(new StringParam { StrVal = companyId.ToString() }).Result;
    }

    public void ResetSyncSettings()
    {
      Instance.ResetSyncSettings(EmptyParams);
    }

    public List<ConflictUserData> GetUserConflicts(Guid companyId, string connectionString)
    {
      // The fully qualified name marks the wire message. The unqualified ConflictUserData in this
      // method resolves to the type in this namespace, which wraps a UserData.
      RepeatedField<Zenrovio.PatientBase.Sync.Service.Interface.ConflictUserData> dt = Instance.GetUserConflicts(new GetUserConflictsParams { CompanyIdGuid = companyId.ToString(), ConnectionString = connectionString }).Values;

      var result = new List<ConflictUserData>();

      // One wrapper is built per wire entry in service order, so an empty response yields an empty
      // list.
      foreach (var userData in dt)
      {
        result.Add(new ConflictUserData(
          new UserData
          {
            Active = userData.Active,
            CompanyId = Guid.Parse(userData.CompanyIdGuid),
            FirstName = userData.FirstName,
            Id = Guid.Parse(userData.IdGuid),
            LastName = userData.LastName,
            Password = userData.Password,
            Role = userData.Role,
            Username = userData.Username
          }
        ) {
          // RemoteId is parsed the same way as the other ids. The enums and NewUsername are copied
          // unchanged.
          RemoteId = Guid.Parse(userData.RemoteIdGuid),
          ConflictType = userData.ConflictType,
          UserSource = userData.UserSource,
          NewUsername = userData.NewUsername
        });
      }

      return result;
    }

    public List<SyncProgressItem> GetSyncProgress(string connectionString)
    {
      // Copies the repeated field into a new List, so the caller can modify it without touching
      // the response.
      return new List<SyncProgressItem>(Instance.GetSyncProgress(new StringParam { StrVal = connectionString }).Values);
    }

    public void AddSyncProgress(string connectionString, SyncProgress progress, bool isComplete)
    {
      Instance.AddSyncProgress(new AddSyncProgressParams { ConnectionString = connectionString, IsComplete = isComplete, Progress = progress });
    }

    public bool IsUsernameAvailable(Guid companyId, string username)
    {
      return Instance.IsUsernameAvailable(new UserNameParams { CompanyIdGuid = companyId.ToString(), Username = username }).Result;
    }

    public void AcceptCloudInvitation(string connectionString, Guid companyId, Guid machineId)
    {
      Instance.AcceptCloudInvitation(new SyncParams { CompanyIdGuid = companyId.ToString(), ConnectionString = connectionString, MachineIdGuid = machineId.ToString() });
    }

    /// <summary>
    /// Returns whatever text the service reports, with no interpretation.
    /// </summary>
    public string GetEnvironment()
    {
      return Instance.GetEnvironment(EmptyParams).Result;
    }

    public bool CheckUserCredentials(Guid companyId, string username, string password)
    {
      return Instance.CheckUserCredentials(new CheckUserCredentialsParams { CompanyId = companyId.ToString(), Password = password, Username = username }).Result;
    }

    public void Ping()
    {
      // Completes only if the service answers. An unreachable service makes the call throw.
      Instance.Ping(EmptyParams);
    }
  }
}
