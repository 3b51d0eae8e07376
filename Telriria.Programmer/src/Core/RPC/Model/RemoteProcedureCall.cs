/*
 * Holds one remote procedure call message (id, call type, name, status code, raw payload, creation
 * timestamp and expired flag) and converts it to and from the Protocol Buffers binary wire format.
 * Reading goes through Parser or MergeFrom(CodedInputStream), which hand the stream back to
 * InternalMergeFrom. Writing goes through WriteTo into InternalWriteTo, and CalculateSize gives
 * the byte count beforehand. Fields holding their default value are skipped on the wire. Tags the
 * switch does not know are kept in _unknownFields, so they survive a read-then-write round trip.
 */
namespace Telriria.Programmer.Core.RPC.Model
{
    internal sealed class RemoteProcedureCall : Google.Protobuf.IMessage<RemoteProcedureCall>, global::System.IEquatable<RemoteProcedureCall>, Google.Protobuf.IDeepCloneable<RemoteProcedureCall>, Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Stays null until an unrecognised tag is read or merged in. Equality, hashing, sizing and
        /// writing all treat null as having no extra fields.
        /// </summary>
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        /// <summary>
        /// Field numbers 1 to 7 all fit in a one-byte tag, which is why CalculateSize adds 1 for
        /// each field that is present.
        /// </summary>
        public const int IdFieldNumber = 1;
        private global::System.Int32 id_;
        public const int TypeFieldNumber = 2;
        public const int NameFieldNumber = 3;
        public const int StatusCodeFieldNumber = 4;
        private global::System.Int32 statusCode_;
        public const int BytesFieldNumber = 5;
        public const int CreatedFieldNumber = 6;
        /// <summary>
        /// Null means the timestamp is absent. Unlike the other fields it is a nested message, so
        /// it is cloned and merged rather than copied.
        /// </summary>
        private Google.Protobuf.WellKnownTypes.Timestamp created_;
        public const int ExpiredFieldNumber = 7;
        private global::System.Boolean expired_;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static global::Google.Protobuf.MessageParser<RemoteProcedureCall> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor {
            // Returns entry 0 of the reflection descriptor's message types, and the class relies
            // on that entry describing this message.
            get { return global::Telriria.Programmer.Core.RPC.Model.RpcModelsReflection.Descriptor.MessageTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RemoteProcedureCall() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RemoteProcedureCall(RemoteProcedureCall other) : this() {
            // Strings and ByteString values are immutable, so sharing them is enough. Only the
            // Timestamp and the unknown field set get their own copies, so later edits to the
            // clone do not reach the source.
            id_ = other.id_;
            type_ = other.type_;
            name_ = other.name_;
            statusCode_ = other.statusCode_;
            bytes_ = other.bytes_;
            created_ = other.created_ != null ? other.created_.Clone() : null;
            expired_ = other.expired_;
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public RemoteProcedureCall Clone() {
            return new RemoteProcedureCall(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Int32 Id {
            get { return id_; }
            set {
                id_ = value;
            }
        }

        /// <summary>
        /// The default is RpcRequest, and that value is never written to the wire. A reader that
        /// sees no field 2 therefore gets RpcRequest back.
        /// </summary>
        private RPCType type_ = global::Telriria.Programmer.Core.RPC.Model.RPCType.RpcRequest;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Telriria.Programmer.Core.RPC.Model.RPCType Type {
            get { return type_; }
            set {
                type_ = value;
            }
        }

        private string name_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Name {
            get { return name_; }
            set {
                // CheckNotNull throws ArgumentNullException on null, so Name is never null and the
                // Name.Length checks elsewhere need no null guard.
                name_ = Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Int32 StatusCode {
            get { return statusCode_; }
            set {
                statusCode_ = value;
            }
        }

        private Google.Protobuf.ByteString bytes_ = Google.Protobuf.ByteString.Empty;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Google.Protobuf.ByteString Bytes {
            get { return bytes_; }
            set {
                // Null is rejected here as well, so an empty payload is ByteString.Empty rather
                // than null.
                bytes_ = Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public Google.Protobuf.WellKnownTypes.Timestamp Created {
            get { return created_; }
            set {
                // Accepts null, which removes the timestamp from the encoded message.
                created_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Boolean Expired {
            get { return expired_; }
            set {
                expired_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
            return Equals(other as RemoteProcedureCall);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(RemoteProcedureCall other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }
            if (ReferenceEquals(other, this)) {
                return true;
            }
            if (Id != other.Id) return false;
            if (Type != other.Type) return false;
            if (Name != other.Name) return false;
            if (StatusCode != other.StatusCode) return false;
            if (Bytes != other.Bytes) return false;
            if (!object.Equals(Created, other.Created)) return false;
            if (Expired != other.Expired) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
            // XORs in only non-default fields, so messages that are equal by Equals also hash the
            // same. For example, a message with only Id = 5 hashes to 1 ^ 5.GetHashCode(), which
            // is 4.
            int hash = 1;
            if (Id != 0) hash ^= Id.GetHashCode();
            if (Type != global::Telriria.Programmer.Core.RPC.Model.RPCType.RpcRequest) hash ^= Type.GetHashCode();
            if (Name.Length != 0) hash ^= Name.GetHashCode();
            if (StatusCode != 0) hash ^= StatusCode.GetHashCode();
            if (Bytes.Length != 0) hash ^= Bytes.GetHashCode();
            if (created_ != null) hash ^= Created.GetHashCode();
            if (Expired != false) hash ^= Expired.GetHashCode();
            if (_unknownFields != null) {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
            // Produces JSON text through the library's diagnostic formatter, for logs and
            // debugging.
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(Google.Protobuf.CodedOutputStream output) {
            // WriteRawMessage routes back into InternalWriteTo below.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        void Google.Protobuf.IBufferMessage.InternalWriteTo(ref Google.Protobuf.WriteContext output) {
            // Each tag is the field number shifted left three bits plus the wire type: Id is
            // 1<<3|0 = 8, Name is 3<<3|2 = 26, Created is 6<<3|2 = 50 and Expired is 7<<3|0 = 56.
            // Fields at their default are omitted, matching the checks in CalculateSize.
            if (Id != 0) {
                output.WriteRawTag(8);
                output.WriteInt32(Id);
            }
            if (Type != global::Telriria.Programmer.Core.RPC.Model.RPCType.RpcRequest) {
                output.WriteRawTag(16);
                output.WriteEnum((int) Type);
            }
            if (Name.Length != 0) {
                output.WriteRawTag(26);
                output.WriteString(Name);
            }
            if (StatusCode != 0) {
                output.WriteRawTag(32);
                output.WriteInt32(StatusCode);
            }
            if (Bytes.Length != 0) {
                output.WriteRawTag(42);
                output.WriteBytes(Bytes);
            }
            if (created_ != null) {
                output.WriteRawTag(50);
                output.WriteMessage(Created);
            }
            if (Expired != false) {
                output.WriteRawTag(56);
                output.WriteBool(Expired);
            }
            // Unknown fields go last, so a message that was read with extra tags writes them back
            // out.
            if (_unknownFields != null) {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
            // Each present field costs one tag byte plus its encoded value. For example, Id = 300
            // needs a two-byte varint, giving 3 bytes, while a negative Int32 is encoded in ten
            // bytes.
            int size = 0;
            if (Id != 0) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(Id);
            }
            if (Type != global::Telriria.Programmer.Core.RPC.Model.RPCType.RpcRequest) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeEnumSize((int) Type);
            }
            if (Name.Length != 0) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeStringSize(Name);
            }
            if (StatusCode != 0) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt32Size(StatusCode);
            }
            if (Bytes.Length != 0) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeBytesSize(Bytes);
            }
            if (created_ != null) {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(Created);
            }
            if (Expired != false) {
                // A true bool takes one tag byte plus a single varint byte.
                size += 1 + 1;
            }
            if (_unknownFields != null) {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(RemoteProcedureCall other) {
            if (other == null) {
                return;
            }
            if (other.Id != 0) {
                Id = other.Id;
            }
            if (other.Type != global::Telriria.Programmer.Core.RPC.Model.RPCType.RpcRequest) {
                Type = other.Type;
            }
            if (other.Name.Length != 0) {
                Name = other.Name;
            }
            if (other.StatusCode != 0) {
                StatusCode = other.StatusCode;
            }
            if (other.Bytes.Length != 0) {
                Bytes = other.Bytes;
            }
            if (other.created_ != null) {
                // Created is merged into the existing Timestamp instead of being replaced, and an
                // empty one is created first if none exists.
                if (created_ == null) {
                    Created = new Google.Protobuf.WellKnownTypes.Timestamp();
                }
                Created.MergeFrom(other.Created);
            }
            if (other.Expired != false) {
                Expired = other.Expired;
            }
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(Google.Protobuf.CodedInputStream input) {
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        void Google.Protobuf.IBufferMessage.InternalMergeFrom(ref Google.Protobuf.ParseContext input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                switch(tag) {
                    default:
                        // Tags with no case here are stored rather than dropped. This includes a
                        // known field number sent with a different wire type, such as tag 9 for
                        // field 1.
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                    case 8: {
                        Id = input.ReadInt32();
                        break;
                    }
                    case 16: {
                        // The enum value is cast without a range check, so a number the enum does
                        // not name is kept as that number.
                        Type = (global::Telriria.Programmer.Core.RPC.Model.RPCType) input.ReadEnum();
                        break;
                    }
                    case 26: {
                        Name = input.ReadString();
                        break;
                    }
                    case 32: {
                        StatusCode = input.ReadInt32();
                        break;
                    }
                    case 42: {
                        Bytes = input.ReadBytes();
                        break;
                    }
                    case 50: {
                        if (created_ == null) {
                            Created = new Google.Protobuf.WellKnownTypes.Timestamp();
                        }
                        input.ReadMessage(Created);
                        break;
                    }
                    case 56: {
                        Expired = input.ReadBool();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The parser builds each result by creating an empty instance and merging the input into
        /// it.
        /// </summary>
        private static readonly global::Google.Protobuf.MessageParser<RemoteProcedureCall> _parser = new global::Google.Protobuf.MessageParser<RemoteProcedureCall>(() => new RemoteProcedureCall());
    }
}
