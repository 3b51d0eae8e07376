#pragma warning disable 1591, 0612
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.Rpc.Messages {
  /// <summary>
  /// A static class of shared descriptor state, so every message type reads the same descriptor
  /// instances rather than building its own.
  /// </summary>
  public static class Messages {
  #region Extension registration
  /// <summary>
  /// The body is empty, so the passed registry is left as it was and no extensions are declared for
  /// these messages.
  /// </summary>
  public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
  }
  #endregion
  #region Static variables
  /// <summary>
  /// Each message type has a pair of fields: a descriptor taken from the root descriptor, and an
  /// accessor table built from it. Both are written only inside the assigner delegate in the static
  /// constructor.
  /// </summary>
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__Descriptor;
  /// <summary>
  /// The accessor table links descriptor fields to the properties of the message and its Builder by
  /// name. Reflection-style access, such as getting or setting a field through its descriptor, goes
  /// through this table.
  /// </summary>
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.RpcHeaderImpl, global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Builder> internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_RpcException__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.RpcException, global::Zenrovio.Rpc.Messages.RpcException.Builder> internal__static_Zenrovio_Rpc_Messages_RpcException__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse, global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse.Builder> internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.IsHostConnectedRequest, global::Zenrovio.Rpc.Messages.IsHostConnectedRequest.Builder> internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.IsHostConnectedResponse, global::Zenrovio.Rpc.Messages.IsHostConnectedResponse.Builder> internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest, global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest.Builder> internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse, global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse.Builder> internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.DisconnectHostRequest, global::Zenrovio.Rpc.Messages.DisconnectHostRequest.Builder> internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__FieldAccessorTable;
  internal static pbd::MessageDescriptor internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__Descriptor;
  internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetServerDataResponse, global::Zenrovio.Rpc.Messages.GetServerDataResponse.Builder> internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__FieldAccessorTable;
  #endregion
  #region Descriptor
  /// <summary>
  /// The C# runtime finishes the static constructor before this getter runs. If building the
  /// descriptor threw, the getter is never reached and callers get a TypeInitializationException
  /// instead.
  /// </summary>
  public static pbd::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Set once, by the assigner delegate, with the root the library built. It is not written
  /// anywhere else.
  /// </summary>
  private static pbd::FileDescriptor descriptor;
  
  /// <summary>
  /// The steps must stay in this order: decode the bytes, define the assigner, then build. The
  /// build is what calls the assigner and fills every static field.
  /// </summary>
  static Messages() {
    // The serialized descriptor for the whole message file. Its contents set the order of
    // MessageTypes that the assigner indexes into below.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        "Cg5NZXNzYWdlcy5wcm90bxIUU3RhcmtleS5ScGMuTWVzc2FnZXMi+wEKDVJw" +
        "Y0hlYWRlckltcGwSEgoKcmVxdWVzdF9pZBgBIAIoDBIRCglob3N0X25hbWUY" +
        "AiACKAkSEQoJb3BlcmF0aW9uGAMgAigJEkUKDG1lc3NhZ2VfdHlwZRgEIAIo" +
        "DjIvLlN0YXJrZXkuUnBjLk1lc3NhZ2VzLlJwY0hlYWRlckltcGwuTWVzc2Fn" +
        "ZVR5cGUSDAoEZGF0YRgFIAEoDBIxCgVlcnJvchgGIAEoCzIiLlN0YXJrZXku" +
        "UnBjLk1lc3NhZ2VzLlJwY0V4Y2VwdGlvbiIoCgtNZXNzYWdlVHlwZRILCgdS" +
        "ZXF1ZXN0EAASDAoIUmVzcG9uc2UQASJECgxScGNFeGNlcHRpb24SFQoNc2Vy" +
        "aWFsaXphdGlvbhgBIAEoDBIMCgR0eXBlGAIgAigJEg8KB21lc3NhZ2UYAyAC" +
        "KAkiMwoZR2V0Q29ubmVjdGVkSG9zdHNSZXNwb25zZRIWCg5jb25uZWN0ZWRf" +
        "aG9zdBgBIAMoCSIrChZJc0hvc3RDb25uZWN0ZWRSZXF1ZXN0EhEKCWhvc3Rf" +
        "bmFtZRgBIAIoCSIoChdJc0hvc3RDb25uZWN0ZWRSZXNwb25zZRINCgV2YWx1" +
        "ZRgBIAIoCCIyChlHZXRBc3NlbWJseVZlcnNpb25SZXF1ZXN0EhUKDWFzc2Vt" +
        "Ymx5X25hbWUYASACKAkiNgoaR2V0QXNzZW1ibHlWZXJzaW9uUmVzcG9uc2US" +
        "GAoQYXNzZW1ibHlfdmVyc2lvbhgBIAIoCSIqChVEaXNjb25uZWN0SG9zdFJl" +
        "cXVlc3QSEQoJaG9zdF9uYW1lGAEgAigJIoYGChVHZXRTZXJ2ZXJEYXRhUmVz" +
        "cG9uc2USEgoKb3NfdmVyc2lvbhgBIAIoCRIUCgxtYWNoaW5lX25hbWUYAiAC" +
        "KAkSHAoUbnVtYmVyX29mX3Byb2Nlc3NvcnMYAyACKAUSEAoIY3B1X2xvYWQY" +
        "BCACKAESGgoSbWF4X3dvcmtlcl90aHJlYWRzGAUgAigFEiMKG21heF9jb21w" +
        "bGV0aW9uX3BvcnRfdGhyZWFkcxgGIAIoBRIaChJtaW5fd29ya2VyX3RocmVh" +
        "ZHMYByACKAUSIwobbWluX2NvbXBsZXRpb25fcG9ydF90aHJlYWRzGAggAigF" +
        "Eh0KFWFjdGl2ZV93b3JrZXJfdGhyZWFkcxgJIAIoBRImCh5hY3RpdmVfY29t" +
        "cGxldGlvbl9wb3J0X3RocmVhZHMYCiACKAUSGgoSYWN0aXZlX2Nvbm5lY3Rp" +
        "b25zGAsgAigFEhgKEHBlbmRpbmdfcmVxdWVzdHMYDCACKAUSFQoNd2FpdGlu" +
        "Z19ob3N0cxgNIAIoBRIXCg9jb25uZWN0ZWRfaG9zdHMYDiACKAUSFwoPcmVx" +
        "dWVzdF90aW1lb3V0GA8gAigFEhoKEmhlYXJ0YmVhdF9pbnRlcnZhbBgQIAIo" +
        "BRIeChZob3N0X3JlY29ubmVjdF90aW1lb3V0GBEgAigFEhYKDnJlc3BvbnNl" +
        "X2RlbGF5GBIgAigFEhcKD21heF9jb25uZWN0aW9ucxgTIAIoBRIUCgxoYW5k" +
        "bGVfY291bnQYFCACKAMSFAoMcGFnZWRfbWVtb3J5GBUgAigDEhsKE3BhZ2Vk" +
        "X3N5c3RlbV9tZW1vcnkYFiACKAMSGQoRcGVha19wYWdlZF9tZW1vcnkYFyAC" +
        "KAMSFgoOdmlydHVhbF9tZW1vcnkYGCACKAMSGwoTcGVha192aXJ0dWFsX21l" +
        "bW9yeRgZIAIoAxIWCg5wcml2YXRlX21lbW9yeRgaIAIoAxITCgt3b3JraW5n" +
        "X3NldBgbIAIoAxIYChBwZWFrX3dvcmtpbmdfc2V0GBwgAigDQgJIAQ==");
    // The library calls this delegate once it has parsed and cross-linked the descriptor, passing
    // in the finished root. Each static field is filled from inside this call.
    pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
      // This has to come before the next line, because the lines below read the Descriptor
      // property, which returns this field. If the order were swapped, they would index into null.
      descriptor = root;
      // Message types are picked by position in the file descriptor. Index 0 must be the header
      // message, and each index below must match where its message sits in the encoded descriptor.
      internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__Descriptor = Descriptor.MessageTypes[0];
      // The property names are paired with the descriptor's fields by position. The six names here
      // must therefore match the header's fields in count and order, with RequestId first and
      // Error last.
      internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.RpcHeaderImpl, global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Builder>(internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__Descriptor,
              new string[] { "RequestId", "HostName", "Operation", "MessageType", "Data", "Error", });
      // Index 1 holds the exception message. Its three names, Serialization, Type and Message, are
      // paired in field order as above.
      internal__static_Zenrovio_Rpc_Messages_RpcException__Descriptor = Descriptor.MessageTypes[1];
      internal__static_Zenrovio_Rpc_Messages_RpcException__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.RpcException, global::Zenrovio.Rpc.Messages.RpcException.Builder>(internal__static_Zenrovio_Rpc_Messages_RpcException__Descriptor,
              new string[] { "Serialization", "Type", "Message", });
      // A single name is enough here because this response message has only one field,
      // ConnectedHost.
      internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__Descriptor = Descriptor.MessageTypes[2];
      internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse, global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse.Builder>(internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__Descriptor,
              new string[] { "ConnectedHost", });
      // Indices 3 to 7 follow the same pattern: one descriptor lookup, then a table with a single
      // property name.
      internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__Descriptor = Descriptor.MessageTypes[3];
      internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.IsHostConnectedRequest, global::Zenrovio.Rpc.Messages.IsHostConnectedRequest.Builder>(internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__Descriptor,
              new string[] { "HostName", });
      internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__Descriptor = Descriptor.MessageTypes[4];
      internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.IsHostConnectedResponse, global::Zenrovio.Rpc.Messages.IsHostConnectedResponse.Builder>(internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__Descriptor,
              new string[] { "Value", });
      internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__Descriptor = Descriptor.MessageTypes[5];
      internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest, global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest.Builder>(internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__Descriptor,
              new string[] { "AssemblyName", });
      internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__Descriptor = Descriptor.MessageTypes[6];
      internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse, global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse.Builder>(internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__Descriptor,
              new string[] { "AssemblyVersion", });
      internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__Descriptor = Descriptor.MessageTypes[7];
      internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.DisconnectHostRequest, global::Zenrovio.Rpc.Messages.DisconnectHostRequest.Builder>(internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__Descriptor,
              new string[] { "HostName", });
      // Index 8 is the last message type read. If a message is added or reordered, the indices
      // from here back must be changed to match the encoded descriptor.
      internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__Descriptor = Descriptor.MessageTypes[8];
      // The 28 names must line up one-for-one with the server data message's fields. If a name is
      // out of place, each property after it gets linked to the wrong field.
      internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__FieldAccessorTable =
          new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.Rpc.Messages.GetServerDataResponse, global::Zenrovio.Rpc.Messages.GetServerDataResponse.Builder>(internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__Descriptor,
              new string[] { "OsVersion", "MachineName", "NumberOfProcessors", "CpuLoad", "MaxWorkerThreads", "MaxCompletionPortThreads", "MinWorkerThreads", "MinCompletionPortThreads", "ActiveWorkerThreads", "ActiveCompletionPortThreads", "ActiveConnections", "PendingRequests", "WaitingHosts", "ConnectedHosts", "RequestTimeout", "HeartbeatInterval", "HostReconnectTimeout", "ResponseDelay", "MaxConnections", "HandleCount", "PagedMemory", "PagedSystemMemory", "PeakPagedMemory", "VirtualMemory", "PeakVirtualMemory", "PrivateMemory", "WorkingSet", "PeakWorkingSet", });
      // The delegate returns an extension registry. Null means no registry is needed to reread the
      // descriptor bytes, which fits with no extensions being registered above.
      return null;
    };
    // The empty array means this descriptor depends on no other files. The library builds the root
    // from the bytes, then calls the assigner with it.
    pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
        new pbd::FileDescriptor[] {
        }, assigner);
  }
  #endregion
  }
}

#endregion Designer generated code
