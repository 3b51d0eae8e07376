// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: fields a message does not know, kept by Google.Protobuf's UnknownFieldSet so they survive a round trip.
using G = Google.Protobuf;

namespace Google.ProtocolBuffers
{
    public sealed class UnknownFieldSet
    {
        public static readonly UnknownFieldSet DefaultInstance = new UnknownFieldSet(null);

        private readonly G.UnknownFieldSet fields;

        private UnknownFieldSet(G.UnknownFieldSet fields)
        {
            this.fields = fields;
        }

        public int SerializedSize => fields == null ? 0 : fields.CalculateSize();

        public void WriteTo(CodedOutputStream output)
        {
            if (fields != null)
                fields.WriteTo(output.Inner);
        }

        public static Builder CreateBuilder(UnknownFieldSet original) => new Builder(original);

        public sealed class Builder
        {
            private G.UnknownFieldSet fields;

            internal Builder(UnknownFieldSet original)
            {
                fields = original == null || original.fields == null ? null : G.UnknownFieldSet.Clone(original.fields);
            }

            public UnknownFieldSet Build() => fields == null ? DefaultInstance : new UnknownFieldSet(G.UnknownFieldSet.Clone(fields));

            public Builder MergeFrom(UnknownFieldSet other)
            {
                if (other != null && other.fields != null)
                    fields = G.UnknownFieldSet.MergeFrom(fields, other.fields);
                return this;
            }

            /// <summary>Keeps a varint field, e.g. an enum number the message does not define.</summary>
            public Builder MergeVarintField(int number, ulong value)
            {
                byte[] buffer = new byte[G.CodedOutputStream.ComputeTagSize(number) + G.CodedOutputStream.ComputeUInt64Size(value)];
                var output = new G.CodedOutputStream(buffer);
                output.WriteTag(number, G.WireFormat.WireType.Varint);
                output.WriteUInt64(value);
                output.Flush();
                var input = new G.CodedInputStream(buffer);
                input.ReadTag();
                fields = G.UnknownFieldSet.MergeFieldFrom(fields, input);
                return this;
            }

            /// <summary>Reads the value of the field whose tag was just read.</summary>
            internal void MergeFieldFrom(CodedInputStream input)
            {
                fields = CodedInputStream.Wrap(() => G.UnknownFieldSet.MergeFieldFrom(fields, input.Inner));
            }
        }
    }
}
