// File-level class of SoundPointMessages.proto: the SoundPoint plugin messages of Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint read
// their descriptors and accessor tables here. The schema is ../../proto/SoundPointMessages.proto; its serialized form is embedded below.
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
namespace Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages {

  public static class SoundPointMessages {

    /// <summary>
    /// Each message type gets a pair of static fields: a MessageDescriptor, taken by index from the
    /// file descriptor's MessageTypes list, and a FieldAccessorTable built from that descriptor.
    /// Both stay null until the static constructor runs. They are static members of this class, so
    /// any read of one first triggers that constructor, and a reader never sees them unset.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__Descriptor;
    /// <summary>
    /// The generic arguments tie the descriptor to one C# message type and its Builder. Access to
    /// fields by descriptor, rather than through typed properties, goes through this table.
    /// </summary>
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__FieldAccessorTable;
    /// <summary>
    /// The table for StartSessionResponse lists one property name, ErrorCode. Its descriptor is
    /// therefore expected to expose exactly one field.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__FieldAccessorTable;
    /// <summary>
    /// EndSessionRequest, like StartSessionRequest, is given an empty property list, so its
    /// accessor table maps no fields.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__FieldAccessorTable;
    /// <summary>
    /// EndSessionResponse follows the same shape as StartSessionResponse, with a single ErrorCode
    /// property.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__FieldAccessorTable;
    /// <summary>
    /// ConnectToRemoteRequest's table names one property, Name. The matching response names only
    /// ErrorCode.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__FieldAccessorTable;
    /// <summary>
    /// DisconnectRemoteRequest mirrors ConnectToRemoteRequest, with a Name property. Its response
    /// mirrors the connect response, with ErrorCode.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__FieldAccessorTable;
    /// <summary>
    /// SendCodeWithDataRequest is the only type here whose table lists two properties, Code then
    /// Data. That order matters because the names are paired with descriptor fields by position.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__FieldAccessorTable;
    /// <summary>
    /// SoundPointUserActionsRequest names a single UserActions property, while
    /// SoundPointUserActionsResponse below is given an empty list.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__FieldAccessorTable;
    /// <summary>
    /// SoundPointRemote sits at index 12 and names a ServiceName property.
    /// ConnectedSoundPointRemotesRequest follows at index 13 with a ConnectedRemotes property.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__FieldAccessorTable;
    #region Descriptor
    /// <summary>
    /// Backing field for the whole file's descriptor. Only the assigner delegate in the static
    /// constructor writes it. It stays null if decoding or building throws before the delegate
    /// runs.
    /// </summary>
    private static pbd::FileDescriptor descriptor;

