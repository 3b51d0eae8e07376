// File-level class of AdminMessages.proto: InitiateProgrammingSessionResponse reads its descriptor
// and accessor table here, and so do the admin messages that Zenrovio.Hia.HardwareProgrammer.Remote sends and reads (AdminMessagesTypes.cs).
// The schema is ../proto/AdminMessages.proto; its serialized form is embedded below.
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {

  /// <summary>
  /// Holds the parsed descriptor of AdminMessages.proto and, for each message type, its message
  /// descriptor and reflection accessor table. All of these fields stay null until the static
  /// constructor below has run.
  /// </summary>
  public static class AdminMessages {
  
    /// <summary>
    /// Set only inside the assigner below. InitiateProgrammingSessionResponse returns this field
    /// from its Descriptor, and the accessor table on the next line backs that class's
    /// reflection-based field access.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__FieldAccessorTable;
    /// <summary>
    /// The pair for ProgrammerInfo. ProgrammerInfo's static constructor reads
    /// AdminMessages.Descriptor, so this pair is assigned before ProgrammerInfo.Descriptor can be
    /// read.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__FieldAccessorTable;
    /// <summary>
    /// The pair for GetProgrammersRequest. Its accessor table is built from an empty name list
    /// because the message has no fields.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__FieldAccessorTable;
    /// <summary>
    /// The pair for GetProgrammersResponse. Its accessor table lists one property, ProgrammerInfos,
    /// for the single repeated field.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__FieldAccessorTable;
    /// <summary>
    /// The pair for DetectRequest and, on the next lines, DetectResponse. Each of their tables
    /// names one property.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__FieldAccessorTable;
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__FieldAccessorTable;
    /// <summary>
    /// The pair for InitiateProgrammingSessionRequest. Like every pair here, it is written once by
    /// the assigner and only read afterwards.
    /// </summary>
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__FieldAccessorTable;
    #region Descriptor
    /// <summary>
    /// Root descriptor of the whole schema file. The assigner sets it, so Descriptor returns null
    /// only while the static constructor is still running.
    /// </summary>
    private static pbd::FileDescriptor descriptor;

    /// <summary>
    /// Has nothing to register because the schema declares no extensions. Callers can still pass a
    /// registry so every message file is set up the same way.
    /// </summary>
    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    /// <summary>
    /// Reading this property runs the static constructor if it has not run yet. The message classes
    /// rely on that to make the static fields ready.
    /// </summary>
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Runs once, before any member of the class is first used. It decodes the embedded schema,
    /// builds the file descriptor from it, and then fills every static field through the assigner.
    /// </summary>
    static AdminMessages() {
      // Base64 of the serialized schema descriptor. It must agree with AdminMessages.proto and
      // with the message classes, because field numbers, types and required flags all come from
      // it. Any change to the schema means replacing this whole string, not editing parts of it.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChNBZG1pbk1lc3NhZ2VzLnByb3RvEitaZW5yb3Zpby5SZW1vdGVQcm9ncmFt" +
          "bWVyLlByb3RvY29sLk1lc3NhZ2VzIs4BCiJJbml0aWF0ZVByb2dyYW1taW5n" +
          "U2Vzc2lvblJlc3BvbnNlEl8KCHJlc3BvbnNlGAEgAigOMjkuWmVucm92aW8u" +
          "UmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5SZXNwb25zZVR5" +
          "cGU6CEFwcHJvdmVkUghyZXNwb25zZRJHCiBwcm9ncmFtbWluZ19zZXNzaW9u" +
          "X2NoYW5uZWxfbmFtZRgCIAEoCVIdcHJvZ3JhbW1pbmdTZXNzaW9uQ2hhbm5l" +
          "bE5hbWUi3wMKDlByb2dyYW1tZXJJbmZvEiMKDXByb2dyYW1tZXJfaWQYASAC" +
          "KAxSDHByb2dyYW1tZXJJZBIfCgtjdXN0b21fbmFtZRgCIAEoCVIKY3VzdG9t" +
          "TmFtZRIjCg1sb2NhdGlvbl9jb2RlGAMgAigJUgxsb2NhdGlvbkNvZGUSIwoN" +
          "bG9jYXRpb25fbmFtZRgEIAEoCVIMbG9jYXRpb25OYW1lEjcKGGlzX2lfd2ly" +
          "ZWxlc3NfcHJvZ3JhbW1lchgFIAEoCFIVaXNJV2lyZWxlc3NQcm9ncmFtbWVy" +
          "EkIKHmlzX2lfd2lyZWxlc3NfcHJvZ3JhbW1lcl9kZWJ1ZxgGIAEoCFIaaXNJ" +
          "V2lyZWxlc3NQcm9ncmFtbWVyRGVidWcSJwoPcHJvZ3JhbW1lcl90eXBlGAcg" +
          "ASgJUg5wcm9ncmFtbWVyVHlwZRIjCg1zZXJpYWxfbnVtYmVyGAggASgJUgxz" +
          "ZXJpYWxOdW1iZXISKQoQcHJvdG9jb2xfdmVyc2lvbhgJIAIoCVIPcHJvdG9j" +
          "b2xWZXJzaW9uEhoKCWlzX2luX3VzZRgKIAEoCFIHaXNJblVzZRIrChFyZXF1" +
          "aXJlc19wYXNzd29yZBgLIAEoCFIQcmVxdWlyZXNQYXNzd29yZCIXChVHZXRQ" +
          "cm9ncmFtbWVyc1JlcXVlc3QigAEKFkdldFByb2dyYW1tZXJzUmVzcG9uc2US" +
          "ZgoQcHJvZ3JhbW1lcl9pbmZvcxgBIAMoCzI7LlplbnJvdmlvLlJlbW90ZVBy" +
          "b2dyYW1tZXIuUHJvdG9jb2wuTWVzc2FnZXMuUHJvZ3JhbW1lckluZm9SD3By" +
          "b2dyYW1tZXJJbmZvcyI0Cg1EZXRlY3RSZXF1ZXN0EiMKDXByb2dyYW1tZXJf" +
          "aWQYASACKAxSDHByb2dyYW1tZXJJZCIxCg5EZXRlY3RSZXNwb25zZRIfCgtp" +
          "c19kZXRlY3RlZBgBIAIoCFIKaXNEZXRlY3RlZCLFAQohSW5pdGlhdGVQcm9n" +
          "cmFtbWluZ1Nlc3Npb25SZXF1ZXN0EiEKDG1hY2hpbmVfbmFtZRgBIAIoCVIL" +
          "bWFjaGluZU5hbWUSIwoNcHJvZ3JhbW1lcl9pZBgCIAIoDFIMcHJvZ3JhbW1l" +
          "cklkEh0KCnNlc3Npb25faWQYAyACKAxSCXNlc3Npb25JZBIaCghwYXNzd29y" +
          "ZBgEIAEoCVIIcGFzc3dvcmQSHQoGY2FuY2VsGAUgASgIOgVmYWxzZVIGY2Fu" +
          "Y2VsKlQKDFJlc3BvbnNlVHlwZRIMCghBcHByb3ZlZBABEgoKBkRlbmllZBAC" +
          "EgsKB1BlbmRpbmcQAxIMCghDYW5jZWxlZBAEEg8KC0JhZFBhc3N3b3JkEAU=");
      // The library calls this delegate once it has built the root descriptor. It stores the root
      // first because every following line reads Descriptor.
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        // MessageTypes is in the order the messages are declared in the schema, so index 0 must
        // stay the session response. Reordering messages in the schema shifts every index used
        // below.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor = Descriptor.MessageTypes[0];
        // The name array lists C# property names in field-number order. The table resolves each
        // name to the Has, get and set members of the message and its builder, so renaming one of
        // those properties breaks reflection access through this table.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor,
                new string[] { "Response", "ProgrammingSessionChannelName", });
        // Index 1. Its eleven names must follow field numbers 1 to 11, the same order
        // ProgrammerInfo uses in WriteTo and in its parse loop.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__Descriptor = Descriptor.MessageTypes[1];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__Descriptor,
                new string[] { "ProgrammerId", "CustomName", "LocationCode", "LocationName", "IsIWirelessProgrammer", "IsIWirelessProgrammerDebug", "ProgrammerType", "SerialNumber", "ProtocolVersion", "IsInUse", "RequiresPassword", });
        // Index 2. The name array is empty because GetProgrammersRequest has no fields.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__Descriptor = Descriptor.MessageTypes[2];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__Descriptor,
                new string[] { });
        // Index 3. There is one name because the message has one repeated field.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__Descriptor = Descriptor.MessageTypes[3];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__Descriptor,
                new string[] { "ProgrammerInfos", });
        // Index 4. There is one name for the single bytes field that holds a programmer id.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__Descriptor = Descriptor.MessageTypes[4];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__Descriptor,
                new string[] { "ProgrammerId", });
        // Index 5. There is one name for the single bool field.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__Descriptor = Descriptor.MessageTypes[5];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__Descriptor,
                new string[] { "IsDetected", });
        // Index 6. There are five names for fields 1 to 5; optional and required fields are listed
        // alike, in number order.
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__Descriptor = Descriptor.MessageTypes[6];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__Descriptor,
                new string[] { "MachineName", "ProgrammerId", "SessionId", "Password", "Cancel", });
        // Returning null tells the library that there is no extension registry to apply to this
        // file.
        return null;
      };
      // The empty dependency array means the schema imports no other .proto file. The call builds
      // the file descriptor from descriptorData and then invokes the assigner with it.
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          }, assigner);
    }
    #endregion
    
  }
}
