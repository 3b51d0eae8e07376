// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: ties a message class to its descriptor.
using Google.ProtocolBuffers.Descriptors;

namespace Google.ProtocolBuffers.FieldAccess
{
    public sealed class FieldAccessorTable<TMessage, TBuilder>
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        public FieldAccessorTable(MessageDescriptor descriptor, string[] propertyNames)
        {
            ThrowHelper.ThrowIfNull(descriptor, "descriptor");
            if (propertyNames.Length != descriptor.FieldCount)
                throw new System.ArgumentException("Message " + descriptor.Name + " has " + descriptor.FieldCount + " fields but " + propertyNames.Length + " property names were given.");
            Descriptor = descriptor;
        }

        public MessageDescriptor Descriptor { get; }
    }
}
