/*
 * Defines four message types sent over the RPC layer. PeerConnectionRequest carries one int32.
 * ScanForPeripheralsRequest carries a list of UUID messages and a bool.
 * LoadPairedPeripheralsRequest carries only the UUID list. LoadPairedPeripheralsResponse carries a
 * list of BLEPeripheral messages. Every type follows one pattern: WriteTo and
 * MergeFrom(CodedInputStream) hand the stream to InternalWriteTo and InternalMergeFrom,
 * CalculateSize mirrors InternalWriteTo, and unrecognised tags are kept in _unknownFields and
 * written back out. The list fields are readonly, so copying, merging and parsing change their
 * contents instead of replacing them.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Telriria.Programmer.Core.RPC.Model {

  #region Messages

  /// <summary>
  /// Carries a single int32, Reserved1. When Reserved1 is 0 and there are no unknown fields, the
  /// message encodes to zero bytes.
  /// </summary>
  internal sealed class PeerConnectionRequest : pb::IMessage<PeerConnectionRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory gives each parse a new empty instance.
    /// </summary>
    private static readonly pb::MessageParser<PeerConnectionRequest> _parser = new pb::MessageParser<PeerConnectionRequest>(() => new PeerConnectionRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<PeerConnectionRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Looks the descriptor up by position in the shared descriptor list, so this index must
      // match where the type sits in that list.
      get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public PeerConnectionRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public PeerConnectionRequest(PeerConnectionRequest other) : this() {
      reserved1_ = other.reserved1_;
      // The unknown-field set is cloned, so the copy and the source do not share it.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public PeerConnectionRequest Clone() {
      return new PeerConnectionRequest(this);
    }

    private int reserved1_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int Reserved1 {
      get { return reserved1_; }
      set {
        reserved1_ = value;
      }
    }

    public const int Reserved1FieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as PeerConnectionRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(PeerConnectionRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Reserved1 != other.Reserved1) return false;
      // The static object.Equals treats two null unknown-field sets as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // A zero Reserved1 is left out of the hash, the same way it is left off the wire.
      if (Reserved1 != 0) hash ^= Reserved1.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Reserved1 != 0) {
        // Tag 8 is field 1 as a varint: 1 << 3 | 0.
        output.WriteRawTag(8);
        output.WriteInt32(Reserved1);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (Reserved1 != 0) {
        // For Reserved1 = 5 this adds 1 tag byte plus 1 varint byte, giving 2. A negative value is
        // sign-extended to 64 bits and takes 10 varint bytes, giving 11.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Reserved1);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(PeerConnectionRequest other) {
      if (other == null) {
        return;
      }
      // Only a non-zero value is copied, so merging can never reset Reserved1 to 0.
      if (other.Reserved1 != 0) {
        Reserved1 = other.Reserved1;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the message, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If field 1 appears more than once, the last value read wins.
            Reserved1 = input.ReadInt32();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Request holding a list of UUID messages under field 1 and a bool under field 2.
  /// </summary>
  internal sealed class ScanForPeripheralsRequest : pb::IMessage<ScanForPeripheralsRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<ScanForPeripheralsRequest> _parser = new pb::MessageParser<ScanForPeripheralsRequest>(() => new ScanForPeripheralsRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<ScanForPeripheralsRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[8]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ScanForPeripheralsRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ScanForPeripheralsRequest(ScanForPeripheralsRequest other) : this() {
      // Cloning the RepeatedField gives the copy its own list, so adding or removing UUIDs on one
      // message leaves the other unchanged. Because servicesUUID_ is readonly, it can only be
      // reassigned inside a constructor like this one.
      servicesUUID_ = other.servicesUUID_.Clone();
      ignoreNonConnectableAdvertisement_ = other.ignoreNonConnectableAdvertisement_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// A call with no arguments binds to the parameterless constructor, so this one runs only when
    /// UUIDs, or an explicit null array, are passed. A null array leaves the list empty.
    /// </summary>
    public ScanForPeripheralsRequest(params global::Telriria.Programmer.Core.RPC.Model.UUID[] uuids) {
      if (uuids != null) ServicesUUID.AddRange(uuids);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ScanForPeripheralsRequest Clone() {
      return new ScanForPeripheralsRequest(this);
    }

    /// <summary>
    /// Tag 10 is field 1, length-delimited: 1 &lt;&lt; 3 | 2. Each UUID is written as its own
    /// tagged, length-prefixed entry and read back through UUID.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Telriria.Programmer.Core.RPC.Model.UUID> _repeated_servicesUUID_codec
        = pb::FieldCodec.ForMessage(10, global::Telriria.Programmer.Core.RPC.Model.UUID.Parser);
    /// <summary>
    /// Exposed only through a getter, so callers can change the list's contents but not replace the
    /// list itself.
    /// </summary>
    private readonly pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> servicesUUID_ = new pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> ServicesUUID {
      get { return servicesUUID_; }
    }

    public const int ServicesUUIDFieldNumber = 1;

    private bool ignoreNonConnectableAdvertisement_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool IgnoreNonConnectableAdvertisement {
      get { return ignoreNonConnectableAdvertisement_; }
      set {
        ignoreNonConnectableAdvertisement_ = value;
      }
    }

    public const int IgnoreNonConnectableAdvertisementFieldNumber = 2;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as ScanForPeripheralsRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(ScanForPeripheralsRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality compares elements in order, so the same UUIDs in a different order make the
      // messages unequal.
      if(!servicesUUID_.Equals(other.servicesUUID_)) return false;
      if (IgnoreNonConnectableAdvertisement != other.IgnoreNonConnectableAdvertisement) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // The list's hash is always mixed in, even when the list is empty.
      hash ^= servicesUUID_.GetHashCode();
      if (IgnoreNonConnectableAdvertisement != false) hash ^= IgnoreNonConnectableAdvertisement.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes one tag-10 entry per UUID; an empty list writes nothing.
      servicesUUID_.WriteTo(ref output, _repeated_servicesUUID_codec);
      if (IgnoreNonConnectableAdvertisement != false) {
        // Tag 16 is field 2 as a varint: 2 << 3 | 0.
        output.WriteRawTag(16);
        output.WriteBool(IgnoreNonConnectableAdvertisement);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      size += servicesUUID_.CalculateSize(_repeated_servicesUUID_codec);
      if (IgnoreNonConnectableAdvertisement != false) {
        // One tag byte plus one byte for the bool. The flag is written only when true, so a true
        // flag adds exactly 2 bytes.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(ScanForPeripheralsRequest other) {
      if (other == null) {
        return;
      }
      // Appends the other message's UUIDs after the ones already here, so merging the same message
      // twice duplicates its entries. The bool is copied only when true, so a merge can set it but
      // never clear it.
      servicesUUID_.Add(other.servicesUUID_);
      if (other.IgnoreNonConnectableAdvertisement != false) {
        IgnoreNonConnectableAdvertisement = other.IgnoreNonConnectableAdvertisement;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 occurrence appends to the list, so entries spread across the stream pile
            // up in wire order instead of replacing earlier ones.
            servicesUUID_.AddEntriesFrom(ref input, _repeated_servicesUUID_codec);
            break;
          }
          case 16: {
            // If field 2 appears more than once, the last value read wins.
            IgnoreNonConnectableAdvertisement = input.ReadBool();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Request holding only a list of UUID messages under field 1. It has no flag.
  /// </summary>
  internal sealed class LoadPairedPeripheralsRequest : pb::IMessage<LoadPairedPeripheralsRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<LoadPairedPeripheralsRequest> _parser = new pb::MessageParser<LoadPairedPeripheralsRequest>(() => new LoadPairedPeripheralsRequest());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<LoadPairedPeripheralsRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoadPairedPeripheralsRequest() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoadPairedPeripheralsRequest(LoadPairedPeripheralsRequest other) : this() {
      // Gives the copy its own list, so later edits to either message do not reach the other.
      servicesUUID_ = other.servicesUUID_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Follows the same rules as the scan request's params constructor: a no-argument call binds to
    /// the parameterless constructor, and a null array leaves the list empty.
    /// </summary>
    public LoadPairedPeripheralsRequest(params global::Telriria.Programmer.Core.RPC.Model.UUID[] uuids) {
      if (uuids != null) ServicesUUID.AddRange(uuids);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoadPairedPeripheralsRequest Clone() {
      return new LoadPairedPeripheralsRequest(this);
    }

    /// <summary>
    /// Tag 10 is field 1, length-delimited, with each UUID parsed through UUID.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Telriria.Programmer.Core.RPC.Model.UUID> _repeated_servicesUUID_codec
        = pb::FieldCodec.ForMessage(10, global::Telriria.Programmer.Core.RPC.Model.UUID.Parser);
    private readonly pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> servicesUUID_ = new pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.UUID> ServicesUUID {
      get { return servicesUUID_; }
    }

    public const int ServicesUUIDFieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as LoadPairedPeripheralsRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(LoadPairedPeripheralsRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Order matters: the same UUIDs in a different sequence compare unequal.
      if(!servicesUUID_.Equals(other.servicesUUID_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= servicesUUID_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes one tag-10 entry per UUID, followed by any unknown fields.
      servicesUUID_.WriteTo(ref output, _repeated_servicesUUID_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      // The size is the sum over all entries of tag byte, length prefix and element size; an empty
      // list adds 0.
      size += servicesUUID_.CalculateSize(_repeated_servicesUUID_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(LoadPairedPeripheralsRequest other) {
      if (other == null) {
        return;
      }
      // Appends rather than replaces, so repeated merges accumulate UUIDs, including duplicates.
      servicesUUID_.Add(other.servicesUUID_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 occurrence appends to the end of the list.
            servicesUUID_.AddEntriesFrom(ref input, _repeated_servicesUUID_codec);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Response holding a list of BLEPeripheral messages under field 1.
  /// </summary>
  internal sealed class LoadPairedPeripheralsResponse : pb::IMessage<LoadPairedPeripheralsResponse>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<LoadPairedPeripheralsResponse> _parser = new pb::MessageParser<LoadPairedPeripheralsResponse>(() => new LoadPairedPeripheralsResponse());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<LoadPairedPeripheralsResponse> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoadPairedPeripheralsResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoadPairedPeripheralsResponse(LoadPairedPeripheralsResponse other) : this() {
      // The cloned list belongs to the copy, so adding or removing peripherals on it leaves the
      // source list as it was.
      loadedPeripherals_ = other.loadedPeripherals_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public LoadPairedPeripheralsResponse Clone() {
      return new LoadPairedPeripheralsResponse(this);
    }

    /// <summary>
    /// Tag 10 is field 1, length-delimited. Each peripheral is written as a nested message and read
    /// back through BLEPeripheral.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral> _repeated_loadedPeripherals_codec
        = pb::FieldCodec.ForMessage(10, global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral.Parser);
    private readonly pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral> loadedPeripherals_ = new pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public pbc::RepeatedField<global::Telriria.Programmer.Core.RPC.Model.BLEPeripheral> LoadedPeripherals {
      get { return loadedPeripherals_; }
    }

    public const int LoadedPeripheralsFieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as LoadPairedPeripheralsResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(LoadPairedPeripheralsResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the peripherals element by element in order, so a reordered list compares
      // unequal.
      if(!loadedPeripherals_.Equals(other.loadedPeripherals_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= loadedPeripherals_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each peripheral is written as tag 10, then a length prefix, then its own encoded fields.
      loadedPeripherals_.WriteTo(ref output, _repeated_loadedPeripherals_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      // Per element this adds 1 tag byte, the length prefix and the element's size. Two
      // peripherals of 20 bytes each give 2 × (1 + 1 + 20) = 44.
      size += loadedPeripherals_.CalculateSize(_repeated_loadedPeripherals_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(LoadPairedPeripheralsResponse other) {
      if (other == null) {
        return;
      }
      // Appends the other response's peripherals after the existing ones, so merging never removes
      // or replaces entries.
      loadedPeripherals_.Add(other.loadedPeripherals_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 occurrence parses one nested BLEPeripheral and appends it, so the list
            // keeps wire order.
            loadedPeripherals_.AddEntriesFrom(ref input, _repeated_loadedPeripherals_codec);
            break;
          }
        }
      }
    }

  }

  #endregion
}

#endregion Designer generated code
