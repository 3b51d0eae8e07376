/*
 * Defines three protocol buffer message classes for the RPC layer. One describes a discovered
 * peripheral, with its advertisement data map and a connectable flag; the other two are
 * service-discovery requests that carry UUIDs. Every class follows the same cycle. The static
 * parser creates an empty instance, and InternalMergeFrom fills it tag by tag. InternalWriteTo
 * emits only non-default fields in field-number order, and CalculateSize must count exactly the
 * same bytes. MergeFrom(other) combines two instances, and any tags a class does not recognise are
 * kept in _unknownFields so they are written back out unchanged.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Telriria.Programmer.Core.RPC.Model {

#region Messages
/// <summary>
/// Message for one discovery result: an optional nested BLEPeripheral (field 1), a string-to-bytes
/// advertisement map (field 2) and a connectable flag (field 3).
/// </summary>
internal sealed class DiscoveredPeripheralMessage : pb::IMessage<DiscoveredPeripheralMessage>
    , pb::IBufferMessage
{
  /// <summary>
  /// The parser builds a fresh instance with the parameterless constructor and then merges input
  /// bytes into it, so parsing relies on a new instance having every field at its default.
  /// </summary>
  private static readonly pb::MessageParser<DiscoveredPeripheralMessage> _parser = new pb::MessageParser<DiscoveredPeripheralMessage>(() => new DiscoveredPeripheralMessage());
  /// <summary>
  /// Stays null until an unrecognised tag is read or merged in, which is why every use of it is
  /// guarded by a null check.
  /// </summary>
  pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<DiscoveredPeripheralMessage> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Selects this message's descriptor by position (11) in the file descriptor's message list, so
    // the index must match where the message is declared there.
    get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[11]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoveredPeripheralMessage() {

  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoveredPeripheralMessage(DiscoveredPeripheralMessage other) : this() {
    // Deep copy: the nested peripheral is cloned, or stays null if the source has none, and the
    // map is cloned, so later edits to the copy do not reach the original.
    discoveredPeripheral_ = other.discoveredPeripheral_ != null ? other.discoveredPeripheral_.Clone() : null;
    advertisementData_ = other.advertisementData_.Clone();
    isConnectable_ = other.isConnectable_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoveredPeripheralMessage Clone() {
    return new DiscoveredPeripheralMessage(this);
  }

  /// <summary>Field number for the "discoveredPeripheral" field.</summary>
  public const int DiscoveredPeripheralFieldNumber = 1;
  private global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral discoveredPeripheral_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral DiscoveredPeripheral {
    get { return discoveredPeripheral_; }
    set {
      discoveredPeripheral_ = value;
    }
  }

  /// <summary>Field number for the "advertisementData" field.</summary>
  public const int AdvertisementDataFieldNumber = 2;
  /// <summary>
  /// Each map entry goes on the wire as its own embedded record under tag 18 (field 2,
  /// length-delimited). Inside it, the key is field 1 (tag 10, string) and the value is field 2
  /// (tag 18, bytes), and an entry missing either part falls back to "" or an empty ByteString.
  /// </summary>
  private static readonly pbc::MapField<string, pb::ByteString>.Codec _map_advertisementData_codec
      = new pbc::MapField<string, pb::ByteString>.Codec(pb::FieldCodec.ForString(10, ""), pb::FieldCodec.ForBytes(18, pb::ByteString.Empty), 18);
  /// <summary>
  /// Readonly and never null, with no setter on the property; callers add or remove entries through
  /// the returned map instead of replacing it.
  /// </summary>
  private readonly pbc::MapField<string, pb::ByteString> advertisementData_ = new pbc::MapField<string, pb::ByteString>();
  [global::System.Diagnostics.DebuggerNonUserCode]
  public pbc::MapField<string, pb::ByteString> AdvertisementData {
    get { return advertisementData_; }
  }

  /// <summary>Field number for the "isConnectable" field.</summary>
  public const int IsConnectableFieldNumber = 3;
  /// <summary>
  /// False is the default and is never written, so a false flag and an absent flag read back the
  /// same.
  /// </summary>
  private bool isConnectable_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool IsConnectable {
    get { return isConnectable_; }
    set {
      isConnectable_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as DiscoveredPeripheralMessage);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(DiscoveredPeripheralMessage other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two nulls as equal and one null as unequal before it falls back to the
    // nested message's own value equality.
    if (!object.Equals(DiscoveredPeripheral, other.DiscoveredPeripheral)) return false;
    if (!AdvertisementData.Equals(other.AdvertisementData)) return false;
    if (IsConnectable != other.IsConnectable) return false;
    // Unknown fields count as well, so two messages with identical known fields but different
    // unrecognised data compare unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    // The hash starts at 1 and XORs in only non-default fields, so a null peripheral or a false
    // flag adds nothing, in line with what is serialized.
    int hash = 1;
    if (discoveredPeripheral_ != null) hash ^= DiscoveredPeripheral.GetHashCode();
    hash ^= AdvertisementData.GetHashCode();
    if (IsConnectable != false) hash ^= IsConnectable.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage routes the actual encoding through the IBufferMessage.InternalWriteTo below.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (discoveredPeripheral_ != null) {
      // Tag 10 is (1 << 3) | 2, meaning field 1 with a length-delimited wire type; WriteMessage
      // then writes the length prefix and the nested bytes.
      output.WriteRawTag(10);
      output.WriteMessage(DiscoveredPeripheral);
    }
    // Writes one tag-18 record per entry and nothing at all when the map is empty.
    advertisementData_.WriteTo(ref output, _map_advertisementData_codec);
    if (IsConnectable != false) {
      // Tag 24 is (3 << 3) | 0, meaning field 3 encoded as a varint.
      output.WriteRawTag(24);
      output.WriteBool(IsConnectable);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (discoveredPeripheral_ != null) {
      // Counts one byte for tag 10 plus the nested message's length prefix and body. Every branch
      // here must mirror InternalWriteTo, or the computed size will not match the bytes written.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DiscoveredPeripheral);
    }
    size += advertisementData_.CalculateSize(_map_advertisementData_codec);
    if (IsConnectable != false) {
      // One byte for tag 24 plus one byte for the varint encoding of true.
      size += 1 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(DiscoveredPeripheralMessage other) {
    // Merging from null is a no-op rather than an error.
    if (other == null) {
      return;
    }
    // The nested peripheral is merged field by field rather than replaced, so fields set only on
    // this side survive; an empty instance is created first when this side has none.
    if (other.discoveredPeripheral_ != null) {
      if (discoveredPeripheral_ == null) {
        DiscoveredPeripheral = new global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral();
      }
      DiscoveredPeripheral.MergeFrom(other.DiscoveredPeripheral);
    }
    // Keys from other overwrite matching keys here, and keys present only here are kept.
    foreach (var entry in other.advertisementData_) {
      advertisementData_[entry.Key] = entry.Value;
    }
    // Only a true value is copied, so merging a message whose flag is false never clears a true
    // flag on this side.
    if (other.IsConnectable != false) {
      IsConnectable = other.IsConnectable;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 once the input is exhausted, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag not listed, including a known field number arriving with a different wire
          // type, is stored so it can be re-emitted on serialization.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // If field 1 appears more than once, later occurrences merge into the same instance
        // instead of replacing it.
        case 10: {
          if (discoveredPeripheral_ == null) {
            DiscoveredPeripheral = new global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral();
          }
          input.ReadMessage(DiscoveredPeripheral);
          break;
        }
        case 18: {
          // Each tag-18 record adds one entry; when a key repeats in the input, the later record's
          // value wins.
          advertisementData_.AddEntriesFrom(ref input, _map_advertisementData_codec);
          break;
        }
        case 24: {
          // For a repeated tag 24, the last value read wins.
          IsConnectable = input.ReadBool();
          break;
        }
      }
    }
  }

}

/// <summary>
/// Request naming a peripheral by UUID (field 1) and a list of service UUIDs (field 2).
/// </summary>
internal sealed class DiscoverServicesRequest : pb::IMessage<DiscoverServicesRequest>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<DiscoverServicesRequest> _parser = new pb::MessageParser<DiscoverServicesRequest>(() => new DiscoverServicesRequest());
  pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<DiscoverServicesRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Descriptor lookup by position 12 in the same message list.
    get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoverServicesRequest() {

  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoverServicesRequest(DiscoverServicesRequest other) : this() {
    // Clones the peripheral UUID when present and copies the service list, so the copy's list can
    // be edited independently.
    peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
    servicesUUID_ = other.servicesUUID_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoverServicesRequest Clone() {
    return new DiscoverServicesRequest(this);
  }

  /// <summary>Field number for the "peripheralUUID" field.</summary>
  public const int PeripheralUUIDFieldNumber = 1;
  private global::Telriria.Programmer.Core.RPC.Model.UUID peripheralUUID_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::Telriria.Programmer.Core.RPC.Model.UUID PeripheralUUID {
    get { return peripheralUUID_; }
    set {
      peripheralUUID_ = value;
    }
  }

  /// <summary>Field number for the "servicesUUID" field.</summary>
  public const int ServicesUUIDFieldNumber = 2;
  /// <summary>
  /// List elements are written one per tag-18 record (field 2, length-delimited) and parsed with
  /// UUID's own parser.
  /// </summary>
  private static readonly pb::FieldCodec<global::Telriria.Programmer.Core.RPC.Model.UUID> _repeated_servicesUUID_codec
      = pb::FieldCodec.ForMessage(18, global::Telriria.Programmer.Core.RPC.Model.UUID.Parser);
  /// <summary>
  /// Readonly and never null; an empty list is valid and produces no bytes.
  /// </summary>
  private readonly pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> servicesUUID_ = new pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID>();
  [global::System.Diagnostics.DebuggerNonUserCode]
  public pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> ServicesUUID {
    get { return servicesUUID_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as DiscoverServicesRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(DiscoverServicesRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(PeripheralUUID, other.PeripheralUUID)) return false;
    // RepeatedField equality compares elements pairwise in order, so the same UUIDs in a different
    // order compare unequal.
    if(!servicesUUID_.Equals(other.servicesUUID_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (peripheralUUID_ != null) hash ^= PeripheralUUID.GetHashCode();
    hash ^= servicesUUID_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (peripheralUUID_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(PeripheralUUID);
    }
    // Writes each UUID with its own tag and length prefix, and nothing when the list is empty.
    servicesUUID_.WriteTo(ref output, _repeated_servicesUUID_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (peripheralUUID_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PeripheralUUID);
    }
    // The size includes one tag byte, the length prefix and the body for every element.
    size += servicesUUID_.CalculateSize(_repeated_servicesUUID_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(DiscoverServicesRequest other) {
    if (other == null) {
      return;
    }
    if (other.peripheralUUID_ != null) {
      if (peripheralUUID_ == null) {
        PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
      }
      PeripheralUUID.MergeFrom(other.PeripheralUUID);
    }
    // Appends every element from other with no de-duplication, so merging the same request twice
    // doubles the list.
    servicesUUID_.Add(other.servicesUUID_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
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
          // Each tag-18 record read appends one UUID to the list.
          servicesUUID_.AddEntriesFrom(ref input, _repeated_servicesUUID_codec);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Convenience constructor that pre-fills the service list. Field initializers still run without
  /// this(), so the list exists before AddRange is called. Passing a null array leaves the list
  /// empty, and PeripheralUUID stays null until it is assigned.
  /// </summary>
  public DiscoverServicesRequest(params UUID[] uuids) {
    if (uuids != null) ServicesUUID.AddRange(uuids);
  }
}

/// <summary>
/// Request naming a peripheral (field 1), a single service UUID (field 2) and a list of UUIDs
/// (field 3).
/// </summary>
internal sealed class DiscoverIncludedServicesRequest : pb::IMessage<DiscoverIncludedServicesRequest>
    , pb::IBufferMessage
{
  private static readonly pb::MessageParser<DiscoverIncludedServicesRequest> _parser = new pb::MessageParser<DiscoverIncludedServicesRequest>(() => new DiscoverIncludedServicesRequest());
  pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pb::MessageParser<DiscoverIncludedServicesRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public static pbr::MessageDescriptor Descriptor {
    // Descriptor lookup by position 13 in the same message list.
    get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[13]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoverIncludedServicesRequest() {

  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoverIncludedServicesRequest(DiscoverIncludedServicesRequest other) : this() {
    peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
    // Each optional UUID is cloned on its own, so one can be null while the other is set.
    serviceUUID_ = other.serviceUUID_ != null ? other.serviceUUID_.Clone() : null;
    servicesUUID_ = other.servicesUUID_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public DiscoverIncludedServicesRequest Clone() {
    return new DiscoverIncludedServicesRequest(this);
  }

  /// <summary>Field number for the "peripheralUUID" field.</summary>
  public const int PeripheralUUIDFieldNumber = 1;
  private global::Telriria.Programmer.Core.RPC.Model.UUID peripheralUUID_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::Telriria.Programmer.Core.RPC.Model.UUID PeripheralUUID {
    get { return peripheralUUID_; }
    set {
      peripheralUUID_ = value;
    }
  }

  /// <summary>Field number for the "serviceUUID" field.</summary>
  public const int ServiceUUIDFieldNumber = 2;
  private global::Telriria.Programmer.Core.RPC.Model.UUID serviceUUID_;
  [global::System.Diagnostics.DebuggerNonUserCode]
  public global::Telriria.Programmer.Core.RPC.Model.UUID ServiceUUID {
    get { return serviceUUID_; }
    set {
      serviceUUID_ = value;
    }
  }

  /// <summary>Field number for the "servicesUUID" field.</summary>
  public const int ServicesUUIDFieldNumber = 3;
  /// <summary>
  /// Tag 26 is (3 &lt;&lt; 3) | 2, meaning field 3 with a length-delimited wire type; the list sits
  /// one field later than in DiscoverServicesRequest.
  /// </summary>
  private static readonly pb::FieldCodec<global::Telriria.Programmer.Core.RPC.Model.UUID> _repeated_servicesUUID_codec
      = pb::FieldCodec.ForMessage(26, global::Telriria.Programmer.Core.RPC.Model.UUID.Parser);
  private readonly pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> servicesUUID_ = new pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID>();
  [global::System.Diagnostics.DebuggerNonUserCode]
  public pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> ServicesUUID {
    get { return servicesUUID_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override bool Equals(object other) {
    return Equals(other as DiscoverIncludedServicesRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public bool Equals(DiscoverIncludedServicesRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(PeripheralUUID, other.PeripheralUUID)) return false;
    // The single service UUID is compared separately from the list, so a UUID held there is not
    // matched against list entries.
    if (!object.Equals(ServiceUUID, other.ServiceUUID)) return false;
    if(!servicesUUID_.Equals(other.servicesUUID_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override int GetHashCode() {
    int hash = 1;
    if (peripheralUUID_ != null) hash ^= PeripheralUUID.GetHashCode();
    if (serviceUUID_ != null) hash ^= ServiceUUID.GetHashCode();
    hash ^= servicesUUID_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (peripheralUUID_ != null) {
      output.WriteRawTag(10);
      output.WriteMessage(PeripheralUUID);
    }
    // Here tag 18 carries the single ServiceUUID, whereas in DiscoverServicesRequest the same tag
    // carries list elements, so the two requests' bytes cannot be read as each other.
    if (serviceUUID_ != null) {
      output.WriteRawTag(18);
      output.WriteMessage(ServiceUUID);
    }
    servicesUUID_.WriteTo(ref output, _repeated_servicesUUID_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public int CalculateSize() {
    int size = 0;
    if (peripheralUUID_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(PeripheralUUID);
    }
    if (serviceUUID_ != null) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ServiceUUID);
    }
    size += servicesUUID_.CalculateSize(_repeated_servicesUUID_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(DiscoverIncludedServicesRequest other) {
    if (other == null) {
      return;
    }
    if (other.peripheralUUID_ != null) {
      if (peripheralUUID_ == null) {
        PeripheralUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
      }
      PeripheralUUID.MergeFrom(other.PeripheralUUID);
    }
    // Like the peripheral UUID, the service UUID is merged into an existing instance, or into a
    // freshly created one when this side has none.
    if (other.serviceUUID_ != null) {
      if (serviceUUID_ == null) {
        ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
      }
      ServiceUUID.MergeFrom(other.ServiceUUID);
    }
    // Appends all of other's list entries, keeping duplicates and order.
    servicesUUID_.Add(other.servicesUUID_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCode]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCode]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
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
          // A repeated tag 18 merges into the same ServiceUUID instance rather than starting a new
          // one.
          if (serviceUUID_ == null) {
            ServiceUUID = new global::Telriria.Programmer.Core.RPC.Model.UUID();
          }
          input.ReadMessage(ServiceUUID);
          break;
        }
        case 26: {
          // Each tag-26 record appends one UUID to the list.
          servicesUUID_.AddEntriesFrom(ref input, _repeated_servicesUUID_codec);
          break;
        }
      }
    }
  }

  /// <summary>
  /// Pre-fills only the field-3 list; a null array leaves it empty, and both single UUID fields
  /// stay null until assigned.
  /// </summary>
  public DiscoverIncludedServicesRequest(params UUID[] uuids) {
    if (uuids != null) ServicesUUID.AddRange(uuids);
  }
}

#endregion

}

#endregion Designer generated code
