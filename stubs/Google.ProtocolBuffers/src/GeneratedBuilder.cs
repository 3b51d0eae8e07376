// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: base of the generated builders; parsing goes through Google.Protobuf.
using System;
using System.Collections.Generic;
using System.IO;
using Google.ProtocolBuffers.Descriptors;

namespace Google.ProtocolBuffers
{
    public abstract class GeneratedBuilder<TMessage, TBuilder> : IBuilder
        where TMessage : GeneratedMessage<TMessage, TBuilder>
        where TBuilder : GeneratedBuilder<TMessage, TBuilder>, new()
    {
        protected abstract TBuilder ThisBuilder { get; }
        protected abstract TMessage MessageBeingBuilt { get; }
        public abstract TBuilder Clear();
        public abstract TBuilder Clone();
        public abstract MessageDescriptor DescriptorForType { get; }
        public abstract TMessage DefaultInstanceForType { get; }
        public abstract TMessage BuildPartial();
        public abstract TBuilder MergeFrom(TMessage other);
        public abstract TBuilder MergeFrom(CodedInputStream input);
        public abstract TBuilder MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry);

        public bool IsInitialized => MessageBeingBuilt.IsInitialized;

        public UnknownFieldSet UnknownFields
        {
            get { return MessageBeingBuilt.UnknownFields; }
            set { MessageBeingBuilt.UnknownFields = value; }
        }

        /// <summary>Merges a message of another class but the same type: its fields are read back from its wire form.</summary>
        public virtual TBuilder MergeFrom(IMessage other)
        {
            ThrowHelper.ThrowIfNull(other, "other");
            if (other.DescriptorForType != DescriptorForType)
                throw new ArgumentException("MergeFrom(IMessage) can only merge messages of the same type.");
            return MergeFrom(other.ToByteArray());
        }

        public TBuilder MergeFrom(ByteString data) => MergeFrom(data, ExtensionRegistry.Empty);

        public TBuilder MergeFrom(ByteString data, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(data, "data");
            return MergeFrom(data.ToByteArray(), extensionRegistry);
        }

        public TBuilder MergeFrom(byte[] data) => MergeFrom(data, ExtensionRegistry.Empty);

        public TBuilder MergeFrom(byte[] data, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(data, "data");
            return MergeFrom(new CodedInputStream(new Google.Protobuf.CodedInputStream(data)), extensionRegistry);
        }

        public TBuilder MergeFrom(Stream input) => MergeFrom(input, ExtensionRegistry.Empty);

        public TBuilder MergeFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(input, "input");
            return MergeFrom(new CodedInputStream(new Google.Protobuf.CodedInputStream(input, true)), extensionRegistry);
        }

        public TBuilder MergeDelimitedFrom(Stream input) => MergeDelimitedFrom(input, ExtensionRegistry.Empty);

        /// <summary>Reads a varint length and then exactly that many bytes as one message.</summary>
        public TBuilder MergeDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            ThrowHelper.ThrowIfNull(input, "input");
            int size = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = input.ReadByte();
                if (b < 0 || shift > 28)
                    throw new InvalidProtocolBufferException("Truncated or malformed length prefix.");
                size |= (b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                    break;
            }
            byte[] data = new byte[size];
            for (int read = 0; read < size; )
            {
                int n = input.Read(data, read, size - read);
                if (n <= 0)
                    throw new InvalidProtocolBufferException("The stream ended inside a delimited message.");
                read += n;
            }
            return MergeFrom(data, extensionRegistry);
        }

        public TMessage Build()
        {
            if (!IsInitialized)
                throw new UninitializedMessageException(DescriptorForType.Name);
            return BuildPartial();
        }

        /// <summary>Like Build, but a missing required field is a parse error.</summary>
        public TMessage BuildParsed()
        {
            if (!IsInitialized)
                throw new InvalidProtocolBufferException("Message " + DescriptorForType.Name + " is missing required fields.");
            return BuildPartial();
        }

        public TBuilder MergeUnknownFields(UnknownFieldSet unknownFields)
        {
            UnknownFields = UnknownFieldSet.CreateBuilder(UnknownFields).MergeFrom(unknownFields).Build();
            return ThisBuilder;
        }

        /// <summary>
        /// Unlike the library's version, which passes the tag on and returns a bool, this returns
        /// nothing and leaves the tag and registry unused. Google.Protobuf takes the field's wire
        /// type from the tag its stream read last, so this call must come right after the ReadTag
        /// that produced the tag, with no read in between.
        /// </summary>
        protected void ParseUnknownField(CodedInputStream input, UnknownFieldSet.Builder unknownFields, ExtensionRegistry extensionRegistry, uint tag)
        {
            unknownFields.MergeFieldFrom(input);
        }

        protected void AddRange<T>(IEnumerable<T> source, IList<T> destination)
        {
            ThrowHelper.ThrowIfNull(source, "source");
            foreach (T element in source)
            {
                ThrowHelper.ThrowIfNull(element, "source");
                destination.Add(element);
            }
        }

        void IBuilder.MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry) => MergeFrom(input, extensionRegistry);
    }
}
