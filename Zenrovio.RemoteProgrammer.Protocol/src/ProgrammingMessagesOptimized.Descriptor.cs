/*
 * Builds, once per process, the protocol buffer file descriptor for the optimized programming
 * messages, plus the reflection tables their message classes use. The static constructor decodes
 * an embedded serialized descriptor. It hands that to the library together with the descriptor of
 * the base programming messages file it depends on, and gets the finished descriptor back through
 * a callback. The callback stores the root, then takes each message type by index and pairs it
 * with a field accessor table built from property names. All twenty descriptor and table pairs
 * stay null until the type initializer finishes, so every reader of them depends on it having run.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  
  /// <summary>
  /// Static holder for the file-level descriptor and the per-message descriptor and accessor-table
  /// pairs. None of its state can be reassigned from outside, because the pairs are written only by
  /// the callback in the static constructor. Any first touch of a static member runs that
  /// constructor before the member is read.
  /// </summary>
  public static class ProgrammingMessagesOptimized {
  
    #region Static variables
    #region Descriptors
    /// <summary>
    /// Descriptor of MessageTypes[0]. Like every field in this region, it is written only by the
    /// assigner callback in the static constructor. If that constructor throws, the class cannot be
    /// used at all: the runtime reports a TypeInitializationException on later access instead of
    /// handing out a null.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__Descriptor;
    /// <summary>
    /// Reflection table for the SupportedMode message and its builder. It binds the property names
    /// Mode and Supported to the descriptor's fields by position, so field 0 maps to Mode and field
    /// 1 maps to Supported.
    /// </summary>
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[1]. Its table lists seven property names, more than any other
    /// message here except the one at index 17. A new field in that message needs its property name
    /// inserted at the matching position, or every later name shifts onto the wrong field.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[2]. This pair and the ten that follow, indices 2 through 12, share
    /// one shape: each of their tables ends with DeviceAddress then Channel. All but the last of
    /// them put exactly one other property before those two.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[3]. Its table is ReadMoreParams, DeviceAddress, Channel, the same
    /// three-slot layout as the index 2 pair, so the two tables differ only in their first name.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[4]. Here the first property is CommandType rather than a property
    /// named after another parameter message, but it still occupies slot 0 ahead of DeviceAddress
    /// and Channel.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[5]. Its first slot is Data, so the table order is Data,
    /// DeviceAddress, Channel.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[6]. Its table is WriteParams, DeviceAddress, Channel.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[7]. The numeric suffix belongs to the property name itself, so the
    /// table spells it WriteWithReadParams1 exactly as the generated property is named.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[8]. It is the companion of the index 7 pair, and its first slot is
    /// WriteWithReadParams2.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[9]. Its table is WriteWithStatusParams, DeviceAddress, Channel.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[10]. Its table is GetInputDataParams, DeviceAddress, Channel.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[11]. Its table is SetOutputDataParams, DeviceAddress, Channel.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[12]. Its table has only two names, DeviceAddress and Channel, so the
    /// descriptor at that index must expose exactly those two fields in that order.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendStatusCommandWithReadParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendStatusCommandWithReadParams_ChannelOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[13]. Its table binds Serialization, Type and Message in that order.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[14]. Its table binds Response and Error. The pair at index 15 also
    /// has a property named Response, but each table is matched only against its own descriptor, so
    /// the shared name causes no clash.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[15]. Its table binds Channel then Response.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[16]. Its table binds ProgrammerConnected then ConnectedInstruments.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[17]. Its table lists ten names, the longest list in this file,
    /// ending with Error. A mismatch between this list and the descriptor's field count or order
    /// would mis-bind every field after the first difference.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[18]. Its table binds Channel then Levels.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__FieldAccessorTable;
    /// <summary>
    /// Taken from MessageTypes[19], the highest index used. The decoded file must therefore declare
    /// at least twenty top-level messages, or the indexer in the callback throws while the type
    /// initializes.
    /// </summary>
    internal static pb::Descriptors.MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__FieldAccessorTable;
    #endregion
    #endregion
    #region Descriptor
    /// <summary>
    /// Public entry point for the file descriptor. Reading it forces the static constructor to run
    /// first, so callers outside the class never see the field before the callback has assigned it.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Backing field for Descriptor. It is assigned once, as the first statement of the assigner
    /// callback.
    /// </summary>
    private static pbd::FileDescriptor descriptor;
    
    /// <summary>
    /// Runs once per application domain, before the first access to any static member. Every
    /// descriptor and table field above gets its value here, by way of the library call at the end.
    /// </summary>
    static ProgrammingMessagesOptimized() {
      // Embedded serialized file descriptor in base64. FromBase64String throws FormatException on
      // malformed text. Here that would surface as a TypeInitializationException, leaving the
      // class unusable.
      byte[] descriptorData = global::System.Convert.FromBase64String("CiJQcm9ncmFtbWluZ01lc3NhZ2VzT3B0aW1pemVkLnByb3RvEipTdGFya2V5LlJlbW90ZVByb2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMaGVByb2dyYW1taW5nTWVzc2FnZXMucHJvdG8iMAoNU3VwcG9ydGVkTW9kZRIMCgRtb2RlGAEgAigFEhEKCXN1cHBvcnRlZBgCIAIoCCLsAgovSW5pdGlhbGl6ZVByb3RvY29sUmVzcG9uc2VfQ2FjaGluZ09wdGltaXphdGlvbnMSGAoQZmlybXdhcmVfdmVyc2lvbhgBIAIoCRIYChBoYXJkd2FyZV92ZXJzaW9uGAIgAigJEloKF3Byb2dyYW1tZXJfdmVyc2lvbl9pbmZvGAMgAygLMjkuU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLk5hbWVWYWx1ZVBhaXISFQoNc2VyaWFsX251bWJlchgEIAIoCRIaChJtYXhfbWVzc2FnZV9sZW5ndGgYBSACKA0SUgoPc3VwcG9ydGVkX21vZGVzGAYgAygLMjkuU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLlN1cHBvcnRlZE1vZGUSIgoad2lyZWxlc3NfU1NJX2V4dF9zdXBwb3J0ZWQYByACKAgilwEKH1JlYWRQYXJhbXNfQ2hhbm5lbE9wdGltaXphdGlvbnMSSwoLcmVhZF9wYXJhbXMYASACKAsyNi5TdGFya2V5LlJlbW90ZVByb2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuUmVhZFBhcmFtcxIWCg5kZXZpY2VfYWRkcmVzcxgCIAIoBRIPCgdjaGFubmVsGAMgAigEIqQBCiNSZWFkTW9yZVBhcmFtc19DaGFubmVsT3B0aW1pemF0aW9ucxJUChByZWFkX21vcmVfcGFyYW1zGAEgAigLMjouU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLlJlYWRNb3JlUGFyYW1zEhYKDmRldmljZV9hZGRyZXNzGAIgAigFEg8KB2NoYW5uZWwYAyACKAQiZwomU2VuZENvbW1hbmRQYXJhbXNfQ2hhbm5lbE9wdGltaXphdGlvbnMSFAoMY29tbWFuZF90eXBlGAEgAigFEhYKDmRldmljZV9hZGRyZXNzGAIgAigFEg8KB2NoYW5uZWwYAyACKAQiXQokV3JpdGVEYXRhUGFyYW1zX0NoYW5uZWxPcHRpbWl6YXRpb25zEgwKBGRhdGEYASACKAwSFgoOZGV2aWNlX2FkZHJlc3MYAiACKAUSDwoHY2hhbm5lbBgDIAIoBCKaAQogV3JpdGVQYXJhbXNfQ2hhbm5lbE9wdGltaXphdGlvbnMSTQoMd3JpdGVfcGFyYW1zGAEgAigLMjcuU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLldyaXRlUGFyYW1zEhYKDmRldmljZV9hZGRyZXNzGAIgAigFEg8KB2NoYW5uZWwYAyACKAQiuAEKKVdyaXRlV2l0aFJlYWRQYXJhbXMxX0NoYW5uZWxPcHRpbWl6YXRpb25zEmIKGHdyaXRlX3dpdGhfcmVhZF9wYXJhbXNfMRgBIAIoCzJALlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Xcml0ZVdpdGhSZWFkUGFyYW1zMRIWCg5kZXZpY2VfYWRkcmVzcxgCIAIoBRIPCgdjaGFubmVsGAMgAigEIrgBCilXcml0ZVdpdGhSZWFkUGFyYW1zMl9DaGFubmVsT3B0aW1pemF0aW9ucxJiChh3cml0ZV93aXRoX3JlYWRfcGFyYW1zXzIYASACKAsyQC5TdGFya2V5LlJlbW90ZVByb2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuV3JpdGVXaXRoUmVhZFBhcmFtczISFgoOZGV2aWNlX2FkZHJlc3MYAiACKAUSDwoHY2hhbm5lbBgDIAIoBCK6AQoqV3JpdGVXaXRoU3RhdHVzUGFyYW1zX0NoYW5uZWxPcHRpbWl6YXRpb25zEmMKGHdyaXRlX3dpdGhfc3RhdHVzX3BhcmFtcxgBIAIoCzJBLlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Xcml0ZVdpdGhTdGF0dXNQYXJhbXMSFgoOZGV2aWNlX2FkZHJlc3MYAiACKAUSDwoHY2hhbm5lbBgDIAIoBCKxAQonR2V0SW5wdXREYXRhUGFyYW1zX0NoYW5uZWxPcHRpbWl6YXRpb25zEl0KFWdldF9pbnB1dF9kYXRhX3BhcmFtcxgBIAIoCzI+LlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5HZXRJbnB1dERhdGFQYXJhbXMSFgoOZGV2aWNlX2FkZHJlc3MYAiACKAUSDwoHY2hhbm5lbBgDIAIoBCK0AQooU2V0T3V0cHV0RGF0YVBhcmFtc19DaGFubmVsT3B0aW1pemF0aW9ucxJfChZzZXRfb3V0cHV0X2RhdGFfcGFyYW1zGAEgAigLMj8uU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLlNldE91dHB1dERhdGFQYXJhbXMSFgoOZGV2aWNlX2FkZHJlc3MYAiACKAUSDwoHY2hhbm5lbBgDIAIoBCJfCjRTZW5kU3RhdHVzQ29tbWFuZFdpdGhSZWFkUGFyYW1zX0NoYW5uZWxPcHRpbWl6YXRpb25zEhYKDmRldmljZV9hZGRyZXNzGAEgAigFEg8KB2NoYW5uZWwYAiACKAQiSwoTUHJvZ3JhbW1lckV4Y2VwdGlvbhIVCg1zZXJpYWxpemF0aW9uGAEgASgMEgwKBHR5cGUYAiACKAkSDwoHbWVzc2FnZRgDIAIoCSJ1ChFCb29sRXJyb3JSZXNwb25zZRIQCghyZXNwb25zZRgBIAEoCBJOCgVlcnJvchgCIAEoCzI/LlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Qcm9ncmFtbWVyRXhjZXB0aW9uIncKE0Nvbm5lY3RlZEluc3RydW1lbnQSDwoHY2hhbm5lbBgBIAIoBBJPCghyZXNwb25zZRgCIAIoCzI9LlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Cb29sRXJyb3JSZXNwb25zZSLyAQozR2V0Q29ubmVjdGlvblN0YXR1c1Jlc3BvbnNlX0Nvbm5lY3Rpb25PcHRpbWl6YXRpb25zElsKFHByb2dyYW1tZXJfY29ubmVjdGVkGAEgAigLMj0uU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLkJvb2xFcnJvclJlc3BvbnNlEl4KFWNvbm5lY3RlZF9pbnN0cnVtZW50cxgCIAMoCzI/LlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5Db25uZWN0ZWRJbnN0cnVtZW50Is4CChxXaXJlbGVzc0NoYW5uZWxMZXZlbFJlc3BvbnNlEhQKDHNpZ25hbF9sZXZlbBgBIAIoBRITCgtub2lzZV9sZXZlbBgCIAIoBRIVCg1iYXR0ZXJ5X2xldmVsGAMgAigBEhcKD2JhdHRlcnlfcGVyY2VudBgEIAIoBRIYChB3aXJlbGVzc19jaGFubmVsGAUgAigNEhwKFGFsdGVybmF0ZV9jaGFubmVsX2lkGAYgAigNEhwKFGJlc3RfZGlzY19jaGFubmVsX2lkGAcgAigNEhwKFGxhc3RfdGltZV9oZWFyZF9mcm9tGAggAigNEg8KB2FudGVubmEYCSACKAUSTgoFZXJyb3IYCiABKAsyPy5TdGFya2V5LlJlbW90ZVByb2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuUHJvZ3JhbW1lckV4Y2VwdGlvbiKBAQoUV2lyZWxlc3NDaGFubmVsTGV2ZWwSDwoHY2hhbm5lbBgBIAIoBBJYCgZsZXZlbHMYAiACKAsySC5TdGFya2V5LlJlbW90ZVByb2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuV2lyZWxlc3NDaGFubmVsTGV2ZWxSZXNwb25zZSKgAgoxR2V0Q29ubmVjdGlvblN0YXR1c1Jlc3BvbnNlX1dpcmVsZXNzT3B0aW1pemF0aW9ucxKHAQoeZ2V0X2Nvbm5lY3Rpb25fc3RhdHVzX3Jlc3BvbnNlGAEgAigLMl8uU3RhcmtleS5SZW1vdGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLkdldENvbm5lY3Rpb25TdGF0dXNSZXNwb25zZV9Db25uZWN0aW9uT3B0aW1pemF0aW9ucxJhChd3aXJlbGVzc19jaGFubmVsX2xldmVscxgCIAMoCzJALlN0YXJrZXkuUmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5XaXJlbGVzc0NoYW5uZWxMZXZlbEICSAE=");
      // Callback the library invokes once it has parsed the bytes and resolved them against the
      // dependency. Its root argument is the finished file descriptor.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        // Must come first, because every following line reads the Descriptor property, which
        // returns this field. Moving it later would make those reads dereference null.
        descriptor = root;
        // MessageTypes is ordered as the messages appear in the serialized file. Each index used
        // in this callback is fixed to that order, so reordering messages in the source definition
        // means renumbering here.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__Descriptor = Descriptor.MessageTypes[0];
        // The table is built from the descriptor just stored, so this line has to follow it. The
        // names array is matched element by element with the descriptor's fields. Each name must
        // be an existing property on both the message and its builder.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__Descriptor,
                new string[] { "Mode", "Supported", });
        // Same pattern for index 1. Its seven-name array is the most likely place for an ordering
        // slip, since every name must line up with its field.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__Descriptor = Descriptor.MessageTypes[1];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__Descriptor,
                new string[] { "FirmwareVersion", "HardwareVersion", "ProgrammerVersionInfo", "SerialNumber", "MaxMessageLength", "SupportedModes", "WirelessSSIExtSupported", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[2];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__Descriptor,
                new string[] { "ReadParams", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[3];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__Descriptor,
                new string[] { "ReadMoreParams", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[4];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__Descriptor,
                new string[] { "CommandType", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[5];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__Descriptor,
                new string[] { "Data", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[6];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__Descriptor,
                new string[] { "WriteParams", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[7];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__Descriptor,
                new string[] { "WriteWithReadParams1", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[8];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__Descriptor,
                new string[] { "WriteWithReadParams2", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[9];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__Descriptor,
                new string[] { "WriteWithStatusParams", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[10];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__Descriptor,
                new string[] { "GetInputDataParams", "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[11];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__Descriptor,
                new string[] { "SetOutputDataParams", "DeviceAddress", "Channel", });
        // Index 12 uses the two-name shape. Copying a three-name array from a neighbouring pair
        // would not match this descriptor's two fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__Descriptor = Descriptor.MessageTypes[12];
        // Only DeviceAddress and Channel are bound here, matching the two-field layout noted on
        // the field declaration.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendStatusCommandWithReadParams_ChannelOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendStatusCommandWithReadParams_ChannelOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__Descriptor,
                new string[] { "DeviceAddress", "Channel", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__Descriptor = Descriptor.MessageTypes[13];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__Descriptor,
                new string[] { "Serialization", "Type", "Message", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__Descriptor = Descriptor.MessageTypes[14];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__Descriptor,
                new string[] { "Response", "Error", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__Descriptor = Descriptor.MessageTypes[15];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__Descriptor,
                new string[] { "Channel", "Response", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__Descriptor = Descriptor.MessageTypes[16];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__Descriptor,
                new string[] { "ProgrammerConnected", "ConnectedInstruments", });
        // Index 17 pairs with the ten-name table below, the longest mapping in the callback.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__Descriptor = Descriptor.MessageTypes[17];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__Descriptor,
                new string[] { "SignalLevel", "NoiseLevel", "BatteryLevel", "BatteryPercent", "WirelessChannel", "AlternateChannelId", "BestDiscChannelId", "LastTimeHeardFrom", "Antenna", "Error", });
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__Descriptor = Descriptor.MessageTypes[18];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__Descriptor,
                new string[] { "Channel", "Levels", });
        // Last assignment, using index 19. Nothing after it reads MessageTypes, so adding a
        // message means extending the pattern at index 20.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__Descriptor = Descriptor.MessageTypes[19];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__FieldAccessorTable = 
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__Descriptor,
                new string[] { "GetConnectionStatusResponse", "WirelessChannelLevels", });
        // The callback's return value is an extension registry. Returning null supplies none,
        // which is consistent with RegisterAllExtensions below adding nothing.
        return null;
      };
      // Parses descriptorData and links it against the listed dependencies, then calls the
      // assigner with the resulting root. The fields above are set only during this call.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, 
          }, assigner);
    }
    #endregion
    #region Extensions
    /// <summary>
    /// Adds no extensions, because none are declared for this file. Calling it with any registry
    /// leaves the registry unchanged.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    #endregion
  }
}
