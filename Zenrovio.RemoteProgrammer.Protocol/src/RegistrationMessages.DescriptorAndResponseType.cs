/*
 * Builds the protocol-buffer file descriptor for a set of registration request and response
 * messages, once per process, and exposes it with one message descriptor and one reflection
 * accessor table per message type. The static constructor decodes an embedded Base64 payload into
 * bytes and hands them to the Google.ProtocolBuffers runtime. The runtime returns the parsed root
 * descriptor through a callback, and that callback fills every static field in a single pass.
 * Message classes elsewhere in the assembly read these internal fields, so none of them can work
 * until the type initializer has run. The runtime runs it on first access to any static member. A
 * separate enum of numbered response outcomes sits beside the class in the same namespace.
 */
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  /// <summary>
  /// Static holder with no instances, only shared state set by its type initializer. That state is
  /// written once and afterwards only read.
  /// </summary>
  public static class RegistrationMessages {
    #region Static variables
    /// <summary>
    /// Descriptor and accessor-table fields come in pairs, one pair per message type, fifteen pairs
    /// in all. Each starts as null and gets its value inside the assigner callback, from the
    /// MessageTypes entry at the index that matches its position in this list (0 for this first
    /// pair, 14 for the last).
    /// </summary>
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__Descriptor;
    /// <summary>
    /// An accessor table maps the message's descriptor fields to properties on the message and on
    /// its Builder, so reflection-style code can get and set values by descriptor. It is tied to
    /// the exact message and builder types named in its generic arguments.
    /// </summary>
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__FieldAccessorTable;
    /// <summary>
    /// The last three pairs cover LocationInfo, ProgrammingServerPingTime and ProgrammingServer.
    /// Their names also appear as property names in other accessor tables below, and they take
    /// MessageTypes indexes 12, 13 and 14 in this order.
    /// </summary>
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__FieldAccessorTable;
    internal static Google.ProtocolBuffers.Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__Descriptor;
    internal static Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__FieldAccessorTable;
    #endregion
    #region Descriptor
    /// <summary>
    /// Hook for adding this file's extensions to a registry. The body is empty, so a call leaves
    /// the passed registry unchanged and never dereferences the argument, even when it is null.
    /// </summary>
    public static void RegisterAllExtensions(Google.ProtocolBuffers.ExtensionRegistry registry) {
    }
    /// <summary>
    /// Root descriptor for the whole file. It is assigned only inside the assigner callback below,
    /// so it stays null until the type initializer reaches that step.
    /// </summary>
    private static Google.ProtocolBuffers.Descriptors.FileDescriptor descriptor;
    /// <summary>
    /// Read-only view of the root descriptor. Reading it first forces the static constructor to
    /// run, so outside callers see it already populated. If construction failed, the access throws
    /// a TypeInitializationException instead.
    /// </summary>
    public static Google.ProtocolBuffers.Descriptors.FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Type initializer; the runtime runs it at most once, before the first use of any static
    /// member, and it does all decoding and field assignment here. Another thread that touches the
    /// class meanwhile waits until it finishes.
    /// </summary>
    static RegistrationMessages() {
      // The concatenated pieces form one Base64 string, which decodes to the serialized descriptor
      // bytes the runtime parses. Any edit must keep it valid Base64, or Convert.FromBase64String
      // throws FormatException and the class becomes unusable. The indexes and property-name lists
      // below depend on the message and field order inside these bytes, so the two must change
      // together.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChpSZWdpc3RyYXRpb25NZXNzYWdlcy5wcm90bxIqU3RhcmtleS5SZW1vdGVQ" +
          "cm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzIhsKGUNyZWF0ZUxvY2F0aW9u" +
          "Q29kZVJlcXVlc3QiMwoaQ3JlYXRlTG9jYXRpb25Db2RlUmVzcG9uc2USFQoN" +
          "bG9jYXRpb25fY29kZRgBIAIoCSJoChVVcGRhdGVMb2NhdGlvblJlcXVlc3QSTwoN" +
          "bG9jYXRpb25faW5mbxgBIAIoCzI4LlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Q" +
          "cm90b2NvbC5NZXNzYWdlcy5Mb2NhdGlvbkluZm8iGAoWVXBkYXRlTG9jYXRpb25S" +
          "ZXNwb25zZSKHAQoZQ2hhbmdlTG9jYXRpb25Db2RlUmVxdWVzdBIZChFvbGRfbG9j" +
          "YXRpb25fY29kZRgBIAIoCRJPCg1sb2NhdGlvbl9pbmZvGAIgAigLMjguU3Rhcmtl" +
          "eS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLkxvY2F0aW9uSW5m" +
          "byIcChpDaGFuZ2VMb2NhdGlvbkNv" +
          "ZGVSZXNwb25zZSIeChxHZXRQcm9ncmFtbWluZ1NlcnZlcnNSZXF1ZXN0InsKHUdl" +
          "dFByb2dyYW1taW5nU2VydmVyc1Jlc3BvbnNlEloKE3Byb2dyYW1taW5nX3NlcnZl" +
          "cnMYASADKAsyPS5TdGFya2V5LlJlbW90ZVByb2dyYW1tZXIuUHJvdG9jb2wuTWVz" +
          "c2FnZXMuUHJvZ3JhbW1pbmdTZXJ2ZXIiMAoWR2V0TG9jYXRpb25JbmZvUmVxdWVz" +
          "dBIWCg5sb2NhdGlvbl9jb2RlcxgBIAMoCSJrChdHZXRMb2NhdGlvbkluZm9SZXNw" +
          "b25zZRJQCg5sb2NhdGlvbl9pbmZvcxgBIAMoCzI4LlN0YXJrZXkuUmVtb3RlUHJv" +
          "Z3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Mb2NhdGlvbkluZm8ilgIKHExvZ1By" +
          "b2dyYW1taW5nU2Vzc2lvblJlcXVlc3QSFQoNbG9jYXRpb25fY29kZRgBIAIoCRJZ" +
          "ChJwcm9ncmFtbWluZ19zZXJ2ZXIYAiACKAsyPS5TdGFya2V5LlJlbW90ZVByb2dy" +
          "YW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuUHJvZ3JhbW1pbmdTZXJ2ZXISFAoMbWFj" +
          "aGluZV9uYW1lGAMgAigJEh8KF2NsaWVudF9hcHBsaWNhdGlvbl9uYW1lGAQgAigJ" +
          "EhYKDmNsaWVudF92ZXJzaW9uGAUgAigJEh4KFmNsaWVudF90YXJnZXRfYXVkaWVu" +
          "Y2UYBiABKAkSFQoNY2xpZW50X2xvY2FsZRgHIAEoCSIfCh1Mb2dQcm9ncmFtbWlu" +
          "Z1Nlc3Npb25SZXNwb25zZSKMAgoMTG9jYXRpb25JbmZvEhUKDWxvY2F0aW9uX2Nv" +
          "ZGUYASACKAkSFQoNbG9jYXRpb25fbmFtZRgCIAIoCRIYChBwcm90b2NvbF92ZXJz" +
          "aW9uGAMgAigJElkKEnByb2dyYW1taW5nX3NlcnZlchgEIAEoCzI9LlN0YXJrZXku" +
          "UmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Qcm9ncmFtbWluZ1Nl" +
          "cnZlchJZCgpwaW5nX3RpbWVzGAUgAygLMkUuU3RhcmtleS5SZW1vdGVQcm9ncmFt" +
          "bWVyLlByb3RvY29sLk1lc3NhZ2VzLlByb2dyYW1taW5nU2VydmVyUGluZ1RpbWUi" +
          "iQEKGVByb2dyYW1taW5nU2VydmVyUGluZ1RpbWUSWQoScHJvZ3JhbW1pbmdfc2Vy" +
          "dmVyGAEgAigLMj0uU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1l" +
          "c3NhZ2VzLlByb2dyYW1taW5nU2VydmVyEhEKCXBpbmdfdGltZRgCIAIoASIyChFQ" +
          "cm9ncmFtbWluZ1NlcnZlchIMCgRuYW1lGAEgAigJEg8KB2FkZHJlc3MYAiACKAlC" +
          "AkgB");
      // Callback the runtime invokes with the built root descriptor. It runs synchronously inside
      // InternalBuildGeneratedFileFrom, so every static field is set by the time the static
      // constructor returns.
      Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalDescriptorAssigner assigner = delegate(Google.ProtocolBuffers.Descriptors.FileDescriptor root) {
        // Must come first: the lines below read the Descriptor property, which returns this field,
        // and would throw a null reference if it were still unset.
        descriptor = root;
        // MessageTypes lists the file's top-level message types in declaration order, so index 0
        // must be the type this class pair represents. A shifted index would pair a class with
        // another message's descriptor and mismatch every accessor.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__Descriptor = Descriptor.MessageTypes[0];
        // The string array names C# properties, paired by position with the descriptor's fields.
        // An empty array, as here, supplies no property names.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__Descriptor,
              new string[] { });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__Descriptor = Descriptor.MessageTypes[1];
        // For this one-entry list, the accessor table looks up the name "LocationCode" on both the
        // message type and its Builder, so both must expose a property with exactly that name.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__Descriptor,
              new string[] { "LocationCode", });
        // Index 2 follows the same declaration-order rule; only the index and the generic types
        // change from pair to pair, and both must move together.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__Descriptor = Descriptor.MessageTypes[2];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__Descriptor,
              new string[] { "LocationInfo", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__Descriptor = Descriptor.MessageTypes[3];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__Descriptor,
              new string[] { });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__Descriptor = Descriptor.MessageTypes[4];
        // Position decides pairing: "OldLocationCode" binds to the descriptor's first field and
        // "LocationInfo" to its second. Swapping the two strings would cross-wire the accessors
        // without any error at this point.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__Descriptor,
              new string[] { "OldLocationCode", "LocationInfo", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__Descriptor = Descriptor.MessageTypes[5];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__Descriptor,
              new string[] { });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__Descriptor = Descriptor.MessageTypes[6];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__Descriptor,
              new string[] { });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__Descriptor = Descriptor.MessageTypes[7];
        // The runtime picks a single or repeated accessor from the descriptor's field, not from
        // the name, so a plural name such as "ProgrammingServers" only has to match the property
        // that exists.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__Descriptor,
              new string[] { "ProgrammingServers", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__Descriptor = Descriptor.MessageTypes[8];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__Descriptor,
              new string[] { "LocationCodes", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__Descriptor = Descriptor.MessageTypes[9];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__Descriptor,
              new string[] { "LocationInfos", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__Descriptor = Descriptor.MessageTypes[10];
        // Longest list, seven names, each bound to the descriptor field at the same index. Adding
        // a field to this message needs a matching property name in the same slot here, or later
        // names slide onto the wrong fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__Descriptor,
              new string[] { "LocationCode", "ProgrammingServer", "MachineName", "ClientApplicationName", "ClientVersion", "ClientTargetAudience", "ClientLocale", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__Descriptor = Descriptor.MessageTypes[11];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__Descriptor,
              new string[] { });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__Descriptor = Descriptor.MessageTypes[12];
        // "ProgrammingServer" appears in this list and also in the LogProgrammingSessionRequest
        // and ProgrammingServerPingTime lists. Each table resolves the name against its own
        // message and builder types independently.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__Descriptor,
              new string[] { "LocationCode", "LocationName", "ProtocolVersion", "ProgrammingServer", "PingTimes", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__Descriptor = Descriptor.MessageTypes[13];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__Descriptor,
              new string[] { "ProgrammingServer", "PingTime", });
        // Index 14 is the last of the fifteen message types. MessageTypes must hold at least
        // fifteen entries, or this indexing throws and type initialization fails.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__Descriptor = Descriptor.MessageTypes[14];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__FieldAccessorTable = 
          new Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__Descriptor,
              new string[] { "Name", "Address", });
        // Returning null tells the runtime no extension registry is needed, so it keeps the first
        // parse of the bytes instead of parsing them a second time.
        return null;
      };
      // The empty dependency array builds the descriptor against no other files, so every message
      // type it refers to must be declared within these same bytes. The assigner above runs before
      // this call returns.
      Google.ProtocolBuffers.Descriptors.FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new Google.ProtocolBuffers.Descriptors.FileDescriptor[] {
          }, assigner);
    }
    #endregion
    
  }
  #region Enums
  /// <summary>
  /// Named outcomes numbered 1 to 5 with no member for 0. So default(ResponseType), or any
  /// uninitialized variable of this type, holds 0, which matches none of the names, and
  /// Enum.IsDefined returns false for it.
  /// </summary>
  public enum ResponseType {
    /// <summary>
    /// Explicit values fix each name's number. Reordering the members changes nothing, but changing
    /// a number changes what any stored or transmitted value means.
    /// </summary>
    Approved = 1,
    Denied = 2,
    Pending = 3,
    Canceled = 4,
    /// <summary>
    /// Highest defined value is 5. Casting a larger or negative integer to ResponseType still
    /// succeeds but yields a value with no name, so range checks must be explicit.
    /// </summary>
    BadPassword = 5,
  }

  #endregion
}
