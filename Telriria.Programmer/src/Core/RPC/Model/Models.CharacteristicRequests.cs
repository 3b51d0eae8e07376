/*
 * Defines three Protocol Buffers request messages that carry UUID sub-messages named for a
 * peripheral, a service and characteristics, and one of them also carries a boolean flag. Each
 * class runs the same cycle. A static parser builds an empty instance, InternalMergeFrom fills it
 * tag by tag from the wire, and InternalWriteTo and CalculateSize emit and measure the same fields
 * in field-number order. A field left at its default (a null sub-message, a false flag or an empty
 * list) is neither written nor counted. Tags a class does not recognise are kept in an
 * unknown-field set, so they survive a read followed by a write. Equality, hashing, cloning and
 * merging all walk the known fields plus that unknown-field set.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code
namespace Telriria.Programmer.Core.RPC.Model
{
    #region Messages
    /// <summary>
    /// discoverCharacteristics
    /// </summary>
    internal sealed class DiscoverCharacteristicsRequest : pb::IMessage<DiscoverCharacteristicsRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// Shared by every parse of this type. The factory calls the parameterless constructor, so
        /// a parsed instance starts with null UUIDs and an empty characteristics list before any
        /// tag is applied.
        /// </summary>
        private static readonly pb::MessageParser<DiscoverCharacteristicsRequest> _parser = new pb::MessageParser<DiscoverCharacteristicsRequest>(() => new DiscoverCharacteristicsRequest());
        /// <summary>
        /// Stays null until a tag other than 10, 18 or 26 is read or merged in. Write, size,
        /// equality and hash code all check it for null before using it.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<DiscoverCharacteristicsRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Resolved by position in the ModelsReflection message list, so this index has to stay
          // aligned with that list; the two request types below use the next two positions.
          get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[14]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          // Lets code that holds only the IMessage interface reach the same static descriptor.
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DiscoverCharacteristicsRequest() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DiscoverCharacteristicsRequest(DiscoverCharacteristicsRequest other) : this() {
          // Sub-messages are cloned rather than shared, so editing the copy's PeripheralUUID or
          // ServiceUUID leaves this instance untouched; a null field stays null.
          peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
          serviceUUID_ = other.serviceUUID_ != null ? other.serviceUUID_.Clone() : null;
          // The list is never null, so it is cloned without a check. The copy gets its own list,
          // and entries added to one list do not appear in the other.
          characteristicsUUID_ = other.characteristicsUUID_.Clone();
          // Carries over the bytes of unrecognised tags, so a cloned request serialises to the
          // same extra data as the one it was copied from.
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DiscoverCharacteristicsRequest Clone() {
          return new DiscoverCharacteristicsRequest(this);
        }

        /// <summary>Field number for the "peripheralUUID" field.</summary>
        public const int PeripheralUUIDFieldNumber = 1;
        private global::Telriria.Programmer.Core.RPC.Model.UUID peripheralUUID_;
        /// <summary>
        /// in
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID PeripheralUUID {
          get { return peripheralUUID_; }
          set {
            // There is no null check, so assigning null clears the field; it is then skipped on
            // write and counts as absent in Equals.
            peripheralUUID_ = value;
          }
        }

        /// <summary>Field number for the "serviceUUID" field.</summary>
        public const int ServiceUUIDFieldNumber = 2;
        private global::Telriria.Programmer.Core.RPC.Model.UUID serviceUUID_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID ServiceUUID {
          get { return serviceUUID_; }
          set {
            serviceUUID_ = value;
          }
        }

        /// <summary>Field number for the "CharacteristicsUUID" field.</summary>
        public const int CharacteristicsUUIDFieldNumber = 3;
        /// <summary>
        /// Tag 26 is field 3 shifted left three bits (24) plus wire type 2 for length-delimited
        /// data. The codec writes that tag before each element and reads an element back through
        /// UUID.Parser.
        /// </summary>
        private static readonly pb::FieldCodec<global::Telriria.Programmer.Core.RPC.Model.UUID> _repeated_characteristicsUUID_codec
            = pb::FieldCodec.ForMessage(26, global::Telriria.Programmer.Core.RPC.Model.UUID.Parser);
        /// <summary>
        /// Exposed only as a read-only reference: callers change its contents with Add, AddRange or
        /// Clear but cannot swap the list, which is why the copy constructor, merge and write paths
        /// can use it without a null check.
        /// </summary>
        private readonly pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> characteristicsUUID_ = new pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> CharacteristicsUUID {
          get { return characteristicsUUID_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          // The as-cast turns null or any other type into null, which the typed overload reports
          // as unequal.
          return Equals(other as DiscoverCharacteristicsRequest);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(DiscoverCharacteristicsRequest other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // object.Equals treats two nulls as equal and a null against a set UUID as unequal, and
          // calls UUID's own Equals only when both are set.
          if (!object.Equals(PeripheralUUID, other.PeripheralUUID)) return false;
          if (!object.Equals(ServiceUUID, other.ServiceUUID)) return false;
          // List equality compares element by element in order, so the same UUIDs in a different
          // order make two requests unequal.
          if(!characteristicsUUID_.Equals(other.characteristicsUUID_)) return false;
          // Unknown fields take part, so two requests with identical known fields but different
          // unrecognised bytes are not equal.
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          // Starts at 1 and XORs in the hash of each set field. Skipping null fields keeps the
          // hash consistent with Equals, where two nulls match.
          int hash = 1;
          if (peripheralUUID_ != null) hash ^= PeripheralUUID.GetHashCode();
          if (serviceUUID_ != null) hash ^= ServiceUUID.GetHashCode();
          hash ^= characteristicsUUID_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          // Produces JSON text for diagnostics and logging, built from the message's fields
          // through its descriptor.
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          // WriteRawMessage goes through the IBufferMessage path, so the actual encoding is done
          // in InternalWriteTo below.
          output.WriteRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (peripheralUUID_ != null) {
            // 10 is field 1 (1 << 3 = 8) plus wire type 2. A null PeripheralUUID writes neither
            // the tag nor a body.
            output.WriteRawTag(10);
            output.WriteMessage(PeripheralUUID);
          }
          if (serviceUUID_ != null) {
            output.WriteRawTag(18);
            output.WriteMessage(ServiceUUID);
          }
          // Writes one tag-26 entry per element in list order, and an empty list adds no bytes.
          characteristicsUUID_.WriteTo(ref output, _repeated_characteristicsUUID_codec);
          if (_unknownFields != null) {
            // Unknown fields are written last, after the known fields in number order.
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (peripheralUUID_ != null) {
            // One byte for the tag, plus ComputeMessageSize, which counts the length prefix and
            // the UUID's own bytes. For example, a UUID that encodes to 16 bytes adds 1 + 1 + 16 =
            // 18.
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(PeripheralUUID);
          }
          if (serviceUUID_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ServiceUUID);
          }
          // This total must match what InternalWriteTo emits, or the length prefix written for
          // this message inside an enclosing one will be wrong. A field added to one method has to
          // be added to the other.
          size += characteristicsUUID_.CalculateSize(_repeated_characteristicsUUID_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(DiscoverCharacteristicsRequest other) {
          // Merging null changes nothing and raises no error.
          if (other == null) {
            return;
          }
          // A set sub-message is merged into the existing one instead of replacing it, and an
          // empty UUID is created first when this side has none. A null on the other side leaves
          // this side unchanged.
          if (other.peripheralUUID_ != null) {
            if (peripheralUUID_ == null) {
              PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            PeripheralUUID.MergeFrom(other.PeripheralUUID);
          }
          if (other.serviceUUID_ != null) {
            if (serviceUUID_ == null) {
              ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            ServiceUUID.MergeFrom(other.ServiceUUID);
          }
          // Appends the other list after the current entries, so merging two requests that hold
          // two UUIDs each yields four, duplicates included.
          characteristicsUUID_.Add(other.characteristicsUUID_);
          // Combines both sides' unrecognised fields, so neither side's extra data is lost.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          // Parsing adds to this instance: values already present are merged with what is read,
          // not cleared first.
          input.ReadRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          // ReadTag returns 0 at the end of the input, or at the end of the current
          // length-delimited span when nested, and that ends the loop.
          while ((tag = input.ReadTag()) != 0)
          {
            switch(tag) {
              default:
                // Any other tag, including a known field number sent with a different wire type,
                // is stored as unknown rather than rejected, so it is written back out later.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                // When tag 10 appears more than once, the later occurrence is merged into the UUID
                // built from the earlier one.
                if (peripheralUUID_ == null) {
                  PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(PeripheralUUID);
                break;
              }
              case 18: {
                if (serviceUUID_ == null) {
                  ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(ServiceUUID);
                break;
              }
              case 26: {
                // Each tag-26 occurrence adds to the list, so entries accumulate in wire order on
                // top of any already present.
                characteristicsUUID_.AddEntriesFrom(ref input, _repeated_characteristicsUUID_codec);
                break;
              }
            }
          }
        }

        /// <summary>
        /// Takes the characteristic UUIDs up front. The field initializer has already created the
        /// empty list, so AddRange can run at once. A call with no arguments picks the
        /// parameterless constructor instead, which gives the same empty request.
        /// </summary>
        public DiscoverCharacteristicsRequest(params UUID[] uuids) {
            // A null array, passed explicitly as UUID[], adds nothing and leaves the list empty.
            if (uuids != null) CharacteristicsUUID.AddRange(uuids);
        }

    }

    /// <summary>
    /// discoverDescriptor
    /// </summary>
    internal sealed class DiscoverDescriptorsRequest : pb::IMessage<DiscoverDescriptorsRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// Same parser pattern as above; a parsed instance starts with all three UUID fields null.
        /// </summary>
        private static readonly pb::MessageParser<DiscoverDescriptorsRequest> _parser = new pb::MessageParser<DiscoverDescriptorsRequest>(() => new DiscoverDescriptorsRequest());
        /// <summary>
        /// Holds unrecognised tags, meaning anything other than 10, 18 and 26, and is null until
        /// one is read.
        /// </summary>
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<DiscoverDescriptorsRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Position 15 in the ModelsReflection message list, right after the characteristics
          // request.
          get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[15]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DiscoverDescriptorsRequest() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DiscoverDescriptorsRequest(DiscoverDescriptorsRequest other) : this() {
          peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
          serviceUUID_ = other.serviceUUID_ != null ? other.serviceUUID_.Clone() : null;
          // Unlike the characteristics request, field 3 here is a single UUID, so it is cloned
          // like the other two sub-messages instead of as a list.
          characteristicUUID_ = other.characteristicUUID_ != null ? other.characteristicUUID_.Clone() : null;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public DiscoverDescriptorsRequest Clone() {
          return new DiscoverDescriptorsRequest(this);
        }

        /// <summary>Field number for the "peripheralUUID" field.</summary>
        public const int PeripheralUUIDFieldNumber = 1;
        private global::Telriria.Programmer.Core.RPC.Model.UUID peripheralUUID_;
        /// <summary>
        /// in
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID PeripheralUUID {
          get { return peripheralUUID_; }
          set {
            // Assigning null clears the field, and InternalWriteTo then omits it.
            peripheralUUID_ = value;
          }
        }

        /// <summary>Field number for the "serviceUUID" field.</summary>
        public const int ServiceUUIDFieldNumber = 2;
        private global::Telriria.Programmer.Core.RPC.Model.UUID serviceUUID_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID ServiceUUID {
          get { return serviceUUID_; }
          set {
            serviceUUID_ = value;
          }
        }

        /// <summary>Field number for the "characteristicUUID" field.</summary>
        public const int CharacteristicUUIDFieldNumber = 3;
        /// <summary>
        /// A single optional UUID under field 3. It uses the same tag 26 as the characteristics
        /// list, but a read merges into this one value instead of appending.
        /// </summary>
        private global::Telriria.Programmer.Core.RPC.Model.UUID characteristicUUID_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID CharacteristicUUID {
          get { return characteristicUUID_; }
          set {
            characteristicUUID_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          return Equals(other as DiscoverDescriptorsRequest);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(DiscoverDescriptorsRequest other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (!object.Equals(PeripheralUUID, other.PeripheralUUID)) return false;
          if (!object.Equals(ServiceUUID, other.ServiceUUID)) return false;
          // All three sub-messages compare by value through UUID.Equals, with two nulls counting
          // as equal.
          if (!object.Equals(CharacteristicUUID, other.CharacteristicUUID)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          if (peripheralUUID_ != null) hash ^= PeripheralUUID.GetHashCode();
          if (serviceUUID_ != null) hash ^= ServiceUUID.GetHashCode();
          // Each set field XORs into the hash, and a null field contributes nothing.
          if (characteristicUUID_ != null) hash ^= CharacteristicUUID.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (peripheralUUID_ != null) {
            // Fields are written in number order (10, 18, 26), and each is skipped when null.
            output.WriteRawTag(10);
            output.WriteMessage(PeripheralUUID);
          }
          if (serviceUUID_ != null) {
            output.WriteRawTag(18);
            output.WriteMessage(ServiceUUID);
          }
          if (characteristicUUID_ != null) {
            // 26 is again field 3 with wire type 2, the same tag the characteristics request uses
            // for each list entry.
            output.WriteRawTag(26);
            output.WriteMessage(CharacteristicUUID);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (peripheralUUID_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(PeripheralUUID);
          }
          if (serviceUUID_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ServiceUUID);
          }
          if (characteristicUUID_ != null) {
            // Each set UUID costs one tag byte plus its length prefix and body, mirroring the
            // three writes above.
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(CharacteristicUUID);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(DiscoverDescriptorsRequest other) {
          // A null source is ignored.
          if (other == null) {
            return;
          }
          if (other.peripheralUUID_ != null) {
            if (peripheralUUID_ == null) {
              PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            PeripheralUUID.MergeFrom(other.PeripheralUUID);
          }
          if (other.serviceUUID_ != null) {
            if (serviceUUID_ == null) {
              ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            ServiceUUID.MergeFrom(other.ServiceUUID);
          }
          // Merges field by field rather than replacing, so a set CharacteristicUUID on this side
          // absorbs the other side's values instead of being overwritten wholesale.
          if (other.characteristicUUID_ != null) {
            if (characteristicUUID_ == null) {
              CharacteristicUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            CharacteristicUUID.MergeFrom(other.CharacteristicUUID);
          }
          // Unknown fields from both sides are combined.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          // Reads into this instance without resetting it first.
          input.ReadRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          // Ends when ReadTag returns 0 at the end of the input or span.
          while ((tag = input.ReadTag()) != 0)
          {
            switch(tag) {
              default:
                // Unmatched tags are kept as unknown fields instead of causing an error.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                if (peripheralUUID_ == null) {
                  PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(PeripheralUUID);
                break;
              }
              case 18: {
                if (serviceUUID_ == null) {
                  ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(ServiceUUID);
                break;
              }
              case 26: {
                // Several tag-26 entries on the wire are merged into one UUID here. Bytes that
                // carry a list of characteristic UUIDs, as the characteristics request writes,
                // therefore collapse into a single merged value when parsed as this type.
                if (characteristicUUID_ == null) {
                  CharacteristicUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(CharacteristicUUID);
                break;
              }
            }
          }
        }

    }

    /// <summary>
    /// setNotifyValue
    /// </summary>
    internal sealed class SetNotifyValueRequest : pb::IMessage<SetNotifyValueRequest>, pb::IBufferMessage
    {
        /// <summary>
        /// Same parser pattern; a parsed instance starts with null UUIDs and NotifyState false.
        /// </summary>
        private static readonly pb::MessageParser<SetNotifyValueRequest> _parser = new pb::MessageParser<SetNotifyValueRequest>(() => new SetNotifyValueRequest());
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<SetNotifyValueRequest> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Position 16 in the ModelsReflection message list.
          get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[16]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SetNotifyValueRequest() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SetNotifyValueRequest(SetNotifyValueRequest other) : this() {
          peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
          serviceUUID_ = other.serviceUUID_ != null ? other.serviceUUID_.Clone() : null;
          characteristicUUID_ = other.characteristicUUID_ != null ? other.characteristicUUID_.Clone() : null;
          // A bool is copied by value, so the copy's flag changes independently.
          notifyState_ = other.notifyState_;
          // Unrecognised fields travel with the copy.
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public SetNotifyValueRequest Clone() {
          return new SetNotifyValueRequest(this);
        }

        /// <summary>Field number for the "peripheralUUID" field.</summary>
        public const int PeripheralUUIDFieldNumber = 1;
        private global::Telriria.Programmer.Core.RPC.Model.UUID peripheralUUID_;
        /// <summary>
        /// in
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID PeripheralUUID {
          get { return peripheralUUID_; }
          set {
            // Assigning null clears the field, and it is then omitted on write.
            peripheralUUID_ = value;
          }
        }

        /// <summary>Field number for the "serviceUUID" field.</summary>
        public const int ServiceUUIDFieldNumber = 2;
        private global::Telriria.Programmer.Core.RPC.Model.UUID serviceUUID_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID ServiceUUID {
          get { return serviceUUID_; }
          set {
            serviceUUID_ = value;
          }
        }

        /// <summary>Field number for the "characteristicUUID" field.</summary>
        public const int CharacteristicUUIDFieldNumber = 3;
        private global::Telriria.Programmer.Core.RPC.Model.UUID characteristicUUID_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Telriria.Programmer.Core.RPC.Model.UUID CharacteristicUUID {
          get { return characteristicUUID_; }
          set {
            characteristicUUID_ = value;
          }
        }

        /// <summary>Field number for the "notifyState" field.</summary>
        public const int NotifyStateFieldNumber = 4;
        /// <summary>
        /// Defaults to false. False is never written, so a reader cannot tell an absent flag from
        /// one set to false.
        /// </summary>
        private bool notifyState_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool NotifyState {
          get { return notifyState_; }
          set {
            notifyState_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          return Equals(other as SetNotifyValueRequest);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(SetNotifyValueRequest other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (!object.Equals(PeripheralUUID, other.PeripheralUUID)) return false;
          if (!object.Equals(ServiceUUID, other.ServiceUUID)) return false;
          if (!object.Equals(CharacteristicUUID, other.CharacteristicUUID)) return false;
          // The flag is compared directly, after the three UUID fields.
          if (NotifyState != other.NotifyState) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          if (peripheralUUID_ != null) hash ^= PeripheralUUID.GetHashCode();
          if (serviceUUID_ != null) hash ^= ServiceUUID.GetHashCode();
          if (characteristicUUID_ != null) hash ^= CharacteristicUUID.GetHashCode();
          // Only a true flag affects the hash, matching the write path, where false counts as
          // unset.
          if (NotifyState != false) hash ^= NotifyState.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          output.WriteRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
          if (peripheralUUID_ != null) {
            output.WriteRawTag(10);
            output.WriteMessage(PeripheralUUID);
          }
          if (serviceUUID_ != null) {
            output.WriteRawTag(18);
            output.WriteMessage(ServiceUUID);
          }
          if (characteristicUUID_ != null) {
            output.WriteRawTag(26);
            output.WriteMessage(CharacteristicUUID);
          }
          if (NotifyState != false) {
            // 32 is field 4 (4 << 3) plus wire type 0 for a varint, and true is written as the
            // single byte 1.
            output.WriteRawTag(32);
            output.WriteBool(NotifyState);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (peripheralUUID_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(PeripheralUUID);
          }
          if (serviceUUID_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(ServiceUUID);
          }
          if (characteristicUUID_ != null) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(CharacteristicUUID);
          }
          if (NotifyState != false) {
            // One tag byte plus one byte for the bool varint, so a true flag adds exactly 2.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(SetNotifyValueRequest other) {
          if (other == null) {
            return;
          }
          if (other.peripheralUUID_ != null) {
            if (peripheralUUID_ == null) {
              PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            PeripheralUUID.MergeFrom(other.PeripheralUUID);
          }
          if (other.serviceUUID_ != null) {
            if (serviceUUID_ == null) {
              ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            ServiceUUID.MergeFrom(other.ServiceUUID);
          }
          if (other.characteristicUUID_ != null) {
            if (characteristicUUID_ == null) {
              CharacteristicUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
            }
            CharacteristicUUID.MergeFrom(other.CharacteristicUUID);
          }
          // Only a true flag is copied, so merging in a request whose flag is false never turns a
          // true flag off. For example, this side true and the other false stays true.
          if (other.NotifyState != false) {
            NotifyState = other.NotifyState;
          }
          // Unknown fields from both sides are combined.
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          // Fills this instance from the stream through InternalMergeFrom below.
          input.ReadRawMessage(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
          uint tag;
          // Stops when ReadTag returns 0.
          while ((tag = input.ReadTag()) != 0)
          {
            switch(tag) {
              default:
                // Tags other than 10, 18, 26 and 32 are preserved as unknown fields.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 10: {
                if (peripheralUUID_ == null) {
                  PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(PeripheralUUID);
                break;
              }
              case 18: {
                if (serviceUUID_ == null) {
                  ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(ServiceUUID);
                break;
              }
              case 26: {
                // Repeated tag-26 entries merge into the same UUID instead of replacing it.
                if (characteristicUUID_ == null) {
                  CharacteristicUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
                }
                input.ReadMessage(CharacteristicUUID);
                break;
              }
              case 32: {
                // Reads the varint as a bool. If tag 32 appears twice, the last value wins,
                // because this assigns rather than merges.
                NotifyState = input.ReadBool();
                break;
              }
            }
          }
        }

    }

    #endregion

}

#endregion Designer generated code
