// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: what every message offers its builders and streams.
using Google.ProtocolBuffers.Descriptors;

namespace Google.ProtocolBuffers
{
    public interface IMessage
    {
        MessageDescriptor DescriptorForType { get; }
        bool IsInitialized { get; }
        int SerializedSize { get; }
        void WriteTo(CodedOutputStream output);
        byte[] ToByteArray();
    }

    /// <summary>A builder that a nested message is read into (see CodedInputStream.ReadMessage).</summary>
    public interface IBuilder
    {
        void MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry);
    }
}
