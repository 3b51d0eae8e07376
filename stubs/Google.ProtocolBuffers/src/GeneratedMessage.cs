// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: base of the generated message classes.
using Google.ProtocolBuffers.Descriptors;

namespace Google.ProtocolBuffers
{
    public abstract class GeneratedMessage<TMessage, TBuilder> : IMessage
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        private UnknownFieldSet unknownFields = UnknownFieldSet.DefaultInstance;

        public abstract TMessage DefaultInstanceForType { get; }
        protected abstract TMessage ThisMessage { get; }
        protected abstract FieldAccess.FieldAccessorTable<TMessage, TBuilder> InternalFieldAccessors { get; }
        public abstract bool IsInitialized { get; }
        public abstract int SerializedSize { get; }
        public abstract void WriteTo(CodedOutputStream output);
        public abstract TBuilder ToBuilder();
        public abstract TBuilder CreateBuilderForType();

        public MessageDescriptor DescriptorForType => InternalFieldAccessors.Descriptor;

        public UnknownFieldSet UnknownFields
        {
            get { return unknownFields; }
            internal set { unknownFields = value ?? UnknownFieldSet.DefaultInstance; }
        }

        public byte[] ToByteArray()
        {
            byte[] result = new byte[SerializedSize];
            var inner = new Google.Protobuf.CodedOutputStream(result);
            WriteTo(new CodedOutputStream(inner));
            inner.Flush();
            inner.CheckNoSpaceLeft();
            return result;
        }
    }
}
