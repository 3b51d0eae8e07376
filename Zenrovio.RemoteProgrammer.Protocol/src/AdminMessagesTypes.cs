// Messages of AdminMessages.proto that the admin channel of Zenrovio.Hia.HardwareProgrammer.Remote sends and reads, from the schema embedded in
// AdminMessages.cs, in the shape of the generated classes beside them.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages
  /// <summary>
  /// Immutable message with eleven fields that describe one programmer. Values can only be set
  /// through the nested Builder, which writes the private fields directly. Each field is read back
  /// as a pair: a Has flag and a value.
  /// </summary>
  public sealed class ProgrammerInfo : pb::GeneratedMessage<ProgrammerInfo, ProgrammerInfo.Builder> {
    public ProgrammerInfo() { }
    /// <summary>
    /// A shared empty instance, created in the static constructor, with every field unset.
    /// Builder.MergeFrom compares against it by reference and returns at once when given this
    /// instance.
    /// </summary>
    private static readonly ProgrammerInfo defaultInstance;
    
    public static ProgrammerInfo DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ProgrammerInfo DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ProgrammerInfo ThisMessage {
      get { return this; }
    }
    
    /// <summary>
    /// Returns the field that AdminMessages' static constructor fills. The static constructor of
    /// this class touches AdminMessages.Descriptor first, so the field is set before any caller can
    /// get here.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ProgrammerInfo, ProgrammerInfo.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerInfo__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field numbers are the wire numbers. A tag is the number times 8 plus the wire type, so field
    /// 1 with length-delimited type 2 reads as tag 10 in the parse loop.
    /// </summary>
    public const int ProgrammerIdFieldNumber = 1;
    /// <summary>
    /// The has flag separates "never set" from "set to the default". A field set to an empty
    /// ByteString is still written, while an unset field is left off the wire.
    /// </summary>
    private bool hasProgrammerId;
    private pb::ByteString programmerId_ = pb::ByteString.Empty;
    public bool HasProgrammerId {
      get { return hasProgrammerId; }
    }
    public pb::ByteString ProgrammerId {
      get { return programmerId_; }
    }
    
    /// <summary>
    /// An optional string that defaults to "". HasCustomName stays false until a builder sets it,
    /// even if the value it sets is empty.
    /// </summary>
    public const int CustomNameFieldNumber = 2;
    private bool hasCustomName;
    private string customName_ = "";
    public bool HasCustomName {
      get { return hasCustomName; }
    }
    public string CustomName {
      get { return customName_; }
    }
    
    /// <summary>
    /// Field 3 is one of the three fields IsInitialized requires, along with fields 1 and 9.
    /// </summary>
    public const int LocationCodeFieldNumber = 3;
    private bool hasLocationCode;
    private string locationCode_ = "";
    public bool HasLocationCode {
      get { return hasLocationCode; }
    }
    public string LocationCode {
      get { return locationCode_; }
    }
    
    public const int LocationNameFieldNumber = 4;
    private bool hasLocationName;
    private string locationName_ = "";
    public bool HasLocationName {
      get { return hasLocationName; }
    }
    public string LocationName {
      get { return locationName_; }
    }
    
    /// <summary>
    /// A bool field with its own has flag. HasIsIWirelessProgrammer being false is not the same as
    /// the field being set to false, because only a set field is serialized.
    /// </summary>
    public const int IsIWirelessProgrammerFieldNumber = 5;
    private bool hasIsIWirelessProgrammer;
    private bool isIWirelessProgrammer_ = false;
    public bool HasIsIWirelessProgrammer {
      get { return hasIsIWirelessProgrammer; }
    }
    public bool IsIWirelessProgrammer {
      get { return isIWirelessProgrammer_; }
    }
    
    public const int IsIWirelessProgrammerDebugFieldNumber = 6;
    private bool hasIsIWirelessProgrammerDebug;
    private bool isIWirelessProgrammerDebug_ = false;
    public bool HasIsIWirelessProgrammerDebug {
      get { return hasIsIWirelessProgrammerDebug; }
    }
    public bool IsIWirelessProgrammerDebug {
      get { return isIWirelessProgrammerDebug_; }
    }
    
    public const int ProgrammerTypeFieldNumber = 7;
    private bool hasProgrammerType;
    private string programmerType_ = "";
    public bool HasProgrammerType {
      get { return hasProgrammerType; }
    }
    public string ProgrammerType {
      get { return programmerType_; }
    }
    
    public const int SerialNumberFieldNumber = 8;
    private bool hasSerialNumber;
    private string serialNumber_ = "";
    public bool HasSerialNumber {
      get { return hasSerialNumber; }
    }
    public string SerialNumber {
      get { return serialNumber_; }
    }
    
    /// <summary>
    /// Field 9 is required. It is a plain string, so no particular format is enforced here.
    /// </summary>
    public const int ProtocolVersionFieldNumber = 9;
    private bool hasProtocolVersion;
    private string protocolVersion_ = "";
    public bool HasProtocolVersion {
      get { return hasProtocolVersion; }
    }
    public string ProtocolVersion {
      get { return protocolVersion_; }
    }
    
    /// <summary>
    /// Field 10. It is serialized only when a builder has set it, whatever its value.
    /// </summary>
    public const int IsInUseFieldNumber = 10;
    private bool hasIsInUse;
    private bool isInUse_ = false;
    public bool HasIsInUse {
      get { return hasIsInUse; }
    }
    public bool IsInUse {
      get { return isInUse_; }
    }
    
    public const int RequiresPasswordFieldNumber = 11;
    private bool hasRequiresPassword;
    private bool requiresPassword_ = false;
    public bool HasRequiresPassword {
      get { return hasRequiresPassword; }
    }
    public bool RequiresPassword {
      get { return requiresPassword_; }
    }
    
    /// <summary>
    /// Fields 1, 3 and 9 are required. Build and BuildParsed throw when any of them is missing;
    /// BuildPartial does not check them.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasProgrammerId) return false;
        if (!hasLocationCode) return false;
        if (!hasProtocolVersion) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the set fields in ascending field-number order and then the unknown fields. Those
    /// were kept from an earlier parse, so a parse followed by a write keeps fields this class does
    /// not know.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      // Reading SerializedSize here fills memoizedSerializedSize before any bytes are written.
      int size = SerializedSize;
      if (HasProgrammerId) {
        output.WriteBytes(1, ProgrammerId);
      }
      if (HasCustomName) {
        output.WriteString(2, CustomName);
      }
      if (HasLocationCode) {
        output.WriteString(3, LocationCode);
      }
      if (HasLocationName) {
        output.WriteString(4, LocationName);
      }
      if (HasIsIWirelessProgrammer) {
        output.WriteBool(5, IsIWirelessProgrammer);
      }
      if (HasIsIWirelessProgrammerDebug) {
        output.WriteBool(6, IsIWirelessProgrammerDebug);
      }
      if (HasProgrammerType) {
        output.WriteString(7, ProgrammerType);
      }
      if (HasSerialNumber) {
        output.WriteString(8, SerialNumber);
      }
      if (HasProtocolVersion) {
        output.WriteString(9, ProtocolVersion);
      }
      if (HasIsInUse) {
        output.WriteBool(10, IsInUse);
      }
      if (HasRequiresPassword) {
        output.WriteBool(11, RequiresPassword);
      }
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 means the size has not been computed yet. Once computed, the value is kept for later
    /// reads.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Example: a 16-byte ProgrammerId costs 1 tag byte + 1 length byte + 16 = 18 bytes.
        // LocationCode "AB" costs 1 + 1 + 2 = 4, and ProtocolVersion "1" costs 3. With no other
        // fields set and no unknown fields, the total is 25.
        size = 0;
        if (HasProgrammerId) {
          size += pb::CodedOutputStream.ComputeBytesSize(1, ProgrammerId);
        }
        if (HasCustomName) {
          size += pb::CodedOutputStream.ComputeStringSize(2, CustomName);
        }
        if (HasLocationCode) {
          size += pb::CodedOutputStream.ComputeStringSize(3, LocationCode);
        }
        if (HasLocationName) {
          size += pb::CodedOutputStream.ComputeStringSize(4, LocationName);
        }
        // A set bool always costs 2 bytes, one for the tag and one for the value, whether it is
        // true or false.
        if (HasIsIWirelessProgrammer) {
          size += pb::CodedOutputStream.ComputeBoolSize(5, IsIWirelessProgrammer);
        }
        if (HasIsIWirelessProgrammerDebug) {
          size += pb::CodedOutputStream.ComputeBoolSize(6, IsIWirelessProgrammerDebug);
        }
        if (HasProgrammerType) {
          size += pb::CodedOutputStream.ComputeStringSize(7, ProgrammerType);
        }
        if (HasSerialNumber) {
          size += pb::CodedOutputStream.ComputeStringSize(8, SerialNumber);
        }
        if (HasProtocolVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(9, ProtocolVersion);
        }
        if (HasIsInUse) {
          size += pb::CodedOutputStream.ComputeBoolSize(10, IsInUse);
        }
        if (HasRequiresPassword) {
          size += pb::CodedOutputStream.ComputeBoolSize(11, RequiresPassword);
        }
        // Unknown fields add their own size, which matches the UnknownFields.WriteTo call at the
        // end of WriteTo.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Each ParseFrom overload merges the input into a fresh builder and finishes with BuildParsed.
    /// That call throws if field 1, 3 or 9 is absent, rather than returning a partial message.
    /// </summary>
    public static ProgrammerInfo ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ProgrammerInfo ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ProgrammerInfo ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    /// <summary>
    /// The overloads that take an ExtensionRegistry pass it to the parse loop. The schema declares
    /// no extensions, so the registry only matters for ParseUnknownField.
    /// </summary>
    public static ProgrammerInfo ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ProgrammerInfo ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ProgrammerInfo ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// ParseDelimitedFrom first reads a varint length prefix and then exactly that many bytes. This
    /// lets several messages be read one after another from the same stream.
    /// </summary>
    public static ProgrammerInfo ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ProgrammerInfo ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ProgrammerInfo ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ProgrammerInfo ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// ToBuilder merges this message's set fields into a new builder, so changes made on the
    /// builder never reach the original message.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ProgrammerInfo prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Builds the empty default instance first, then reads AdminMessages.Descriptor so that
    /// AdminMessages' static constructor has run and the descriptor fields are ready.
    /// </summary>
    static ProgrammerInfo() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Wraps one mutable ProgrammerInfo, called result. The setters write result's private fields.
    /// BuildPartial hands out that same object and drops the reference, so each builder produces
    /// one message unless Clear is called.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<ProgrammerInfo, Builder> {
      private ProgrammerInfo result = new ProgrammerInfo();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ProgrammerInfo MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Swaps in a fresh, empty result. This also makes the builder usable again after Build has
      /// consumed the previous result.
      /// </summary>
      public override Builder Clear() {
        result = new ProgrammerInfo();
        return this;
      }
      
      /// <summary>
      /// Copies the current state into a new builder; from then on the copy and this builder change
      /// independently.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.Descriptor; }
      }
      
      public override ProgrammerInfo DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns the message without checking required fields. A second call throws
      /// InvalidOperationException because result is already null.
      /// </summary>
      public override ProgrammerInfo BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ProgrammerInfo returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A ProgrammerInfo goes to the typed overload. Any other message type is left to the base
      /// class.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ProgrammerInfo) {
          return MergeFrom((ProgrammerInfo) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Each field that is set in other overwrites this builder's value, and unset fields leave it
      /// alone. Example: if the builder holds LocationCode "A" and CustomName "X", merging a
      /// message with only LocationCode "B" leaves "B" and "X". Unknown fields are added to this
      /// builder's unknown fields.
      /// </summary>
      public override Builder MergeFrom(ProgrammerInfo other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.DefaultInstance) return this;
        if (other.HasProgrammerId) {
          ProgrammerId = other.ProgrammerId;
        }
        if (other.HasCustomName) {
          CustomName = other.CustomName;
        }
        if (other.HasLocationCode) {
          LocationCode = other.LocationCode;
        }
        if (other.HasLocationName) {
          LocationName = other.LocationName;
        }
        if (other.HasIsIWirelessProgrammer) {
          IsIWirelessProgrammer = other.IsIWirelessProgrammer;
        }
        if (other.HasIsIWirelessProgrammerDebug) {
          IsIWirelessProgrammerDebug = other.IsIWirelessProgrammerDebug;
        }
        if (other.HasProgrammerType) {
          ProgrammerType = other.ProgrammerType;
        }
        if (other.HasSerialNumber) {
          SerialNumber = other.SerialNumber;
        }
        if (other.HasProtocolVersion) {
          ProtocolVersion = other.ProtocolVersion;
        }
        if (other.HasIsInUse) {
          IsInUse = other.IsInUse;
        }
        if (other.HasRequiresPassword) {
          RequiresPassword = other.RequiresPassword;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// ReadTag returns 0 at the end of input, which ends the loop. If a field appears twice, the
      /// later value wins because each read goes through the setter again.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // Tag 10 is field 1 (1 * 8) plus wire type 2, the length-delimited bytes of
          // ProgrammerId.
          if (tag == 10) {
            ProgrammerId = input.ReadBytes();
            continue;
          }
          if (tag == 18) {
            CustomName = input.ReadString();
            continue;
          }
          if (tag == 26) {
            LocationCode = input.ReadString();
            continue;
          }
          if (tag == 34) {
            LocationName = input.ReadString();
            continue;
          }
          // Tag 40 is field 5 (5 * 8) plus wire type 0, a varint that holds the bool.
          if (tag == 40) {
            IsIWirelessProgrammer = input.ReadBool();
            continue;
          }
          if (tag == 48) {
            IsIWirelessProgrammerDebug = input.ReadBool();
            continue;
          }
          if (tag == 58) {
            ProgrammerType = input.ReadString();
            continue;
          }
          if (tag == 66) {
            SerialNumber = input.ReadString();
            continue;
          }
          // Tag 74 is field 9 (9 * 8) plus wire type 2, the ProtocolVersion string.
          if (tag == 74) {
            ProtocolVersion = input.ReadString();
            continue;
          }
          if (tag == 80) {
            IsInUse = input.ReadBool();
            continue;
          }
          // Tag 88 is field 11 (11 * 8) plus wire type 0, the last known field.
          if (tag == 88) {
            RequiresPassword = input.ReadBool();
            continue;
          }
          // An end-group tag stops parsing when this message is embedded as a group. Unknown
          // fields collected so far are stored before returning.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // The unknown-field builder is created only when the first unknown tag appears. It
          // starts from the existing UnknownFields so that fields from earlier merges are kept.
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      /// <summary>
      /// The builder's getters read through result, so they work only before Build or after Clear.
      /// </summary>
      public bool HasProgrammerId {
        get { return result.HasProgrammerId; }
      }
      public pb::ByteString ProgrammerId {
        get { return result.ProgrammerId; }
        set { SetProgrammerId(value); }
      }
      /// <summary>
      /// A null value throws. Setting the field raises its has flag, so an empty ByteString is
      /// still written.
      /// </summary>
      public Builder SetProgrammerId(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammerId = true;
        result.programmerId_ = value;
        return this;
      }
      /// <summary>
      /// Resets both the has flag and the value, so the field is left off the wire and
      /// HasProgrammerId turns false again.
      /// </summary>
      public Builder ClearProgrammerId() {
        result.hasProgrammerId = false;
        result.programmerId_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasCustomName {
        get { return result.HasCustomName; }
      }
      public string CustomName {
        get { return result.CustomName; }
        set { SetCustomName(value); }
      }
      /// <summary>
      /// A null string throws, while "" is accepted and counts as set.
      /// </summary>
      public Builder SetCustomName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasCustomName = true;
        result.customName_ = value;
        return this;
      }
      public Builder ClearCustomName() {
        result.hasCustomName = false;
        result.customName_ = "";
        return this;
      }
      
      public bool HasLocationCode {
        get { return result.HasLocationCode; }
      }
      public string LocationCode {
        get { return result.LocationCode; }
        set { SetLocationCode(value); }
      }
      public Builder SetLocationCode(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasLocationCode = true;
        result.locationCode_ = value;
        return this;
      }
      public Builder ClearLocationCode() {
        result.hasLocationCode = false;
        result.locationCode_ = "";
        return this;
      }
      
      public bool HasLocationName {
        get { return result.HasLocationName; }
      }
      public string LocationName {
        get { return result.LocationName; }
        set { SetLocationName(value); }
      }
      public Builder SetLocationName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasLocationName = true;
        result.locationName_ = value;
        return this;
      }
      public Builder ClearLocationName() {
        result.hasLocationName = false;
        result.locationName_ = "";
        return this;
      }
      
      public bool HasIsIWirelessProgrammer {
        get { return result.HasIsIWirelessProgrammer; }
      }
      public bool IsIWirelessProgrammer {
        get { return result.IsIWirelessProgrammer; }
        set { SetIsIWirelessProgrammer(value); }
      }
      /// <summary>
      /// Bool setters have no null check; they raise the has flag for true and false alike.
      /// </summary>
      public Builder SetIsIWirelessProgrammer(bool value) {
        result.hasIsIWirelessProgrammer = true;
        result.isIWirelessProgrammer_ = value;
        return this;
      }
      public Builder ClearIsIWirelessProgrammer() {
        result.hasIsIWirelessProgrammer = false;
        result.isIWirelessProgrammer_ = false;
        return this;
      }
      
      public bool HasIsIWirelessProgrammerDebug {
        get { return result.HasIsIWirelessProgrammerDebug; }
      }
      public bool IsIWirelessProgrammerDebug {
        get { return result.IsIWirelessProgrammerDebug; }
        set { SetIsIWirelessProgrammerDebug(value); }
      }
      public Builder SetIsIWirelessProgrammerDebug(bool value) {
        result.hasIsIWirelessProgrammerDebug = true;
        result.isIWirelessProgrammerDebug_ = value;
        return this;
      }
      public Builder ClearIsIWirelessProgrammerDebug() {
        result.hasIsIWirelessProgrammerDebug = false;
        result.isIWirelessProgrammerDebug_ = false;
        return this;
      }
      
      public bool HasProgrammerType {
        get { return result.HasProgrammerType; }
      }
      public string ProgrammerType {
        get { return result.ProgrammerType; }
        set { SetProgrammerType(value); }
      }
      public Builder SetProgrammerType(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammerType = true;
        result.programmerType_ = value;
        return this;
      }
      public Builder ClearProgrammerType() {
        result.hasProgrammerType = false;
        result.programmerType_ = "";
        return this;
      }
      
      public bool HasSerialNumber {
        get { return result.HasSerialNumber; }
      }
      public string SerialNumber {
        get { return result.SerialNumber; }
        set { SetSerialNumber(value); }
      }
      public Builder SetSerialNumber(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasSerialNumber = true;
        result.serialNumber_ = value;
        return this;
      }
      public Builder ClearSerialNumber() {
        result.hasSerialNumber = false;
        result.serialNumber_ = "";
        return this;
      }
      
      public bool HasProtocolVersion {
        get { return result.HasProtocolVersion; }
      }
      public string ProtocolVersion {
        get { return result.ProtocolVersion; }
        set { SetProtocolVersion(value); }
      }
      /// <summary>
      /// Setting this field, together with fields 1 and 3, is what lets Build succeed.
      /// </summary>
      public Builder SetProtocolVersion(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProtocolVersion = true;
        result.protocolVersion_ = value;
        return this;
      }
      public Builder ClearProtocolVersion() {
        result.hasProtocolVersion = false;
        result.protocolVersion_ = "";
        return this;
      }
      
      public bool HasIsInUse {
        get { return result.HasIsInUse; }
      }
      public bool IsInUse {
        get { return result.IsInUse; }
        set { SetIsInUse(value); }
      }
      public Builder SetIsInUse(bool value) {
        result.hasIsInUse = true;
        result.isInUse_ = value;
        return this;
      }
      public Builder ClearIsInUse() {
        result.hasIsInUse = false;
        result.isInUse_ = false;
        return this;
      }
      
      public bool HasRequiresPassword {
        get { return result.HasRequiresPassword; }
      }
      public bool RequiresPassword {
        get { return result.RequiresPassword; }
        set { SetRequiresPassword(value); }
      }
      public Builder SetRequiresPassword(bool value) {
        result.hasRequiresPassword = true;
        result.requiresPassword_ = value;
        return this;
      }
      /// <summary>
      /// After this call the message no longer carries field 11. Readers then see RequiresPassword
      /// as false with HasRequiresPassword false.
      /// </summary>
      public Builder ClearRequiresPassword() {
        result.hasRequiresPassword = false;
        result.requiresPassword_ = false;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message with no fields. The request is identified only by its type, and any fields found on
  /// the wire are kept as unknown fields.
  /// </summary>
  public sealed class GetProgrammersRequest : pb::GeneratedMessage<GetProgrammersRequest, GetProgrammersRequest.Builder> {
    public GetProgrammersRequest() { }
    private static readonly GetProgrammersRequest defaultInstance;
    
    public static GetProgrammersRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetProgrammersRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetProgrammersRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetProgrammersRequest, GetProgrammersRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersRequest__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Always true, since there is no required field to check.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Writes nothing except unknown fields, so a message built by Create serializes to zero bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // With no fields of its own, the size is just the size of the unknown fields; it is 0 for
        // a message built by Create.
        size = 0;
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// An empty byte array parses into a valid message, because nothing is required.
    /// </summary>
    public static GetProgrammersRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammersRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetProgrammersRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammersRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetProgrammersRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Same order as the other messages: create the default instance, then touch
    /// AdminMessages.Descriptor so the descriptor fields are assigned.
    /// </summary>
    static GetProgrammersRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetProgrammersRequest, Builder> {
      private GetProgrammersRequest result = new GetProgrammersRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetProgrammersRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetProgrammersRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest.Descriptor; }
      }
      
      public override GetProgrammersRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result and clears it; a second Build on the same builder throws.
      /// </summary>
      public override GetProgrammersRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetProgrammersRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetProgrammersRequest) {
          return MergeFrom((GetProgrammersRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Only unknown fields can be carried over, because the message has no known fields.
      /// </summary>
      public override Builder MergeFrom(GetProgrammersRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersRequest.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// The loop checks no known tags. Every tag other than an end-group tag is handed to
      /// ParseUnknownField.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
    }
    
    /// <summary>
    /// Builds the request in one call. Build cannot fail here because there are no required fields.
    /// </summary>
    public static GetProgrammersRequest Create() {
      return CreateBuilder().Build();
    }
  }
  
  /// <summary>
  /// Response that carries a list of ProgrammerInfo messages as repeated field 1. The list may be
  /// empty.
  /// </summary>
  public sealed class GetProgrammersResponse : pb::GeneratedMessage<GetProgrammersResponse, GetProgrammersResponse.Builder> {
    public GetProgrammersResponse() { }
    private static readonly GetProgrammersResponse defaultInstance;
    
    public static GetProgrammersResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetProgrammersResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetProgrammersResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetProgrammersResponse, GetProgrammersResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammersResponse__FieldAccessorTable; }
    }
    
    public const int ProgrammerInfosFieldNumber = 1;
    /// <summary>
    /// A PopsicleList stays mutable while the builder owns it. BuildPartial freezes it with
    /// MakeReadOnly, so the list of a built message cannot change.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo> programmerInfos_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo>();
    /// <summary>
    /// Returns the list itself, not a copy. On a built message, any attempt to change it fails
    /// because the list is read-only.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo> ProgrammerInfosList {
      get { return programmerInfos_; }
    }
    public int ProgrammerInfosCount {
      get { return programmerInfos_.Count; }
    }
    /// <summary>
    /// Indexes run from 0 to ProgrammerInfosCount - 1.
    /// </summary>
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo GetProgrammerInfos(int index) {
      return programmerInfos_[index];
    }
    
    /// <summary>
    /// The response is initialized only when every element is, and an empty list counts as
    /// initialized. One ProgrammerInfo without a LocationCode makes Build and BuildParsed throw for
    /// the whole response.
    /// </summary>
    public override bool IsInitialized {
      get {
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo element in ProgrammerInfosList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Writes each element as its own length-delimited field 1, in list order. The parse loop
    /// appends in the order read, so the order survives a round trip.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo element in ProgrammerInfosList) {
        output.WriteMessage(1, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Example: two elements of 25 bytes each cost 1 tag byte + 1 length byte + 25 = 27 each,
        // so the size is 54 before unknown fields.
        size = 0;
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo element in ProgrammerInfosList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetProgrammersResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammersResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetProgrammersResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammersResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetProgrammersResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static GetProgrammersResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetProgrammersResponse, Builder> {
      private GetProgrammersResponse result = new GetProgrammersResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetProgrammersResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetProgrammersResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse.Descriptor; }
      }
      
      public override GetProgrammersResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse.DefaultInstance; }
      }
      
      public override GetProgrammersResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezing the list here is what makes the handed-out message immutable. The builder keeps
        // no reference to it afterwards, because result becomes null.
        result.programmerInfos_.MakeReadOnly();
        GetProgrammersResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetProgrammersResponse) {
          return MergeFrom((GetProgrammersResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Repeated entries are appended, not replaced. Merging a response with 2 entries into a
      /// builder that already holds 1 leaves 3.
      /// </summary>
      public override Builder MergeFrom(GetProgrammersResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammersResponse.DefaultInstance) return this;
        if (other.programmerInfos_.Count != 0) {
          base.AddRange(other.programmerInfos_, result.programmerInfos_);
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // Each tag 10 is parsed with its own sub-builder. BuildPartial adds the element even if
          // it lacks required fields; the outer IsInitialized then makes BuildParsed reject the
          // whole response.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddProgrammerInfos(subBuilder.BuildPartial());
            continue;
          }
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      /// <summary>
      /// This is the live list of result, so changes made through it go straight into the message
      /// being built.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo> ProgrammerInfosList {
        get { return result.programmerInfos_; }
      }
      public int ProgrammerInfosCount {
        get { return result.ProgrammerInfosCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo GetProgrammerInfos(int index) {
        return result.GetProgrammerInfos(index);
      }
      /// <summary>
      /// Replaces the entry at index. The builder overload calls Build on builderForValue first, so
      /// an element without its required fields throws here.
      /// </summary>
      public Builder SetProgrammerInfos(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.programmerInfos_[index] = value;
        return this;
      }
      public Builder SetProgrammerInfos(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.programmerInfos_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// A null element throws before anything is added.
      /// </summary>
      public Builder AddProgrammerInfos(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.programmerInfos_.Add(value);
        return this;
      }
      public Builder AddProgrammerInfos(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.programmerInfos_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Adds values through the base class into result's list, after any entries already present.
      /// </summary>
      public Builder AddRangeProgrammerInfos(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerInfo> values) {
        base.AddRange(values, result.programmerInfos_);
        return this;
      }
      /// <summary>
      /// Empties the list and leaves the rest of the builder as it was.
      /// </summary>
      public Builder ClearProgrammerInfos() {
        result.programmerInfos_.Clear();
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message with one required bytes field that holds a programmer id. DetectResponse answers it.
  /// </summary>
  public sealed class DetectRequest : pb::GeneratedMessage<DetectRequest, DetectRequest.Builder> {
    public DetectRequest() { }
    private static readonly DetectRequest defaultInstance;
    
    public static DetectRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override DetectRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override DetectRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<DetectRequest, DetectRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectRequest__FieldAccessorTable; }
    }
    
    public const int ProgrammerIdFieldNumber = 1;
    private bool hasProgrammerId;
    /// <summary>
    /// Defaults to an empty ByteString. While unset, it is neither written nor counted in the size.
    /// </summary>
    private pb::ByteString programmerId_ = pb::ByteString.Empty;
    public bool HasProgrammerId {
      get { return hasProgrammerId; }
    }
    public pb::ByteString ProgrammerId {
      get { return programmerId_; }
    }
    
    /// <summary>
    /// Only field 1 is required, so a request without an id fails Build and BuildParsed.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasProgrammerId) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the id as field 1 when it is set, then any unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasProgrammerId) {
        output.WriteBytes(1, ProgrammerId);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Example: a 16-byte id from Create costs 1 tag byte + 1 length byte + 16 = 18 bytes.
        size = 0;
        if (HasProgrammerId) {
          size += pb::CodedOutputStream.ComputeBytesSize(1, ProgrammerId);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static DetectRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DetectRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DetectRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DetectRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DetectRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DetectRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static DetectRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static DetectRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static DetectRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DetectRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(DetectRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Creates the default instance and then makes sure AdminMessages' descriptor fields are
    /// assigned before Descriptor is used.
    /// </summary>
    static DetectRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<DetectRequest, Builder> {
      private DetectRequest result = new DetectRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override DetectRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new DetectRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest.Descriptor; }
      }
      
      public override DetectRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest.DefaultInstance; }
      }
      
      public override DetectRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        DetectRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is DetectRequest) {
          return MergeFrom((DetectRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Copies the id only if other has one, so merging a message without an id keeps the
      /// builder's current id.
      /// </summary>
      public override Builder MergeFrom(DetectRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectRequest.DefaultInstance) return this;
        if (other.HasProgrammerId) {
          ProgrammerId = other.ProgrammerId;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // Tag 10 is field 1 with wire type 2. The bytes are taken as they are, and no length is
          // checked.
          if (tag == 10) {
            ProgrammerId = input.ReadBytes();
            continue;
          }
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      public bool HasProgrammerId {
        get { return result.HasProgrammerId; }
      }
      public pb::ByteString ProgrammerId {
        get { return result.ProgrammerId; }
        set { SetProgrammerId(value); }
      }
      /// <summary>
      /// A null ByteString throws; an empty one is accepted and marks the field as set.
      /// </summary>
      public Builder SetProgrammerId(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammerId = true;
        result.programmerId_ = value;
        return this;
      }
      public Builder ClearProgrammerId() {
        result.hasProgrammerId = false;
        result.programmerId_ = pb::ByteString.Empty;
        return this;
      }
      
    }
    
    /// <summary>
    /// Converts the Guid with ToByteArray, which gives 16 bytes in .NET's order, with the first
    /// three groups little-endian. A reader gets the same Guid back only with new Guid(byte[]).
    /// Build succeeds because field 1 is always set.
    /// </summary>
    public static DetectRequest Create(global::System.Guid programmerId) {
      var builder = CreateBuilder();
      builder.SetProgrammerId(pb::ByteString.CopyFrom(programmerId.ToByteArray()));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with one required bool that answers a DetectRequest.
  /// </summary>
  public sealed class DetectResponse : pb::GeneratedMessage<DetectResponse, DetectResponse.Builder> {
    public DetectResponse() { }
    private static readonly DetectResponse defaultInstance;
    
    public static DetectResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override DetectResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override DetectResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<DetectResponse, DetectResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DetectResponse__FieldAccessorTable; }
    }
    
    public const int IsDetectedFieldNumber = 1;
    private bool hasIsDetected;
    /// <summary>
    /// Defaults to false. HasIsDetected tells an explicit false apart from an answer that was never
    /// set.
    /// </summary>
    private bool isDetected_ = false;
    public bool HasIsDetected {
      get { return hasIsDetected; }
    }
    public bool IsDetected {
      get { return isDetected_; }
    }
    
    /// <summary>
    /// Only a set IsDetected counts as initialized. An empty byte array therefore fails
    /// BuildParsed, even though IsDetected would read as false.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasIsDetected) return false;
        return true;
      }
    }
    
    /// <summary>
    /// When the field is set, it writes the tag and one value byte, then any unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasIsDetected) {
        output.WriteBool(1, IsDetected);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // The size is 2 when the field is set and 0 when it is not, plus the size of the unknown
        // fields.
        size = 0;
        if (HasIsDetected) {
          size += pb::CodedOutputStream.ComputeBoolSize(1, IsDetected);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static DetectResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DetectResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DetectResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DetectResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DetectResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DetectResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static DetectResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static DetectResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static DetectResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DetectResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(DetectResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Same setup as the other messages: the default instance first, then the touch of
    /// AdminMessages.Descriptor that fills the descriptor fields.
    /// </summary>
    static DetectResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<DetectResponse, Builder> {
      private DetectResponse result = new DetectResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override DetectResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new DetectResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse.Descriptor; }
      }
      
      public override DetectResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse.DefaultInstance; }
      }
      
      public override DetectResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        DetectResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is DetectResponse) {
          return MergeFrom((DetectResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Copies IsDetected only when other has it set, including an explicit false.
      /// </summary>
      public override Builder MergeFrom(DetectResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.DetectResponse.DefaultInstance) return this;
        if (other.HasIsDetected) {
          IsDetected = other.IsDetected;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // Tag 8 is field 1 (1 * 8) plus wire type 0, a varint that holds the bool.
          if (tag == 8) {
            IsDetected = input.ReadBool();
            continue;
          }
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      public bool HasIsDetected {
        get { return result.HasIsDetected; }
      }
      public bool IsDetected {
        get { return result.IsDetected; }
        set { SetIsDetected(value); }
      }
      /// <summary>
      /// There is no null check because the value is a bool. Both true and false raise the has
      /// flag.
      /// </summary>
      public Builder SetIsDetected(bool value) {
        result.hasIsDetected = true;
        result.isDetected_ = value;
        return this;
      }
      public Builder ClearIsDetected() {
        result.hasIsDetected = false;
        result.isDetected_ = false;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message with five fields that carries a machine name, a programmer id, a session id, an
  /// optional password and a cancel flag. Fields 1 to 3 are required.
  /// </summary>
  public sealed class InitiateProgrammingSessionRequest : pb::GeneratedMessage<InitiateProgrammingSessionRequest, InitiateProgrammingSessionRequest.Builder> {
    public InitiateProgrammingSessionRequest() { }
    private static readonly InitiateProgrammingSessionRequest defaultInstance;
    
    public static InitiateProgrammingSessionRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override InitiateProgrammingSessionRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override InitiateProgrammingSessionRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<InitiateProgrammingSessionRequest, InitiateProgrammingSessionRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionRequest__FieldAccessorTable; }
    }
    
    public const int MachineNameFieldNumber = 1;
    private bool hasMachineName;
    /// <summary>
    /// Required string that defaults to "". It still has to be set explicitly for the message to
    /// count as initialized.
    /// </summary>
    private string machineName_ = "";
    public bool HasMachineName {
      get { return hasMachineName; }
    }
    public string MachineName {
      get { return machineName_; }
    }
    
    public const int ProgrammerIdFieldNumber = 2;
    private bool hasProgrammerId;
    private pb::ByteString programmerId_ = pb::ByteString.Empty;
    public bool HasProgrammerId {
      get { return hasProgrammerId; }
    }
    public pb::ByteString ProgrammerId {
      get { return programmerId_; }
    }
    
    public const int SessionIdFieldNumber = 3;
    private bool hasSessionId;
    /// <summary>
    /// Required bytes field like ProgrammerId. Create fills it from a Guid, giving 16 bytes.
    /// </summary>
    private pb::ByteString sessionId_ = pb::ByteString.Empty;
    public bool HasSessionId {
      get { return hasSessionId; }
    }
    public pb::ByteString SessionId {
      get { return sessionId_; }
    }
    
    public const int PasswordFieldNumber = 4;
    private bool hasPassword;
    /// <summary>
    /// Optional. With HasPassword false, the field is left off the wire and readers see "".
    /// </summary>
    private string password_ = "";
    public bool HasPassword {
      get { return hasPassword; }
    }
    public string Password {
      get { return password_; }
    }
    
    public const int CancelFieldNumber = 5;
    private bool hasCancel;
    /// <summary>
    /// Optional bool. It is written only when set, so a message without it reads Cancel as false
    /// with HasCancel false.
    /// </summary>
    private bool cancel_ = false;
    public bool HasCancel {
      get { return hasCancel; }
    }
    public bool Cancel {
      get { return cancel_; }
    }
    
    /// <summary>
    /// Fields 1, 2 and 3 are required. A missing password or cancel flag does not stop Build.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasMachineName) return false;
        if (!hasProgrammerId) return false;
        if (!hasSessionId) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes fields in number order 1 to 5, skipping any that are unset, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasMachineName) {
        output.WriteString(1, MachineName);
      }
      if (HasProgrammerId) {
        output.WriteBytes(2, ProgrammerId);
      }
      if (HasSessionId) {
        output.WriteBytes(3, SessionId);
      }
      if (HasPassword) {
        output.WriteString(4, Password);
      }
      if (HasCancel) {
        output.WriteBool(5, Cancel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Example without a password: machine name "PC1" costs 1 + 1 + 3 = 5 bytes, each 16-byte
        // id costs 18, and a set Cancel costs 2, so the size is 43.
        size = 0;
        if (HasMachineName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, MachineName);
        }
        if (HasProgrammerId) {
          size += pb::CodedOutputStream.ComputeBytesSize(2, ProgrammerId);
        }
        if (HasSessionId) {
          size += pb::CodedOutputStream.ComputeBytesSize(3, SessionId);
        }
        if (HasPassword) {
          size += pb::CodedOutputStream.ComputeStringSize(4, Password);
        }
        if (HasCancel) {
          size += pb::CodedOutputStream.ComputeBoolSize(5, Cancel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static InitiateProgrammingSessionRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static InitiateProgrammingSessionRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(InitiateProgrammingSessionRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Same setup order as the other messages, so Descriptor is never read before AdminMessages has
    /// assigned it.
    /// </summary>
    static InitiateProgrammingSessionRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AdminMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<InitiateProgrammingSessionRequest, Builder> {
      private InitiateProgrammingSessionRequest result = new InitiateProgrammingSessionRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override InitiateProgrammingSessionRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new InitiateProgrammingSessionRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest.Descriptor; }
      }
      
      public override InitiateProgrammingSessionRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without the required-field check and leaves the builder unusable until
      /// Clear.
      /// </summary>
      public override InitiateProgrammingSessionRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        InitiateProgrammingSessionRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is InitiateProgrammingSessionRequest) {
          return MergeFrom((InitiateProgrammingSessionRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Fields that are set in other overwrite this builder's values, and unset ones are left
      /// alone. A merged message without a password keeps any password already in the builder.
      /// </summary>
      public override Builder MergeFrom(InitiateProgrammingSessionRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitiateProgrammingSessionRequest.DefaultInstance) return this;
        if (other.HasMachineName) {
          MachineName = other.MachineName;
        }
        if (other.HasProgrammerId) {
          ProgrammerId = other.ProgrammerId;
        }
        if (other.HasSessionId) {
          SessionId = other.SessionId;
        }
        if (other.HasPassword) {
          Password = other.Password;
        }
        if (other.HasCancel) {
          Cancel = other.Cancel;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // Tag 10 is field 1 with wire type 2, the machine name.
          if (tag == 10) {
            MachineName = input.ReadString();
            continue;
          }
          if (tag == 18) {
            ProgrammerId = input.ReadBytes();
            continue;
          }
          // Tag 26 is field 3 (3 * 8) plus wire type 2, the session id bytes.
          if (tag == 26) {
            SessionId = input.ReadBytes();
            continue;
          }
          if (tag == 34) {
            Password = input.ReadString();
            continue;
          }
          // Tag 40 is field 5 (5 * 8) plus wire type 0, the cancel flag.
          if (tag == 40) {
            Cancel = input.ReadBool();
            continue;
          }
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      public bool HasMachineName {
        get { return result.HasMachineName; }
      }
      public string MachineName {
        get { return result.MachineName; }
        set { SetMachineName(value); }
      }
      /// <summary>
      /// A null machine name throws here, so Create also throws for a null machineName.
      /// </summary>
      public Builder SetMachineName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasMachineName = true;
        result.machineName_ = value;
        return this;
      }
      public Builder ClearMachineName() {
        result.hasMachineName = false;
        result.machineName_ = "";
        return this;
      }
      
      public bool HasProgrammerId {
        get { return result.HasProgrammerId; }
      }
      public pb::ByteString ProgrammerId {
        get { return result.ProgrammerId; }
        set { SetProgrammerId(value); }
      }
      public Builder SetProgrammerId(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammerId = true;
        result.programmerId_ = value;
        return this;
      }
      public Builder ClearProgrammerId() {
        result.hasProgrammerId = false;
        result.programmerId_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasSessionId {
        get { return result.HasSessionId; }
      }
      public pb::ByteString SessionId {
        get { return result.SessionId; }
        set { SetSessionId(value); }
      }
      public Builder SetSessionId(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasSessionId = true;
        result.sessionId_ = value;
        return this;
      }
      public Builder ClearSessionId() {
        result.hasSessionId = false;
        result.sessionId_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasPassword {
        get { return result.HasPassword; }
      }
      public string Password {
        get { return result.Password; }
        set { SetPassword(value); }
      }
      /// <summary>
      /// "" is accepted and counts as a set password: the field is written with a zero length and
      /// HasPassword becomes true.
      /// </summary>
      public Builder SetPassword(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasPassword = true;
        result.password_ = value;
        return this;
      }
      public Builder ClearPassword() {
        result.hasPassword = false;
        result.password_ = "";
        return this;
      }
      
      public bool HasCancel {
        get { return result.HasCancel; }
      }
      public bool Cancel {
        get { return result.Cancel; }
        set { SetCancel(value); }
      }
      /// <summary>
      /// Raises the has flag even for false, so a message built by Create always carries field 5.
      /// </summary>
      public Builder SetCancel(bool value) {
        result.hasCancel = true;
        result.cancel_ = value;
        return this;
      }
      public Builder ClearCancel() {
        result.hasCancel = false;
        result.cancel_ = false;
        return this;
      }
      
    }
    
    /// <summary>
    /// A null password leaves the field absent.
    /// </summary>
    public static InitiateProgrammingSessionRequest Create(string machineName, global::System.Guid programmerId, global::System.Guid sessionId, string password, bool cancel) {
      // Sets the required fields first, so the final Build has what IsInitialized needs. Both
      // Guids go through ToByteArray, so the receiver must rebuild them with new Guid(byte[]).
      var builder = CreateBuilder();
      builder.SetMachineName(machineName);
      builder.SetProgrammerId(pb::ByteString.CopyFrom(programmerId.ToByteArray()));
      builder.SetSessionId(pb::ByteString.CopyFrom(sessionId.ToByteArray()));
      // An empty string is not null, so it is still set and written as an empty password.
      if (password != null) {
        builder.SetPassword(password);
      }
      // Cancel is always set, so field 5 goes on the wire even when it is false.
      builder.SetCancel(cancel);
      return builder.Build();
    }
  }
  
  #endregion
  
}
