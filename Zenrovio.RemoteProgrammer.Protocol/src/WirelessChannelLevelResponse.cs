/*
 * Holds one Protocol Buffers message with ten fields, paired with its mutable Builder: nine scalar
 * fields (signal, noise, battery level as a double, battery percent, four unsigned channel and
 * timing values, and Antenna) plus an optional nested ProgrammerException. Message instances
 * expose only getters, and all values are set through a Builder that writes straight into the
 * private fields of the instance it holds. ParseFrom creates a fresh Builder, and
 * MergeFrom(CodedInputStream) maps each wire tag to a setter before BuildParsed finishes it.
 * WriteTo and SerializedSize walk the same has-flags in field-number order, so a field is sent
 * only if it was set.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages {

  #region Messages

  /// <summary>
  /// Each field is a pair: a private value, plus a has-flag that records whether it was set. The
  /// flag is what decides serialization, merging and IsInitialized, so a field set to 0 is still
  /// sent, while an unset field reads as 0 and is skipped.
  /// </summary>
  public sealed class WirelessChannelLevelResponse : pb::GeneratedMessage<WirelessChannelLevelResponse, WirelessChannelLevelResponse.Builder> {
    public WirelessChannelLevelResponse() { }
    /// <summary>
    /// The shared empty message, made by BuildPartial on a fresh Builder, so every has-flag is
    /// false and IsInitialized is false. MergeFrom skips it by reference, and
    /// DefaultInstanceForType returns it.
    /// </summary>
    private static readonly WirelessChannelLevelResponse defaultInstance = new Builder().BuildPartial();

    public static WirelessChannelLevelResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override WirelessChannelLevelResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override WirelessChannelLevelResponse ThisMessage {
      get { return this; }
    }

    /// <summary>
    /// The descriptor and the accessor table live as static fields on ProgrammingMessagesOptimized;
    /// this class only forwards to them for the base class's reflection-based members.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<WirelessChannelLevelResponse, WirelessChannelLevelResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevelResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field numbers 1 to 10 match the numbers passed to the Write and Compute calls, and they
    /// determine the tag values switched on in Builder.MergeFrom.
    /// </summary>
    public const int SignalLevelFieldNumber = 1;
    private bool hasSignalLevel;
    private int signalLevel_;
    public bool HasSignalLevel {
      get { return hasSignalLevel; }
    }
    public int SignalLevel {
      get { return signalLevel_; }
    }
    
    public const int NoiseLevelFieldNumber = 2;
    private bool hasNoiseLevel;
    private int noiseLevel_;
    public bool HasNoiseLevel {
      get { return hasNoiseLevel; }
    }
    public int NoiseLevel {
      get { return noiseLevel_; }
    }
    
    public const int BatteryLevelFieldNumber = 3;
    private bool hasBatteryLevel;
    private double batteryLevel_;
    public bool HasBatteryLevel {
      get { return hasBatteryLevel; }
    }
    public double BatteryLevel {
      get { return batteryLevel_; }
    }
    
    public const int BatteryPercentFieldNumber = 4;
    private bool hasBatteryPercent;
    private int batteryPercent_;
    public bool HasBatteryPercent {
      get { return hasBatteryPercent; }
    }
    public int BatteryPercent {
      get { return batteryPercent_; }
    }
    
    public const int WirelessChannelFieldNumber = 5;
    private bool hasWirelessChannel;
    private uint wirelessChannel_;
    public bool HasWirelessChannel {
      get { return hasWirelessChannel; }
    }
    /// <summary>
    /// uint is not a CLS-compliant type, so every public uint member of the message and the Builder
    /// carries this attribute.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public uint WirelessChannel {
      get { return wirelessChannel_; }
    }
    
    public const int AlternateChannelIdFieldNumber = 6;
    private bool hasAlternateChannelId;
    private uint alternateChannelId_;
    public bool HasAlternateChannelId {
      get { return hasAlternateChannelId; }
    }
    [global::System.CLSCompliant(false)]
    public uint AlternateChannelId {
      get { return alternateChannelId_; }
    }
    
    public const int BestDiscChannelIdFieldNumber = 7;
    private bool hasBestDiscChannelId;
    private uint bestDiscChannelId_;
    public bool HasBestDiscChannelId {
      get { return hasBestDiscChannelId; }
    }
    [global::System.CLSCompliant(false)]
    public uint BestDiscChannelId {
      get { return bestDiscChannelId_; }
    }
    
    public const int LastTimeHeardFromFieldNumber = 8;
    private bool hasLastTimeHeardFrom;
    private uint lastTimeHeardFrom_;
    public bool HasLastTimeHeardFrom {
      get { return hasLastTimeHeardFrom; }
    }
    [global::System.CLSCompliant(false)]
    public uint LastTimeHeardFrom {
      get { return lastTimeHeardFrom_; }
    }
    
    public const int AntennaFieldNumber = 9;
    private bool hasAntenna;
    private int antenna_;
    public bool HasAntenna {
      get { return hasAntenna; }
    }
    public int Antenna {
      get { return antenna_; }
    }
    
    public const int ErrorFieldNumber = 10;
    private bool hasError;
    /// <summary>
    /// Starts as ProgrammerException.DefaultInstance rather than null, so Error never returns null
    /// even when HasError is false.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException error_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.DefaultInstance;
    public bool HasError {
      get { return hasError; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException Error {
      get { return error_; }
    }
    
    /// <summary>
    /// The first nine fields are required: a message missing any of them is uninitialized. Error is
    /// optional, but when it is present its own required fields must be set too.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasSignalLevel) return false;
        if (!hasNoiseLevel) return false;
        if (!hasBatteryLevel) return false;
        if (!hasBatteryPercent) return false;
        if (!hasWirelessChannel) return false;
        if (!hasAlternateChannelId) return false;
        if (!hasBestDiscChannelId) return false;
        if (!hasLastTimeHeardFrom) return false;
        if (!hasAntenna) return false;
        if (HasError) {
          if (!Error.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Writes fields in ascending field number, each preceded by its tag, and skips any field whose
    /// has-flag is false. For example, a message with only SignalLevel = 5 and Antenna = 2 set
    /// produces the bytes 08 05 48 02.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasSignalLevel) {
        output.WriteInt32(1, SignalLevel);
      }
      if (HasNoiseLevel) {
        output.WriteInt32(2, NoiseLevel);
      }
      if (HasBatteryLevel) {
        output.WriteDouble(3, BatteryLevel);
      }
      if (HasBatteryPercent) {
        output.WriteInt32(4, BatteryPercent);
      }
      if (HasWirelessChannel) {
        output.WriteUInt32(5, WirelessChannel);
      }
      if (HasAlternateChannelId) {
        output.WriteUInt32(6, AlternateChannelId);
      }
      if (HasBestDiscChannelId) {
        output.WriteUInt32(7, BestDiscChannelId);
      }
      if (HasLastTimeHeardFrom) {
        output.WriteUInt32(8, LastTimeHeardFrom);
      }
      if (HasAntenna) {
        output.WriteInt32(9, Antenna);
      }
      if (HasError) {
        output.WriteMessage(10, Error);
      }
      // Unknown fields kept from parsing are written back after the known ones, so a message
      // relayed through this type keeps fields this type has no setter for.
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// The value -1 marks the size as not yet computed. Once computed it is reused, which holds
    /// only because the fields of a built message change only through a Builder that still holds
    /// it.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Each term is tag bytes plus value bytes. For example, SignalLevel = 5 costs 1 + 1 = 2
        // bytes, while a negative Int32 such as -1 is sign-extended to a 10-byte varint and costs
        // 11 bytes.
        size = 0;
        if (HasSignalLevel) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, SignalLevel);
        }
        if (HasNoiseLevel) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, NoiseLevel);
        }
        if (HasBatteryLevel) {
          // A double is always written as fixed 64 bits, so this term is always 1 tag byte + 8 = 9
          // bytes, whatever the value.
          size += pb::CodedOutputStream.ComputeDoubleSize(3, BatteryLevel);
        }
        if (HasBatteryPercent) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, BatteryPercent);
        }
        if (HasWirelessChannel) {
          size += pb::CodedOutputStream.ComputeUInt32Size(5, WirelessChannel);
        }
        if (HasAlternateChannelId) {
          size += pb::CodedOutputStream.ComputeUInt32Size(6, AlternateChannelId);
        }
        if (HasBestDiscChannelId) {
          size += pb::CodedOutputStream.ComputeUInt32Size(7, BestDiscChannelId);
        }
        if (HasLastTimeHeardFrom) {
          size += pb::CodedOutputStream.ComputeUInt32Size(8, LastTimeHeardFrom);
        }
        if (HasAntenna) {
          size += pb::CodedOutputStream.ComputeInt32Size(9, Antenna);
        }
        if (HasError) {
          // Counts the nested message's tag, its length prefix and its own size.
          size += pb::CodedOutputStream.ComputeMessageSize(10, Error);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Every ParseFrom and ParseDelimitedFrom overload follows the same path: a new empty Builder,
    /// a merge of the input, then BuildParsed. Fields absent from the input keep their has-flag
    /// false.
    /// </summary>
    public static WirelessChannelLevelResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// The delimited form reads a length prefix first, so several messages can follow each other on
    /// one stream.
    /// </summary>
    public static WirelessChannelLevelResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WirelessChannelLevelResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// Copies this message into a new Builder, so later edits go to a separate instance and this
    /// one is left unchanged.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(WirelessChannelLevelResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Mutable companion of the message. Setters return the Builder so calls can be chained, and
    /// each setter writes directly into the private fields of result.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<WirelessChannelLevelResponse, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {}
      
      /// <summary>
      /// The instance being filled in. BuildPartial hands this very object to the caller and sets
      /// it to null rather than copying it.
      /// </summary>
      WirelessChannelLevelResponse result = new WirelessChannelLevelResponse();
      
      protected override WirelessChannelLevelResponse MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Swapping in a new empty instance drops all values and flags. It also makes a Builder
      /// usable again after BuildPartial, because result is no longer null.
      /// </summary>
      public override Builder Clear() {
        result = new WirelessChannelLevelResponse();
        return this;
      }
      
      /// <summary>
      /// The copy goes through MergeFrom, so only fields whose has-flag is set are carried over.
      /// Error is shared by reference, because the new Builder has no error yet and MergeError
      /// takes the assignment branch.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse.Descriptor; }
      }
      
      public override WirelessChannelLevelResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// Does not check IsInitialized, so it can return a message with required fields missing. A
      /// second call without Clear throws, because result has already been handed out and set to
      /// null.
      /// </summary>
      public override WirelessChannelLevelResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WirelessChannelLevelResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A message of this exact type takes the typed field-by-field merge; any other IMessage is
      /// passed to the base class.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WirelessChannelLevelResponse) {
          return MergeFrom((WirelessChannelLevelResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Merging overwrites only those fields that are set in other; fields unset there keep their
      /// current value here. For example, merging {SignalLevel = 3} into {SignalLevel = 1,
      /// NoiseLevel = 4} yields {3, 4}.
      /// </summary>
      public override Builder MergeFrom(WirelessChannelLevelResponse other) {
        // A reference check against the empty default instance. Nothing in it is set, so there is
        // nothing to merge.
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse.DefaultInstance) return this;
        if (other.HasSignalLevel) {
          SignalLevel = other.SignalLevel;
        }
        if (other.HasNoiseLevel) {
          NoiseLevel = other.NoiseLevel;
        }
        if (other.HasBatteryLevel) {
          BatteryLevel = other.BatteryLevel;
        }
        if (other.HasBatteryPercent) {
          BatteryPercent = other.BatteryPercent;
        }
        if (other.HasWirelessChannel) {
          WirelessChannel = other.WirelessChannel;
        }
        if (other.HasAlternateChannelId) {
          AlternateChannelId = other.AlternateChannelId;
        }
        if (other.HasBestDiscChannelId) {
          BestDiscChannelId = other.BestDiscChannelId;
        }
        if (other.HasLastTimeHeardFrom) {
          LastTimeHeardFrom = other.LastTimeHeardFrom;
        }
        if (other.HasAntenna) {
          Antenna = other.Antenna;
        }
        if (other.HasError) {
          // Unlike the scalars, the nested error is combined field by field with any existing
          // error instead of being replaced.
          MergeError(other.Error);
        }
        // Unknown fields from other are added to the ones this Builder already holds.
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tags until ReadTag returns 0 at the end of input. A scalar that appears twice keeps
      /// its last value, and repeated error messages are merged together.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        // Created only on the first unknown tag, seeded with the existing UnknownFields, and
        // stored back only if it was created.
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            // A tag is field number × 8 + wire type. Here 8 = 1×8 + 0 is field 1 as a varint, and
            // 16, 32, 40, 48, 56, 64 and 72 are fields 2 and 4 to 9 in the same way.
            case 8: {
              SignalLevel = input.ReadInt32();
              break;
            }
            case 16: {
              NoiseLevel = input.ReadInt32();
              break;
            }
            // 25 = 3×8 + 1, which is field 3 as a fixed 64-bit value, matching ReadDouble. If
            // field 3 arrives with another wire type, its tag differs and it falls to default as
            // an unknown field.
            case 25: {
              BatteryLevel = input.ReadDouble();
              break;
            }
            case 32: {
              BatteryPercent = input.ReadInt32();
              break;
            }
            case 40: {
              WirelessChannel = input.ReadUInt32();
              break;
            }
            case 48: {
              AlternateChannelId = input.ReadUInt32();
              break;
            }
            case 56: {
              BestDiscChannelId = input.ReadUInt32();
              break;
            }
            case 64: {
              LastTimeHeardFrom = input.ReadUInt32();
              break;
            }
            case 72: {
              Antenna = input.ReadInt32();
              break;
            }
            // 82 = 10×8 + 2, which is field 10 as a length-delimited nested message. The
            // sub-builder is seeded with the current Error, so a second occurrence merges into the
            // first instead of replacing it.
            case 82: {
              global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.CreateBuilder();
              if (HasError) {
                subBuilder.MergeFrom(Error);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              Error = subBuilder.BuildPartial();
              break;
            }
            default: {
              // An end-group tag means this message was being read as a group. Reading stops
              // there, and the unknown fields gathered so far are kept.
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                if (unknownFields != null) {
                  this.UnknownFields = unknownFields.Build();
                }
                return this;
              }
              if (unknownFields == null) {
                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
              }
              // Each unrecognised tag and its value are recorded, so WriteTo can emit them again
              // later.
              ParseUnknownField(input, unknownFields, extensionRegistry, tag);
              break;
            }
          }
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      
      public bool HasSignalLevel {
        get { return result.HasSignalLevel; }
      }
      public int SignalLevel {
        get { return result.SignalLevel; }
        set { SetSignalLevel(value); }
      }
      /// <summary>
      /// Each Set method raises the has-flag along with the value. Each matching Clear method
      /// lowers the flag and puts back the type's default, so the getter reads 0 again.
      /// </summary>
      public Builder SetSignalLevel(int value) {
        result.hasSignalLevel = true;
        result.signalLevel_ = value;
        return this;
      }
      public Builder ClearSignalLevel() {
        result.hasSignalLevel = false;
        result.signalLevel_ = 0;
        return this;
      }
      
      public bool HasNoiseLevel {
        get { return result.HasNoiseLevel; }
      }
      public int NoiseLevel {
        get { return result.NoiseLevel; }
        set { SetNoiseLevel(value); }
      }
      public Builder SetNoiseLevel(int value) {
        result.hasNoiseLevel = true;
        result.noiseLevel_ = value;
        return this;
      }
      public Builder ClearNoiseLevel() {
        result.hasNoiseLevel = false;
        result.noiseLevel_ = 0;
        return this;
      }
      
      public bool HasBatteryLevel {
        get { return result.HasBatteryLevel; }
      }
      public double BatteryLevel {
        get { return result.BatteryLevel; }
        set { SetBatteryLevel(value); }
      }
      public Builder SetBatteryLevel(double value) {
        result.hasBatteryLevel = true;
        result.batteryLevel_ = value;
        return this;
      }
      public Builder ClearBatteryLevel() {
        result.hasBatteryLevel = false;
        result.batteryLevel_ = 0D;
        return this;
      }
      
      public bool HasBatteryPercent {
        get { return result.HasBatteryPercent; }
      }
      public int BatteryPercent {
        get { return result.BatteryPercent; }
        set { SetBatteryPercent(value); }
      }
      public Builder SetBatteryPercent(int value) {
        result.hasBatteryPercent = true;
        result.batteryPercent_ = value;
        return this;
      }
      public Builder ClearBatteryPercent() {
        result.hasBatteryPercent = false;
        result.batteryPercent_ = 0;
        return this;
      }
      
      public bool HasWirelessChannel {
        get { return result.HasWirelessChannel; }
      }
      [global::System.CLSCompliant(false)]
      public uint WirelessChannel {
        get { return result.WirelessChannel; }
        set { SetWirelessChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetWirelessChannel(uint value) {
        result.hasWirelessChannel = true;
        result.wirelessChannel_ = value;
        return this;
      }
      public Builder ClearWirelessChannel() {
        result.hasWirelessChannel = false;
        result.wirelessChannel_ = 0;
        return this;
      }
      
      public bool HasAlternateChannelId {
        get { return result.HasAlternateChannelId; }
      }
      [global::System.CLSCompliant(false)]
      public uint AlternateChannelId {
        get { return result.AlternateChannelId; }
        set { SetAlternateChannelId(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetAlternateChannelId(uint value) {
        result.hasAlternateChannelId = true;
        result.alternateChannelId_ = value;
        return this;
      }
      public Builder ClearAlternateChannelId() {
        result.hasAlternateChannelId = false;
        result.alternateChannelId_ = 0;
        return this;
      }
      
      public bool HasBestDiscChannelId {
        get { return result.HasBestDiscChannelId; }
      }
      [global::System.CLSCompliant(false)]
      public uint BestDiscChannelId {
        get { return result.BestDiscChannelId; }
        set { SetBestDiscChannelId(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetBestDiscChannelId(uint value) {
        result.hasBestDiscChannelId = true;
        result.bestDiscChannelId_ = value;
        return this;
      }
      public Builder ClearBestDiscChannelId() {
        result.hasBestDiscChannelId = false;
        result.bestDiscChannelId_ = 0;
        return this;
      }
      
      public bool HasLastTimeHeardFrom {
        get { return result.HasLastTimeHeardFrom; }
      }
      [global::System.CLSCompliant(false)]
      public uint LastTimeHeardFrom {
        get { return result.LastTimeHeardFrom; }
        set { SetLastTimeHeardFrom(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetLastTimeHeardFrom(uint value) {
        result.hasLastTimeHeardFrom = true;
        result.lastTimeHeardFrom_ = value;
        return this;
      }
      public Builder ClearLastTimeHeardFrom() {
        result.hasLastTimeHeardFrom = false;
        result.lastTimeHeardFrom_ = 0;
        return this;
      }
      
      public bool HasAntenna {
        get { return result.HasAntenna; }
      }
      public int Antenna {
        get { return result.Antenna; }
        set { SetAntenna(value); }
      }
      public Builder SetAntenna(int value) {
        result.hasAntenna = true;
        result.antenna_ = value;
        return this;
      }
      public Builder ClearAntenna() {
        result.hasAntenna = false;
        result.antenna_ = 0;
        return this;
      }
      
      public bool HasError {
        get { return result.HasError; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException Error {
        get { return result.Error; }
        set { SetError(value); }
      }
      /// <summary>
      /// Null is rejected; to unset the field use ClearError, which restores the default instance.
      /// </summary>
      public Builder SetError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasError = true;
        result.error_ = value;
        return this;
      }
      /// <summary>
      /// Build is called on the given Builder at this point, so later changes to that Builder do
      /// not reach the stored error.
      /// </summary>
      public Builder SetError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasError = true;
        result.error_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// If an error is already set and differs from the default instance, value's set fields are
      /// merged over a copy of it. Otherwise value is stored as is. Either way HasError ends up
      /// true.
      /// </summary>
      public Builder MergeError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasError && result.error_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.DefaultInstance) {
          result.error_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.CreateBuilder(result.error_).MergeFrom(value).BuildPartial();
        } else {
          result.error_ = value;
        }
        result.hasError = true;
        return this;
      }
      /// <summary>
      /// Restores the non-null default, so Error stays safe to read after clearing.
      /// </summary>
      public Builder ClearError() {
        result.hasError = false;
        result.error_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.DefaultInstance;
        return this;
      }
    }
    /// <summary>
    /// Reading ProgrammingMessagesOptimized.Descriptor runs that class's static initialization
    /// before this type is used, and the comparison result is discarded. Descriptor and
    /// InternalFieldAccessors read static fields of that class.
    /// </summary>
    static WirelessChannelLevelResponse() {
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
