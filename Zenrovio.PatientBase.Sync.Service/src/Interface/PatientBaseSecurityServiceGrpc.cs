#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Zenrovio.PatientBase.Sync.Service.Interface {
public static class PatientBaseSecurityServiceGrpc
{
  static readonly string __ServiceName = "PatientBaseSecurityServiceGrpc";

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

  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams> __Marshaller_DecryptStringParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Marshaller_StringReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams> __Marshaller_EncryptParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> __Marshaller_BytesReturn = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams> __Marshaller_DecryptParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam> __Marshaller_IntParam = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams> __Marshaller_NoParams = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams.Parser));
  static readonly grpc::Marshaller<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam> __Marshaller_StringParam = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam.Parser));

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_DecryptFromBase64String = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "DecryptFromBase64String",
      __Marshaller_DecryptStringParams,
      __Marshaller_StringReturn);

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> __Method_Encrypt = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "Encrypt",
      __Marshaller_EncryptParams,
      __Marshaller_BytesReturn);

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_Decrypt = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "Decrypt",
      __Marshaller_DecryptParams,
      __Marshaller_StringReturn);

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> __Method_GenerateAesEncryptionKey = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GenerateAesEncryptionKey",
      __Marshaller_IntParam,
      __Marshaller_BytesReturn);

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> __Method_GenerateAesInitVector = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GenerateAesInitVector",
      __Marshaller_NoParams,
      __Marshaller_BytesReturn);

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_HashPassword = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "HashPassword",
      __Marshaller_StringParam,
      __Marshaller_StringReturn);

  static readonly grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> __Method_SimpleRandomPassphraseGenerator = new grpc::Method<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SimpleRandomPassphraseGenerator",
      __Marshaller_IntParam,
      __Marshaller_StringReturn);

  /// <summary>Service descriptor</summary>
  public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
  {
    get { return global::Zenrovio.PatientBase.Sync.Service.Interface.PatientBaseServicesReflection.Descriptor.Services[2]; }
  }

  /// <summary>Base class for server-side implementations of PatientBaseSecurityServiceGrpc</summary>
  [grpc::BindServiceMethod(typeof(PatientBaseSecurityServiceGrpc), "BindService")]
  public abstract class PatientBaseSecurityServiceGrpcBase
  {
    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> DecryptFromBase64String(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> Encrypt(global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> Decrypt(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> GenerateAesEncryptionKey(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> GenerateAesInitVector(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> HashPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    public virtual global::System.Threading.Tasks.Task<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> SimpleRandomPassphraseGenerator(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

  }

  /// <summary>Client for PatientBaseSecurityServiceGrpc</summary>
  public class PatientBaseSecurityServiceGrpcClient : grpc::ClientBase<PatientBaseSecurityServiceGrpcClient>
  {
    /// <summary>Creates a new client for PatientBaseSecurityServiceGrpc</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    public PatientBaseSecurityServiceGrpcClient(grpc::ChannelBase channel) : base(channel)
    {
    }
    /// <summary>Creates a new client for PatientBaseSecurityServiceGrpc that uses a custom <c>CallInvoker</c>.</summary>
    /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
    public PatientBaseSecurityServiceGrpcClient(grpc::CallInvoker callInvoker) : base(callInvoker)
    {
    }
    /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
    protected PatientBaseSecurityServiceGrpcClient() : base()
    {
    }
    /// <summary>Protected constructor to allow creation of configured clients.</summary>
    /// <param name="configuration">The client configuration.</param>
    protected PatientBaseSecurityServiceGrpcClient(ClientBaseConfiguration configuration) : base(configuration)
    {
    }

    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn DecryptFromBase64String(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DecryptFromBase64String(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn DecryptFromBase64String(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_DecryptFromBase64String, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> DecryptFromBase64StringAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DecryptFromBase64StringAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> DecryptFromBase64StringAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_DecryptFromBase64String, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn Encrypt(global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return Encrypt(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn Encrypt(global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_Encrypt, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> EncryptAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return EncryptAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> EncryptAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_Encrypt, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn Decrypt(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return Decrypt(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn Decrypt(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_Decrypt, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> DecryptAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return DecryptAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> DecryptAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_Decrypt, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn GenerateAesEncryptionKey(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GenerateAesEncryptionKey(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn GenerateAesEncryptionKey(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GenerateAesEncryptionKey, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> GenerateAesEncryptionKeyAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GenerateAesEncryptionKeyAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> GenerateAesEncryptionKeyAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GenerateAesEncryptionKey, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn GenerateAesInitVector(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GenerateAesInitVector(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn GenerateAesInitVector(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GenerateAesInitVector, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> GenerateAesInitVectorAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return GenerateAesInitVectorAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn> GenerateAesInitVectorAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GenerateAesInitVector, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn HashPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return HashPassword(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn HashPassword(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_HashPassword, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> HashPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return HashPasswordAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> HashPasswordAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_HashPassword, null, options, request);
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn SimpleRandomPassphraseGenerator(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SimpleRandomPassphraseGenerator(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn SimpleRandomPassphraseGenerator(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SimpleRandomPassphraseGenerator, null, options, request);
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> SimpleRandomPassphraseGeneratorAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
    {
      return SimpleRandomPassphraseGeneratorAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    public virtual grpc::AsyncUnaryCall<global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn> SimpleRandomPassphraseGeneratorAsync(global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SimpleRandomPassphraseGenerator, null, options, request);
    }
    /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
    protected override PatientBaseSecurityServiceGrpcClient NewInstance(ClientBaseConfiguration configuration)
    {
      return new PatientBaseSecurityServiceGrpcClient(configuration);
    }
  }

  /// <summary>Creates service definition that can be registered with a server</summary>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static grpc::ServerServiceDefinition BindService(PatientBaseSecurityServiceGrpcBase serviceImpl)
  {
    return grpc::ServerServiceDefinition.CreateBuilder()
        .AddMethod(__Method_DecryptFromBase64String, serviceImpl.DecryptFromBase64String)
        .AddMethod(__Method_Encrypt, serviceImpl.Encrypt)
        .AddMethod(__Method_Decrypt, serviceImpl.Decrypt)
        .AddMethod(__Method_GenerateAesEncryptionKey, serviceImpl.GenerateAesEncryptionKey)
        .AddMethod(__Method_GenerateAesInitVector, serviceImpl.GenerateAesInitVector)
        .AddMethod(__Method_HashPassword, serviceImpl.HashPassword)
        .AddMethod(__Method_SimpleRandomPassphraseGenerator, serviceImpl.SimpleRandomPassphraseGenerator).Build();
  }

  /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
  /// Note: this method is part of an experimental API that can change or be removed without any prior notice.</summary>
  /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  public static void BindService(grpc::ServiceBinderBase serviceBinder, PatientBaseSecurityServiceGrpcBase serviceImpl)
  {
    serviceBinder.AddMethod(__Method_DecryptFromBase64String, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptStringParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.DecryptFromBase64String));
    serviceBinder.AddMethod(__Method_Encrypt, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.EncryptParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn>(serviceImpl.Encrypt));
    serviceBinder.AddMethod(__Method_Decrypt, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.DecryptParams, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.Decrypt));
    serviceBinder.AddMethod(__Method_GenerateAesEncryptionKey, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn>(serviceImpl.GenerateAesEncryptionKey));
    serviceBinder.AddMethod(__Method_GenerateAesInitVector, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.NoParams, global::Zenrovio.PatientBase.Sync.Service.Interface.BytesReturn>(serviceImpl.GenerateAesInitVector));
    serviceBinder.AddMethod(__Method_HashPassword, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.StringParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.HashPassword));
    serviceBinder.AddMethod(__Method_SimpleRandomPassphraseGenerator, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Zenrovio.PatientBase.Sync.Service.Interface.IntParam, global::Zenrovio.PatientBase.Sync.Service.Interface.StringReturn>(serviceImpl.SimpleRandomPassphraseGenerator));
  }

}
}
#endregion
