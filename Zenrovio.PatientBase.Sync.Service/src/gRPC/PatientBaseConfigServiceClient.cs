/*
 * Static façade over the configuration gRPC service: every property or method makes one blocking
 * unary call through a single lazily created client and unwraps the response. Parameterless calls
 * reuse one shared NoParams message. No value is cached, so each property read is a fresh round
 * trip. gRPC calls throw RpcException when the call fails, and that exception propagates to the
 * caller.
 */
using Google.Protobuf.Collections;
using Grpc.Core;
using Grpc.Net.Client;
using Zenrovio.PatientBase.Sync.Service.Interface;
using System.Collections.Generic;
using static Zenrovio.PatientBase.Sync.Service.gRPC.PatientBaseSyncServiceConstants;

namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
  public static class PatientBaseConfigServiceClient
  {
    /// <summary>
    /// Stays null until Instance is first read, then holds the one client used by every member.
    /// </summary>
    private static PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcClient _instance;

    internal static PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcClient Instance
    {
      get
      {
        // The client and its channel are built on first use and reused after that, so construction
        // does not contact the service.
        if (_instance == null)
        {
          // Combines the constants into a plain-http address on the config port, 62578.
          string connectStr = $"http://{HostName}:{ConfigServicePort}";
          var channel = GrpcChannel.ForAddress(connectStr);
          _instance = new PatientBaseConfigServiceGrpc.PatientBaseConfigServiceGrpcClient(channel);
        }

        return _instance;
      }
    }

    public static int SyncInterval
    {
      // Result here is a field of the response message, not Task.Result, because the synchronous
      // generated call blocks and returns the message itself.
      get => Instance.GetSyncInterval(EmptyParams).Result;
      // The response is discarded, so a failed set shows up only as an exception from the call.
      set => Instance.SetSyncInterval(new IntParam { IntVal = value });
    }

    public static void ActivateDatabase(string dbName)
    {
      Instance.ActivateDatabase(new StringParam { StrVal = dbName });
    }

    public static string ActiveDatabaseName => Instance.GetActiveDatabaseName(EmptyParams).Result;

    public static void AddDatabaseEntry(string name)
    {
      Instance.AddDatabaseEntry(new StringParam { StrVal = name });
    }

    public static string AccountUsername => Instance.GetAccountUsername(EmptyParams).Result;

    public static string AccountPassword => Instance.GetAccountPassword(EmptyParams).Result;

    public static string SyncAccountUsername => Instance.GetSyncAccountUsername(EmptyParams).Result;

    public static string SyncAccountPassword => Instance.GetSyncAccountPassword(EmptyParams).Result;

    public static string SqlServerInstanceName => Instance.GetSqlServerInstanceName(EmptyParams).Result;

    public static string BaseConnectionString => Instance.GetBaseConnectionString(EmptyParams).Result;

    public static string StripPasswordFromConnectionString(string connectionString)
    {
      return Instance.StripPasswordFromConnectionString(new StringParam { StrVal = connectionString }).Result;
    }

    public static string AdminAccountUsername => Instance.GetAdminAccountUsername(EmptyParams).Result;

    public static string AdminAccountPassword => Instance.GetAdminAccountPassword(EmptyParams).Result;

    public static string PatientBaseDataFilesFolder => Instance.GetPatientBaseDataFilesFolder(EmptyParams).Result;

    public static void RemoveDatabaseEntry(string name, string dbLocation)
    {
      Instance.RemoveDatabaseEntry(new DbNameAndLocationParams { Name = name, DbLocation = dbLocation });
    }

    public static void RemoveCreateStatusDatabaseEntry()
    {
      Instance.RemoveCreateStatusDatabaseEntry(EmptyParams);
    }

    public static string PatientBaseConfigFolder => Instance.GetPatientBaseConfigFolder(EmptyParams).Result;

    /// <summary>
    /// The repeated Values field of the response is returned directly as a read-only list, with no
    /// copy made.
    /// </summary>
    public static IReadOnlyList<DatabaseSettingsInfo> Databases => Instance.GetDatabases(EmptyParams).Values;

    public static IReadOnlyList<DatabaseSettingsInfo> DatabasesInLocation => Instance.GetDatabasesInLocation(EmptyParams).Values;

    public static int DatabaseCommandTimeout => Instance.GetDatabaseCommandTimeout(EmptyParams).Result;

    public static string SaAccountUsername => Instance.GetSaAccountUsername(EmptyParams).Result;

    public static string SaAccountPassword => Instance.GetSaAccountPassword(EmptyParams).Result;

    public static void AddEntryForExistingDatabase(string name, string dbLocation)
    {
      Instance.AddEntryForExistingDatabase(new DbNameAndLocationParams { Name = name, DbLocation = dbLocation });
    }

    public static string PatientBaseDataFolderForMatchingSettings => Instance.GetPatientBaseDataFolderForMatchingSettings(EmptyParams).Result;

    public static void RemoveAllDatabaseEntries()
    {
      Instance.RemoveAllDatabaseEntries(EmptyParams);
    }

    public static void MarkDatabaseForUse(string name)
    {
      Instance.MarkDatabaseForUse(new StringParam { StrVal = name });
    }

    /// <summary>
    /// Empty request reused for every call that takes no arguments.
    /// </summary>
    static readonly NoParams EmptyParams = new NoParams();
  }
}