    /// <summary>
    /// Returns the field as is. A read from outside the class forces the static constructor to
    /// finish first, so the caller gets a fully built descriptor, or a TypeInitializationException
    /// if building failed.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      // Inside the assigner this getter is read while the static constructor is still running. C#
      // does not re-enter type initialization there, so the getter simply returns whatever
      // descriptor holds at that moment.
      get { return descriptor; }
    }
    /// <summary>
    /// Runs once per application domain, and the runtime serializes type initialization across
    /// threads. The steps run in this order: decode the embedded bytes, create the assigner
    /// delegate without calling it, then pass both to the protocol buffers library. The library
    /// parses the bytes, builds the FileDescriptor and only then invokes the delegate.
    /// </summary>
    static SoundPointMessages() {
      // The concatenated literal pieces form one Base64 string. How it is split does not matter,
      // but changing any character changes the decoded schema bytes. A malformed string makes
      // FromBase64String throw FormatException. That surfaces as TypeInitializationException and
      // leaves this class unusable for the rest of the process.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChhTb3VuZFBvaW50TWVzc2FnZXMucHJvdG8SNlplbnJvdmlvLlJlbW90ZVBy" +
          "b2dyYW1tZXIuUHJvdG9jb2wuU291bmRQb2ludC5NZXNzYWdlcyIVChNTdGFy" +
          "dFNlc3Npb25SZXF1ZXN0IjUKFFN0YXJ0U2Vzc2lvblJlc3BvbnNlEh0KCmVy" +
          "cm9yX2NvZGUYASACKAVSCWVycm9yQ29kZSITChFFbmRTZXNzaW9uUmVxdWVz" +
          "dCIzChJFbmRTZXNzaW9uUmVzcG9uc2USHQoKZXJyb3JfY29kZRgBIAIoBVIJ" +
          "ZXJyb3JDb2RlIiwKFkNvbm5lY3RUb1JlbW90ZVJlcXVlc3QSEgoEbmFtZRgB" +
          "IAIoCVIEbmFtZSI4ChdDb25uZWN0VG9SZW1vdGVSZXNwb25zZRIdCgplcnJv" +
          "cl9jb2RlGAEgAigFUgllcnJvckNvZGUiLQoXRGlzY29ubmVjdFJlbW90ZVJl" +
          "cXVlc3QSEgoEbmFtZRgBIAIoCVIEbmFtZSI5ChhEaXNjb25uZWN0UmVtb3Rl" +
          "UmVzcG9uc2USHQoKZXJyb3JfY29kZRgBIAIoBVIJZXJyb3JDb2RlIkEKF1Nl" +
          "bmRDb2RlV2l0aERhdGFSZXF1ZXN0EhIKBGNvZGUYASACKAVSBGNvZGUSEgoE" +
          "ZGF0YRgCIAIoDFIEZGF0YSI5ChhTZW5kQ29kZVdpdGhEYXRhUmVzcG9uc2US" +
          "HQoKZXJyb3JfY29kZRgBIAIoBVIJZXJyb3JDb2RlIkEKHFNvdW5kUG9pbnRV" +
          "c2VyQWN0aW9uc1JlcXVlc3QSIQoMdXNlcl9hY3Rpb25zGAEgAigJUgt1c2Vy" +
          "QWN0aW9ucyIfCh1Tb3VuZFBvaW50VXNlckFjdGlvbnNSZXNwb25zZSI1ChBT" +
          "b3VuZFBvaW50UmVtb3RlEiEKDHNlcnZpY2VfbmFtZRgBIAIoCVILc2Vydmlj" +
          "ZU5hbWUimgEKIUNvbm5lY3RlZFNvdW5kUG9pbnRSZW1vdGVzUmVxdWVzdBJ1" +
          "ChFjb25uZWN0ZWRfcmVtb3RlcxgBIAMoCzJILlplbnJvdmlvLlJlbW90ZVBy" +
          "b2dyYW1tZXIuUHJvdG9jb2wuU291bmRQb2ludC5NZXNzYWdlcy5Tb3VuZFBv" +
          "aW50UmVtb3RlUhBjb25uZWN0ZWRSZW1vdGVz");
      // The library calls this delegate with the root FileDescriptor it built from descriptorData.
      // The body fills every static field declared above, each descriptor immediately followed by
      // its accessor table.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        // This assignment must come first. Every following line reads the Descriptor property,
        // which returns this field, so moving it lower would make MessageTypes be read from null
        // and throw NullReferenceException.
        descriptor = root;
        // Indexes 0 through 13 follow the order in which the message types are declared in the
        // schema. If a message is inserted or reordered there, every later index must shift to
        // match. Otherwise a C# type is bound to another type's descriptor. For example, pointing
        // SendCodeWithDataRequest at index 9 would pair its two names, Code and Data, with a
        // descriptor of a different message.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__Descriptor = Descriptor.MessageTypes[0];
        // Each table is built right after its descriptor field is set, because the constructor
        // receives that descriptor. The empty string array means StartSessionRequest has no
        // properties to map.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__Descriptor,
                new string[] { });
        // Index 1. ErrorCode is the one property paired with this descriptor's fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__Descriptor = Descriptor.MessageTypes[1];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__Descriptor,
                new string[] { "ErrorCode", });
        // Index 2, with no property names, the same as index 0.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__Descriptor = Descriptor.MessageTypes[2];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__Descriptor,
                new string[] { });
        // Index 3, again a single ErrorCode property.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__Descriptor = Descriptor.MessageTypes[3];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__Descriptor,
                new string[] { "ErrorCode", });
        // Index 4. Name is the only property mapped for ConnectToRemoteRequest.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__Descriptor = Descriptor.MessageTypes[4];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__Descriptor,
                new string[] { "Name", });
        // Index 5. ErrorCode is the response's only mapped property.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__Descriptor = Descriptor.MessageTypes[5];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__Descriptor,
                new string[] { "ErrorCode", });
        // Index 6. Name is mapped the same way as for the connect request at index 4.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__Descriptor = Descriptor.MessageTypes[6];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__Descriptor,
                new string[] { "Name", });
        // Index 7. ErrorCode is mapped as for the other responses.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__Descriptor = Descriptor.MessageTypes[7];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__Descriptor,
                new string[] { "ErrorCode", });
        // Index 8. The property list is Code then Data. Reversing it would pair each name with the
        // other field's descriptor entry.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__Descriptor = Descriptor.MessageTypes[8];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__Descriptor,
                new string[] { "Code", "Data", });
        // Index 9, with a single ErrorCode property.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__Descriptor = Descriptor.MessageTypes[9];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__Descriptor,
                new string[] { "ErrorCode", });
        // Index 10. UserActions is the one mapped property.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__Descriptor = Descriptor.MessageTypes[10];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__Descriptor,
                new string[] { "UserActions", });
        // Index 11. The empty list matches a response that carries no fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__Descriptor = Descriptor.MessageTypes[11];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__Descriptor,
                new string[] { });
        // Index 12. ServiceName is the only property of SoundPointRemote.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__Descriptor = Descriptor.MessageTypes[12];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__Descriptor,
                new string[] { "ServiceName", });
        // Index 13, the last entry in MessageTypes. ConnectedRemotes is its only mapped property.
        // Adding a message type after this one would need a new index 14 and a new pair of static
        // fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__Descriptor = Descriptor.MessageTypes[13];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest, global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__Descriptor,
                new string[] { "ConnectedRemotes", });
        // Returning null tells the library that no extension registry is needed, so it does not
        // parse the descriptor bytes a second time to pick up extensions.
        return null;
      };
      // The empty dependency array means the file descriptor is built without reference to any
      // other file descriptor. If the schema imported another file, that file's descriptor would
      // have to be listed here. When this call returns without throwing, the assigner has run and
      // every static field above is set.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          }, assigner);
    }
    #endregion

  }
}
