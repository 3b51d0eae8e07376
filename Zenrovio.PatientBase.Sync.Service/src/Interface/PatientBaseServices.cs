#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Zenrovio.PatientBase.Sync.Service.Interface {
  /// <summary>The Syncing service definition.</summary>
  public static class PatientBaseSyncServiceGrpc
  {

  /// <summary>
  /// Forms the first segment of every method path, so SyncNow travels as
  /// /PatientBaseSyncServiceGrpc/SyncNow with no package prefix in front. Client and server must
  /// use exactly this string, or the server finds no matching method and the call fails with an
  /// Unimplemented status. It is declared above the Method fields because static initializers run
  /// in textual order and those fields read it.
  /// </summary>
  static readonly string __ServiceName = "PatientBaseSyncServiceGrpc";

  /// <summary>
  /// Each marshaller pairs the shared __Helper_SerializeMessage with a lambda that passes the
  /// payload and the message type's static Parser to __Helper_DeserializeMessage. NoParams is the
  /// request of six RPCs (SyncNow, SyncNowUsingHelper, CancelSync, ResetSyncSettings,
  /// GetEnvironment, Ping), and this one instance serves them all. All marshallers sit above the
  /// Method fields because static initializers run top to bottom, and a Method placed above its
  /// marshaller would capture null.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams> __Marshaller_NoParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams.Parser));
  /// <summary>
  /// NoReturn is the response type of nine RPCs: SyncNow, SyncNowUsingHelper, DoInitialSync,
  /// Provision, CancelSync, ResetSyncSettings, AddSyncProgress, AcceptCloudInvitation and Ping. For
  /// these calls the caller learns only whether the call finished or failed, through the returned
  /// message or a thrown RpcException.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Marshaller_NoReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn.Parser));
  /// <summary>
  /// SyncParams is the request of three RPCs: DoInitialSync, Provision and AcceptCloudInvitation. A
  /// change to that message's schema reaches all three handlers at once.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams> __Marshaller_SyncParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams.Parser));
  /// <summary>
  /// Used only by ValidateMachineKey, as its request marshaller.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams> __Marshaller_ValidateMachineKeyParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams.Parser));
  /// <summary>
  /// KeyValidation is returned only by ValidateMachineKey, so it is the one response type no other
  /// RPC shares.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation> __Marshaller_KeyValidation = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation.Parser));
  /// <summary>
  /// StringParam is the request of both GetInitialDownloadRowCount and GetSyncProgress. Because the
  /// two RPCs take the same compile-time type, the compiler cannot tell a caller that a request
  /// built for one was sent to the other.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam> __Marshaller_StringParam = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam.Parser));
  /// <summary>
  /// IntReturn carries the response of GetInitialDownloadRowCount only.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> __Marshaller_IntReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn.Parser));
  /// <summary>
  /// Request marshaller for GetUserConflicts; its response uses the marshaller on the next line.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams> __Marshaller_GetUserConflictsParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn> __Marshaller_GetUserConflictsReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn.Parser));
  /// <summary>
  /// SyncProgressReturn is read by GetSyncProgress. AddSyncProgress, which takes the type on the
  /// next line, replies with NoReturn instead, so the two progress RPCs share no message type.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn> __Marshaller_SyncProgressReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams> __Marshaller_AddSyncProgressParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams.Parser));
  /// <summary>
  /// UserNameParams is the request of IsUsernameAvailable alone.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams> __Marshaller_UserNameParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams.Parser));
  /// <summary>
  /// BoolReturn is shared by IsUsernameAvailable and CheckUserCredentials, the two RPCs that answer
  /// with a single message of this type.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> __Marshaller_BoolReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn.Parser));
  /// <summary>
  /// StringReturn is returned only by GetEnvironment.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Marshaller_StringReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn.Parser));
  /// <summary>
  /// Request marshaller for CheckUserCredentials; its answer goes back through the shared
  /// BoolReturn marshaller.
  /// </summary>
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams> __Marshaller_CheckUserCredentialsParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams.Parser));

  /// <summary>
  /// Each Method bundles the call kind, the service name, the RPC name string and the request and
  /// response marshallers. MethodType.Unary means one request message and one response message per
  /// call. The wire name comes from the string argument, not from the C# field or client method
  /// name, so renaming the C# members keeps compatibility while editing the string does not.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_SyncNow = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SyncNow",
      __Marshaller_NoParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Uses the same request and response types as SyncNow, so only the name string tells the two
  /// apart on the wire. Swapping the two strings would still compile and would send each call to
  /// the other handler.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_SyncNowUsingHelper = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SyncNowUsingHelper",
      __Marshaller_NoParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Takes SyncParams rather than NoParams, so its request carries data. The response is still
  /// NoReturn.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_DoInitialSync = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "DoInitialSync",
      __Marshaller_SyncParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Same signature as DoInitialSync (SyncParams in, NoReturn out); only the name string routes the
  /// call to the Provision handler.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_Provision = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "Provision",
      __Marshaller_SyncParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Parameterless call with an empty-typed response, like SyncNow and Ping.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_CancelSync = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "CancelSync",
      __Marshaller_NoParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// The only RPC whose response is KeyValidation. Its request type is likewise used by no other
  /// method.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams, global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation> __Method_ValidateMachineKey = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams, global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ValidateMachineKey",
      __Marshaller_ValidateMachineKeyParams,
      __Marshaller_KeyValidation);

  /// <summary>
  /// Takes a StringParam and answers with an IntReturn; no other RPC uses IntReturn.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> __Method_GetInitialDownloadRowCount = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetInitialDownloadRowCount",
      __Marshaller_StringParam,
      __Marshaller_IntReturn);

  /// <summary>
  /// Another NoParams to NoReturn call; the server handler decides what state it touches.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_ResetSyncSettings = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ResetSyncSettings",
      __Marshaller_NoParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Has a request and response type of its own, so its schema can change without touching the
  /// other RPCs.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn> __Method_GetUserConflicts = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetUserConflicts",
      __Marshaller_GetUserConflictsParams,
      __Marshaller_GetUserConflictsReturn);

  /// <summary>
  /// Shares its StringParam request type with GetInitialDownloadRowCount but returns
  /// SyncProgressReturn.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn> __Method_GetSyncProgress = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetSyncProgress",
      __Marshaller_StringParam,
      __Marshaller_SyncProgressReturn);

  /// <summary>
  /// Sends an AddSyncProgressParams and gets NoReturn back; results can be read through
  /// GetSyncProgress, which uses different types.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_AddSyncProgress = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "AddSyncProgress",
      __Marshaller_AddSyncProgressParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Answers with BoolReturn, the type also used by CheckUserCredentials.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> __Method_IsUsernameAvailable = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "IsUsernameAvailable",
      __Marshaller_UserNameParams,
      __Marshaller_BoolReturn);

  /// <summary>
  /// The third RPC taking SyncParams, after DoInitialSync and Provision.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_AcceptCloudInvitation = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "AcceptCloudInvitation",
      __Marshaller_SyncParams,
      __Marshaller_NoReturn);

  /// <summary>
  /// Takes NoParams and returns StringReturn, the only method whose response uses that type.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_GetEnvironment = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetEnvironment",
      __Marshaller_NoParams,
      __Marshaller_StringReturn);

  /// <summary>
  /// Takes a CheckUserCredentialsParams and returns the shared BoolReturn.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> __Method_CheckUserCredentials = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "CheckUserCredentials",
      __Marshaller_CheckUserCredentialsParams,
      __Marshaller_BoolReturn);

  /// <summary>
  /// Last of the sixteen Method fields. It is NoParams to NoReturn, so a completed call shows only
  /// that the server was reachable and the handler finished without error.
  /// </summary>
  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> __Method_Ping = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "Ping",
      __Marshaller_NoParams,
      __Marshaller_NoReturn);

  /// <summary>Service descriptor</summary>
  public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
  {
    // Looks up the service by position, index 0, in the reflection descriptor of the proto file.
    // The index is tied to this service being the first one declared in that file.
    get { return global::Zenrovio.PatientBase.Sync.Service.Interface.PatientBaseServicesReflection.Descriptor.Services[0]; }
  }

  /// <summary>Base class for server-side implementations of PatientBaseSyncServiceGrpc</summary>
  [grpc::BindServiceMethod(typeof(PatientBaseSyncServiceGrpc), "BindService")]
  public abstract class PatientBaseSyncServiceGrpcBase
  {
    /// <summary>
    /// Every virtual in this base throws an RpcException with StatusCode.Unimplemented instead of
    /// returning a Task. A subclass overrides only the calls it supports, and a client calling any
    /// other call receives that status. The server converts the thrown RpcException into a status
    /// for the caller.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SyncNow(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// An override must keep this exact signature. The BindService overloads build
    /// UnaryServerMethod delegates from these members, so a method with different parameter or
    /// return types would be a new method that is never bound, and this default would still run.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SyncNowUsingHelper(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// The ServerCallContext parameter gives the handler the call's deadline, cancellation token
    /// and request headers, which a long-running implementation can use to stop early.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> DoInitialSync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> Provision(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> CancelSync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Returns Task&lt;KeyValidation&gt;; an override that completes the task with a message sends
    /// that message as the response.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation> ValidateMachineKey(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetInitialDownloadRowCount(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Like every base method here, this does no work. A server that registers the base type
    /// unmodified answers every RPC with Unimplemented.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ResetSyncSettings(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn> GetUserConflicts(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn> GetSyncProgress(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddSyncProgress(global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for IsUsernameAvailable; a subclass must override it to return a BoolReturn.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> IsUsernameAvailable(global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AcceptCloudInvitation(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetEnvironment(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> CheckUserCredentials(global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for Ping. Until it is overridden, even this call returns Unimplemented
    /// rather than success.
    /// </summary>
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> Ping(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

  }

  /// <summary>Client for PatientBaseSyncServiceGrpc</summary>
  public class PatientBaseSyncServiceGrpcClient : grpc::ClientBase<PatientBaseSyncServiceGrpcClient>
  {
    /// <summary>Creates a new client for PatientBaseSyncServiceGrpc</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    public PatientBaseSyncServiceGrpcClient(grpc::ChannelBase channel) : base(channel)
    {
    }
    /// <summary>Creates a new client for PatientBaseSyncServiceGrpc that uses a custom <c>CallInvoker</c>.</summary>
    /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
    public PatientBaseSyncServiceGrpcClient(grpc::CallInvoker callInvoker) : base(callInvoker)
    {
    }
    /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
    protected PatientBaseSyncServiceGrpcClient() : base()
    {
    }
    /// <summary>Protected constructor to allow creation of configured clients.</summary>
    /// <param name="configuration">The client configuration.</param>
    protected PatientBaseSyncServiceGrpcClient(ClientBaseConfiguration configuration) : base(configuration)
    {
    }

    /// <summary>
    /// Each RPC has four client overloads. This one packs headers, deadline and cancellation token
    /// into a CallOptions and forwards to the CallOptions overload. Because both are virtual, a
    /// test double that overrides only the CallOptions form also catches calls made through this
    /// form. A null deadline sets no deadline, and the default token never cancels.
    /// </summary>
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn SyncNow(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SyncNow(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// BlockingUnaryCall holds the calling thread until the response arrives or the call fails, and
    /// a non-OK status surfaces as an RpcException. The null host argument leaves the target host
    /// to the CallInvoker.
    /// </summary>
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn SyncNow(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SyncNow, null, options, request);
    }
    /// <summary>
    /// The Async forms return at once with an AsyncUnaryCall. Awaiting it, or its ResponseAsync,
    /// yields the response or throws RpcException; ResponseHeadersAsync exposes the server's
    /// headers before the body.
    /// </summary>
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SyncNowAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SyncNowAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Same Method descriptor as the blocking overload, so sync and async calls are the same RPC on
    /// the wire and differ only in how the caller waits.
    /// </summary>
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SyncNowAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SyncNow, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn SyncNowUsingHelper(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SyncNowUsingHelper(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn SyncNowUsingHelper(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      // Uses __Method_SyncNowUsingHelper. Pasting __Method_SyncNow here would still compile,
      // because both share the same request and response types.
      return CallInvoker.BlockingUnaryCall(__Method_SyncNowUsingHelper, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SyncNowUsingHelperAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SyncNowUsingHelperAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> SyncNowUsingHelperAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SyncNowUsingHelper, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn DoInitialSync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DoInitialSync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn DoInitialSync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::CallOptions options)
    {
      // The SyncParams request passed in is what the server's DoInitialSync override receives
      // after marshalling.
      return CallInvoker.BlockingUnaryCall(__Method_DoInitialSync, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> DoInitialSyncAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DoInitialSyncAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> DoInitialSyncAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_DoInitialSync, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn Provision(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return Provision(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn Provision(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::CallOptions options)
    {
      // Blocking Provision call; the overload chain matches SyncNow's apart from the SyncParams
      // request.
      return CallInvoker.BlockingUnaryCall(__Method_Provision, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ProvisionAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return ProvisionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ProvisionAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_Provision, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn CancelSync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return CancelSync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn CancelSync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      // Blocking CancelSync. If the server has not overridden CancelSync, this throws RpcException
      // with Unimplemented.
      return CallInvoker.BlockingUnaryCall(__Method_CancelSync, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> CancelSyncAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return CancelSyncAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> CancelSyncAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_CancelSync, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation ValidateMachineKey(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return ValidateMachineKey(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation ValidateMachineKey(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams request, grpc::CallOptions options)
    {
      // Returns the deserialized KeyValidation, parsed by the KeyValidation marshaller registered
      // in __Method_ValidateMachineKey.
      return CallInvoker.BlockingUnaryCall(__Method_ValidateMachineKey, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation> ValidateMachineKeyAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return ValidateMachineKeyAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation> ValidateMachineKeyAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ValidateMachineKey, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn GetInitialDownloadRowCount(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetInitialDownloadRowCount(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn GetInitialDownloadRowCount(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
    {
      // Blocking GetInitialDownloadRowCount, sending a StringParam and returning the IntReturn
      // message.
      return CallInvoker.BlockingUnaryCall(__Method_GetInitialDownloadRowCount, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetInitialDownloadRowCountAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetInitialDownloadRowCountAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn> GetInitialDownloadRowCountAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetInitialDownloadRowCount, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn ResetSyncSettings(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return ResetSyncSettings(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn ResetSyncSettings(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      // Blocking ResetSyncSettings with a NoParams request.
      return CallInvoker.BlockingUnaryCall(__Method_ResetSyncSettings, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ResetSyncSettingsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return ResetSyncSettingsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> ResetSyncSettingsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ResetSyncSettings, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn GetUserConflicts(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetUserConflicts(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn GetUserConflicts(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams request, grpc::CallOptions options)
    {
      // Blocking GetUserConflicts; request and response types are unique to this RPC.
      return CallInvoker.BlockingUnaryCall(__Method_GetUserConflicts, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn> GetUserConflictsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetUserConflictsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn> GetUserConflictsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetUserConflicts, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn GetSyncProgress(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetSyncProgress(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn GetSyncProgress(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
    {
      // Blocking GetSyncProgress with a StringParam request, the same type
      // GetInitialDownloadRowCount takes.
      return CallInvoker.BlockingUnaryCall(__Method_GetSyncProgress, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn> GetSyncProgressAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetSyncProgressAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn> GetSyncProgressAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetSyncProgress, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AddSyncProgress(global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AddSyncProgress(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AddSyncProgress(global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams request, grpc::CallOptions options)
    {
      // Blocking AddSyncProgress; its NoReturn result confirms only that the server finished the
      // handler.
      return CallInvoker.BlockingUnaryCall(__Method_AddSyncProgress, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddSyncProgressAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AddSyncProgressAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AddSyncProgressAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_AddSyncProgress, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn IsUsernameAvailable(global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return IsUsernameAvailable(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn IsUsernameAvailable(global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams request, grpc::CallOptions options)
    {
      // Blocking IsUsernameAvailable; the answer is wrapped in a BoolReturn message, not returned
      // as a bare bool.
      return CallInvoker.BlockingUnaryCall(__Method_IsUsernameAvailable, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> IsUsernameAvailableAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return IsUsernameAvailableAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> IsUsernameAvailableAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_IsUsernameAvailable, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AcceptCloudInvitation(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AcceptCloudInvitation(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn AcceptCloudInvitation(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::CallOptions options)
    {
      // Blocking AcceptCloudInvitation, the third call that sends SyncParams.
      return CallInvoker.BlockingUnaryCall(__Method_AcceptCloudInvitation, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AcceptCloudInvitationAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return AcceptCloudInvitationAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> AcceptCloudInvitationAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_AcceptCloudInvitation, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetEnvironment(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetEnvironment(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn GetEnvironment(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      // Blocking GetEnvironment, returning a StringReturn message.
      return CallInvoker.BlockingUnaryCall(__Method_GetEnvironment, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetEnvironmentAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GetEnvironmentAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> GetEnvironmentAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetEnvironment, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn CheckUserCredentials(global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return CheckUserCredentials(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn CheckUserCredentials(global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams request, grpc::CallOptions options)
    {
      // Blocking CheckUserCredentials; the CheckUserCredentialsParams request is serialized by the
      // shared helper like every other message.
      return CallInvoker.BlockingUnaryCall(__Method_CheckUserCredentials, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> CheckUserCredentialsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return CheckUserCredentialsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn> CheckUserCredentialsAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_CheckUserCredentials, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn Ping(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return Ping(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn Ping(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      // Blocking Ping. With a deadline set through the first overload, a server that does not
      // answer in time makes this throw RpcException rather than wait indefinitely.
      return CallInvoker.BlockingUnaryCall(__Method_Ping, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> PingAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return PingAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn> PingAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      // Async Ping, the last of the sixty-four client overloads (four for each of the sixteen
      // RPCs).
      return CallInvoker.AsyncUnaryCall(__Method_Ping, null, options, request);
    }
    /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
    protected override PatientBaseSyncServiceGrpcClient NewInstance(ClientBaseConfiguration configuration)
    {
      // ClientBase calls NewInstance when it builds a copy of the client with changed
      // configuration, for example through WithHost. Returning this concrete type keeps the copy a
      // PatientBaseSyncServiceGrpcClient with all its RPC methods.
      return new PatientBaseSyncServiceGrpcClient(configuration);
    }
  }

    /// <summary>
    /// Holds one flag per closed message type. The static field of a generic class is computed once
    /// for each T, on first use, so the reflection check is not repeated on every deserialization.
    /// </summary>
    static class __Helper_MessageCache<T>
    {
        /// <summary>
        /// True when T implements IBufferMessage, meaning the type can be parsed straight from a
        /// buffer sequence rather than from a byte array.
        /// </summary>
        public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    /// <summary>
    /// Serializes any outgoing protobuf message through one of two paths. The first writes into the
    /// context's buffer writer without an intermediate array; the fallback copies the message into
    /// a byte array. It takes the non-generic IMessage, so the choice is made with a runtime type
    /// test rather than the cached flag.
    /// </summary>
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
        if (message is global::Google.Protobuf.IBufferMessage)
        {
            // Announces the exact serialized size before writing, so the context knows the payload
            // length up front and can size its buffer.
            context.SetPayloadLength(message.CalculateSize());
            // Writes the message directly into the buffer the context provides.
            global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
            // Calling Complete with no argument marks the data already in the buffer writer as the
            // finished payload.
            context.Complete();
            // Leaves before the fallback so the context is not completed a second time.
            return;
        }
        // Fallback for messages without IBufferMessage: ToByteArray allocates the whole payload as
        // a new array and hands it to the context in one step.
        context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// Deserializes with the parser the marshaller lambda supplies. The where clause ties the
    /// parser to the same T, so each marshaller can only produce its own message type.
    /// </summary>
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
        // Reads the cached per-type flag, so this branch costs no reflection after the first call
        // for each T.
        if (__Helper_MessageCache<T>.IsBufferMessage)
        {
            // Parses straight from the payload's read-only sequence, so the incoming bytes are not
            // copied into a new array.
            return parser.ParseFrom(context.PayloadAsReadOnlySequence());
        }
        // Used for types without IBufferMessage; PayloadAsNewBuffer copies the payload into a
        // fresh byte array before parsing.
        return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

  /// <summary>Creates service definition that can be registered with a server</summary>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static grpc::ServerServiceDefinition BindService(PatientBaseSyncServiceGrpcBase serviceImpl)
  {
    // Registers all sixteen Method fields, each paired with a delegate to the instance's method.
    // Virtual dispatch makes each delegate call the subclass override where one exists and the
    // Unimplemented default otherwise. serviceImpl must not be null, because every entry reads a
    // member from it. Adding an RPC means adding a Method field, a base virtual, four client
    // overloads and an entry in both BindService overloads.
    return grpc::ServerServiceDefinition.CreateBuilder()
        .AddMethod(__Method_SyncNow, serviceImpl.SyncNow)
        .AddMethod(__Method_SyncNowUsingHelper, serviceImpl.SyncNowUsingHelper)
        .AddMethod(__Method_DoInitialSync, serviceImpl.DoInitialSync)
        .AddMethod(__Method_Provision, serviceImpl.Provision)
        .AddMethod(__Method_CancelSync, serviceImpl.CancelSync)
        .AddMethod(__Method_ValidateMachineKey, serviceImpl.ValidateMachineKey)
        .AddMethod(__Method_GetInitialDownloadRowCount, serviceImpl.GetInitialDownloadRowCount)
        .AddMethod(__Method_ResetSyncSettings, serviceImpl.ResetSyncSettings)
        .AddMethod(__Method_GetUserConflicts, serviceImpl.GetUserConflicts)
        .AddMethod(__Method_GetSyncProgress, serviceImpl.GetSyncProgress)
        .AddMethod(__Method_AddSyncProgress, serviceImpl.AddSyncProgress)
        .AddMethod(__Method_IsUsernameAvailable, serviceImpl.IsUsernameAvailable)
        .AddMethod(__Method_AcceptCloudInvitation, serviceImpl.AcceptCloudInvitation)
        .AddMethod(__Method_GetEnvironment, serviceImpl.GetEnvironment)
        .AddMethod(__Method_CheckUserCredentials, serviceImpl.CheckUserCredentials)
        .AddMethod(__Method_Ping, serviceImpl.Ping).Build();
  }

  /// <summary>Register service method with the service binder with or without an implementation. Useful when customizing the service binding logic.
  /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
  /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static void BindService(grpc::ServiceBinderBase serviceBinder, PatientBaseSyncServiceGrpcBase serviceImpl)
  {
    // Lets a ServiceBinderBase perform the registration. When serviceImpl is null, each method is
    // registered with a null handler, so a binder can learn the full method list without a service
    // instance. When serviceImpl is not null, each entry wraps the instance method in a
    // UnaryServerMethod delegate whose type parameters must match the Method field's request and
    // response types.
    serviceBinder.AddMethod(__Method_SyncNow, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.SyncNow));
    serviceBinder.AddMethod(__Method_SyncNowUsingHelper, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.SyncNowUsingHelper));
    serviceBinder.AddMethod(__Method_DoInitialSync, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.DoInitialSync));
    serviceBinder.AddMethod(__Method_Provision, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.Provision));
    serviceBinder.AddMethod(__Method_CancelSync, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.CancelSync));
    // The delegate's type arguments, ValidateMachineKeyParams and KeyValidation, match those of
    // __Method_ValidateMachineKey. A mismatch would not compile.
    serviceBinder.AddMethod(__Method_ValidateMachineKey, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.ValidateMachineKeyParams, global::Zenrovio.PatientBase.Sync.Service.Interface.KeyValidation>(serviceImpl.ValidateMachineKey));
    serviceBinder.AddMethod(__Method_GetInitialDownloadRowCount, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.IntReturn>(serviceImpl.GetInitialDownloadRowCount));
    serviceBinder.AddMethod(__Method_ResetSyncSettings, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.ResetSyncSettings));
    serviceBinder.AddMethod(__Method_GetUserConflicts, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsParams, global::Zenrovio.PatientBase.Sync.Service.Interface.GetUserConflictsReturn>(serviceImpl.GetUserConflicts));
    // GetSyncProgress is bound with StringParam in and SyncProgressReturn out, the same request
    // type as GetInitialDownloadRowCount three lines up.
    serviceBinder.AddMethod(__Method_GetSyncProgress, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.SyncProgressReturn>(serviceImpl.GetSyncProgress));
    serviceBinder.AddMethod(__Method_AddSyncProgress, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.AddSyncProgressParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.AddSyncProgress));
    serviceBinder.AddMethod(__Method_IsUsernameAvailable, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.UserNameParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn>(serviceImpl.IsUsernameAvailable));
    serviceBinder.AddMethod(__Method_AcceptCloudInvitation, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.SyncParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.AcceptCloudInvitation));
    serviceBinder.AddMethod(__Method_GetEnvironment, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.GetEnvironment));
    serviceBinder.AddMethod(__Method_CheckUserCredentials, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.CheckUserCredentialsParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BoolReturn>(serviceImpl.CheckUserCredentials));
    // Last registration. Its order and contents match the ServerServiceDefinition overload above,
    // and the two lists must stay the same so both ways of hosting expose the same methods.
    serviceBinder.AddMethod(__Method_Ping, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.NoReturn>(serviceImpl.Ping));
  }

  }
}
#endregion
