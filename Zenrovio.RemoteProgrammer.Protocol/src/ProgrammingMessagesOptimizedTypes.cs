// Messages of ProgrammingMessagesOptimized.proto, from the schema embedded in ProgrammingMessagesOptimized.Descriptor.cs, in the
// shape of the generated classes beside them.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages
  /// <summary>
  /// Immutable message with the device's version strings, serial number, maximum message length,
  /// supported modes and a wireless flag. Values go in only through the nested Builder, which
  /// writes the private fields directly, and are read back through the Has/value property pairs.
  /// IsInitialized requires five of the scalar fields, and either of the two repeated fields may be
  /// empty.
  /// </summary>
  public sealed class InitializeProtocolResponse_CachingOptimizations : pb::GeneratedMessage<InitializeProtocolResponse_CachingOptimizations, InitializeProtocolResponse_CachingOptimizations.Builder> {
    /// <summary>
    /// The parameterless constructor gives a message with every field absent: the strings are "",
    /// MaxMessageLength is 0, the flag is false and both lists are empty. Each Builder starts from
    /// such an instance and fills it in place.
    /// </summary>
    public InitializeProtocolResponse_CachingOptimizations() { }
    /// <summary>
    /// Shared empty instance, assigned once by the static constructor. MergeFrom compares against
    /// it by reference so that merging an empty message can return at once.
    /// </summary>
    private static readonly InitializeProtocolResponse_CachingOptimizations defaultInstance;
    
    public static InitializeProtocolResponse_CachingOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Hands base-class code the same shared instance as the static DefaultInstance, reached
    /// through an object rather than through the type.
    /// </summary>
    public override InitializeProtocolResponse_CachingOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Lets the generic base class treat this as the concrete message type without a cast.
    /// </summary>
    protected override InitializeProtocolResponse_CachingOptimizations ThisMessage {
      get { return this; }
    }
    
    /// <summary>
    /// The descriptor and the accessor table below both come from ProgrammingMessagesOptimized.
    /// Base-class code that works by field descriptor uses them, while the parse and write paths in
    /// this class use fixed tag and field numbers.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<InitializeProtocolResponse_CachingOptimizations, InitializeProtocolResponse_CachingOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitializeProtocolResponse_CachingOptimizations__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Each field number here is also passed to the Write and Compute calls and is packed into the
    /// tags tested in the Builder's parse loop as number × 8 + wire type. For example, string field
    /// 1 arrives as tag 10.
    /// </summary>
    public const int FirmwareVersionFieldNumber = 1;
    /// <summary>
    /// The presence flag is kept apart from the value because "" is both the default and a legal
    /// value. HasFirmwareVersion, WriteTo and IsInitialized all test this flag and never the
    /// string.
    /// </summary>
    private bool hasFirmwareVersion;
    private string firmwareVersion_ = "";
    public bool HasFirmwareVersion {
      get { return hasFirmwareVersion; }
    }
    /// <summary>
    /// Reads "" when the field was never set. Only HasFirmwareVersion tells an absent version from
    /// one that was set to "".
    /// </summary>
    public string FirmwareVersion {
      get { return firmwareVersion_; }
    }
    
    public const int HardwareVersionFieldNumber = 2;
    private bool hasHardwareVersion;
    private string hardwareVersion_ = "";
    public bool HasHardwareVersion {
      get { return hasHardwareVersion; }
    }
    public string HardwareVersion {
      get { return hardwareVersion_; }
    }
    
    public const int ProgrammerVersionInfoFieldNumber = 3;
    /// <summary>
    /// Repeated field held in a PopsicleList. The Builder appends to this list and BuildPartial
    /// freezes it, and the IList property below returns the list object itself, so a built
    /// message's list rejects changes. Entries stay in the order they were added or parsed.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> programmerVersionInfo_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair>();
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> ProgrammerVersionInfoList {
      get { return programmerVersionInfo_; }
    }
    /// <summary>
    /// Count is 0 when no version entries were added. GetProgrammerVersionInfo indexes the list
    /// directly, so any index below 0 or at or past Count throws.
    /// </summary>
    public int ProgrammerVersionInfoCount {
      get { return programmerVersionInfo_.Count; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair GetProgrammerVersionInfo(int index) {
      return programmerVersionInfo_[index];
    }
    
    public const int SerialNumberFieldNumber = 4;
    private bool hasSerialNumber;
    private string serialNumber_ = "";
    public bool HasSerialNumber {
      get { return hasSerialNumber; }
    }
    public string SerialNumber {
      get { return serialNumber_; }
    }
    
    /// <summary>
    /// Field 5 is an unsigned varint, so its encoded length grows with its value: 127 takes one
    /// byte, 128 takes two and 4294967295 takes five, each plus one tag byte.
    /// </summary>
    public const int MaxMessageLengthFieldNumber = 5;
    private bool hasMaxMessageLength;
    private uint maxMessageLength_ = 0;
    public bool HasMaxMessageLength {
      get { return hasMaxMessageLength; }
    }
    /// <summary>
    /// uint is not a CLS type, so this attribute marks only this member as outside CLS compliance.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public uint MaxMessageLength {
      get { return maxMessageLength_; }
    }
    
    public const int SupportedModesFieldNumber = 6;
    /// <summary>
    /// Second repeated field. Each SupportedMode element is written as its own field-6 record, so
    /// the order on the wire is the order of the Add calls, or the order of arrival when the
    /// message was parsed.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode> supportedModes_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode>();
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode> SupportedModesList {
      get { return supportedModes_; }
    }
    public int SupportedModesCount {
      get { return supportedModes_.Count; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode GetSupportedModes(int index) {
      return supportedModes_[index];
    }
    
    public const int WirelessSSIExtSupportedFieldNumber = 7;
    private bool hasWirelessSSIExtSupported;
    /// <summary>
    /// The value and its presence bit are separate. If the value is false and
    /// HasWirelessSSIExtSupported is true, the answer was set to false. If both are false, no
    /// answer was set, and IsInitialized rejects the message.
    /// </summary>
    private bool wirelessSSIExtSupported_ = false;
    public bool HasWirelessSSIExtSupported {
      get { return hasWirelessSSIExtSupported; }
    }
    public bool WirelessSSIExtSupported {
      get { return wirelessSSIExtSupported_; }
    }
    
    /// <summary>
    /// Reports whether every required scalar is present and every nested entry is itself complete.
    /// The five presence checks run first, so a missing scalar returns false without walking either
    /// list. Empty lists pass.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasFirmwareVersion) return false;
        if (!hasHardwareVersion) return false;
        if (!hasSerialNumber) return false;
        if (!hasMaxMessageLength) return false;
        if (!hasWirelessSSIExtSupported) return false;
        // Each entry can have required fields of its own, so each one is checked. A single
        // incomplete entry makes the whole response incomplete, and so does an incomplete mode in
        // the next loop.
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair element in ProgrammerVersionInfoList) {
          if (!element.IsInitialized) return false;
        }
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode element in SupportedModesList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Writes fields in field-number order, repeated entries in list order, and unknown fields
    /// last. Parsing the output gives back the same values and keeps fields this class does not
    /// recognize.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      // Reading SerializedSize first computes and caches this message's size before any bytes are
      // written.
      int size = SerializedSize;
      if (HasFirmwareVersion) {
        // A field is written only when flagged present. An absent string produces no bytes, while
        // a present "" still produces a tag byte and a zero length byte, two bytes in all.
        output.WriteString(1, FirmwareVersion);
      }
      if (HasHardwareVersion) {
        output.WriteString(2, HardwareVersion);
      }
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair element in ProgrammerVersionInfoList) {
        // Each element becomes a separate length-delimited record under tag 26. WriteMessage puts
        // the element's size in front of its bytes.
        output.WriteMessage(3, element);
      }
      if (HasSerialNumber) {
        output.WriteString(4, SerialNumber);
      }
      if (HasMaxMessageLength) {
        output.WriteUInt32(5, MaxMessageLength);
      }
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode element in SupportedModesList) {
        output.WriteMessage(6, element);
      }
      if (HasWirelessSSIExtSupported) {
        output.WriteBool(7, WirelessSSIExtSupported);
      }
      // Fields kept from parsing that matched no known tag are written back after the known ones,
      // so they pass through unchanged.
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 means the size has not been computed yet. A real size is never negative, so the sentinel
    /// cannot be confused with a result. Nothing in this class sets it back to -1, so the first
    /// computed value is returned on every later read.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Adds up the encoded size of each present field and of the unknown fields, then caches the
    /// total. Example: firmware "1.0" (5 bytes), hardware "A" (3), serial "7" (3), MaxMessageLength
    /// 300 (3) and the flag true (2), with empty lists, give 16 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasFirmwareVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(1, FirmwareVersion);
        }
        if (HasHardwareVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(2, HardwareVersion);
        }
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair element in ProgrammerVersionInfoList) {
          // ComputeMessageSize counts the tag, the element's length prefix and the element's own
          // bytes. An element of 20 bytes adds 1 + 1 + 20 = 22.
          size += pb::CodedOutputStream.ComputeMessageSize(3, element);
        }
        if (HasSerialNumber) {
          size += pb::CodedOutputStream.ComputeStringSize(4, SerialNumber);
        }
        if (HasMaxMessageLength) {
          size += pb::CodedOutputStream.ComputeUInt32Size(5, MaxMessageLength);
        }
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode element in SupportedModesList) {
          size += pb::CodedOutputStream.ComputeMessageSize(6, element);
        }
        if (HasWirelessSSIExtSupported) {
          size += pb::CodedOutputStream.ComputeBoolSize(7, WirelessSSIExtSupported);
        }
        // Unknown fields are counted because WriteTo writes them. Leaving them out would make this
        // total disagree with the bytes actually emitted.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Each ParseFrom overload feeds its input into a fresh Builder and finishes with BuildParsed,
    /// which rejects a parsed message whose required fields are missing. The cast narrows the base
    /// builder type that the merge call returns.
    /// </summary>
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    /// <summary>
    /// The registry overloads pass the registry through to the Builder's parse loop. There it goes
    /// to each nested ReadMessage and to ParseUnknownField.
    /// </summary>
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// The Stream overloads read to the end of the stream, so the stream must contain exactly one
    /// message.
    /// </summary>
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// The delimited overloads first read a varint length and then only that many bytes, so several
    /// messages can follow each other on one stream and be read one call at a time.
    /// </summary>
    public static InitializeProtocolResponse_CachingOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static InitializeProtocolResponse_CachingOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static InitializeProtocolResponse_CachingOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Returns a builder holding an empty message. This is the start of every parse path above.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// Starts a new builder from a merge of this message, so its fields are copied in and this
    /// message is left unchanged.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Copies the prototype's present fields, list entries and unknown fields into a new builder's
    /// own message. Later builder changes do not reach the prototype.
    /// </summary>
    public static Builder CreateBuilder(InitializeProtocolResponse_CachingOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Runs once, before the type is first used. It builds the shared empty instance with
    /// BuildPartial, which skips the required-field check that the empty message would fail.
    /// </summary>
    static InitializeProtocolResponse_CachingOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      // The comparison's result is discarded. Reading ProgrammingMessagesOptimized.Descriptor
      // makes that class run its static setup, which supplies the descriptor and accessor table
      // returned above.
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    /// <summary>
    /// Mutable side of the message. Setters write straight into the private fields of one result
    /// instance, and BuildPartial hands that instance out and drops the builder's reference to it,
    /// so each builder yields one message per Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<InitializeProtocolResponse_CachingOptimizations, Builder> {
      /// <summary>
      /// The message under construction. It is null once built, and BuildPartial uses that to
      /// detect reuse. Clear replaces it with a fresh instance, so a builder can start over after
      /// building.
      /// </summary>
      private InitializeProtocolResponse_CachingOptimizations result = new InitializeProtocolResponse_CachingOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      /// <summary>
      /// Gives the base builder access to the message being filled, for its shared merge and build
      /// logic.
      /// </summary>
      protected override InitializeProtocolResponse_CachingOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Discards everything set so far, including list entries and unknown fields, by swapping in
      /// a new empty message instead of resetting each field.
      /// </summary>
      public override Builder Clear() {
        result = new InitializeProtocolResponse_CachingOptimizations();
        return this;
      }
      
      /// <summary>
      /// Copies through MergeFrom into a new builder, so later scalar or list changes in one
      /// builder do not show in the other. List elements themselves are copied as references.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations.Descriptor; }
      }
      
      public override InitializeProtocolResponse_CachingOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out the message without checking required fields. Example: after only
      /// SetFirmwareVersion("2"), BuildPartial returns a message whose IsInitialized is false. A
      /// second call on the same builder then throws InvalidOperationException.
      /// </summary>
      public override InitializeProtocolResponse_CachingOptimizations BuildPartial() {
        // A null result means this builder has already produced its message. Clear is the way back
        // to a usable builder.
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezing both lists here means the lists inside the returned message cannot be changed
        // through the builder's ProgrammerVersionInfoList or SupportedModesList, which return
        // these same list objects.
        result.programmerVersionInfo_.MakeReadOnly();
        result.supportedModes_.MakeReadOnly();
        // The local keeps the message while result is cleared, so the builder gives up its handle
        // on the object it returns.
        InitializeProtocolResponse_CachingOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A message of the same type takes the field-by-field path below. Any other IMessage is
      /// passed to the base class implementation.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is InitializeProtocolResponse_CachingOptimizations) {
          return MergeFrom((InitializeProtocolResponse_CachingOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Each present scalar in other overwrites this builder's value, absent scalars leave it
      /// alone, and repeated entries are appended after the existing ones. Example: merging a
      /// message with two version entries into a builder holding one leaves three.
      /// </summary>
      public override Builder MergeFrom(InitializeProtocolResponse_CachingOptimizations other) {
        // Reference check against the shared empty instance, whose merge would change nothing. An
        // empty message that is a different object still goes through the checks below, with the
        // same result.
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.InitializeProtocolResponse_CachingOptimizations.DefaultInstance) return this;
        if (other.HasFirmwareVersion) {
          FirmwareVersion = other.FirmwareVersion;
        }
        if (other.HasHardwareVersion) {
          HardwareVersion = other.HardwareVersion;
        }
        if (other.programmerVersionInfo_.Count != 0) {
          // The base AddRange appends every element of the other message's list in order. The
          // other list is only read.
          base.AddRange(other.programmerVersionInfo_, result.programmerVersionInfo_);
        }
        if (other.HasSerialNumber) {
          SerialNumber = other.SerialNumber;
        }
        if (other.HasMaxMessageLength) {
          MaxMessageLength = other.MaxMessageLength;
        }
        if (other.supportedModes_.Count != 0) {
          base.AddRange(other.supportedModes_, result.supportedModes_);
        }
        if (other.HasWirelessSSIExtSupported) {
          WirelessSSIExtSupported = other.WirelessSSIExtSupported;
        }
        // Unknown fields from both messages are combined, so data this class cannot interpret
        // survives a merge.
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      /// <summary>
      /// This overload supplies ExtensionRegistry.Empty, so nested reads see no registered
      /// extensions.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tags until ReadTag returns 0 at the end of input, and sends each known tag to its
      /// setter. A scalar that arrives again overwrites the earlier value, so the last occurrence
      /// wins, while each message record for a repeated field adds one entry.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        // Stays null unless an unrecognized tag appears, so input with only known fields allocates
        // no unknown-field builder.
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        // A tag is field number × 8 + wire type, where type 2 is length-delimited and type 0 is a
        // varint. So 10, 18, 26, 34 and 50 are fields 1, 2, 3, 4 and 6 as type 2, and 40 and 56
        // are fields 5 and 7 as varints.
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            // Goes through the FirmwareVersion setter, which marks the field present as well as
            // storing the text.
            FirmwareVersion = input.ReadString();
            continue;
          }
          if (tag == 18) {
            HardwareVersion = input.ReadString();
            continue;
          }
          if (tag == 26) {
            // Each field-3 record is parsed into its own fresh sub-builder, so repeated
            // occurrences become separate list entries and are never merged into one.
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.CreateBuilder();
            // ReadMessage reads the record's length prefix and then parses exactly that many bytes
            // into the sub-builder, leaving the input at the next tag.
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial keeps an entry even if it lacks its own required fields. Whether the
            // whole response is complete is decided afterwards by IsInitialized.
            AddProgrammerVersionInfo(subBuilder.BuildPartial());
            continue;
          }
          if (tag == 34) {
            SerialNumber = input.ReadString();
            continue;
          }
          if (tag == 40) {
            // The decoded varint goes through the setter, which also sets HasMaxMessageLength. A
            // wire value of 0 therefore still counts as present.
            MaxMessageLength = input.ReadUInt32();
            continue;
          }
          if (tag == 50) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddSupportedModes(subBuilder.BuildPartial());
            continue;
          }
          if (tag == 56) {
            // A decoded bool marks the field present whichever value it carries. This is how a
            // false answer satisfies the required-field check.
            WirelessSSIExtSupported = input.ReadBool();
            continue;
          }
          // An end-group tag means this message was being read as a group inside an outer message.
          // The loop stops there, saves any unknown fields collected so far, and leaves the rest
          // of the input to the caller.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // The unknown-field builder is created on the first unrecognized tag and starts from the
          // fields already held, so unknown data kept by earlier merges is not lost.
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          // Reads the value that goes with the unrecognized tag and records it in the unknown set,
          // so the loop can move on to the next tag without losing its place.
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        // Unknown fields are stored on the message only after the input is exhausted. Until then
        // they collect in the local builder.
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      /// <summary>
      /// The builder's read properties pass through to the message under construction, so they show
      /// exactly what a build call would hand out.
      /// </summary>
      public bool HasFirmwareVersion {
        get { return result.HasFirmwareVersion; }
      }
      public string FirmwareVersion {
        get { return result.FirmwareVersion; }
        set { SetFirmwareVersion(value); }
      }
      /// <summary>
      /// Null is rejected by ThrowHelper, so a present string is never null. "" is accepted and
      /// still marks the field present. The builder is returned so that setter calls can be
      /// chained.
      /// </summary>
      public Builder SetFirmwareVersion(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasFirmwareVersion = true;
        result.firmwareVersion_ = value;
        return this;
      }
      /// <summary>
      /// Clears the presence bit and restores "", so the field reads the same as one that was never
      /// set.
      /// </summary>
      public Builder ClearFirmwareVersion() {
        result.hasFirmwareVersion = false;
        result.firmwareVersion_ = "";
        return this;
      }
      
      public bool HasHardwareVersion {
        get { return result.HasHardwareVersion; }
      }
      public string HardwareVersion {
        get { return result.HardwareVersion; }
        set { SetHardwareVersion(value); }
      }
      /// <summary>
      /// Same rules as the firmware setter: null throws, and any other string, including "",
      /// becomes the present value.
      /// </summary>
      public Builder SetHardwareVersion(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasHardwareVersion = true;
        result.hardwareVersion_ = value;
        return this;
      }
      public Builder ClearHardwareVersion() {
        result.hasHardwareVersion = false;
        result.hardwareVersion_ = "";
        return this;
      }
      
      /// <summary>
      /// Returns the live list inside the message being built, so changes made through it act on
      /// that message directly. After BuildPartial the list is frozen.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> ProgrammerVersionInfoList {
        get { return result.programmerVersionInfo_; }
      }
      public int ProgrammerVersionInfoCount {
        get { return result.ProgrammerVersionInfoCount; }
      }
      /// <summary>
      /// Reads from the message under construction. An index outside 0..Count-1 throws from the
      /// list.
      /// </summary>
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair GetProgrammerVersionInfo(int index) {
        return result.GetProgrammerVersionInfo(index);
      }
      /// <summary>
      /// Replaces an existing entry and does not grow the list. An index equal to Count throws
      /// instead of appending.
      /// </summary>
      public Builder SetProgrammerVersionInfo(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.programmerVersionInfo_[index] = value;
        return this;
      }
      /// <summary>
      /// This overload calls Build on the element's builder, which rejects an element missing its
      /// own required fields. The parse loop, which uses BuildPartial, does not reject such
      /// elements.
      /// </summary>
      public Builder SetProgrammerVersionInfo(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.programmerVersionInfo_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Appends after the existing entries, so the last entry added is written last.
      /// </summary>
      public Builder AddProgrammerVersionInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.programmerVersionInfo_.Add(value);
        return this;
      }
      /// <summary>
      /// Builds the element first, so a builder holding an incomplete element throws here and the
      /// list is left unchanged.
      /// </summary>
      public Builder AddProgrammerVersionInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.programmerVersionInfo_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends each value in the order it is enumerated. Duplicates are kept as separate entries.
      /// </summary>
      public Builder AddRangeProgrammerVersionInfo(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> values) {
        base.AddRange(values, result.programmerVersionInfo_);
        return this;
      }
      /// <summary>
      /// Empties the list in place. The other fields and the list object itself stay as they were.
      /// </summary>
      public Builder ClearProgrammerVersionInfo() {
        result.programmerVersionInfo_.Clear();
        return this;
      }
      
      public bool HasSerialNumber {
        get { return result.HasSerialNumber; }
      }
      public string SerialNumber {
        get { return result.SerialNumber; }
        set { SetSerialNumber(value); }
      }
      /// <summary>
      /// Null throws. Any other string, including "", marks the serial number present, which is all
      /// the required-field check asks for.
      /// </summary>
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
      
      public bool HasMaxMessageLength {
        get { return result.HasMaxMessageLength; }
      }
      [global::System.CLSCompliant(false)]
      public uint MaxMessageLength {
        get { return result.MaxMessageLength; }
        set { SetMaxMessageLength(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetMaxMessageLength(uint value) {
        result.hasMaxMessageLength = true;
        result.maxMessageLength_ = value;
        return this;
      }
      /// <summary>
      /// Returns the field to 0 and absent, which again fails IsInitialized until it is set.
      /// </summary>
      public Builder ClearMaxMessageLength() {
        result.hasMaxMessageLength = false;
        result.maxMessageLength_ = 0;
        return this;
      }
      
      /// <summary>
      /// Live list of the message being built, with the same freezing rule as the version-info
      /// list.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode> SupportedModesList {
        get { return result.supportedModes_; }
      }
      public int SupportedModesCount {
        get { return result.SupportedModesCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode GetSupportedModes(int index) {
        return result.GetSupportedModes(index);
      }
      public Builder SetSupportedModes(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.supportedModes_[index] = value;
        return this;
      }
      public Builder SetSupportedModes(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.supportedModes_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Null throws. The mode is appended and keeps its position, which is the order used when
      /// writing.
      /// </summary>
      public Builder AddSupportedModes(global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.supportedModes_.Add(value);
        return this;
      }
      public Builder AddSupportedModes(global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.supportedModes_.Add(builderForValue.Build());
        return this;
      }
      public Builder AddRangeSupportedModes(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.SupportedMode> values) {
        base.AddRange(values, result.supportedModes_);
        return this;
      }
      public Builder ClearSupportedModes() {
        result.supportedModes_.Clear();
        return this;
      }
      
      public bool HasWirelessSSIExtSupported {
        get { return result.HasWirelessSSIExtSupported; }
      }
      public bool WirelessSSIExtSupported {
        get { return result.WirelessSSIExtSupported; }
        set { SetWirelessSSIExtSupported(value); }
      }
      /// <summary>
      /// Calling this with false still marks the field present, which is the only way a no answer
      /// passes the required check.
      /// </summary>
      public Builder SetWirelessSSIExtSupported(bool value) {
        result.hasWirelessSSIExtSupported = true;
        result.wirelessSSIExtSupported_ = value;
        return this;
      }
      /// <summary>
      /// Clearing makes the field absent, not false, so IsInitialized fails again until it is set.
      /// </summary>
      public Builder ClearWirelessSSIExtSupported() {
        result.hasWirelessSSIExtSupported = false;
        result.wirelessSSIExtSupported_ = false;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Wraps a ReadMoreParams message together with a device address and a channel. All three fields
  /// are required. Create fills them in one call and finishes with Build, which rejects an
  /// incomplete result.
  /// </summary>
  public sealed class ReadMoreParams_ChannelOptimizations : pb::GeneratedMessage<ReadMoreParams_ChannelOptimizations, ReadMoreParams_ChannelOptimizations.Builder> {
    public ReadMoreParams_ChannelOptimizations() { }
    private static readonly ReadMoreParams_ChannelOptimizations defaultInstance;
    
    public static ReadMoreParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ReadMoreParams_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ReadMoreParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ReadMoreParams_ChannelOptimizations, ReadMoreParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams_ChannelOptimizations__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 is a nested message, written as a length-delimited record under tag 10 and read back
    /// through a sub-builder.
    /// </summary>
    public const int ReadMoreParamsFieldNumber = 1;
    private bool hasReadMoreParams;
    /// <summary>
    /// When absent, the field holds ReadMoreParams.DefaultInstance rather than null, so
    /// ReadMoreParams can always be dereferenced. Only HasReadMoreParams tells whether it was set.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams readMoreParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.DefaultInstance;
    public bool HasReadMoreParams {
      get { return hasReadMoreParams; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams ReadMoreParams {
      get { return readMoreParams_; }
    }
    
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    /// <summary>
    /// A signed 32-bit value written with WriteInt32. A negative address is sign-extended to a
    /// ten-byte varint, so -1 costs 11 bytes with its tag while 5 costs 2.
    /// </summary>
    private int deviceAddress_ = 0;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    /// <summary>
    /// The channel is a ulong varint. Channels below 128 take one byte and the largest value takes
    /// ten, each plus a tag byte.
    /// </summary>
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    /// <summary>
    /// All three fields must be present, and the nested parameters must be complete as well. The
    /// nested check runs last, so it is reached only after HasReadMoreParams has been confirmed.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasReadMoreParams) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        if (!ReadMoreParams.IsInitialized) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      // Computing the size first caches it before the fields are written, including the nested
      // message's own size.
      int size = SerializedSize;
      if (HasReadMoreParams) {
        output.WriteMessage(1, ReadMoreParams);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: a 6-byte ReadMoreParams, address 1 and channel 2 give (1 + 1 + 6) + 2 + 2 = 12
    /// bytes, plus any unknown fields.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasReadMoreParams) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, ReadMoreParams);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Builds from the whole byte string through a fresh builder, and BuildParsed rejects a result
    /// missing any of the three required fields.
    /// </summary>
    public static ReadMoreParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads a length prefix and then one message, so further messages can stay behind it on the
    /// stream.
    /// </summary>
    public static ReadMoreParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadMoreParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ReadMoreParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Creates the shared empty instance with BuildPartial and forces the descriptor class to
    /// initialize. The discarded comparison exists only to trigger that initialization.
    /// </summary>
    static ReadMoreParams_ChannelOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<ReadMoreParams_ChannelOptimizations, Builder> {
      /// <summary>
      /// Message under construction. It becomes null after a build call and is replaced by Clear.
      /// </summary>
      private ReadMoreParams_ChannelOptimizations result = new ReadMoreParams_ChannelOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ReadMoreParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new ReadMoreParams_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations.Descriptor; }
      }
      
      public override ReadMoreParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// There are no repeated fields here, so nothing needs freezing. The message is handed over
      /// and the builder drops it, and a second call throws.
      /// </summary>
      public override ReadMoreParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ReadMoreParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ReadMoreParams_ChannelOptimizations) {
          return MergeFrom((ReadMoreParams_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The nested field is merged through MergeReadMoreParams rather than replaced, while the
      /// address and channel are simply overwritten when present in other.
      /// </summary>
      public override Builder MergeFrom(ReadMoreParams_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasReadMoreParams) {
          MergeReadMoreParams(other.ReadMoreParams);
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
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
          // Tag 10 is field 1 as length-delimited data. If the field was already read from earlier
          // input, that value is merged into the fresh sub-builder first, so a nested message
          // split across two records is combined rather than the later part replacing the earlier.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.CreateBuilder();
            if (HasReadMoreParams) {
              subBuilder.MergeFrom(ReadMoreParams);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            ReadMoreParams = subBuilder.BuildPartial();
            continue;
          }
          // 16 and 24 are fields 2 and 3 as varints. The setters store the decoded values and mark
          // them present.
          if (tag == 16) {
            DeviceAddress = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            Channel = input.ReadUInt64();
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
      
      public bool HasReadMoreParams {
        get { return result.HasReadMoreParams; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams ReadMoreParams {
        get { return result.ReadMoreParams; }
        set { SetReadMoreParams(value); }
      }
      /// <summary>
      /// Replaces the nested value as a whole. Null throws. Passing ReadMoreParams.DefaultInstance
      /// still marks the field present.
      /// </summary>
      public Builder SetReadMoreParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasReadMoreParams = true;
        result.readMoreParams_ = value;
        return this;
      }
      /// <summary>
      /// Builds the nested value with Build, so an incomplete nested builder throws here instead of
      /// yielding an incomplete message.
      /// </summary>
      public Builder SetReadMoreParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasReadMoreParams = true;
        result.readMoreParams_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// If a non-default value is already present, old and new are combined through a builder,
      /// with the new value's present fields winning. Otherwise the new value is stored as given.
      /// In both cases the field ends up present.
      /// </summary>
      public Builder MergeReadMoreParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasReadMoreParams &&
            result.readMoreParams_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.DefaultInstance) {
            result.readMoreParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.CreateBuilder(result.readMoreParams_).MergeFrom(value).BuildPartial();
        } else {
          result.readMoreParams_ = value;
        }
        result.hasReadMoreParams = true;
        return this;
      }
      /// <summary>
      /// Restores the default instance and clears the presence bit, so the nested reference stays
      /// non-null.
      /// </summary>
      public Builder ClearReadMoreParams() {
        result.hasReadMoreParams = false;
        result.readMoreParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.DefaultInstance;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      /// <summary>
      /// Accepts any int, negatives included. The wire cost of a negative value is noted at the
      /// field.
      /// </summary>
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
    }
    
    /// <summary>
    /// Sets the three fields and then calls Build, which throws if ReadMoreParams.Create returns a
    /// message that fails its own IsInitialized. length, destOffset and outputBufferSize are passed
    /// unchanged to ReadMoreParams.Create.
    /// </summary>
    public static ReadMoreParams_ChannelOptimizations Create(int deviceAddress, ulong channel, int length, int destOffset, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetReadMoreParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.Create(length, destOffset, outputBufferSize));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Three required scalars: a command type, a device address and a channel. There is no nested
  /// message, so the parse loop only sees varint tags 8, 16 and 24.
  /// </summary>
  public sealed class SendCommandParams_ChannelOptimizations : pb::GeneratedMessage<SendCommandParams_ChannelOptimizations, SendCommandParams_ChannelOptimizations.Builder> {
    public SendCommandParams_ChannelOptimizations() { }
    private static readonly SendCommandParams_ChannelOptimizations defaultInstance;
    
    public static SendCommandParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override SendCommandParams_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override SendCommandParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<SendCommandParams_ChannelOptimizations, SendCommandParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendCommandParams_ChannelOptimizations__FieldAccessorTable; }
    }
    
    public const int CommandTypeFieldNumber = 1;
    private bool hasCommandType;
    /// <summary>
    /// CommandType is a plain int. Neither the setter nor Create checks it against any set of known
    /// commands.
    /// </summary>
    private int commandType_ = 0;
    public bool HasCommandType {
      get { return hasCommandType; }
    }
    public int CommandType {
      get { return commandType_; }
    }
    
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_ = 0;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    /// <summary>
    /// With no nested messages, completeness is just the three presence flags.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasCommandType) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the three varints in field order, skipping any that are absent, and then the unknown
    /// fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasCommandType) {
        output.WriteInt32(1, CommandType);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: command 3, address 1 and channel 1 give 2 + 2 + 2 = 6 bytes. A command of -1 alone
    /// takes 11 bytes because of sign extension.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasCommandType) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, CommandType);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static SendCommandParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SendCommandParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SendCommandParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static SendCommandParams_ChannelOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<SendCommandParams_ChannelOptimizations, Builder> {
      private SendCommandParams_ChannelOptimizations result = new SendCommandParams_ChannelOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override SendCommandParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new SendCommandParams_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations.Descriptor; }
      }
      
      public override SendCommandParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns the message without checking the three presence flags. An unreadable second call
      /// throws InvalidOperationException.
      /// </summary>
      public override SendCommandParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SendCommandParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SendCommandParams_ChannelOptimizations) {
          return MergeFrom((SendCommandParams_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Each present scalar in other overwrites this builder's value. Absent ones leave the
      /// current value in place.
      /// </summary>
      public override Builder MergeFrom(SendCommandParams_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.SendCommandParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasCommandType) {
          CommandType = other.CommandType;
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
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
          // Tag 8 is field 1 as a varint. As with the other scalars, a repeated occurrence
          // overwrites the earlier value.
          if (tag == 8) {
            CommandType = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            DeviceAddress = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            Channel = input.ReadUInt64();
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
      
      public bool HasCommandType {
        get { return result.HasCommandType; }
      }
      public int CommandType {
        get { return result.CommandType; }
        set { SetCommandType(value); }
      }
      /// <summary>
      /// Any int is stored and marked present, 0 included.
      /// </summary>
      public Builder SetCommandType(int value) {
        result.hasCommandType = true;
        result.commandType_ = value;
        return this;
      }
      public Builder ClearCommandType() {
        result.hasCommandType = false;
        result.commandType_ = 0;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
    }
    
    /// <summary>
    /// All three required fields are set before Build, so Build's completeness check passes for any
    /// argument values.
    /// </summary>
    public static SendCommandParams_ChannelOptimizations Create(int deviceAddress, ulong channel, int commandType) {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetCommandType(commandType);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Carries a raw byte payload for a device address and a channel. All three fields are required,
  /// and the payload may be empty as long as it was set.
  /// </summary>
  public sealed class WriteDataParams_ChannelOptimizations : pb::GeneratedMessage<WriteDataParams_ChannelOptimizations, WriteDataParams_ChannelOptimizations.Builder> {
    public WriteDataParams_ChannelOptimizations() { }
    private static readonly WriteDataParams_ChannelOptimizations defaultInstance;
    
    public static WriteDataParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteDataParams_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteDataParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteDataParams_ChannelOptimizations, WriteDataParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteDataParams_ChannelOptimizations__FieldAccessorTable; }
    }
    
    public const int DataFieldNumber = 1;
    private bool hasData;
    /// <summary>
    /// The default is ByteString.Empty. HasData separates an empty payload that was set from one
    /// that never was, and only the latter fails IsInitialized.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public bool HasData {
      get { return hasData; }
    }
    public pb::ByteString Data {
      get { return data_; }
    }
    
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_ = 0;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    public override bool IsInitialized {
      get {
        if (!hasData) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // A present payload is written with its length prefix even when it is empty, which takes two
      // bytes.
      if (HasData) {
        output.WriteBytes(1, Data);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// ComputeBytesSize counts the tag, a varint length and the bytes. A 200-byte payload costs 1 +
    /// 2 + 200 = 203.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasData) {
          size += pb::CodedOutputStream.ComputeBytesSize(1, Data);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static WriteDataParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteDataParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(WriteDataParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static WriteDataParams_ChannelOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<WriteDataParams_ChannelOptimizations, Builder> {
      private WriteDataParams_ChannelOptimizations result = new WriteDataParams_ChannelOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteDataParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteDataParams_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations.Descriptor; }
      }
      
      public override WriteDataParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands over the message without a completeness check, and a second call on the same builder
      /// throws.
      /// </summary>
      public override WriteDataParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteDataParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteDataParams_ChannelOptimizations) {
          return MergeFrom((WriteDataParams_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A present payload in other replaces this builder's payload entirely. The bytes are not
      /// appended.
      /// </summary>
      public override Builder MergeFrom(WriteDataParams_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteDataParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasData) {
          Data = other.Data;
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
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
          if (tag == 10) {
            // A second field-1 record replaces the earlier payload rather than extending it, so
            // the last record wins.
            Data = input.ReadBytes();
            continue;
          }
          if (tag == 16) {
            DeviceAddress = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            Channel = input.ReadUInt64();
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
      
      public bool HasData {
        get { return result.HasData; }
      }
      public pb::ByteString Data {
        get { return result.Data; }
        set { SetData(value); }
      }
      /// <summary>
      /// Null throws. An empty ByteString is accepted and marks the payload present.
      /// </summary>
      public Builder SetData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasData = true;
        result.data_ = value;
        return this;
      }
      /// <summary>
      /// Restores ByteString.Empty and clears the presence bit.
      /// </summary>
      public Builder ClearData() {
        result.hasData = false;
        result.data_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
    }
    
    /// <summary>
    /// ByteString.CopyFrom copies the array, so changes made to data after Create do not reach the
    /// message. All three required fields are set, so Build's check passes.
    /// </summary>
    public static WriteDataParams_ChannelOptimizations Create(int deviceAddress, ulong channel, byte[] data) {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetData(pb::ByteString.CopyFrom(data));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Wraps a WriteParams message together with a device address and a channel. All three fields are
  /// required, and the nested message must be complete as well.
  /// </summary>
  public sealed class WriteParams_ChannelOptimizations : pb::GeneratedMessage<WriteParams_ChannelOptimizations, WriteParams_ChannelOptimizations.Builder> {
    public WriteParams_ChannelOptimizations() { }
    private static readonly WriteParams_ChannelOptimizations defaultInstance;
    
    public static WriteParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteParams_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteParams_ChannelOptimizations, WriteParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams_ChannelOptimizations__FieldAccessorTable; }
    }
    
    public const int WriteParamsFieldNumber = 1;
    private bool hasWriteParams;
    /// <summary>
    /// The default instance stands in when the field is absent, so WriteParams never returns null.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams writeParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.DefaultInstance;
    public bool HasWriteParams {
      get { return hasWriteParams; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams WriteParams {
      get { return writeParams_; }
    }
    
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_ = 0;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    /// <summary>
    /// The nested IsInitialized runs only after the three presence checks pass, so an absent nested
    /// message reports incomplete through its flag.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasWriteParams) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        if (!WriteParams.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// The nested message is written first under tag 10 with its length prefix, followed by the two
    /// varints.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasWriteParams) {
        output.WriteMessage(1, WriteParams);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: a 10-byte WriteParams, address 2 and channel 3 give (1 + 1 + 10) + 2 + 2 = 16
    /// bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasWriteParams) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, WriteParams);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static WriteParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(WriteParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Sets up the shared empty instance through BuildPartial and forces initialization of the
    /// descriptor class.
    /// </summary>
    static WriteParams_ChannelOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<WriteParams_ChannelOptimizations, Builder> {
      private WriteParams_ChannelOptimizations result = new WriteParams_ChannelOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteParams_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations.Descriptor; }
      }
      
      public override WriteParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns the message unchecked and drops the builder's reference. Clear is the only way to
      /// reuse the builder.
      /// </summary>
      public override WriteParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteParams_ChannelOptimizations) {
          return MergeFrom((WriteParams_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The nested field merges recursively through MergeWriteParams. The scalars are overwritten
      /// when present.
      /// </summary>
      public override Builder MergeFrom(WriteParams_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasWriteParams) {
          MergeWriteParams(other.WriteParams);
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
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
          // Earlier WriteParams content is merged into the new sub-builder before the record is
          // read, so two field-1 records combine, with later present fields winning.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.CreateBuilder();
            if (HasWriteParams) {
              subBuilder.MergeFrom(WriteParams);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            WriteParams = subBuilder.BuildPartial();
            continue;
          }
          if (tag == 16) {
            DeviceAddress = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            Channel = input.ReadUInt64();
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
      
      public bool HasWriteParams {
        get { return result.HasWriteParams; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams WriteParams {
        get { return result.WriteParams; }
        set { SetWriteParams(value); }
      }
      public Builder SetWriteParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasWriteParams = true;
        result.writeParams_ = value;
        return this;
      }
      public Builder SetWriteParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasWriteParams = true;
        result.writeParams_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Combines with a present non-default value through a builder, and otherwise stores the
      /// argument directly. The presence bit is set in both cases.
      /// </summary>
      public Builder MergeWriteParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasWriteParams &&
            result.writeParams_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.DefaultInstance) {
            // BuildPartial keeps the merged result even if it lacks required nested fields, so
            // completeness is left to IsInitialized.
            result.writeParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.CreateBuilder(result.writeParams_).MergeFrom(value).BuildPartial();
        } else {
          result.writeParams_ = value;
        }
        result.hasWriteParams = true;
        return this;
      }
      public Builder ClearWriteParams() {
        result.hasWriteParams = false;
        result.writeParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.DefaultInstance;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
    }
    
    /// <summary>
    /// address, length, sourceOffset and data go unchanged to WriteParams.Create, and only the
    /// device address and channel are set here directly. Build throws if the nested result is
    /// incomplete.
    /// </summary>
    public static WriteParams_ChannelOptimizations Create(int deviceAddress, ulong channel, int address, int length, int sourceOffset, byte[] data) {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetWriteParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.Create(address, length, sourceOffset, data));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Wraps a WriteWithReadParams1 message together with a device address and a channel. It has the
  /// same three-field layout and tags as the other channel-parameter messages in this file, and a
  /// different nested type.
  /// </summary>
  public sealed class WriteWithReadParams1_ChannelOptimizations : pb::GeneratedMessage<WriteWithReadParams1_ChannelOptimizations, WriteWithReadParams1_ChannelOptimizations.Builder> {
    public WriteWithReadParams1_ChannelOptimizations() { }
    private static readonly WriteWithReadParams1_ChannelOptimizations defaultInstance;
    
    public static WriteWithReadParams1_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteWithReadParams1_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteWithReadParams1_ChannelOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteWithReadParams1_ChannelOptimizations, WriteWithReadParams1_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1_ChannelOptimizations__FieldAccessorTable; }
    }
    
    public const int WriteWithReadParams1FieldNumber = 1;
    private bool hasWriteWithReadParams1;
    /// <summary>
    /// The nested default instance is held when the field is absent, so reading the property never
    /// yields null.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1 writeWithReadParams1_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.DefaultInstance;
    public bool HasWriteWithReadParams1 {
      get { return hasWriteWithReadParams1; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1 WriteWithReadParams1 {
      get { return writeWithReadParams1_; }
    }
    
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_ = 0;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    /// <summary>
    /// Requires all three presence flags and then a complete nested message. An empty nested
    /// message that was set explicitly can still fail here.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasWriteWithReadParams1) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        if (!WriteWithReadParams1.IsInitialized) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasWriteWithReadParams1) {
        output.WriteMessage(1, WriteWithReadParams1);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Example: a 25-byte nested message adds 1 + 1 + 25 = 27. With address 1 and channel 1 the
        // total is 31 bytes.
        if (HasWriteWithReadParams1) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, WriteWithReadParams1);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams1_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(WriteWithReadParams1_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static WriteWithReadParams1_ChannelOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<WriteWithReadParams1_ChannelOptimizations, Builder> {
      private WriteWithReadParams1_ChannelOptimizations result = new WriteWithReadParams1_ChannelOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteWithReadParams1_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteWithReadParams1_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations.Descriptor; }
      }
      
      public override WriteWithReadParams1_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands the message out unchecked. A second call throws InvalidOperationException.
      /// </summary>
      public override WriteWithReadParams1_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteWithReadParams1_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteWithReadParams1_ChannelOptimizations) {
          return MergeFrom((WriteWithReadParams1_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The nested message is merged recursively. DeviceAddress and Channel are overwritten only
      /// when other has them.
      /// </summary>
      public override Builder MergeFrom(WriteWithReadParams1_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasWriteWithReadParams1) {
          MergeWriteWithReadParams1(other.WriteWithReadParams1);
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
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
          // Tag 10 holds the nested request. Any value already present is merged into the
          // sub-builder first, so repeated records accumulate.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.CreateBuilder();
            if (HasWriteWithReadParams1) {
              subBuilder.MergeFrom(WriteWithReadParams1);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            WriteWithReadParams1 = subBuilder.BuildPartial();
            continue;
          }
          if (tag == 16) {
            DeviceAddress = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            Channel = input.ReadUInt64();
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
      
      public bool HasWriteWithReadParams1 {
        get { return result.HasWriteWithReadParams1; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1 WriteWithReadParams1 {
        get { return result.WriteWithReadParams1; }
        set { SetWriteWithReadParams1(value); }
      }
      public Builder SetWriteWithReadParams1(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1 value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasWriteWithReadParams1 = true;
        result.writeWithReadParams1_ = value;
        return this;
      }
      public Builder SetWriteWithReadParams1(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasWriteWithReadParams1 = true;
        result.writeWithReadParams1_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a present non-default value, or else stores the argument as is. The field is
      /// marked present afterwards either way.
      /// </summary>
      public Builder MergeWriteWithReadParams1(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1 value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasWriteWithReadParams1 &&
            result.writeWithReadParams1_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.DefaultInstance) {
            result.writeWithReadParams1_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.CreateBuilder(result.writeWithReadParams1_).MergeFrom(value).BuildPartial();
        } else {
          result.writeWithReadParams1_ = value;
        }
        result.hasWriteWithReadParams1 = true;
        return this;
      }
      public Builder ClearWriteWithReadParams1() {
        result.hasWriteWithReadParams1 = false;
        result.writeWithReadParams1_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.DefaultInstance;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
    }
    
    /// <summary>
    /// The seven arguments after channel go to WriteWithReadParams1.Create in the same order. Build
    /// then rejects the result if the nested message fails its own IsInitialized.
    /// </summary>
    public static WriteWithReadParams1_ChannelOptimizations Create(int deviceAddress, ulong channel, int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respLength, int respDataOffset, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetWriteWithReadParams1(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.Create(writeAddress, reqLength, reqDataOffset, reqData, respLength, respDataOffset, outputBufferSize));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Wraps a GetInputDataParams message together with a device address and a channel. All three are
  /// required, and Create fills them and checks them through Build.
  /// </summary>
  public sealed class GetInputDataParams_ChannelOptimizations : pb::GeneratedMessage<GetInputDataParams_ChannelOptimizations, GetInputDataParams_ChannelOptimizations.Builder> {
    public GetInputDataParams_ChannelOptimizations() { }
    private static readonly GetInputDataParams_ChannelOptimizations defaultInstance;
    
    public static GetInputDataParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetInputDataParams_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetInputDataParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetInputDataParams_ChannelOptimizations, GetInputDataParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams_ChannelOptimizations__FieldAccessorTable; }
    }
    
    public const int GetInputDataParamsFieldNumber = 1;
    private bool hasGetInputDataParams;
    /// <summary>
    /// Holds GetInputDataParams.DefaultInstance until set, so the property is always non-null.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams getInputDataParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.DefaultInstance;
    public bool HasGetInputDataParams {
      get { return hasGetInputDataParams; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams GetInputDataParams {
      get { return getInputDataParams_; }
    }
    
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_ = 0;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    /// <summary>
    /// Presence of all three fields is checked first, then the nested message's own completeness.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasGetInputDataParams) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        if (!GetInputDataParams.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the nested message, the address and the channel in field order, then the unknown
    /// fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasGetInputDataParams) {
        output.WriteMessage(1, GetInputDataParams);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasGetInputDataParams) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, GetInputDataParams);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetInputDataParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetInputDataParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetInputDataParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static GetInputDataParams_ChannelOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetInputDataParams_ChannelOptimizations, Builder> {
      private GetInputDataParams_ChannelOptimizations result = new GetInputDataParams_ChannelOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetInputDataParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetInputDataParams_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations.Descriptor; }
      }
      
      public override GetInputDataParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Unchecked build with a single use per builder. Calling it again throws.
      /// </summary>
      public override GetInputDataParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetInputDataParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetInputDataParams_ChannelOptimizations) {
          return MergeFrom((GetInputDataParams_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The nested parameters merge through MergeGetInputDataParams, and the scalars are replaced
      /// when other has them.
      /// </summary>
      public override Builder MergeFrom(GetInputDataParams_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasGetInputDataParams) {
          MergeGetInputDataParams(other.GetInputDataParams);
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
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
          // Tag 10 as length-delimited data. A value already present is merged first, so a split
          // record is combined.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.CreateBuilder();
            if (HasGetInputDataParams) {
              subBuilder.MergeFrom(GetInputDataParams);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            GetInputDataParams = subBuilder.BuildPartial();
            continue;
          }
          if (tag == 16) {
            DeviceAddress = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            Channel = input.ReadUInt64();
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
      
      public bool HasGetInputDataParams {
        get { return result.HasGetInputDataParams; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams GetInputDataParams {
        get { return result.GetInputDataParams; }
        set { SetGetInputDataParams(value); }
      }
      public Builder SetGetInputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasGetInputDataParams = true;
        result.getInputDataParams_ = value;
        return this;
      }
      public Builder SetGetInputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasGetInputDataParams = true;
        result.getInputDataParams_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a present non-default value through a builder. Otherwise the argument is
      /// stored directly and marked present.
      /// </summary>
      public Builder MergeGetInputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasGetInputDataParams &&
            result.getInputDataParams_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.DefaultInstance) {
            result.getInputDataParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.CreateBuilder(result.getInputDataParams_).MergeFrom(value).BuildPartial();
        } else {
          result.getInputDataParams_ = value;
        }
        result.hasGetInputDataParams = true;
        return this;
      }
      public Builder ClearGetInputDataParams() {
        result.hasGetInputDataParams = false;
        result.getInputDataParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.DefaultInstance;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
    }
    
    /// <summary>
    /// bufferOffset, length and outputBufferSize go unchanged to GetInputDataParams.Create. Build
    /// rejects the message if that nested result is incomplete.
    /// </summary>
    public static GetInputDataParams_ChannelOptimizations Create(int deviceAddress, ulong channel, int bufferOffset, int length, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetGetInputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.Create(bufferOffset, length, outputBufferSize));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// A result that carries a bool answer, an error, or both. Neither field is required, so even an
  /// empty instance counts as initialized. The two Create overloads each set exactly one of the
  /// fields.
  /// </summary>
  public sealed class BoolErrorResponse : pb::GeneratedMessage<BoolErrorResponse, BoolErrorResponse.Builder> {
    public BoolErrorResponse() { }
    private static readonly BoolErrorResponse defaultInstance;
    
    public static BoolErrorResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override BoolErrorResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override BoolErrorResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<BoolErrorResponse, BoolErrorResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_BoolErrorResponse__FieldAccessorTable; }
    }
    
    public const int ResponseFieldNumber = 1;
    private bool hasResponse;
    /// <summary>
    /// Defaults to false. HasResponse separates a real false answer from no answer, since both read
    /// false.
    /// </summary>
    private bool response_ = false;
    public bool HasResponse {
      get { return hasResponse; }
    }
    public bool Response {
      get { return response_; }
    }
    
    public const int ErrorFieldNumber = 2;
    private bool hasError;
    /// <summary>
    /// Holds ProgrammerException.DefaultInstance when no error was set, so Error is never null.
    /// HasError is the field to test.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException error_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.DefaultInstance;
    public bool HasError {
      get { return hasError; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException Error {
      get { return error_; }
    }
    
    /// <summary>
    /// Only the error needs checking, and only when present. A response with just the bool, or with
    /// nothing, is complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (HasError) {
          if (!Error.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Field 1 is the bool and field 2 the error record. Either may be missing from the output.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasResponse) {
        output.WriteBool(1, Response);
      }
      if (HasError) {
        output.WriteMessage(2, Error);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Response true alone is 1 tag byte + 1 value byte = 2 bytes. An empty response is 0
    /// bytes plus any unknown fields.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasResponse) {
          size += pb::CodedOutputStream.ComputeBoolSize(1, Response);
        }
        if (HasError) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, Error);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static BoolErrorResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static BoolErrorResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static BoolErrorResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static BoolErrorResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(BoolErrorResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static BoolErrorResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<BoolErrorResponse, Builder> {
      private BoolErrorResponse result = new BoolErrorResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override BoolErrorResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new BoolErrorResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Descriptor; }
      }
      
      public override BoolErrorResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// Unchecked hand-over of the message, after which the builder is spent until Clear.
      /// </summary>
      public override BoolErrorResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        BoolErrorResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is BoolErrorResponse) {
          return MergeFrom((BoolErrorResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A present answer in other overwrites this one. A present error merges into any existing
      /// non-default error.
      /// </summary>
      public override Builder MergeFrom(BoolErrorResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance) return this;
        if (other.HasResponse) {
          Response = other.Response;
        }
        if (other.HasError) {
          MergeError(other.Error);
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
          // Tag 8 is field 1 as a varint bool. Tag 18 is field 2 as length-delimited data.
          if (tag == 8) {
            Response = input.ReadBool();
            continue;
          }
          // An error that was already read is merged into the fresh sub-builder before the new
          // record is parsed, so two error records combine.
          if (tag == 18) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.CreateBuilder();
            if (HasError) {
              subBuilder.MergeFrom(Error);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            Error = subBuilder.BuildPartial();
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
      
      public bool HasResponse {
        get { return result.HasResponse; }
      }
      public bool Response {
        get { return result.Response; }
        set { SetResponse(value); }
      }
      public Builder SetResponse(bool value) {
        result.hasResponse = true;
        result.response_ = value;
        return this;
      }
      public Builder ClearResponse() {
        result.hasResponse = false;
        result.response_ = false;
        return this;
      }
      
      public bool HasError {
        get { return result.HasError; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException Error {
        get { return result.Error; }
        set { SetError(value); }
      }
      public Builder SetError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasError = true;
        result.error_ = value;
        return this;
      }
      public Builder SetError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasError = true;
        result.error_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a present non-default error through its builder. Otherwise it stores the
      /// argument directly and marks the error present.
      /// </summary>
      public Builder MergeError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasError &&
            result.error_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.DefaultInstance) {
            result.error_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.CreateBuilder(result.error_).MergeFrom(value).BuildPartial();
        } else {
          result.error_ = value;
        }
        result.hasError = true;
        return this;
      }
      public Builder ClearError() {
        result.hasError = false;
        result.error_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.DefaultInstance;
        return this;
      }
      
    }
    
    /// <summary>
    /// Sets only the answer, so HasError stays false. Build cannot fail here because nothing is
    /// required.
    /// </summary>
    public static BoolErrorResponse Create(bool response) {
      var builder = CreateBuilder();
      builder.SetResponse(response);
      return builder.Build();
    }

    /// <summary>
    /// Carries the error in place of an answer; the reader rethrows it.
    /// </summary>
    public static BoolErrorResponse Create(global::System.Exception error) {
      // Sets only the error, so HasResponse stays false and Response reads false. The error goes
      // through ProgrammerException.WrapException before being stored.
      var builder = CreateBuilder();
      builder.SetError(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.WrapException(error));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Pairs a channel with a BoolErrorResponse, and both fields are required. This is the one
  /// message in the file whose SetResponse methods change it after it has been built.
  /// </summary>
  public sealed class ConnectedInstrument : pb::GeneratedMessage<ConnectedInstrument, ConnectedInstrument.Builder> {
    public ConnectedInstrument() { }
    private static readonly ConnectedInstrument defaultInstance;
    
    public static ConnectedInstrument DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ConnectedInstrument DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ConnectedInstrument ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ConnectedInstrument, ConnectedInstrument.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ConnectedInstrument__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Here the channel is field 1, not field 3 as in the channel-parameter messages, so it arrives
    /// as tag 8 rather than 24.
    /// </summary>
    public const int ChannelFieldNumber = 1;
    private bool hasChannel;
    private ulong channel_ = 0UL;
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    public const int ResponseFieldNumber = 2;
    private bool hasResponse;
    /// <summary>
    /// The default instance stands in until a response is set, so Response is never null.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse response_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance;
    public bool HasResponse {
      get { return hasResponse; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse Response {
      get { return response_; }
    }
    
    public override bool IsInitialized {
      get {
        if (!hasChannel) return false;
        if (!hasResponse) return false;
        // BoolErrorResponse has no required fields, so this check fails only when the nested error
        // is present and itself incomplete.
        if (!Response.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// The channel varint is written first, then the response record with its length prefix taken
    /// from the response's size.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasChannel) {
        output.WriteUInt64(1, Channel);
      }
      if (HasResponse) {
        output.WriteMessage(2, Response);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: channel 5 with a response of true gives 2 + (1 + 1 + 2) = 6 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        // The early return depends on the memo being cleared whenever the response changes. The
        // SetResponse methods below do that.
        if (size != -1) return size;
        
        size = 0;
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(1, Channel);
        }
        if (HasResponse) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, Response);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static ConnectedInstrument ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static ConnectedInstrument ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ConnectedInstrument ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ConnectedInstrument ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ConnectedInstrument prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static ConnectedInstrument() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<ConnectedInstrument, Builder> {
      private ConnectedInstrument result = new ConnectedInstrument();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ConnectedInstrument MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new ConnectedInstrument();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Descriptor; }
      }
      
      public override ConnectedInstrument DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns the message without checking the channel and response flags, and marks the builder
      /// as used.
      /// </summary>
      public override ConnectedInstrument BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ConnectedInstrument returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ConnectedInstrument) {
          return MergeFrom((ConnectedInstrument) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A present channel in other overwrites this one. A present response merges into the
      /// existing one through MergeResponse.
      /// </summary>
      public override Builder MergeFrom(ConnectedInstrument other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.DefaultInstance) return this;
        if (other.HasChannel) {
          Channel = other.Channel;
        }
        if (other.HasResponse) {
          MergeResponse(other.Response);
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
          // Tag 8 is the channel varint. Tag 18 is the nested response, merged with any response
          // already read.
          if (tag == 8) {
            Channel = input.ReadUInt64();
            continue;
          }
          if (tag == 18) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.CreateBuilder();
            if (HasResponse) {
              subBuilder.MergeFrom(Response);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            Response = subBuilder.BuildPartial();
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
      
      public bool HasChannel {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value) {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
      
      public bool HasResponse {
        get { return result.HasResponse; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse Response {
        get { return result.Response; }
        set { SetResponse(value); }
      }
      public Builder SetResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasResponse = true;
        result.response_ = value;
        return this;
      }
      public Builder SetResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasResponse = true;
        result.response_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a present non-default response through a builder. Otherwise it stores the
      /// argument as given and sets the presence bit.
      /// </summary>
      public Builder MergeResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasResponse &&
            result.response_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance) {
            result.response_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.CreateBuilder(result.response_).MergeFrom(value).BuildPartial();
        } else {
          result.response_ = value;
        }
        result.hasResponse = true;
        return this;
      }
      public Builder ClearResponse() {
        result.hasResponse = false;
        result.response_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance;
        return this;
      }
      
    }
    
    /// <summary>
    /// Builds the nested answer with BoolErrorResponse.Create(bool), then sets both required
    /// fields, so Build's check passes.
    /// </summary>
    public static ConnectedInstrument Create(ulong channel, bool response) {
      var builder = CreateBuilder();
      builder.SetChannel(channel);
      builder.SetResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Create(response));
      return builder.Build();
    }

    /// <summary>
    /// The nested response carries only the wrapped error, so its bool answer reads false with
    /// HasResponse false inside it.
    /// </summary>
    public static ConnectedInstrument Create(ulong channel, global::System.Exception error) {
      var builder = CreateBuilder();
      builder.SetChannel(channel);
      builder.SetResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Create(error));
      return builder.Build();
    }

    /// <summary>
    /// Replaces the answer of an entry already in a status list, without a builder.
    /// </summary>
    public void SetResponse(bool response) {
      // Replaces the nested response as a whole on an already built message. Any earlier error or
      // answer in it is dropped, not merged.
      response_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Create(response);
      hasResponse = true;
      // Setting the memo back to -1 makes the next SerializedSize recompute. Otherwise a stale
      // size would be used whenever the length of this message is written ahead of its bytes.
      memoizedSerializedSize = -1;
    }

    /// <summary>
    /// The error replaces the whole response, so an earlier answer is lost. The memoized size is
    /// reset for the same reason as above.
    /// </summary>
    public void SetResponse(global::System.Exception error) {
      response_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Create(error);
      hasResponse = true;
      memoizedSerializedSize = -1;
    }
  }
  
  /// <summary>
  /// Wraps a connection-status response with per-channel wireless level entries. Only the status
  /// response is required. Callers look entries up by channel through GetWirelessChannelLevel,
  /// which also turns a stored error back into an exception.
  /// </summary>
  public sealed class GetConnectionStatusResponse_WirelessOptimizations : pb::GeneratedMessage<GetConnectionStatusResponse_WirelessOptimizations, GetConnectionStatusResponse_WirelessOptimizations.Builder> {
    public GetConnectionStatusResponse_WirelessOptimizations() { }
    private static readonly GetConnectionStatusResponse_WirelessOptimizations defaultInstance;
    
    public static GetConnectionStatusResponse_WirelessOptimizations DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetConnectionStatusResponse_WirelessOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetConnectionStatusResponse_WirelessOptimizations ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetConnectionStatusResponse_WirelessOptimizations, GetConnectionStatusResponse_WirelessOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_WirelessOptimizations__FieldAccessorTable; }
    }
    
    public const int GetConnectionStatusResponseFieldNumber = 1;
    private bool hasGetConnectionStatusResponse;
    /// <summary>
    /// The nested type is GetConnectionStatusResponse_ConnectionOptimizations, whose default
    /// instance is held until the field is set.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations getConnectionStatusResponse_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.DefaultInstance;
    public bool HasGetConnectionStatusResponse {
      get { return hasGetConnectionStatusResponse; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations GetConnectionStatusResponse {
      get { return getConnectionStatusResponse_; }
    }
    
    public const int WirelessChannelLevelsFieldNumber = 2;
    /// <summary>
    /// Entries are kept in wire order. Nothing here rejects two entries for the same channel, so
    /// the lookup below takes the first one.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel> wirelessChannelLevels_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel>();
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel> WirelessChannelLevelsList {
      get { return wirelessChannelLevels_; }
    }
    public int WirelessChannelLevelsCount {
      get { return wirelessChannelLevels_.Count; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel GetWirelessChannelLevels(int index) {
      return wirelessChannelLevels_[index];
    }
    
    /// <summary>
    /// Requires the status response and its completeness, then checks every level entry. An empty
    /// list passes.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasGetConnectionStatusResponse) return false;
        if (!GetConnectionStatusResponse.IsInitialized) return false;
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel element in WirelessChannelLevelsList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// The status record is written first, then one field-2 record per level entry in list order.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasGetConnectionStatusResponse) {
        output.WriteMessage(1, GetConnectionStatusResponse);
      }
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel element in WirelessChannelLevelsList) {
        output.WriteMessage(2, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasGetConnectionStatusResponse) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, GetConnectionStatusResponse);
        }
        // Each entry adds its tag, its length prefix and its own size. Three 8-byte entries add 3
        // × 10 = 30 bytes.
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel element in WirelessChannelLevelsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetConnectionStatusResponse_WirelessOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetConnectionStatusResponse_WirelessOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static GetConnectionStatusResponse_WirelessOptimizations() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetConnectionStatusResponse_WirelessOptimizations, Builder> {
      private GetConnectionStatusResponse_WirelessOptimizations result = new GetConnectionStatusResponse_WirelessOptimizations();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetConnectionStatusResponse_WirelessOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetConnectionStatusResponse_WirelessOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations.Descriptor; }
      }
      
      public override GetConnectionStatusResponse_WirelessOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations.DefaultInstance; }
      }
      
      public override GetConnectionStatusResponse_WirelessOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezes the level list, so the built message's list rejects changes made through the
        // builder's list accessor.
        result.wirelessChannelLevels_.MakeReadOnly();
        GetConnectionStatusResponse_WirelessOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetConnectionStatusResponse_WirelessOptimizations) {
          return MergeFrom((GetConnectionStatusResponse_WirelessOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The status response merges recursively, and level entries from other are appended after
      /// the existing ones.
      /// </summary>
      public override Builder MergeFrom(GetConnectionStatusResponse_WirelessOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_WirelessOptimizations.DefaultInstance) return this;
        if (other.HasGetConnectionStatusResponse) {
          MergeGetConnectionStatusResponse(other.GetConnectionStatusResponse);
        }
        if (other.wirelessChannelLevels_.Count != 0) {
          base.AddRange(other.wirelessChannelLevels_, result.wirelessChannelLevels_);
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
          // A status response that was already read is merged into the new sub-builder first, so
          // several field-1 records combine.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.CreateBuilder();
            if (HasGetConnectionStatusResponse) {
              subBuilder.MergeFrom(GetConnectionStatusResponse);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            GetConnectionStatusResponse = subBuilder.BuildPartial();
            continue;
          }
          // Each field-2 record becomes a separate entry parsed into a fresh sub-builder, and is
          // kept even if incomplete.
          if (tag == 18) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddWirelessChannelLevels(subBuilder.BuildPartial());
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
      
      public bool HasGetConnectionStatusResponse {
        get { return result.HasGetConnectionStatusResponse; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations GetConnectionStatusResponse {
        get { return result.GetConnectionStatusResponse; }
        set { SetGetConnectionStatusResponse(value); }
      }
      public Builder SetGetConnectionStatusResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasGetConnectionStatusResponse = true;
        result.getConnectionStatusResponse_ = value;
        return this;
      }
      public Builder SetGetConnectionStatusResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasGetConnectionStatusResponse = true;
        result.getConnectionStatusResponse_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a present non-default status through a builder. Otherwise it stores the
      /// argument directly and marks it present.
      /// </summary>
      public Builder MergeGetConnectionStatusResponse(global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasGetConnectionStatusResponse &&
            result.getConnectionStatusResponse_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.DefaultInstance) {
            result.getConnectionStatusResponse_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.CreateBuilder(result.getConnectionStatusResponse_).MergeFrom(value).BuildPartial();
        } else {
          result.getConnectionStatusResponse_ = value;
        }
        result.hasGetConnectionStatusResponse = true;
        return this;
      }
      public Builder ClearGetConnectionStatusResponse() {
        result.hasGetConnectionStatusResponse = false;
        result.getConnectionStatusResponse_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.DefaultInstance;
        return this;
      }
      
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel> WirelessChannelLevelsList {
        get { return result.wirelessChannelLevels_; }
      }
      public int WirelessChannelLevelsCount {
        get { return result.WirelessChannelLevelsCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel GetWirelessChannelLevels(int index) {
        return result.GetWirelessChannelLevels(index);
      }
      /// <summary>
      /// Replaces the entry at index. An index outside the list throws, and null throws before the
      /// list is touched.
      /// </summary>
      public Builder SetWirelessChannelLevels(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.wirelessChannelLevels_[index] = value;
        return this;
      }
      public Builder SetWirelessChannelLevels(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.wirelessChannelLevels_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddWirelessChannelLevels(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.wirelessChannelLevels_.Add(value);
        return this;
      }
      public Builder AddWirelessChannelLevels(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.wirelessChannelLevels_.Add(builderForValue.Build());
        return this;
      }
      public Builder AddRangeWirelessChannelLevels(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel> values) {
        base.AddRange(values, result.wirelessChannelLevels_);
        return this;
      }
      public Builder ClearWirelessChannelLevels() {
        result.wirelessChannelLevels_.Clear();
        return this;
      }
      
    }
    
    /// <summary>
    /// The levels reported for the channel. A level set that carries an error rethrows it; a
    /// channel with no entry throws KeyNotFoundException.
    /// </summary>
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevelResponse GetWirelessChannelLevel(ulong channel) {
      // Scans the entries in list order and stops at the first with a matching channel. If several
      // entries share a channel, the later ones are never consulted. The cost grows with the
      // number of entries.
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.WirelessChannelLevel level in wirelessChannelLevels_) {
        if (level.Channel == channel) {
          // The error is checked before returning, so a level set carrying an error never reaches
          // the caller as a value.
          if (level.Levels.HasError) {
            throw global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.UnwrapException(level.Levels.Error);
          }
          return level.Levels;
        }
      }
      // The channel number is put into the message text. For example, channel 7 gives "No wireless
      // levels for channel 7."
      throw new scg::KeyNotFoundException("No wireless levels for channel " + channel + ".");
    }
  }
  
  #endregion
  
}
