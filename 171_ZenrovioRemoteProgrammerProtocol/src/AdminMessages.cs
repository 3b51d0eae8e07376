// File-level class of AdminMessages.proto, which was missing: InitiateProgrammingSessionResponse reads its descriptor
// and accessor table here. The schema is ../proto/AdminMessages.proto; its serialized form is embedded below.
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {

  public static class AdminMessages {
  
    internal static pbd::MessageDescriptor internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor;
    internal static pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse.Builder> internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__FieldAccessorTable;
    #region Descriptor
    private static pbd::FileDescriptor descriptor;

    public static void RegisterAllExtensions(pb::ExtensionRegistry registry) {
    }
    public static pbd::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    static AdminMessages() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          "ChNBZG1pbk1lc3NhZ2VzLnByb3RvEitaZW5yb3Zpby5SZW1vdGVQcm9ncmFt" +
          "bWVyLlByb3RvY29sLk1lc3NhZ2VzIs4BCiJJbml0aWF0ZVByb2dyYW1taW5n" +
          "U2Vzc2lvblJlc3BvbnNlEl8KCHJlc3BvbnNlGAEgAigOMjkuWmVucm92aW8u" +
          "UmVtb3RlUHJvZ3JhbW1lci5Qcm90b2NvbC5NZXNzYWdlcy5SZXNwb25zZVR5" +
          "cGU6CEFwcHJvdmVkUghyZXNwb25zZRJHCiBwcm9ncmFtbWluZ19zZXNzaW9u" +
          "X2NoYW5uZWxfbmFtZRgCIAEoCVIdcHJvZ3JhbW1pbmdTZXNzaW9uQ2hhbm5l" +
          "bE5hbWUqVAoMUmVzcG9uc2VUeXBlEgwKCEFwcHJvdmVkEAESCgoGRGVuaWVk" +
          "EAISCwoHUGVuZGluZxADEgwKCENhbmNlbGVkEAQSDwoLQmFkUGFzc3dvcmQQ" +
          "BQ==");
      pbd::FileDescriptor.InternalDescriptorAssigner assigner = delegate(pbd::FileDescriptor root) {
        descriptor = root;
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor = Descriptor.MessageTypes[0];
        internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__FieldAccessorTable =
            new pb::FieldAccess.FieldAccessorTable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse, global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionResponse.Builder>(internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor,
                new string[] { "Response", "ProgrammingSessionChannelName", });
        return null;
      };
      pbd::FileDescriptor.InternalBuildGeneratedFileFrom(descriptorData,
          new pbd::FileDescriptor[] {
          }, assigner);
    }
    #endregion
    
  }
}
