// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: a .proto file's schema, read from the serialized FileDescriptorProto that generated code embeds.
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.Reflection;

namespace Google.ProtocolBuffers.Descriptors
{
    public sealed class FileDescriptor
    {
        public delegate ExtensionRegistry InternalDescriptorAssigner(FileDescriptor descriptor);

        private FileDescriptor(FileDescriptorProto proto)
        {
            Name = proto.Name;
            MessageTypes = proto.MessageType
                .Select(m => new MessageDescriptor(m.Name, m.Field.Count))
                .ToList().AsReadOnly();
        }

        public string Name { get; }
        public IList<MessageDescriptor> MessageTypes { get; }

        /// <summary>Parses the embedded schema, checks its imports against the given files and hands it to the assigner.</summary>
        public static FileDescriptor InternalBuildGeneratedFileFrom(byte[] descriptorData, FileDescriptor[] dependencies, InternalDescriptorAssigner descriptorAssigner)
        {
            FileDescriptorProto proto = FileDescriptorProto.Parser.ParseFrom(descriptorData);
            if (proto.Dependency.Count != dependencies.Length)
                throw new ArgumentException(proto.Name + " imports " + proto.Dependency.Count + " files but " + dependencies.Length + " were given.");
            for (int i = 0; i < dependencies.Length; i++)
            {
                if (dependencies[i] == null || dependencies[i].Name != proto.Dependency[i])
                    throw new ArgumentException(proto.Name + " imports " + proto.Dependency[i] + ", which was not given in its place.");
            }
            var file = new FileDescriptor(proto);
            descriptorAssigner(file);
            return file;
        }
    }

    public sealed class MessageDescriptor
    {
        internal MessageDescriptor(string name, int fieldCount)
        {
            Name = name;
            FieldCount = fieldCount;
        }

        public string Name { get; }
        internal int FieldCount { get; }
    }
}
