#pragma warning disable 1591, 0612

#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {

  /// <summary>
  /// Has no instance members: all of its state lives in static fields that are written in a single
  /// pass inside the assigner delegate of the static constructor.
  /// </summary>
  public static class ProgrammingMessages {
  
    /// <summary>
    /// Descriptor for UlongArray, taken from MessageTypes[0] of the built file. Every descriptor
    /// field below is paired with an accessor-table field, and each pair must stay in step with the
    /// index used for that type in the assigner.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__Descriptor;
    /// <summary>
    /// Maps each field of the UlongArray descriptor to the property of the same name on UlongArray
    /// and its Builder, so the field can be read and set through the descriptor instead of a typed
    /// property.
    /// </summary>
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray, global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__FieldAccessorTable;
    /// <summary>
    /// ReadResponse pair, filled from index 3. Like the others, it is null until the static
    /// constructor has finished.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__FieldAccessorTable;
    /// <summary>
    /// GetInputDataParams pair, filled from index 8. Its accessor table binds three property names,
    /// the last of which is "OutputBufferSize".
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__FieldAccessorTable;
    /// <summary>
    /// Pair for the largest parameter-style message in the file, filled from index 10 with nine
    /// bound property names.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__FieldAccessorTable;
    /// <summary>
    /// NameValuePair is bound at index 14, and the collection type in the next pair is bound at
    /// index 15.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__FieldAccessorTable;
    /// <summary>
    /// AidDiscoveryData carries the longest name list in the file, eleven entries, bound at index
    /// 16.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData, global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__FieldAccessorTable;
    /// <summary>
    /// DiscoverAidsResults is the last pair, bound at index 17, the highest index the assigner
    /// reads.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults, global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__FieldAccessorTable;
    #region Descriptor
    /// <summary>
    /// Root file descriptor. It is written only inside the assigner and remains null until the
    /// library invokes that delegate.
    /// </summary>
    private static pbd::FileDescriptor descriptor;

    /// <summary>
    /// Leaves the registry unchanged, so calling it adds nothing from this class, and the argument
    /// is never read.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    /// <summary>
    /// Reading this from outside first triggers the static constructor, so outside callers get the
    /// built descriptor. Code running inside the assigner sees a non-null value only after the
    /// descriptor = root assignment.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Runs once, before the first use of any static member. If decoding or building throws, the
    /// runtime wraps the exception in a TypeInitializationException, and the class stays unusable
    /// for the rest of the process.
    /// </summary>
    static ProgrammingMessages() {
      // The concatenated literals form the serialized schema that every MessageTypes index below
      // relies on. Convert.FromBase64String throws FormatException on malformed text, so any edit
      // must keep valid Base64 and must keep the message order that the indexes 0 to 17 assume.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChlQcm9ncmFtbWluZ01lc3NhZ2VzLnByb3RvEipTdGFya2V5LlJlbW90ZVBy" +
          "b2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMiGgoKVWxvbmdBcnJheRIMCgRk" +
          "YXRhGAEgAygEIl4KClJlYWRQYXJhbXMSDwoHYWRkcmVzcxgBIAIoBRIOCgZs" +
          "ZW5ndGgYAiACKAUSEwoLZGVzdF9vZmZzZXQYAyACKAUSGgoSb3V0cHV0X2J1" +
          "ZmZlcl9zaXplGAQgAigFIlEKDlJlYWRNb3JlUGFyYW1zEg4KBmxlbmd0aBgB" +
          "IAIoBRITCgtkZXN0X29mZnNldBgCIAIoBRIaChJvdXRwdXRfYnVmZmVyX3Np" +
          "emUYAyACKAUiMgoMUmVhZFJlc3BvbnNlEhQKDHJldHVybl92YWx1ZRgBIAIo" +
          "CBIMCgRkYXRhGAIgAigMIlMKC1dyaXRlUGFyYW1zEg8KB2FkZHJlc3MYASAC" +
          "KAUSDgoGbGVuZ3RoGAIgAigFEhUKDXNvdXJjZV9vZmZzZXQYAyACKAUSDAoE" +
          "ZGF0YRgEIAIoDCK3AQoUV3JpdGVXaXRoUmVhZFBhcmFtczESFQoNd3JpdGVf" +
          "YWRkcmVzcxgBIAIoBRISCgpyZXFfbGVuZ3RoGAIgAigFEhcKD3JlcV9kYXRh" +
          "X29mZnNldBgDIAIoBRIQCghyZXFfZGF0YRgEIAIoDBITCgtyZXNwX2xlbmd0" +
          "aBgFIAIoBRIYChByZXNwX2RhdGFfb2Zmc2V0GAYgAigFEhoKEm91dHB1dF9i" +
          "dWZmZXJfc2l6ZRgHIAIoBSLNAQoUV3JpdGVXaXRoUmVhZFBhcmFtczISFQoN" +
          "d3JpdGVfYWRkcmVzcxgBIAIoBRISCgpyZXFfbGVuZ3RoGAIgAigFEhcKD3Jl" +
          "cV9kYXRhX29mZnNldBgDIAIoBRIQCghyZXFfZGF0YRgEIAIoDBIUCgxyZWFk" +
          "X2FkZHJlc3MYBSACKAUSEwoLcmVzcF9sZW5ndGgYBiACKAUSGAoQcmVzcF9k" +
          "YXRhX29mZnNldBgHIAIoBRIaChJvdXRwdXRfYnVmZmVyX3NpemUYCCACKAUi" +
          "owEKFVdyaXRlV2l0aFN0YXR1c1BhcmFtcxIVCg13cml0ZV9hZGRyZXNzGAEg" +
          "AigFEhIKCnJlcV9sZW5ndGgYAiACKAUSFwoPcmVxX2RhdGFfb2Zmc2V0GAMg" +
          "AigFEhAKCHJlcV9kYXRhGAQgAigMEhgKEHJlc3BfZGF0YV9vZmZzZXQYBSAC" +
          "KAUSGgoSb3V0cHV0X2J1ZmZlcl9zaXplGAYgAigFIlcKEkdldElucHV0RGF0" +
          "YVBhcmFtcxIVCg1idWZmZXJfb2Zmc2V0GAEgAigFEg4KBmxlbmd0aBgCIAIo" +
          "BRIaChJvdXRwdXRfYnVmZmVyX3NpemUYAyACKAUiSgoTU2V0T3V0cHV0RGF0" +
          "YVBhcmFtcxIVCg1idWZmZXJfb2Zmc2V0GAEgAigFEg4KBmxlbmd0aBgCIAIo" +
          "BRIMCgRkYXRhGAMgAigMIoQCCiJHZXRQcm9ncmFtbWVyQ2hhbm5lbExldmVs" +
          "c1Jlc3BvbnNlEhQKDHNpZ25hbF9sZXZlbBgBIAIoBRITCgtub2lzZV9sZXZl" +
          "bBgCIAIoBRIVCg1iYXR0ZXJ5X2xldmVsGAMgAigBEhcKD2JhdHRlcnlfcGVy" +
          "Y2VudBgEIAIoBRIYChB3aXJlbGVzc19jaGFubmVsGAUgAigNEhwKFGFsdGVy" +
          "bmF0ZV9jaGFubmVsX2lkGAYgAigNEhwKFGJlc3RfZGlzY19jaGFubmVsX2lk" +
          "GAcgAigNEhwKFGxhc3RfdGltZV9oZWFyZF9mcm9tGAggAigNEg8KB2FudGVu" +
          "bmEYCSACKAUiPgoaU2V0UHJvZ3JhbW1lckNoYW5uZWxQYXJhbXMSDwoHY2hh" +
          "bm5lbBgBIAIoBBIPCgdhZGRyZXNzGAIgAigJIk0KE0VuYWJsZUxvZ2dpbmdQ" +
          "YXJhbXMSFgoOZW5hYmxlX2xvZ2dpbmcYASACKAgSHgoWZmlybXdhcmVfbG9n" +
          "Z2luZ19sZXZlbBgCIAIoDSJeCi1TdG9wQW5kUmV0cmlldmVSZW1vdGVDb250" +
          "cm9sQWRkcmVzc2VzUmVzcG9uc2USDgoGcmVzdWx0GAEgAigNEh0KFWlzX3dl" +
          "bGxfa25vd25fYWRkcmVzcxgCIAIoCCIsCg1OYW1lVmFsdWVQYWlyEgwKBG5h" +
          "bWUYASACKAkSDQoFdmFsdWUYAiABKAkibQoXTmFtZVZhbHVlUGFpckNvbGxl" +
          "Y3Rpb24SUgoPbmFtZV92YWx1ZV9wYWlyGAEgAygLMjkuU3RhcmtleS5SZW1v" +
          "dGVQcm9ncmFtbWVyLlByb3RvY29sLk1lc3NhZ2VzLk5hbWVWYWx1ZVBhaXIi" +
          "qwIKEEFpZERpc2NvdmVyeURhdGESCgoCaWQYASACKAkSEwoLdmVuZG9yX2Rh" +
          "dGEYAiACKAwSFwoPbGFzdF9jaGFubmVsX2lkGAMgAigNEiAKGG51bV9yZXNw" +
          "X29uX3ZlcnRfYW50ZW5uYRgEIAIoDRIhChludW1fcmVzcF9vbl9ob3Jpel9h" +
          "bnRlbm5hGAUgAigNEhYKDnNlbGZfYW5ub3VuY2VkGAYgAigIEhgKEGF2Z19z" +
          "aWduYWxfbGV2ZWwYByACKA0SFwoPYXZnX25vaXNlX2xldmVsGAggAigNEhUK" +
          "DWJhdHRlcnlfbGV2ZWwYCSACKAESFwoPYmF0dGVyeV9wZXJjZW50GAogAigN" +
          "Eh0KFXRpbWVfc2luY2VfaGVhcmRfZnJvbRgLIAIoDSJhChNEaXNjb3ZlckFp" +
          "ZHNSZXN1bHRzEkoKBERhdGEYASADKAsyPC5TdGFya2V5LlJlbW90ZVByb2dy" +
          "YW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuQWlkRGlzY292ZXJ5RGF0YUICSAE=");
      // The library calls this callback with the newly built root descriptor. It is the only place
      // where the static fields of this class receive values.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        // Must come first, because every following line reads the Descriptor property, and that
        // property returns this field. Moving this assignment down would make
        // Descriptor.MessageTypes throw a NullReferenceException while the class is still
        // initializing.
        descriptor = root;
        // MessageTypes lists the schema's top-level messages in declaration order, so index 0 has
        // to be the UlongArray message. A wrong index would silently bind this class to another
        // message's fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__Descriptor = Descriptor.MessageTypes[0];
        // The accessor table matches the name list to the descriptor's fields by position, so
        // "Data" attaches to field 0 of MessageTypes[0]. Properties are resolved by reflection
        // under these names on the message and builder types, so renaming a property without
        // changing the string breaks access through the descriptor.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray, global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__Descriptor,
                new string[] { "Data", });
        // For ReadParams at index 1, the four names pair in order with fields 0 to 3, so "Address"
        // goes to field 0 and "OutputBufferSize" to field 3.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__Descriptor = Descriptor.MessageTypes[1];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__Descriptor,
                new string[] { "Address", "Length", "DestOffset", "OutputBufferSize", });
        // ReadMoreParams reuses ReadParams' names without "Address". The three names bind to
        // fields 0 to 2 of MessageTypes[2], so "Length" here is position 0, not position 1 as in
        // ReadParams.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__Descriptor = Descriptor.MessageTypes[2];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__Descriptor,
                new string[] { "Length", "DestOffset", "OutputBufferSize", });
        // ReadResponse binds "ReturnValue" to field 0 and "Data" to field 1 of MessageTypes[3].
        // These names are resolved on the ReadResponse types, independently of UlongArray's
        // "Data".
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__Descriptor = Descriptor.MessageTypes[3];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__Descriptor,
                new string[] { "ReturnValue", "Data", });
        // WriteParams has four names, like ReadParams, and shares "Address" and "Length" at
        // positions 0 and 1. Position 2 here is "SourceOffset" and position 3 is "Data".
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__Descriptor = Descriptor.MessageTypes[4];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__Descriptor,
                new string[] { "Address", "Length", "SourceOffset", "Data", });
        // WriteWithReadParams1 has seven names, which must line up one for one, in order, with the
        // fields of MessageTypes[5]. Positions run from "WriteAddress" at 0 to "OutputBufferSize"
        // at 6.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__Descriptor = Descriptor.MessageTypes[5];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__Descriptor,
                new string[] { "WriteAddress", "ReqLength", "ReqDataOffset", "ReqData", "RespLength", "RespDataOffset", "OutputBufferSize", });
        // WriteWithReadParams2 matches the previous list except that "ReadAddress" is inserted at
        // position 4. That shifts "RespLength", "RespDataOffset" and "OutputBufferSize" to
        // positions 5, 6 and 7 instead of 4, 5 and 6.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__Descriptor = Descriptor.MessageTypes[6];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__Descriptor,
                new string[] { "WriteAddress", "ReqLength", "ReqDataOffset", "ReqData", "ReadAddress", "RespLength", "RespDataOffset", "OutputBufferSize", });
        // WriteWithStatusParams leaves out "RespLength", so "RespDataOffset" sits at position 4
        // rather than 5 as in WriteWithReadParams1, and "OutputBufferSize" sits at 5 rather than
        // 6.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__Descriptor = Descriptor.MessageTypes[7];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__Descriptor,
                new string[] { "WriteAddress", "ReqLength", "ReqDataOffset", "ReqData", "RespDataOffset", "OutputBufferSize", });
        // GetInputDataParams and SetOutputDataParams, just below, share "BufferOffset" and
        // "Length" at positions 0 and 1. They differ only in the third name: "OutputBufferSize"
        // here and "Data" there.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__Descriptor = Descriptor.MessageTypes[8];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__Descriptor,
                new string[] { "BufferOffset", "Length", "OutputBufferSize", });
        // SetOutputDataParams at index 9 binds three names, and "Data" goes to field 2 of
        // MessageTypes[9].
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__Descriptor = Descriptor.MessageTypes[9];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__Descriptor,
                new string[] { "BufferOffset", "Length", "Data", });
        // GetProgrammerChannelLevelsResponse binds nine names to MessageTypes[10]. "SignalLevel"
        // is position 0 and "Antenna" is position 8, so inserting a name in the middle would shift
        // every later binding.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__Descriptor = Descriptor.MessageTypes[10];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__Descriptor,
                new string[] { "SignalLevel", "NoiseLevel", "BatteryLevel", "BatteryPercent", "WirelessChannel", "AlternateChannelId", "BestDiscChannelId", "LastTimeHeardFrom", "Antenna", });
        // SetProgrammerChannelParams binds "Channel" to field 0 and "Address" to field 1 of
        // MessageTypes[11]. This is the reverse of the name order used in the read and write
        // parameter types.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__Descriptor = Descriptor.MessageTypes[11];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__Descriptor,
                new string[] { "Channel", "Address", });
        // EnableLoggingParams at index 12 binds two names: "EnableLogging" at position 0 and
        // "FirmwareLoggingLevel" at position 1.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__Descriptor = Descriptor.MessageTypes[12];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams, global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__Descriptor,
                new string[] { "EnableLogging", "FirmwareLoggingLevel", });
        // StopAndRetrieveRemoteControlAddressesResponse at index 13 pairs "Result" with field 0
        // and "IsWellKnownAddress" with field 1.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__Descriptor = Descriptor.MessageTypes[13];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__Descriptor,
                new string[] { "Result", "IsWellKnownAddress", });
        // NameValuePair at index 14 binds "Name" and "Value" in that order. The collection type
        // that follows refers to this type by descriptor, not by position in this block.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__Descriptor = Descriptor.MessageTypes[14];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__Descriptor,
                new string[] { "Name", "Value", });
        // NameValuePairCollection at index 15 has a single name, as UlongArray and
        // DiscoverAidsResults do, so only field 0 of its descriptor is bound.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__Descriptor = Descriptor.MessageTypes[15];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__Descriptor,
                new string[] { "NameValuePair", });
        // AidDiscoveryData at index 16 binds eleven names, the longest list here. "Id" pairs with
        // field 0 and "TimeSinceHeardFrom" with field 10.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__Descriptor = Descriptor.MessageTypes[16];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData, global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__Descriptor,
                new string[] { "Id", "VendorData", "LastChannelId", "NumRespOnVertAntenna", "NumRespOnHorizAntenna", "SelfAnnounced", "AvgSignalLevel", "AvgNoiseLevel", "BatteryLevel", "BatteryPercent", "TimeSinceHeardFrom", });
        // DiscoverAidsResults is the last type, at index 17. A message added to the schema needs a
        // new field pair above and a block here at the next index, following the declaration order
        // in the bytes.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__Descriptor = Descriptor.MessageTypes[17];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults, global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__Descriptor,
                new string[] { "Data", });
        // Returning null tells the library that no extension registry is needed. The library then
        // keeps the descriptor as first parsed instead of re-parsing the bytes with extensions.
        return null;
      };
      // Parses and cross-links the descriptor from the bytes, then invokes the assigner. The empty
      // array means no other file descriptors are supplied, so every type the schema refers to
      // must be defined within these same bytes.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          }, assigner);
    }
    #endregion
    
  }
}

#endregion Designer generated code
