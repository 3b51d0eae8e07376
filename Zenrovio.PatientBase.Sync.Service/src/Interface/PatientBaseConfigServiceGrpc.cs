#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Zenrovio.PatientBase.Sync.Service.Interface {
  /// <summary>Interface exported by the server.</summary>
  public static partial class PatientBaseConfigServiceGrpc
  {
    static readonly string __ServiceName = "PatientBaseConfigServiceGrpc";

    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      #endif
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      #if !GRPC_DISABLE_PROTOBUF_BUFFER_SERIALIZATION
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      #endif
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams> __Marshaller_NoParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> __Marshaller_IntReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam> __Marshaller_IntParam = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Marshaller_NoReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam> __Marshaller_StringParam = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Marshaller_StringReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams> __Marshaller_DbNameAndLocationParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams.Parser));
    static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> __Marshaller_GetDatabasesReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn.Parser));

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> __Method_GetSyncInterval = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSyncInterval",
        __Marshaller_NoParams,
        __Marshaller_IntReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_SetSyncInterval = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetSyncInterval",
        __Marshaller_IntParam,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_ActivateDatabase = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ActivateDatabase",
        __Marshaller_StringParam,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetActiveDatabaseName = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetActiveDatabaseName",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_AddDatabaseEntry = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AddDatabaseEntry",
        __Marshaller_StringParam,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetSyncAccountUsername = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSyncAccountUsername",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetSyncAccountPassword = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSyncAccountPassword",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetAccountUsername = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAccountUsername",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetAccountPassword = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAccountPassword",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetSqlServerInstanceName = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSqlServerInstanceName",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetBaseConnectionString = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetBaseConnectionString",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_StripPasswordFromConnectionString = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "StripPasswordFromConnectionString",
        __Marshaller_StringParam,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetAdminAccountUsername = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAdminAccountUsername",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetAdminAccountPassword = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAdminAccountPassword",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetPatientBaseDataFilesFolder = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetPatientBaseDataFilesFolder",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_RemoveDatabaseEntry = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveDatabaseEntry",
        __Marshaller_DbNameAndLocationParams,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_RemoveCreateStatusDatabaseEntry = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveCreateStatusDatabaseEntry",
        __Marshaller_NoParams,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_RemoveAllDatabaseEntries = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RemoveAllDatabaseEntries",
        __Marshaller_NoParams,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetPatientBaseConfigFolder = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetPatientBaseConfigFolder",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> __Method_GetDatabases = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetDatabases",
        __Marshaller_NoParams,
        __Marshaller_GetDatabasesReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> __Method_GetDatabasesInLocation = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetDatabasesInLocation",
        __Marshaller_NoParams,
        __Marshaller_GetDatabasesReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> __Method_GetDatabaseCommandTimeout = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetDatabaseCommandTimeout",
        __Marshaller_NoParams,
        __Marshaller_IntReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetSaAccountUsername = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSaAccountUsername",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetSaAccountPassword = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetSaAccountPassword",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_AddEntryForExistingDatabase = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "AddEntryForExistingDatabase",
        __Marshaller_DbNameAndLocationParams,
        __Marshaller_NoReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetPatientBaseDataFolderForMatchingSettings = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetPatientBaseDataFolderForMatchingSettings",
        __Marshaller_NoParams,
        __Marshaller_StringReturn);

    static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_MarkDatabaseForUse = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
        grpc::MethodType.Unary,
        __ServiceName,
        "MarkDatabaseForUse",
        __Marshaller_StringParam,
        __Marshaller_NoReturn);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      get { return global::Zenrovio.PatientBase.Sync.Service.Interface.PatientBaseServicesReflection.Descriptor.Services[1]; }
    }

    /// <summary>Base class for server-side implementations of PatientBaseConfigServiceGrpc</summary>
    [grpc::BindServiceMethod(typeof(PatientBaseConfigServiceGrpc), "BindService")]
    public abstract partial class PatientBaseConfigServiceGrpcBase
    {
      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetSyncInterval(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SetSyncInterval(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ActivateDatabase(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetActiveDatabaseName(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSyncAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSyncAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSqlServerInstanceName(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetBaseConnectionString(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> StripPasswordFromConnectionString(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAdminAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAdminAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseDataFilesFolder(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveCreateStatusDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveAllDatabaseEntries(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseConfigFolder(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> GetDatabases(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> GetDatabasesInLocation(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetDatabaseCommandTimeout(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSaAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSaAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddEntryForExistingDatabase(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseDataFolderForMatchingSettings(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> MarkDatabaseForUse(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for PatientBaseConfigServiceGrpc</summary>
    public partial class PatientBaseConfigServiceGrpcClient : grpc::ClientBase<PatientBaseConfigServiceGrpcClient>
    {
      /// <summary>Creates a new client for PatientBaseConfigServiceGrpc</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public PatientBaseConfigServiceGrpcClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for PatientBaseConfigServiceGrpc that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public PatientBaseConfigServiceGrpcClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected PatientBaseConfigServiceGrpcClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected PatientBaseConfigServiceGrpcClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn GetSyncInterval(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSyncInterval(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn GetSyncInterval(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetSyncInterval, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetSyncIntervalAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSyncIntervalAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetSyncIntervalAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetSyncInterval, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn SetSyncInterval(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetSyncInterval(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn SetSyncInterval(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetSyncInterval, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SetSyncIntervalAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetSyncIntervalAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SetSyncIntervalAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SetSyncInterval, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn ActivateDatabase(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ActivateDatabase(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn ActivateDatabase(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ActivateDatabase, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ActivateDatabaseAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ActivateDatabaseAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ActivateDatabaseAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ActivateDatabase, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetActiveDatabaseName(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetActiveDatabaseName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetActiveDatabaseName(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetActiveDatabaseName, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetActiveDatabaseNameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetActiveDatabaseNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetActiveDatabaseNameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetActiveDatabaseName, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AddDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddDatabaseEntry(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AddDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_AddDatabaseEntry, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddDatabaseEntryAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddDatabaseEntryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddDatabaseEntryAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_AddDatabaseEntry, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSyncAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSyncAccountUsername(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSyncAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetSyncAccountUsername, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSyncAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSyncAccountUsernameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSyncAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetSyncAccountUsername, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSyncAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSyncAccountPassword(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSyncAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetSyncAccountPassword, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSyncAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSyncAccountPasswordAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSyncAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetSyncAccountPassword, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAccountUsername(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetAccountUsername, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAccountUsernameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetAccountUsername, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAccountPassword(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetAccountPassword, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAccountPasswordAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetAccountPassword, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSqlServerInstanceName(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSqlServerInstanceName(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSqlServerInstanceName(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetSqlServerInstanceName, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSqlServerInstanceNameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSqlServerInstanceNameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSqlServerInstanceNameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetSqlServerInstanceName, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetBaseConnectionString(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetBaseConnectionString(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetBaseConnectionString(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetBaseConnectionString, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetBaseConnectionStringAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetBaseConnectionStringAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetBaseConnectionStringAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetBaseConnectionString, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn StripPasswordFromConnectionString(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return StripPasswordFromConnectionString(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn StripPasswordFromConnectionString(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_StripPasswordFromConnectionString, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> StripPasswordFromConnectionStringAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return StripPasswordFromConnectionStringAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> StripPasswordFromConnectionStringAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_StripPasswordFromConnectionString, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAdminAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAdminAccountUsername(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAdminAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetAdminAccountUsername, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAdminAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAdminAccountUsernameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAdminAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetAdminAccountUsername, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAdminAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAdminAccountPassword(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetAdminAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetAdminAccountPassword, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAdminAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAdminAccountPasswordAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetAdminAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetAdminAccountPassword, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetPatientBaseDataFilesFolder(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetPatientBaseDataFilesFolder(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetPatientBaseDataFilesFolder(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetPatientBaseDataFilesFolder, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseDataFilesFolderAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetPatientBaseDataFilesFolderAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseDataFilesFolderAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetPatientBaseDataFilesFolder, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn RemoveDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveDatabaseEntry(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn RemoveDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_RemoveDatabaseEntry, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveDatabaseEntryAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveDatabaseEntryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveDatabaseEntryAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_RemoveDatabaseEntry, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn RemoveCreateStatusDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveCreateStatusDatabaseEntry(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn RemoveCreateStatusDatabaseEntry(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_RemoveCreateStatusDatabaseEntry, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveCreateStatusDatabaseEntryAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveCreateStatusDatabaseEntryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveCreateStatusDatabaseEntryAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_RemoveCreateStatusDatabaseEntry, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn RemoveAllDatabaseEntries(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveAllDatabaseEntries(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn RemoveAllDatabaseEntries(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_RemoveAllDatabaseEntries, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveAllDatabaseEntriesAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return RemoveAllDatabaseEntriesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> RemoveAllDatabaseEntriesAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_RemoveAllDatabaseEntries, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetPatientBaseConfigFolder(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetPatientBaseConfigFolder(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetPatientBaseConfigFolder(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetPatientBaseConfigFolder, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseConfigFolderAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetPatientBaseConfigFolderAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseConfigFolderAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetPatientBaseConfigFolder, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn GetDatabases(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetDatabases(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn GetDatabases(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetDatabases, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> GetDatabasesAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetDatabasesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> GetDatabasesAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetDatabases, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn GetDatabasesInLocation(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetDatabasesInLocation(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn GetDatabasesInLocation(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetDatabasesInLocation, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> GetDatabasesInLocationAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetDatabasesInLocationAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn> GetDatabasesInLocationAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetDatabasesInLocation, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn GetDatabaseCommandTimeout(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetDatabaseCommandTimeout(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn GetDatabaseCommandTimeout(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetDatabaseCommandTimeout, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetDatabaseCommandTimeoutAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetDatabaseCommandTimeoutAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetDatabaseCommandTimeoutAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetDatabaseCommandTimeout, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSaAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSaAccountUsername(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSaAccountUsername(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetSaAccountUsername, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSaAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSaAccountUsernameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSaAccountUsernameAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetSaAccountUsername, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSaAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSaAccountPassword(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetSaAccountPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetSaAccountPassword, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSaAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetSaAccountPasswordAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetSaAccountPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetSaAccountPassword, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AddEntryForExistingDatabase(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddEntryForExistingDatabase(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AddEntryForExistingDatabase(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_AddEntryForExistingDatabase, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddEntryForExistingDatabaseAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return AddEntryForExistingDatabaseAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddEntryForExistingDatabaseAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_AddEntryForExistingDatabase, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetPatientBaseDataFolderForMatchingSettings(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetPatientBaseDataFolderForMatchingSettings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetPatientBaseDataFolderForMatchingSettings(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetPatientBaseDataFolderForMatchingSettings, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseDataFolderForMatchingSettingsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetPatientBaseDataFolderForMatchingSettingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetPatientBaseDataFolderForMatchingSettingsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetPatientBaseDataFolderForMatchingSettings, null, options, request);
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn MarkDatabaseForUse(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return MarkDatabaseForUse(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn MarkDatabaseForUse(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_MarkDatabaseForUse, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> MarkDatabaseForUseAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return MarkDatabaseForUseAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> MarkDatabaseForUseAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_MarkDatabaseForUse, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override PatientBaseConfigServiceGrpcClient NewInstance(ClientBaseConfiguration configuration)
      {
        return new PatientBaseConfigServiceGrpcClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(PatientBaseConfigServiceGrpcBase serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_GetSyncInterval, serviceImpl.GetSyncInterval)
          .AddMethod(__Method_SetSyncInterval, serviceImpl.SetSyncInterval)
          .AddMethod(__Method_ActivateDatabase, serviceImpl.ActivateDatabase)
          .AddMethod(__Method_GetActiveDatabaseName, serviceImpl.GetActiveDatabaseName)
          .AddMethod(__Method_AddDatabaseEntry, serviceImpl.AddDatabaseEntry)
          .AddMethod(__Method_GetSyncAccountUsername, serviceImpl.GetSyncAccountUsername)
          .AddMethod(__Method_GetSyncAccountPassword, serviceImpl.GetSyncAccountPassword)
          .AddMethod(__Method_GetAccountUsername, serviceImpl.GetAccountUsername)
          .AddMethod(__Method_GetAccountPassword, serviceImpl.GetAccountPassword)
          .AddMethod(__Method_GetSqlServerInstanceName, serviceImpl.GetSqlServerInstanceName)
          .AddMethod(__Method_GetBaseConnectionString, serviceImpl.GetBaseConnectionString)
          .AddMethod(__Method_StripPasswordFromConnectionString, serviceImpl.StripPasswordFromConnectionString)
          .AddMethod(__Method_GetAdminAccountUsername, serviceImpl.GetAdminAccountUsername)
          .AddMethod(__Method_GetAdminAccountPassword, serviceImpl.GetAdminAccountPassword)
          .AddMethod(__Method_GetPatientBaseDataFilesFolder, serviceImpl.GetPatientBaseDataFilesFolder)
          .AddMethod(__Method_RemoveDatabaseEntry, serviceImpl.RemoveDatabaseEntry)
          .AddMethod(__Method_RemoveCreateStatusDatabaseEntry, serviceImpl.RemoveCreateStatusDatabaseEntry)
          .AddMethod(__Method_RemoveAllDatabaseEntries, serviceImpl.RemoveAllDatabaseEntries)
          .AddMethod(__Method_GetPatientBaseConfigFolder, serviceImpl.GetPatientBaseConfigFolder)
          .AddMethod(__Method_GetDatabases, serviceImpl.GetDatabases)
          .AddMethod(__Method_GetDatabasesInLocation, serviceImpl.GetDatabasesInLocation)
          .AddMethod(__Method_GetDatabaseCommandTimeout, serviceImpl.GetDatabaseCommandTimeout)
          .AddMethod(__Method_GetSaAccountUsername, serviceImpl.GetSaAccountUsername)
          .AddMethod(__Method_GetSaAccountPassword, serviceImpl.GetSaAccountPassword)
          .AddMethod(__Method_AddEntryForExistingDatabase, serviceImpl.AddEntryForExistingDatabase)
          .AddMethod(__Method_GetPatientBaseDataFolderForMatchingSettings, serviceImpl.GetPatientBaseDataFolderForMatchingSettings)
          .AddMethod(__Method_MarkDatabaseForUse, serviceImpl.MarkDatabaseForUse).Build();
    }

    /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.</summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, PatientBaseConfigServiceGrpcBase serviceImpl)
    {
      serviceBinder.AddMethod(__Method_GetSyncInterval, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn>(serviceImpl.GetSyncInterval));
      serviceBinder.AddMethod(__Method_SetSyncInterval, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.SetSyncInterval));
      serviceBinder.AddMethod(__Method_ActivateDatabase, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.ActivateDatabase));
      serviceBinder.AddMethod(__Method_GetActiveDatabaseName, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetActiveDatabaseName));
      serviceBinder.AddMethod(__Method_AddDatabaseEntry, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.AddDatabaseEntry));
      serviceBinder.AddMethod(__Method_GetSyncAccountUsername, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetSyncAccountUsername));
      serviceBinder.AddMethod(__Method_GetSyncAccountPassword, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetSyncAccountPassword));
      serviceBinder.AddMethod(__Method_GetAccountUsername, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetAccountUsername));
      serviceBinder.AddMethod(__Method_GetAccountPassword, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetAccountPassword));
      serviceBinder.AddMethod(__Method_GetSqlServerInstanceName, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetSqlServerInstanceName));
      serviceBinder.AddMethod(__Method_GetBaseConnectionString, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetBaseConnectionString));
      serviceBinder.AddMethod(__Method_StripPasswordFromConnectionString, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.StripPasswordFromConnectionString));
      serviceBinder.AddMethod(__Method_GetAdminAccountUsername, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetAdminAccountUsername));
      serviceBinder.AddMethod(__Method_GetAdminAccountPassword, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetAdminAccountPassword));
      serviceBinder.AddMethod(__Method_GetPatientBaseDataFilesFolder, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetPatientBaseDataFilesFolder));
      serviceBinder.AddMethod(__Method_RemoveDatabaseEntry, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.RemoveDatabaseEntry));
      serviceBinder.AddMethod(__Method_RemoveCreateStatusDatabaseEntry, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.RemoveCreateStatusDatabaseEntry));
      serviceBinder.AddMethod(__Method_RemoveAllDatabaseEntries, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.RemoveAllDatabaseEntries));
      serviceBinder.AddMethod(__Method_GetPatientBaseConfigFolder, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetPatientBaseConfigFolder));
      serviceBinder.AddMethod(__Method_GetDatabases, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn>(serviceImpl.GetDatabases));
      serviceBinder.AddMethod(__Method_GetDatabasesInLocation, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetDatabasesReturn>(serviceImpl.GetDatabasesInLocation));
      serviceBinder.AddMethod(__Method_GetDatabaseCommandTimeout, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn>(serviceImpl.GetDatabaseCommandTimeout));
      serviceBinder.AddMethod(__Method_GetSaAccountUsername, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetSaAccountUsername));
      serviceBinder.AddMethod(__Method_GetSaAccountPassword, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetSaAccountPassword));
      serviceBinder.AddMethod(__Method_AddEntryForExistingDatabase, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.DbNameAndLocationParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.AddEntryForExistingDatabase));
      serviceBinder.AddMethod(__Method_GetPatientBaseDataFolderForMatchingSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetPatientBaseDataFolderForMatchingSettings));
      serviceBinder.AddMethod(__Method_MarkDatabaseForUse, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.MarkDatabaseForUse));
    }

  }
}
#endregion
