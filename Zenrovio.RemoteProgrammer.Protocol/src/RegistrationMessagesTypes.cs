// Messages of RegistrationMessages.proto, from the schema embedded in RegistrationMessages.DescriptorAndResponseType.cs, in the shape of the
// generated classes beside them.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages
  public sealed class CreateLocationCodeRequest : pb::GeneratedMessage<CreateLocationCodeRequest, CreateLocationCodeRequest.Builder> {
    /// <summary>
    /// The public parameterless constructor yields an instance with no fields set. Fields are
    /// private, so only the nested builder can fill them; messages in normal use come from a
    /// builder or from DefaultInstance.
    /// </summary>
    public CreateLocationCodeRequest() { }
    /// <summary>
    /// Shared empty instance, assigned once by the static constructor and returned by both
    /// default-instance properties. Builders compare against it to skip merges that would add
    /// nothing, so it must never be changed.
    /// </summary>
    private static readonly CreateLocationCodeRequest defaultInstance;
    
    public static CreateLocationCodeRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Overrides the base member so code holding only a message object can still reach the type's
    /// shared default.
    /// </summary>
    public override CreateLocationCodeRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Lets the generic base class work with the concrete type; every message in this set returns
    /// itself here.
    /// </summary>
    protected override CreateLocationCodeRequest ThisMessage {
      get { return this; }
    }
    
    /// <summary>
    /// Reads the descriptor from a static field of RegistrationMessages, so all messages of this
    /// schema take their descriptors from one place.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__Descriptor; }
    }
    
    /// <summary>
    /// Descriptor-based field access in the base class goes through this table, held on
    /// RegistrationMessages next to the descriptor.
    /// </summary>
    protected override pb::FieldAccess.FieldAccessorTable<CreateLocationCodeRequest, CreateLocationCodeRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeRequest__FieldAccessorTable; }
    }
    
    /// <summary>
    /// The message declares no fields, so nothing can be missing; any instance, the default
    /// included, passes Build and BuildParsed.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Output holds only the unknown fields: bytes under field numbers this type doesn't declare,
    /// kept from parsing, are written back unchanged. An instance built from scratch therefore
    /// writes nothing.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      // The value is discarded; reading SerializedSize fills the size cache before any bytes are
      // written.
      int size = SerializedSize;
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 means the size is not yet computed; 0 can't serve as the marker because an empty message
    /// really has size 0.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Computed on first read and cached. The cache stays correct because once BuildPartial hands
    /// an instance out, its builder no longer holds it and no setter can reach it.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Unknown fields count toward the size because WriteTo writes them too; the two must
        // agree, or the length prefixes enclosing messages write for this one would be wrong.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Every ParseFrom overload has the same shape: a fresh builder merges the whole input, then
    /// BuildParsed hands over the message and throws if IsInitialized is false.
    /// </summary>
    public static CreateLocationCodeRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    /// <summary>
    /// The registry travels with the input down to ParseUnknownField; with no declared fields,
    /// every field read here lands among the unknown fields.
    /// </summary>
    public static CreateLocationCodeRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static CreateLocationCodeRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static CreateLocationCodeRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads the stream to its end, so a stream carrying several messages back to back needs
    /// ParseDelimitedFrom instead.
    /// </summary>
    public static CreateLocationCodeRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static CreateLocationCodeRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads a varint byte count first, then parses exactly that many bytes, leaving the stream
    /// just after this message so the next one can follow.
    /// </summary>
    public static CreateLocationCodeRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static CreateLocationCodeRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Coded-stream overloads go straight to the tag loop in Builder.MergeFrom, which stops when
    /// ReadTag returns 0 at end of input or at the stream's current limit.
    /// </summary>
    public static CreateLocationCodeRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static CreateLocationCodeRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// CreateBuilder starts from an empty pending message. ToBuilder and CreateBuilder(prototype)
    /// copy an existing message into a new builder through MergeFrom, so the source stays unchanged
    /// and can keep being shared.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    /// <summary>
    /// Gives the base class a new builder of the right type when it has only an instance in hand.
    /// </summary>
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(CreateLocationCodeRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Runs once, before first use of the type. It makes the default instance with BuildPartial,
    /// which skips the completeness check.
    /// </summary>
    static CreateLocationCodeRequest() {
      defaultInstance = new Builder().BuildPartial();
      // The comparison result is thrown away. Reading RegistrationMessages.Descriptor makes the
      // runtime run that class's type initialization first, so it has finished before this type is
      // used.
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Owns one pending message in result and changes it in place. BuildPartial gives that instance
    /// away and sets result to null, so the builder is spent until Clear puts in a new message.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<CreateLocationCodeRequest, Builder> {
      /// <summary>
      /// Each builder starts with its own new message rather than the shared default, which must
      /// never be changed.
      /// </summary>
      private CreateLocationCodeRequest result = new CreateLocationCodeRequest();
      
      /// <summary>
      /// Lets base-class methods return this concrete builder, so calls can be chained.
      /// </summary>
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      /// <summary>
      /// Exposes the pending message to the base class; it is null once BuildPartial has run.
      /// </summary>
      protected override CreateLocationCodeRequest MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Swaps in a new message instead of resetting fields one by one, which also makes a spent
      /// builder usable again.
      /// </summary>
      public override Builder Clear() {
        result = new CreateLocationCodeRequest();
        return this;
      }
      
      /// <summary>
      /// Copies the pending state into an independent builder. Values are shared by reference,
      /// which causes no trouble because strings and handed-out messages don't change.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      /// <summary>
      /// Builder and message report the same descriptor, read through the message type's static
      /// property.
      /// </summary>
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest.Descriptor; }
      }
      
      public override CreateLocationCodeRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands over the pending message without checking IsInitialized; Build and BuildParsed in
      /// the base class check before getting here. A second call throws, because the first set
      /// result to null.
      /// </summary>
      public override CreateLocationCodeRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        CreateLocationCodeRequest returnMe = result;
        // Dropping the reference is what keeps the handed-out message from further changes through
        // this builder.
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A message of this same type takes the typed merge below; any other IMessage goes to the
      /// base class's descriptor-driven merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is CreateLocationCodeRequest) {
          return MergeFrom((CreateLocationCodeRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Only unknown fields can be merged here. The default instance has none, so it returns at
      /// once.
      /// </summary>
      public override Builder MergeFrom(CreateLocationCodeRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeRequest.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      /// <summary>
      /// Parses with an empty registry, so no extensions are recognized.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tags until ReadTag returns 0. With no declared fields, every tag except an end-group
      /// tag is kept as unknown.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // An end-group tag means this message was read as a group inside another one and has
          // ended. Collected unknown fields are stored before returning so they aren't lost.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // The unknown-field builder is made at the first unknown tag and seeded with the fields
          // already held, so repeated merges add to earlier unknown fields. Input without unknown
          // tags never allocates one.
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          // Reads the value according to the wire type carried in tag and files it under its field
          // number.
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        // Stores the collected unknown fields once the input runs out.
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Reply carrying one required string, LocationCode, under field 1.
  /// </summary>
  public sealed class CreateLocationCodeResponse : pb::GeneratedMessage<CreateLocationCodeResponse, CreateLocationCodeResponse.Builder> {
    public CreateLocationCodeResponse() { }
    private static readonly CreateLocationCodeResponse defaultInstance;
    
    public static CreateLocationCodeResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override CreateLocationCodeResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override CreateLocationCodeResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<CreateLocationCodeResponse, CreateLocationCodeResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_CreateLocationCodeResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field number 1 as declared in the schema; it fixes the wire tag 1 &lt;&lt; 3 | 2 = 10 used
    /// for this string.
    /// </summary>
    public const int LocationCodeFieldNumber = 1;
    /// <summary>
    /// Presence is tracked apart from the value. An explicitly set empty string therefore differs
    /// from an absent field: both read as an empty string, but only the set one is written and
    /// satisfies IsInitialized.
    /// </summary>
    private bool hasLocationCode;
    /// <summary>
    /// Starts as an empty string rather than null, so the getter never returns null.
    /// </summary>
    private string locationCode_ = "";
    public bool HasLocationCode {
      get { return hasLocationCode; }
    }
    public string LocationCode {
      get { return locationCode_; }
    }
    
    /// <summary>
    /// LocationCode must be present. The default instance fails this check, so it could never pass
    /// Build or BuildParsed.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasLocationCode) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes field 1 only when set, then the unknown fields. Example: LocationCode "AB" writes tag
    /// byte 10, length byte 2 and the two UTF-8 bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasLocationCode) {
        output.WriteString(1, LocationCode);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Example: for "AB", ComputeStringSize(1, ...) is 1 tag byte + 1 length byte + 2 data
        // bytes = 4, matching what WriteTo emits.
        if (HasLocationCode) {
          size += pb::CodedOutputStream.ComputeStringSize(1, LocationCode);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static CreateLocationCodeResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static CreateLocationCodeResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(CreateLocationCodeResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance lacks the required LocationCode; it is made with BuildPartial because
    /// Build would reject it.
    /// </summary>
    static CreateLocationCodeResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<CreateLocationCodeResponse, Builder> {
      private CreateLocationCodeResponse result = new CreateLocationCodeResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override CreateLocationCodeResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new CreateLocationCodeResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse.Descriptor; }
      }
      
      public override CreateLocationCodeResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse.DefaultInstance; }
      }
      
      public override CreateLocationCodeResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        CreateLocationCodeResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is CreateLocationCodeResponse) {
          return MergeFrom((CreateLocationCodeResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A LocationCode set on other overwrites this builder's value; an unset one leaves it alone,
      /// so a merge never clears a field.
      /// </summary>
      public override Builder MergeFrom(CreateLocationCodeResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.CreateLocationCodeResponse.DefaultInstance) return this;
        if (other.HasLocationCode) {
          LocationCode = other.LocationCode;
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
          // Tag 10 is field 1 with wire type 2 (length-delimited), the encoding used for strings.
          // If the field appears twice, the later value wins.
          if (tag == 10) {
            LocationCode = input.ReadString();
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
      
      public bool HasLocationCode {
        get { return result.HasLocationCode; }
      }
      /// <summary>
      /// Reading gives the pending value; assigning goes through SetLocationCode and its null
      /// check.
      /// </summary>
      public string LocationCode {
        get { return result.LocationCode; }
        set { SetLocationCode(value); }
      }
      /// <summary>
      /// Rejects null, so a set flag is never paired with a null value; ClearLocationCode removes
      /// the field instead.
      /// </summary>
      public Builder SetLocationCode(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasLocationCode = true;
        result.locationCode_ = value;
        return this;
      }
      /// <summary>
      /// Restores the empty string along with clearing the flag, so the getter reads the same as on
      /// a fresh message.
      /// </summary>
      public Builder ClearLocationCode() {
        result.hasLocationCode = false;
        result.locationCode_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Request carrying one LocationInfo under field 1. The field is required, and the nested message
  /// must be complete too.
  /// </summary>
  public sealed class UpdateLocationRequest : pb::GeneratedMessage<UpdateLocationRequest, UpdateLocationRequest.Builder> {
    public UpdateLocationRequest() { }
    private static readonly UpdateLocationRequest defaultInstance;
    
    public static UpdateLocationRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override UpdateLocationRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override UpdateLocationRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<UpdateLocationRequest, UpdateLocationRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationRequest__FieldAccessorTable; }
    }
    
    public const int LocationInfoFieldNumber = 1;
    private bool hasLocationInfo;
    /// <summary>
    /// Starts at LocationInfo.DefaultInstance rather than null, so the getter always returns a
    /// message; HasLocationInfo tells a set value from this placeholder.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo locationInfo_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance;
    public bool HasLocationInfo {
      get { return hasLocationInfo; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo LocationInfo {
      get { return locationInfo_; }
    }
    
    /// <summary>
    /// Checks presence first, then recurses. A request whose LocationInfo lacks, say, its location
    /// name fails as a whole.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasLocationInfo) return false;
        if (!LocationInfo.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the nested message as tag 10, its byte length as a varint, then its own encoding.
    /// That length comes from the nested SerializedSize, already cached when this message's size
    /// was computed.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasLocationInfo) {
        output.WriteMessage(1, LocationInfo);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasLocationInfo) {
          // Example: a 20-byte LocationInfo costs 1 tag byte + 1 length byte + 20 = 22 bytes. From
          // 128 bytes on, the length varint takes two bytes.
          size += pb::CodedOutputStream.ComputeMessageSize(1, LocationInfo);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static UpdateLocationRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static UpdateLocationRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static UpdateLocationRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static UpdateLocationRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(UpdateLocationRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Building the default instance runs the field initializer that reads
    /// LocationInfo.DefaultInstance, so LocationInfo's type initialization happens first.
    /// </summary>
    static UpdateLocationRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<UpdateLocationRequest, Builder> {
      private UpdateLocationRequest result = new UpdateLocationRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override UpdateLocationRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new UpdateLocationRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest.Descriptor; }
      }
      
      public override UpdateLocationRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest.DefaultInstance; }
      }
      
      public override UpdateLocationRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        UpdateLocationRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is UpdateLocationRequest) {
          return MergeFrom((UpdateLocationRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A LocationInfo set on other is merged field by field into the current one through
      /// MergeLocationInfo, rather than replacing it.
      /// </summary>
      public override Builder MergeFrom(UpdateLocationRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationRequest.DefaultInstance) return this;
        if (other.HasLocationInfo) {
          MergeLocationInfo(other.LocationInfo);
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
          // Tag 10 here carries a nested LocationInfo. The sub-builder starts from the value
          // already present, so if field 1 appears twice, the second occurrence's fields merge
          // into the first instead of replacing it.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.CreateBuilder();
            if (HasLocationInfo) {
              subBuilder.MergeFrom(LocationInfo);
            }
            // ReadMessage reads the length prefix and parses exactly that many bytes into
            // subBuilder.
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial keeps the nested message even if it is incomplete. Completeness is
            // judged later by this message's IsInitialized when BuildParsed runs.
            LocationInfo = subBuilder.BuildPartial();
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
      
      public bool HasLocationInfo {
        get { return result.HasLocationInfo; }
      }
      /// <summary>
      /// Assigning goes through SetLocationInfo(LocationInfo), which replaces rather than merges.
      /// </summary>
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo LocationInfo {
        get { return result.LocationInfo; }
        set { SetLocationInfo(value); }
      }
      /// <summary>
      /// Replaces any current value outright and accepts an incomplete LocationInfo; only building
      /// the outer message checks it. Null throws.
      /// </summary>
      public Builder SetLocationInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasLocationInfo = true;
        result.locationInfo_ = value;
        return this;
      }
      /// <summary>
      /// Calls Build on the given builder, which rejects an incomplete LocationInfo and leaves that
      /// builder spent, so it can't be passed again without Clear.
      /// </summary>
      public Builder SetLocationInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasLocationInfo = true;
        result.locationInfo_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// If a non-default value is already set, the two are combined through a builder seeded with
      /// the current one: fields set in value overwrite, unset ones keep the current values, and
      /// ping-time lists concatenate. Otherwise value is stored as it is.
      /// </summary>
      public Builder MergeLocationInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasLocationInfo &&
            result.locationInfo_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance) {
            result.locationInfo_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.CreateBuilder(result.locationInfo_).MergeFrom(value).BuildPartial();
        } else {
          // No copy is made; the stored reference is value itself.
          result.locationInfo_ = value;
        }
        // The flag is set on both paths, so merging into an absent field makes it present.
        result.hasLocationInfo = true;
        return this;
      }
      /// <summary>
      /// Puts back the default placeholder so the getter still returns a non-null message;
      /// IsInitialized then fails until a LocationInfo is set again.
      /// </summary>
      public Builder ClearLocationInfo() {
        result.hasLocationInfo = false;
        result.locationInfo_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Reply with no declared fields; it is always complete and on the wire holds only unknown
  /// fields.
  /// </summary>
  public sealed class UpdateLocationResponse : pb::GeneratedMessage<UpdateLocationResponse, UpdateLocationResponse.Builder> {
    public UpdateLocationResponse() { }
    private static readonly UpdateLocationResponse defaultInstance;
    
    public static UpdateLocationResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override UpdateLocationResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override UpdateLocationResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<UpdateLocationResponse, UpdateLocationResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UpdateLocationResponse__FieldAccessorTable; }
    }
    
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// A response built from scratch writes zero bytes, and parsing zero bytes gives back an
    /// equally empty response.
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
        
        size = 0;
        // With no fields, the size is just that of the unknown fields: 0 for a freshly built
        // response.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static UpdateLocationResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static UpdateLocationResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static UpdateLocationResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static UpdateLocationResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(UpdateLocationResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance is complete as it stands, since the type has no fields.
    /// </summary>
    static UpdateLocationResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<UpdateLocationResponse, Builder> {
      private UpdateLocationResponse result = new UpdateLocationResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override UpdateLocationResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new UpdateLocationResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse.Descriptor; }
      }
      
      public override UpdateLocationResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse.DefaultInstance; }
      }
      
      public override UpdateLocationResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        UpdateLocationResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is UpdateLocationResponse) {
          return MergeFrom((UpdateLocationResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The only state to merge is unknown fields, added to those already held.
      /// </summary>
      public override Builder MergeFrom(UpdateLocationResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.UpdateLocationResponse.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Same tag loop as in the other field-less messages. Every tag except end-group is kept as
      /// unknown, so fields this schema lacks survive a parse-and-write round trip.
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
  }
  
  /// <summary>
  /// Request pairing a location's old code (field 1) with a LocationInfo (field 2); both are
  /// required.
  /// </summary>
  public sealed class ChangeLocationCodeRequest : pb::GeneratedMessage<ChangeLocationCodeRequest, ChangeLocationCodeRequest.Builder> {
    public ChangeLocationCodeRequest() { }
    private static readonly ChangeLocationCodeRequest defaultInstance;
    
    public static ChangeLocationCodeRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ChangeLocationCodeRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ChangeLocationCodeRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ChangeLocationCodeRequest, ChangeLocationCodeRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeRequest__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 uses tag 10 and field 2 uses tag 18, both length-delimited, as the parse loop shows.
    /// </summary>
    public const int OldLocationCodeFieldNumber = 1;
    private bool hasOldLocationCode;
    private string oldLocationCode_ = "";
    public bool HasOldLocationCode {
      get { return hasOldLocationCode; }
    }
    public string OldLocationCode {
      get { return oldLocationCode_; }
    }
    
    public const int LocationInfoFieldNumber = 2;
    private bool hasLocationInfo;
    /// <summary>
    /// Default placeholder, as in UpdateLocationRequest, so the getter never returns null.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo locationInfo_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance;
    public bool HasLocationInfo {
      get { return hasLocationInfo; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo LocationInfo {
      get { return locationInfo_; }
    }
    
    /// <summary>
    /// Both fields must be present and LocationInfo complete. Each check returns at the first
    /// failure, and the nested check only runs once hasLocationInfo has passed.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasOldLocationCode) return false;
        if (!hasLocationInfo) return false;
        if (!LocationInfo.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes field 1 before field 2, then unknown fields; the parse loop accepts the two in any
    /// order.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasOldLocationCode) {
        output.WriteString(1, OldLocationCode);
      }
      if (HasLocationInfo) {
        output.WriteMessage(2, LocationInfo);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasOldLocationCode) {
          size += pb::CodedOutputStream.ComputeStringSize(1, OldLocationCode);
        }
        // Example: OldLocationCode "AB" adds 4 bytes and a 30-byte LocationInfo adds 1 + 1 + 30 =
        // 32, giving 36 bytes plus unknown fields.
        if (HasLocationInfo) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, LocationInfo);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static ChangeLocationCodeRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ChangeLocationCodeRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ChangeLocationCodeRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static ChangeLocationCodeRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<ChangeLocationCodeRequest, Builder> {
      private ChangeLocationCodeRequest result = new ChangeLocationCodeRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ChangeLocationCodeRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new ChangeLocationCodeRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest.Descriptor; }
      }
      
      public override ChangeLocationCodeRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest.DefaultInstance; }
      }
      
      public override ChangeLocationCodeRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ChangeLocationCodeRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ChangeLocationCodeRequest) {
          return MergeFrom((ChangeLocationCodeRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The old code is overwritten when set on other, and LocationInfo is merged field by field;
      /// absent fields on other leave this builder's values alone.
      /// </summary>
      public override Builder MergeFrom(ChangeLocationCodeRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeRequest.DefaultInstance) return this;
        if (other.HasOldLocationCode) {
          OldLocationCode = other.OldLocationCode;
        }
        if (other.HasLocationInfo) {
          MergeLocationInfo(other.LocationInfo);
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
          // Tag 10 is field 1, a string; the last occurrence wins.
          if (tag == 10) {
            OldLocationCode = input.ReadString();
            continue;
          }
          // Tag 18 is field 2 with wire type 2 (2 << 3 | 2). A repeated occurrence merges into the
          // LocationInfo already read.
          if (tag == 18) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.CreateBuilder();
            if (HasLocationInfo) {
              subBuilder.MergeFrom(LocationInfo);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            // Assigned through the property setter, which sets the presence flag and rejects null.
            LocationInfo = subBuilder.BuildPartial();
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
      
      public bool HasOldLocationCode {
        get { return result.HasOldLocationCode; }
      }
      public string OldLocationCode {
        get { return result.OldLocationCode; }
        set { SetOldLocationCode(value); }
      }
      /// <summary>
      /// Null throws; use ClearOldLocationCode to remove the field.
      /// </summary>
      public Builder SetOldLocationCode(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasOldLocationCode = true;
        result.oldLocationCode_ = value;
        return this;
      }
      /// <summary>
      /// Clearing makes IsInitialized false again until an old code is set.
      /// </summary>
      public Builder ClearOldLocationCode() {
        result.hasOldLocationCode = false;
        result.oldLocationCode_ = "";
        return this;
      }
      
      public bool HasLocationInfo {
        get { return result.HasLocationInfo; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo LocationInfo {
        get { return result.LocationInfo; }
        set { SetLocationInfo(value); }
      }
      public Builder SetLocationInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasLocationInfo = true;
        result.locationInfo_ = value;
        return this;
      }
      /// <summary>
      /// Consumes builderForValue through Build, which throws if that LocationInfo is incomplete.
      /// </summary>
      public Builder SetLocationInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasLocationInfo = true;
        result.locationInfo_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Combines with a non-default current value through a seeded LocationInfo builder, or else
      /// stores value itself; the presence flag is set in both cases.
      /// </summary>
      public Builder MergeLocationInfo(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasLocationInfo &&
            result.locationInfo_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance) {
            result.locationInfo_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.CreateBuilder(result.locationInfo_).MergeFrom(value).BuildPartial();
        } else {
          result.locationInfo_ = value;
        }
        result.hasLocationInfo = true;
        return this;
      }
      /// <summary>
      /// Removing the field makes IsInitialized false, so Build fails until a LocationInfo is set
      /// again.
      /// </summary>
      public Builder ClearLocationInfo() {
        result.hasLocationInfo = false;
        result.locationInfo_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Reply holding a list of ProgrammingServer entries under repeated field 1; an empty list is
  /// valid.
  /// </summary>
  public sealed class GetProgrammingServersResponse : pb::GeneratedMessage<GetProgrammingServersResponse, GetProgrammingServersResponse.Builder> {
    public GetProgrammingServersResponse() { }
    private static readonly GetProgrammingServersResponse defaultInstance;
    
    public static GetProgrammingServersResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetProgrammingServersResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetProgrammingServersResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetProgrammingServersResponse, GetProgrammingServersResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersResponse__FieldAccessorTable; }
    }
    
    public const int ProgrammingServersFieldNumber = 1;
    /// <summary>
    /// Stays changeable while the builder owns it. BuildPartial freezes it with MakeReadOnly, after
    /// which attempts to change it through ProgrammingServersList throw.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer> programmingServers_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer>();
    /// <summary>
    /// Returns the list itself, which is frozen on any message a builder has handed out.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer> ProgrammingServersList {
      get { return programmingServers_; }
    }
    public int ProgrammingServersCount {
      get { return programmingServers_.Count; }
    }
    /// <summary>
    /// index must lie between 0 and ProgrammingServersCount - 1, or the list indexer throws.
    /// </summary>
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer GetProgrammingServers(int index) {
      return programmingServers_[index];
    }
    
    /// <summary>
    /// Every listed server needs its name and address; an empty list passes.
    /// </summary>
    public override bool IsInitialized {
      get {
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer element in ProgrammingServersList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Each element goes out as its own tag-10 record in list order. A reader rebuilds the list by
    /// appending record by record, so the order is kept.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer element in ProgrammingServersList) {
        output.WriteMessage(1, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Example: servers of 10 and 12 bytes give (1 + 1 + 10) + (1 + 1 + 12) = 26 bytes.
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer element in ProgrammingServersList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetProgrammingServersResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammingServersResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetProgrammingServersResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance's list is empty and frozen by BuildPartial, so the shared default can't
    /// gain entries.
    /// </summary>
    static GetProgrammingServersResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetProgrammingServersResponse, Builder> {
      private GetProgrammingServersResponse result = new GetProgrammingServersResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetProgrammingServersResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetProgrammingServersResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse.Descriptor; }
      }
      
      public override GetProgrammingServersResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse.DefaultInstance; }
      }
      
      public override GetProgrammingServersResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezing before handing the message over keeps the cached size in step with the list.
        result.programmingServers_.MakeReadOnly();
        GetProgrammingServersResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetProgrammingServersResponse) {
          return MergeFrom((GetProgrammingServersResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's servers after the current ones. Repeated fields concatenate, so merging
      /// the same response twice lists its servers twice.
      /// </summary>
      public override Builder MergeFrom(GetProgrammingServersResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersResponse.DefaultInstance) return this;
        if (other.programmingServers_.Count != 0) {
          base.AddRange(other.programmingServers_, result.programmingServers_);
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
          // Each tag-10 record is parsed into a fresh sub-builder and appended. Unlike singular
          // message fields, earlier entries are never merged into.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            // The parsed server is stored even if incomplete; IsInitialized checks it when
            // BuildParsed runs.
            AddProgrammingServers(subBuilder.BuildPartial());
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
      /// Returns the pending list itself, so changes made through it go straight into the message
      /// being built.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer> ProgrammingServersList {
        get { return result.programmingServers_; }
      }
      public int ProgrammingServersCount {
        get { return result.ProgrammingServersCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer GetProgrammingServers(int index) {
        return result.GetProgrammingServers(index);
      }
      /// <summary>
      /// Replaces the entry at index; null throws, and so does an index outside the list.
      /// </summary>
      public Builder SetProgrammingServers(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.programmingServers_[index] = value;
        return this;
      }
      /// <summary>
      /// Builds the value from builderForValue, which throws if that server is incomplete and
      /// leaves that builder spent.
      /// </summary>
      public Builder SetProgrammingServers(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.programmingServers_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Appends at the end; null throws.
      /// </summary>
      public Builder AddProgrammingServers(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.programmingServers_.Add(value);
        return this;
      }
      public Builder AddProgrammingServers(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.programmingServers_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends values in enumeration order through the base class's AddRange.
      /// </summary>
      public Builder AddRangeProgrammingServers(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer> values) {
        base.AddRange(values, result.programmingServers_);
        return this;
      }
      /// <summary>
      /// Empties the pending list in place, so a reference taken from ProgrammingServersList sees
      /// the change.
      /// </summary>
      public Builder ClearProgrammingServers() {
        result.programmingServers_.Clear();
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Request for location details, naming the wanted locations as repeated strings under field 1.
  /// No code is required, so an empty request is valid.
  /// </summary>
  public sealed class GetLocationInfoRequest : pb::GeneratedMessage<GetLocationInfoRequest, GetLocationInfoRequest.Builder> {
    public GetLocationInfoRequest() { }
    private static readonly GetLocationInfoRequest defaultInstance;
    
    public static GetLocationInfoRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetLocationInfoRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetLocationInfoRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetLocationInfoRequest, GetLocationInfoRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoRequest__FieldAccessorTable; }
    }
    
    public const int LocationCodesFieldNumber = 1;
    /// <summary>
    /// Changeable while the builder owns it, frozen by BuildPartial.
    /// </summary>
    private pbc::PopsicleList<string> locationCodes_ = new pbc::PopsicleList<string>();
    /// <summary>
    /// Hands out a read-only wrapper, so a built message's codes can't be changed through this
    /// property.
    /// </summary>
    public scg::IList<string> LocationCodesList {
      get { return pbc::Lists.AsReadOnly(locationCodes_); }
    }
    public int LocationCodesCount {
      get { return locationCodes_.Count; }
    }
    public string GetLocationCodes(int index) {
      return locationCodes_[index];
    }
    
    /// <summary>
    /// Strings need no nested check and nothing is required, so every instance is complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Each code is written as its own tag-10 string record in list order; an empty list writes
    /// nothing for field 1.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (locationCodes_.Count > 0) {
        foreach (string element in locationCodes_) {
          output.WriteString(1, element);
        }
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        {
          // Sums the encoded strings without their tags, then adds one tag byte per element, since
          // tag 10 fits in one byte. Example: codes "AB" and "XYZ" give (1 + 2) + (1 + 3) = 7 data
          // bytes plus 2 tag bytes, 9 in all.
          int dataSize = 0;
          foreach (string element in LocationCodesList) {
            dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
          }
          size += dataSize;
          size += 1 * locationCodes_.Count;
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetLocationInfoRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetLocationInfoRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetLocationInfoRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetLocationInfoRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance has an empty, frozen codes list and is complete.
    /// </summary>
    static GetLocationInfoRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetLocationInfoRequest, Builder> {
      private GetLocationInfoRequest result = new GetLocationInfoRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetLocationInfoRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetLocationInfoRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest.Descriptor; }
      }
      
      public override GetLocationInfoRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest.DefaultInstance; }
      }
      
      public override GetLocationInfoRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezes the codes list before the message leaves the builder.
        result.locationCodes_.MakeReadOnly();
        GetLocationInfoRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetLocationInfoRequest) {
          return MergeFrom((GetLocationInfoRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's codes after the current ones. Duplicates are kept, so a code in both lists
      /// appears twice.
      /// </summary>
      public override Builder MergeFrom(GetLocationInfoRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoRequest.DefaultInstance) return this;
        if (other.locationCodes_.Count != 0) {
          base.AddRange(other.locationCodes_, result.locationCodes_);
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
          // Each tag-10 string is appended in wire order.
          if (tag == 10) {
            AddLocationCodes(input.ReadString());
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
      /// Unlike the message's LocationCodesList, this returns the pending list itself; changes
      /// through it go straight into the message being built.
      /// </summary>
      public pbc::IPopsicleList<string> LocationCodesList {
        get { return result.locationCodes_; }
      }
      public int LocationCodesCount {
        get { return result.LocationCodesCount; }
      }
      public string GetLocationCodes(int index) {
        return result.GetLocationCodes(index);
      }
      /// <summary>
      /// Replaces the code at index; null throws, and so does an index outside the list.
      /// </summary>
      public Builder SetLocationCodes(int index, string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.locationCodes_[index] = value;
        return this;
      }
      /// <summary>
      /// Appends one code; null throws.
      /// </summary>
      public Builder AddLocationCodes(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.locationCodes_.Add(value);
        return this;
      }
      /// <summary>
      /// Appends values in enumeration order.
      /// </summary>
      public Builder AddRangeLocationCodes(scg::IEnumerable<string> values) {
        base.AddRange(values, result.locationCodes_);
        return this;
      }
      /// <summary>
      /// Empties the pending list in place.
      /// </summary>
      public Builder ClearLocationCodes() {
        result.locationCodes_.Clear();
        return this;
      }
      
    }
    
    /// <summary>
    /// Builds a request from any sequence of codes, kept in enumeration order. An empty sequence
    /// yields a request with no codes, which still passes Build since IsInitialized is always true.
    /// </summary>
    public static GetLocationInfoRequest Create(scg::IEnumerable<string> locationCodes) {
      var builder = CreateBuilder();
      builder.AddRangeLocationCodes(locationCodes);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Reply holding LocationInfo records under repeated field 1.
  /// </summary>
  public sealed class GetLocationInfoResponse : pb::GeneratedMessage<GetLocationInfoResponse, GetLocationInfoResponse.Builder> {
    public GetLocationInfoResponse() { }
    private static readonly GetLocationInfoResponse defaultInstance;
    
    public static GetLocationInfoResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetLocationInfoResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetLocationInfoResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetLocationInfoResponse, GetLocationInfoResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetLocationInfoResponse__FieldAccessorTable; }
    }
    
    public const int LocationInfosFieldNumber = 1;
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo> locationInfos_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo>();
    /// <summary>
    /// Returns the list itself, frozen once the message is built.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo> LocationInfosList {
      get { return locationInfos_; }
    }
    public int LocationInfosCount {
      get { return locationInfos_.Count; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo GetLocationInfos(int index) {
      return locationInfos_[index];
    }
    
    /// <summary>
    /// A single incomplete LocationInfo anywhere in the list makes the whole response fail Build
    /// and BuildParsed.
    /// </summary>
    public override bool IsInitialized {
      get {
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo element in LocationInfosList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Writes each LocationInfo as a tag-10 record with its own length prefix, in list order.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo element in LocationInfosList) {
        output.WriteMessage(1, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Example: three records of 5, 40 and 200 bytes cost (1 + 1 + 5) + (1 + 1 + 40) + (1 + 2 +
        // 200) = 252 bytes; the 200-byte record needs a two-byte length varint.
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo element in LocationInfosList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetLocationInfoResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetLocationInfoResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetLocationInfoResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetLocationInfoResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static GetLocationInfoResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetLocationInfoResponse, Builder> {
      private GetLocationInfoResponse result = new GetLocationInfoResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetLocationInfoResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetLocationInfoResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse.Descriptor; }
      }
      
      public override GetLocationInfoResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse.DefaultInstance; }
      }
      
      public override GetLocationInfoResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezes the list before handing the message over.
        result.locationInfos_.MakeReadOnly();
        GetLocationInfoResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetLocationInfoResponse) {
          return MergeFrom((GetLocationInfoResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's records after the current ones; records for the same location code are not
      /// combined.
      /// </summary>
      public override Builder MergeFrom(GetLocationInfoResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetLocationInfoResponse.DefaultInstance) return this;
        if (other.locationInfos_.Count != 0) {
          base.AddRange(other.locationInfos_, result.locationInfos_);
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
          // Each tag-10 record becomes a new list entry, parsed into a fresh sub-builder.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddLocationInfos(subBuilder.BuildPartial());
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
      /// The pending list itself; writes through it change the message being built.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo> LocationInfosList {
        get { return result.locationInfos_; }
      }
      public int LocationInfosCount {
        get { return result.LocationInfosCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo GetLocationInfos(int index) {
        return result.GetLocationInfos(index);
      }
      /// <summary>
      /// Replaces the record at index; null and an out-of-range index both throw.
      /// </summary>
      public Builder SetLocationInfos(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.locationInfos_[index] = value;
        return this;
      }
      /// <summary>
      /// Uses Build on builderForValue, so an incomplete LocationInfo throws here rather than at
      /// the outer build.
      /// </summary>
      public Builder SetLocationInfos(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.locationInfos_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddLocationInfos(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.locationInfos_.Add(value);
        return this;
      }
      /// <summary>
      /// Consumes builderForValue: its pending LocationInfo moves into this list and that builder
      /// is spent.
      /// </summary>
      public Builder AddLocationInfos(global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.locationInfos_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends values in enumeration order.
      /// </summary>
      public Builder AddRangeLocationInfos(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo> values) {
        base.AddRange(values, result.locationInfos_);
        return this;
      }
      /// <summary>
      /// Empties the pending list in place.
      /// </summary>
      public Builder ClearLocationInfos() {
        result.locationInfos_.Clear();
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Request logging one programming session. It holds seven fields, of which only the last two
  /// strings may be left out.
  /// </summary>
  public sealed class LogProgrammingSessionRequest : pb::GeneratedMessage<LogProgrammingSessionRequest, LogProgrammingSessionRequest.Builder> {
    public LogProgrammingSessionRequest() { }
    private static readonly LogProgrammingSessionRequest defaultInstance;
    
    public static LogProgrammingSessionRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override LogProgrammingSessionRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override LogProgrammingSessionRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<LogProgrammingSessionRequest, LogProgrammingSessionRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionRequest__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Fields 1 to 7 map to tags 10, 18, 26, 34, 42, 50 and 58: field number times 8 plus wire type
    /// 2.
    /// </summary>
    public const int LocationCodeFieldNumber = 1;
    private bool hasLocationCode;
    private string locationCode_ = "";
    public bool HasLocationCode {
      get { return hasLocationCode; }
    }
    public string LocationCode {
      get { return locationCode_; }
    }
    
    public const int ProgrammingServerFieldNumber = 2;
    private bool hasProgrammingServer;
    /// <summary>
    /// Default placeholder, so the getter never returns null; HasProgrammingServer tells whether a
    /// server was set.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance;
    public bool HasProgrammingServer {
      get { return hasProgrammingServer; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer ProgrammingServer {
      get { return programmingServer_; }
    }
    
    public const int MachineNameFieldNumber = 3;
    private bool hasMachineName;
    private string machineName_ = "";
    public bool HasMachineName {
      get { return hasMachineName; }
    }
    public string MachineName {
      get { return machineName_; }
    }
    
    public const int ClientApplicationNameFieldNumber = 4;
    private bool hasClientApplicationName;
    private string clientApplicationName_ = "";
    public bool HasClientApplicationName {
      get { return hasClientApplicationName; }
    }
    public string ClientApplicationName {
      get { return clientApplicationName_; }
    }
    
    public const int ClientVersionFieldNumber = 5;
    private bool hasClientVersion;
    private string clientVersion_ = "";
    public bool HasClientVersion {
      get { return hasClientVersion; }
    }
    public string ClientVersion {
      get { return clientVersion_; }
    }
    
    /// <summary>
    /// Field 6 isn't checked by IsInitialized, so it may stay absent.
    /// </summary>
    public const int ClientTargetAudienceFieldNumber = 6;
    private bool hasClientTargetAudience;
    private string clientTargetAudience_ = "";
    public bool HasClientTargetAudience {
      get { return hasClientTargetAudience; }
    }
    public string ClientTargetAudience {
      get { return clientTargetAudience_; }
    }
    
    /// <summary>
    /// Field 7 is likewise left out of the IsInitialized checks.
    /// </summary>
    public const int ClientLocaleFieldNumber = 7;
    private bool hasClientLocale;
    private string clientLocale_ = "";
    public bool HasClientLocale {
      get { return hasClientLocale; }
    }
    public string ClientLocale {
      get { return clientLocale_; }
    }
    
    /// <summary>
    /// Fields 1 to 5 must be present and the server must be complete; fields 6 and 7 may be absent.
    /// The server check runs last, only after hasProgrammingServer has passed.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasLocationCode) return false;
        if (!hasProgrammingServer) return false;
        if (!hasMachineName) return false;
        if (!hasClientApplicationName) return false;
        if (!hasClientVersion) return false;
        if (!ProgrammingServer.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes present fields in number order 1 to 7, the server as a length-prefixed nested
    /// message, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasLocationCode) {
        output.WriteString(1, LocationCode);
      }
      if (HasProgrammingServer) {
        output.WriteMessage(2, ProgrammingServer);
      }
      if (HasMachineName) {
        output.WriteString(3, MachineName);
      }
      if (HasClientApplicationName) {
        output.WriteString(4, ClientApplicationName);
      }
      if (HasClientVersion) {
        output.WriteString(5, ClientVersion);
      }
      if (HasClientTargetAudience) {
        output.WriteString(6, ClientTargetAudience);
      }
      if (HasClientLocale) {
        output.WriteString(7, ClientLocale);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasLocationCode) {
          size += pb::CodedOutputStream.ComputeStringSize(1, LocationCode);
        }
        // Example: a 12-byte server adds 1 + 1 + 12 = 14 bytes. Each string adds its tag byte, its
        // length varint and its UTF-8 bytes.
        if (HasProgrammingServer) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, ProgrammingServer);
        }
        if (HasMachineName) {
          size += pb::CodedOutputStream.ComputeStringSize(3, MachineName);
        }
        if (HasClientApplicationName) {
          size += pb::CodedOutputStream.ComputeStringSize(4, ClientApplicationName);
        }
        if (HasClientVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(5, ClientVersion);
        }
        if (HasClientTargetAudience) {
          size += pb::CodedOutputStream.ComputeStringSize(6, ClientTargetAudience);
        }
        if (HasClientLocale) {
          size += pb::CodedOutputStream.ComputeStringSize(7, ClientLocale);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static LogProgrammingSessionRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static LogProgrammingSessionRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(LogProgrammingSessionRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance has none of the required fields; BuildPartial lets it exist anyway.
    /// </summary>
    static LogProgrammingSessionRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<LogProgrammingSessionRequest, Builder> {
      private LogProgrammingSessionRequest result = new LogProgrammingSessionRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override LogProgrammingSessionRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new LogProgrammingSessionRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest.Descriptor; }
      }
      
      public override LogProgrammingSessionRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest.DefaultInstance; }
      }
      
      public override LogProgrammingSessionRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        LogProgrammingSessionRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is LogProgrammingSessionRequest) {
          return MergeFrom((LogProgrammingSessionRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Strings set on other overwrite, the server merges field by field, and absent fields leave
      /// this builder's values alone.
      /// </summary>
      public override Builder MergeFrom(LogProgrammingSessionRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionRequest.DefaultInstance) return this;
        if (other.HasLocationCode) {
          LocationCode = other.LocationCode;
        }
        if (other.HasProgrammingServer) {
          MergeProgrammingServer(other.ProgrammingServer);
        }
        if (other.HasMachineName) {
          MachineName = other.MachineName;
        }
        if (other.HasClientApplicationName) {
          ClientApplicationName = other.ClientApplicationName;
        }
        if (other.HasClientVersion) {
          ClientVersion = other.ClientVersion;
        }
        if (other.HasClientTargetAudience) {
          ClientTargetAudience = other.ClientTargetAudience;
        }
        if (other.HasClientLocale) {
          ClientLocale = other.ClientLocale;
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
            LocationCode = input.ReadString();
            continue;
          }
          // Tag 18 is field 2, the nested server. A repeated occurrence merges into the server
          // already read.
          if (tag == 18) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder();
            if (HasProgrammingServer) {
              subBuilder.MergeFrom(ProgrammingServer);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            ProgrammingServer = subBuilder.BuildPartial();
            continue;
          }
          // Tag 26 is field 3 (3 << 3 | 2); the string tags below follow the same rule up to 58
          // for field 7, and a repeated string keeps its last value.
          if (tag == 26) {
            MachineName = input.ReadString();
            continue;
          }
          if (tag == 34) {
            ClientApplicationName = input.ReadString();
            continue;
          }
          if (tag == 42) {
            ClientVersion = input.ReadString();
            continue;
          }
          if (tag == 50) {
            ClientTargetAudience = input.ReadString();
            continue;
          }
          // Tag 58 is field 7, the last declared field; any higher field number falls through to
          // the unknown fields.
          if (tag == 58) {
            ClientLocale = input.ReadString();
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
      
      public bool HasLocationCode {
        get { return result.HasLocationCode; }
      }
      public string LocationCode {
        get { return result.LocationCode; }
        set { SetLocationCode(value); }
      }
      /// <summary>
      /// Null throws; ClearLocationCode removes the field, after which IsInitialized is false.
      /// </summary>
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
      
      public bool HasProgrammingServer {
        get { return result.HasProgrammingServer; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer ProgrammingServer {
        get { return result.ProgrammingServer; }
        set { SetProgrammingServer(value); }
      }
      /// <summary>
      /// Stores value as given, even when incomplete; Build on this message then fails until the
      /// server is complete.
      /// </summary>
      public Builder SetProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammingServer = true;
        result.programmingServer_ = value;
        return this;
      }
      /// <summary>
      /// Consumes builderForValue through Build, which throws if that server lacks its name or
      /// address.
      /// </summary>
      public Builder SetProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasProgrammingServer = true;
        result.programmingServer_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// With a non-default server already set, strings set in value overwrite the current ones;
      /// otherwise value is stored as it is. Example: current {Name "A", Address "p"} merged with
      /// value holding only Address "q" gives {Name "A", Address "q"}.
      /// </summary>
      public Builder MergeProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasProgrammingServer &&
            result.programmingServer_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance) {
            result.programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder(result.programmingServer_).MergeFrom(value).BuildPartial();
        } else {
          result.programmingServer_ = value;
        }
        result.hasProgrammingServer = true;
        return this;
      }
      /// <summary>
      /// Puts the placeholder back; IsInitialized then fails until a server is set again.
      /// </summary>
      public Builder ClearProgrammingServer() {
        result.hasProgrammingServer = false;
        result.programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance;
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
      /// Null throws; IsInitialized needs this field.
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
      
      public bool HasClientApplicationName {
        get { return result.HasClientApplicationName; }
      }
      public string ClientApplicationName {
        get { return result.ClientApplicationName; }
        set { SetClientApplicationName(value); }
      }
      /// <summary>
      /// Null throws; IsInitialized needs this field.
      /// </summary>
      public Builder SetClientApplicationName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasClientApplicationName = true;
        result.clientApplicationName_ = value;
        return this;
      }
      public Builder ClearClientApplicationName() {
        result.hasClientApplicationName = false;
        result.clientApplicationName_ = "";
        return this;
      }
      
      public bool HasClientVersion {
        get { return result.HasClientVersion; }
      }
      public string ClientVersion {
        get { return result.ClientVersion; }
        set { SetClientVersion(value); }
      }
      /// <summary>
      /// Null throws; IsInitialized needs this field.
      /// </summary>
      public Builder SetClientVersion(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasClientVersion = true;
        result.clientVersion_ = value;
        return this;
      }
      public Builder ClearClientVersion() {
        result.hasClientVersion = false;
        result.clientVersion_ = "";
        return this;
      }
      
      public bool HasClientTargetAudience {
        get { return result.HasClientTargetAudience; }
      }
      public string ClientTargetAudience {
        get { return result.ClientTargetAudience; }
        set { SetClientTargetAudience(value); }
      }
      /// <summary>
      /// Optional field; null throws here, which is why Create tests for null before calling it.
      /// </summary>
      public Builder SetClientTargetAudience(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasClientTargetAudience = true;
        result.clientTargetAudience_ = value;
        return this;
      }
      public Builder ClearClientTargetAudience() {
        result.hasClientTargetAudience = false;
        result.clientTargetAudience_ = "";
        return this;
      }
      
      public bool HasClientLocale {
        get { return result.HasClientLocale; }
      }
      public string ClientLocale {
        get { return result.ClientLocale; }
        set { SetClientLocale(value); }
      }
      /// <summary>
      /// Optional as well; null throws, and ClearClientLocale removes the field.
      /// </summary>
      public Builder SetClientLocale(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasClientLocale = true;
        result.clientLocale_ = value;
        return this;
      }
      public Builder ClearClientLocale() {
        result.hasClientLocale = false;
        result.clientLocale_ = "";
        return this;
      }
      
    }
    
    /// <summary>
    /// The target audience and the locale are optional: a null leaves the field absent.
    /// </summary>
    public static LogProgrammingSessionRequest Create(string locationCode, string machineName, string clientApplicationName, string clientVersion, string clientTargetAudience, string clientLocale, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer programmingServer) {
      // Each required setter throws on a null argument before Build runs. Build then checks
      // IsInitialized, so a programmingServer lacking its name or address also makes Create throw.
      var builder = CreateBuilder();
      builder.SetLocationCode(locationCode);
      builder.SetProgrammingServer(programmingServer);
      builder.SetMachineName(machineName);
      builder.SetClientApplicationName(clientApplicationName);
      builder.SetClientVersion(clientVersion);
      if (clientTargetAudience != null) {
        builder.SetClientTargetAudience(clientTargetAudience);
      }
      if (clientLocale != null) {
        builder.SetClientLocale(clientLocale);
      }
      // Build rather than BuildPartial, so an incomplete request never leaves Create.
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Reply with no declared fields; whatever a sender puts in it is kept as unknown fields.
  /// </summary>
  public sealed class LogProgrammingSessionResponse : pb::GeneratedMessage<LogProgrammingSessionResponse, LogProgrammingSessionResponse.Builder> {
    public LogProgrammingSessionResponse() { }
    private static readonly LogProgrammingSessionResponse defaultInstance;
    
    public static LogProgrammingSessionResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override LogProgrammingSessionResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override LogProgrammingSessionResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<LogProgrammingSessionResponse, LogProgrammingSessionResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LogProgrammingSessionResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Always complete, so parsing it fails only on malformed input, never on missing fields.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Writes only unknown fields; a response made with CreateBuilder().Build() encodes to zero
    /// bytes.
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
        
        size = 0;
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static LogProgrammingSessionResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static LogProgrammingSessionResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(LogProgrammingSessionResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static LogProgrammingSessionResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<LogProgrammingSessionResponse, Builder> {
      private LogProgrammingSessionResponse result = new LogProgrammingSessionResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override LogProgrammingSessionResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new LogProgrammingSessionResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse.Descriptor; }
      }
      
      public override LogProgrammingSessionResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse.DefaultInstance; }
      }
      
      public override LogProgrammingSessionResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        LogProgrammingSessionResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is LogProgrammingSessionResponse) {
          return MergeFrom((LogProgrammingSessionResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Only unknown fields are carried over.
      /// </summary>
      public override Builder MergeFrom(LogProgrammingSessionResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.LogProgrammingSessionResponse.DefaultInstance) return this;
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
          // An end-group tag ends this message when it was read as a group; any other tag is
          // stored as unknown.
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
  }
  
  /// <summary>
  /// Details of one location: three required strings (code, name, protocol version), an optional
  /// ProgrammingServer and a list of per-server ping times. It is nested by the update, change and
  /// lookup messages.
  /// </summary>
  public sealed class LocationInfo : pb::GeneratedMessage<LocationInfo, LocationInfo.Builder> {
    public LocationInfo() { }
    private static readonly LocationInfo defaultInstance;
    
    public static LocationInfo DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override LocationInfo DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override LocationInfo ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<LocationInfo, LocationInfo.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_LocationInfo__FieldAccessorTable; }
    }
    
    public const int LocationCodeFieldNumber = 1;
    private bool hasLocationCode;
    private string locationCode_ = "";
    public bool HasLocationCode {
      get { return hasLocationCode; }
    }
    public string LocationCode {
      get { return locationCode_; }
    }
    
    public const int LocationNameFieldNumber = 2;
    private bool hasLocationName;
    private string locationName_ = "";
    public bool HasLocationName {
      get { return hasLocationName; }
    }
    public string LocationName {
      get { return locationName_; }
    }
    
    /// <summary>
    /// Held as a plain string like the other fields; this message doesn't interpret it.
    /// </summary>
    public const int ProtocolVersionFieldNumber = 3;
    private bool hasProtocolVersion;
    private string protocolVersion_ = "";
    public bool HasProtocolVersion {
      get { return hasProtocolVersion; }
    }
    public string ProtocolVersion {
      get { return protocolVersion_; }
    }
    
    public const int ProgrammingServerFieldNumber = 4;
    private bool hasProgrammingServer;
    /// <summary>
    /// Default placeholder, so the getter never returns null even though this field is optional.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance;
    public bool HasProgrammingServer {
      get { return hasProgrammingServer; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer ProgrammingServer {
      get { return programmingServer_; }
    }
    
    public const int PingTimesFieldNumber = 5;
    /// <summary>
    /// Changeable while the builder owns it, frozen by BuildPartial.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime> pingTimes_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime>();
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime> PingTimesList {
      get { return pingTimes_; }
    }
    public int PingTimesCount {
      get { return pingTimes_.Count; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime GetPingTimes(int index) {
      return pingTimes_[index];
    }
    
    /// <summary>
    /// Code, name and protocol version must be present. Unlike the other messages here, the server
    /// is checked only when set, since it is optional and its default placeholder would fail its
    /// own check. Every ping-time entry must be complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasLocationCode) return false;
        if (!hasLocationName) return false;
        if (!hasProtocolVersion) return false;
        if (HasProgrammingServer) {
          if (!ProgrammingServer.IsInitialized) return false;
        }
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime element in PingTimesList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Fields are written in number order 1 to 5, each ping time as its own tag-42 record.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasLocationCode) {
        output.WriteString(1, LocationCode);
      }
      if (HasLocationName) {
        output.WriteString(2, LocationName);
      }
      if (HasProtocolVersion) {
        output.WriteString(3, ProtocolVersion);
      }
      if (HasProgrammingServer) {
        output.WriteMessage(4, ProgrammingServer);
      }
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime element in PingTimesList) {
        output.WriteMessage(5, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Example: code "AB" (4 bytes), name "Depot" (1 + 1 + 5 = 7 bytes), version "1" (3 bytes),
        // no server and no ping times give 14 bytes plus unknown fields.
        size = 0;
        if (HasLocationCode) {
          size += pb::CodedOutputStream.ComputeStringSize(1, LocationCode);
        }
        if (HasLocationName) {
          size += pb::CodedOutputStream.ComputeStringSize(2, LocationName);
        }
        if (HasProtocolVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(3, ProtocolVersion);
        }
        if (HasProgrammingServer) {
          size += pb::CodedOutputStream.ComputeMessageSize(4, ProgrammingServer);
        }
        // Each ping time adds its tag byte, its length varint and its own size.
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime element in PingTimesList) {
          size += pb::CodedOutputStream.ComputeMessageSize(5, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static LocationInfo ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static LocationInfo ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static LocationInfo ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static LocationInfo ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static LocationInfo ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static LocationInfo ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static LocationInfo ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static LocationInfo ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static LocationInfo ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static LocationInfo ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(LocationInfo prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance has none of the required strings and an empty, frozen ping-time list.
    /// </summary>
    static LocationInfo() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<LocationInfo, Builder> {
      private LocationInfo result = new LocationInfo();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override LocationInfo MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new LocationInfo();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.Descriptor; }
      }
      
      public override LocationInfo DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance; }
      }
      
      public override LocationInfo BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezes the ping-time list before the message leaves the builder.
        result.pingTimes_.MakeReadOnly();
        LocationInfo returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is LocationInfo) {
          return MergeFrom((LocationInfo) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Strings set on other overwrite, the server merges field by field, and ping times append.
      /// This is the merge MergeLocationInfo in the other builders uses to combine two values.
      /// </summary>
      public override Builder MergeFrom(LocationInfo other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo.DefaultInstance) return this;
        if (other.HasLocationCode) {
          LocationCode = other.LocationCode;
        }
        if (other.HasLocationName) {
          LocationName = other.LocationName;
        }
        if (other.HasProtocolVersion) {
          ProtocolVersion = other.ProtocolVersion;
        }
        if (other.HasProgrammingServer) {
          MergeProgrammingServer(other.ProgrammingServer);
        }
        if (other.pingTimes_.Count != 0) {
          base.AddRange(other.pingTimes_, result.pingTimes_);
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
          // Tags 10, 18 and 26 are the string fields 1 to 3; a repeated one keeps its last value.
          if (tag == 10) {
            LocationCode = input.ReadString();
            continue;
          }
          if (tag == 18) {
            LocationName = input.ReadString();
            continue;
          }
          if (tag == 26) {
            ProtocolVersion = input.ReadString();
            continue;
          }
          // Tag 34 is field 4 (4 << 3 | 2), the nested server. The sub-builder is seeded with the
          // current server, so a repeat merges into it.
          if (tag == 34) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder();
            if (HasProgrammingServer) {
              subBuilder.MergeFrom(ProgrammingServer);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            ProgrammingServer = subBuilder.BuildPartial();
            continue;
          }
          // Tag 42 is field 5 (5 << 3 | 2); each record is a new ping-time entry appended in wire
          // order.
          if (tag == 42) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddPingTimes(subBuilder.BuildPartial());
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
      
      public bool HasLocationCode {
        get { return result.HasLocationCode; }
      }
      public string LocationCode {
        get { return result.LocationCode; }
        set { SetLocationCode(value); }
      }
      /// <summary>
      /// Null throws; ClearLocationCode removes the field, after which IsInitialized is false.
      /// </summary>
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
      /// <summary>
      /// Null throws; IsInitialized needs the name.
      /// </summary>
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
      
      public bool HasProtocolVersion {
        get { return result.HasProtocolVersion; }
      }
      public string ProtocolVersion {
        get { return result.ProtocolVersion; }
        set { SetProtocolVersion(value); }
      }
      /// <summary>
      /// Null throws; the version string is stored as given, with no format check.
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
      
      public bool HasProgrammingServer {
        get { return result.HasProgrammingServer; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer ProgrammingServer {
        get { return result.ProgrammingServer; }
        set { SetProgrammingServer(value); }
      }
      /// <summary>
      /// Stores value as given; an incomplete server makes IsInitialized false, because the field
      /// then counts as set.
      /// </summary>
      public Builder SetProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammingServer = true;
        result.programmingServer_ = value;
        return this;
      }
      public Builder SetProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasProgrammingServer = true;
        result.programmingServer_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a non-default current server, or else stores value; the flag is set either
      /// way.
      /// </summary>
      public Builder MergeProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasProgrammingServer &&
            result.programmingServer_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance) {
            result.programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder(result.programmingServer_).MergeFrom(value).BuildPartial();
        } else {
          result.programmingServer_ = value;
        }
        result.hasProgrammingServer = true;
        return this;
      }
      /// <summary>
      /// Clearing doesn't break IsInitialized, since the server is optional.
      /// </summary>
      public Builder ClearProgrammingServer() {
        result.hasProgrammingServer = false;
        result.programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance;
        return this;
      }
      
      /// <summary>
      /// The pending list itself; writes through it change the message being built.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime> PingTimesList {
        get { return result.pingTimes_; }
      }
      public int PingTimesCount {
        get { return result.PingTimesCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime GetPingTimes(int index) {
        return result.GetPingTimes(index);
      }
      /// <summary>
      /// Replaces the entry at index; null and an out-of-range index both throw.
      /// </summary>
      public Builder SetPingTimes(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.pingTimes_[index] = value;
        return this;
      }
      public Builder SetPingTimes(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.pingTimes_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddPingTimes(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.pingTimes_.Add(value);
        return this;
      }
      /// <summary>
      /// Builds the entry from builderForValue, which throws if it lacks its server or its ping
      /// time.
      /// </summary>
      public Builder AddPingTimes(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.pingTimes_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends values in enumeration order.
      /// </summary>
      public Builder AddRangePingTimes(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime> values) {
        base.AddRange(values, result.pingTimes_);
        return this;
      }
      /// <summary>
      /// Empties the pending list in place.
      /// </summary>
      public Builder ClearPingTimes() {
        result.pingTimes_.Clear();
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Pairs a ProgrammingServer (field 1) with a double ping time (field 2); both are required. This
  /// code doesn't fix the unit of the time.
  /// </summary>
  public sealed class ProgrammingServerPingTime : pb::GeneratedMessage<ProgrammingServerPingTime, ProgrammingServerPingTime.Builder> {
    public ProgrammingServerPingTime() { }
    private static readonly ProgrammingServerPingTime defaultInstance;
    
    public static ProgrammingServerPingTime DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ProgrammingServerPingTime DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ProgrammingServerPingTime ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ProgrammingServerPingTime, ProgrammingServerPingTime.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServerPingTime__FieldAccessorTable; }
    }
    
    public const int ProgrammingServerFieldNumber = 1;
    private bool hasProgrammingServer;
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance;
    public bool HasProgrammingServer {
      get { return hasProgrammingServer; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer ProgrammingServer {
      get { return programmingServer_; }
    }
    
    public const int PingTimeFieldNumber = 2;
    private bool hasPingTime;
    /// <summary>
    /// Starts at 0; presence is tracked apart from the value, so a measured 0 differs from a
    /// missing one.
    /// </summary>
    private double pingTime_ = 0D;
    public bool HasPingTime {
      get { return hasPingTime; }
    }
    public double PingTime {
      get { return pingTime_; }
    }
    
    /// <summary>
    /// Both fields must be present and the server complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasProgrammingServer) return false;
        if (!hasPingTime) return false;
        if (!ProgrammingServer.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// The server goes out as a length-prefixed tag-10 record, the double as tag 17 followed by
    /// eight little-endian bytes.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasProgrammingServer) {
        output.WriteMessage(1, ProgrammingServer);
      }
      if (HasPingTime) {
        output.WriteDouble(2, PingTime);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasProgrammingServer) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, ProgrammingServer);
        }
        // Example: ComputeDoubleSize(2, x) is 1 tag byte + 8 = 9 for any x, so with a 12-byte
        // server the total is (1 + 1 + 12) + 9 = 23.
        if (HasPingTime) {
          size += pb::CodedOutputStream.ComputeDoubleSize(2, PingTime);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static ProgrammingServerPingTime ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ProgrammingServerPingTime ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ProgrammingServerPingTime prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance has neither field, so it fails IsInitialized.
    /// </summary>
    static ProgrammingServerPingTime() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<ProgrammingServerPingTime, Builder> {
      private ProgrammingServerPingTime result = new ProgrammingServerPingTime();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ProgrammingServerPingTime MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new ProgrammingServerPingTime();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.Descriptor; }
      }
      
      public override ProgrammingServerPingTime DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.DefaultInstance; }
      }
      
      public override ProgrammingServerPingTime BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ProgrammingServerPingTime returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ProgrammingServerPingTime) {
          return MergeFrom((ProgrammingServerPingTime) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The server merges field by field; a ping time set on other overwrites this builder's.
      /// </summary>
      public override Builder MergeFrom(ProgrammingServerPingTime other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServerPingTime.DefaultInstance) return this;
        if (other.HasProgrammingServer) {
          MergeProgrammingServer(other.ProgrammingServer);
        }
        if (other.HasPingTime) {
          PingTime = other.PingTime;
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
          // Tag 10 is field 1, the nested server, merged into any server already read.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder();
            if (HasProgrammingServer) {
              subBuilder.MergeFrom(ProgrammingServer);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            ProgrammingServer = subBuilder.BuildPartial();
            continue;
          }
          // Tag 17 is field 2 with wire type 1 (2 << 3 | 1), the fixed 64-bit encoding of a
          // double. A field 2 sent under another wire type doesn't match and ends up among the
          // unknown fields.
          if (tag == 17) {
            PingTime = input.ReadDouble();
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
      
      public bool HasProgrammingServer {
        get { return result.HasProgrammingServer; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer ProgrammingServer {
        get { return result.ProgrammingServer; }
        set { SetProgrammingServer(value); }
      }
      /// <summary>
      /// Stores value as given; null throws.
      /// </summary>
      public Builder SetProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammingServer = true;
        result.programmingServer_ = value;
        return this;
      }
      public Builder SetProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasProgrammingServer = true;
        result.programmingServer_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges into a non-default current server, or else stores value; the flag is set either
      /// way.
      /// </summary>
      public Builder MergeProgrammingServer(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasProgrammingServer &&
            result.programmingServer_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance) {
            result.programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.CreateBuilder(result.programmingServer_).MergeFrom(value).BuildPartial();
        } else {
          result.programmingServer_ = value;
        }
        result.hasProgrammingServer = true;
        return this;
      }
      public Builder ClearProgrammingServer() {
        result.hasProgrammingServer = false;
        result.programmingServer_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance;
        return this;
      }
      
      public bool HasPingTime {
        get { return result.HasPingTime; }
      }
      public double PingTime {
        get { return result.PingTime; }
        set { SetPingTime(value); }
      }
      /// <summary>
      /// No null check, as a double can't be null. Any value, NaN included, is stored and written
      /// as given.
      /// </summary>
      public Builder SetPingTime(double value) {
        result.hasPingTime = true;
        result.pingTime_ = value;
        return this;
      }
      /// <summary>
      /// Resets the value to 0 along with the flag, so the getter reads as on a fresh message.
      /// </summary>
      public Builder ClearPingTime() {
        result.hasPingTime = false;
        result.pingTime_ = 0D;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// A server entry with a name (field 1) and an address (field 2), both required strings; it is
  /// the leaf type nested by the other messages that name a server.
  /// </summary>
  public sealed class ProgrammingServer : pb::GeneratedMessage<ProgrammingServer, ProgrammingServer.Builder> {
    public ProgrammingServer() { }
    private static readonly ProgrammingServer defaultInstance;
    
    public static ProgrammingServer DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ProgrammingServer DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ProgrammingServer ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ProgrammingServer, ProgrammingServer.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammingServer__FieldAccessorTable; }
    }
    
    public const int NameFieldNumber = 1;
    private bool hasName;
    /// <summary>
    /// Empty-string default; HasName tells a set empty name from a missing one.
    /// </summary>
    private string name_ = "";
    public bool HasName {
      get { return hasName; }
    }
    public string Name {
      get { return name_; }
    }
    
    public const int AddressFieldNumber = 2;
    private bool hasAddress;
    /// <summary>
    /// Held as a plain string; this message doesn't parse or check its format.
    /// </summary>
    private string address_ = "";
    public bool HasAddress {
      get { return hasAddress; }
    }
    public string Address {
      get { return address_; }
    }
    
    /// <summary>
    /// Both strings must be present; an empty string counts as present.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasName) return false;
        if (!hasAddress) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes name then address, each as tag, length and UTF-8 bytes, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasName) {
        output.WriteString(1, Name);
      }
      if (HasAddress) {
        output.WriteString(2, Address);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        // Example: name "S1" and address "xyz" give (1 + 1 + 2) + (1 + 1 + 3) = 9 bytes.
        size = 0;
        if (HasName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, Name);
        }
        if (HasAddress) {
          size += pb::CodedOutputStream.ComputeStringSize(2, Address);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static ProgrammingServer ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static ProgrammingServer ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ProgrammingServer ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ProgrammingServer ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ProgrammingServer prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default instance has neither string. Other messages use it as the placeholder for an
    /// unset server field, which is why their merges test for it.
    /// </summary>
    static ProgrammingServer() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<ProgrammingServer, Builder> {
      private ProgrammingServer result = new ProgrammingServer();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ProgrammingServer MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new ProgrammingServer();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.Descriptor; }
      }
      
      public override ProgrammingServer DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance; }
      }
      
      public override ProgrammingServer BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ProgrammingServer returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ProgrammingServer) {
          return MergeFrom((ProgrammingServer) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Each string set on other overwrites the current one; MergeProgrammingServer in the
      /// enclosing builders relies on this step.
      /// </summary>
      public override Builder MergeFrom(ProgrammingServer other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingServer.DefaultInstance) return this;
        if (other.HasName) {
          Name = other.Name;
        }
        if (other.HasAddress) {
          Address = other.Address;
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
          // Tag 10 is field 1 and tag 18 is field 2, both strings; a repeated field keeps its last
          // value.
          if (tag == 10) {
            Name = input.ReadString();
            continue;
          }
          if (tag == 18) {
            Address = input.ReadString();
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
      
      public bool HasName {
        get { return result.HasName; }
      }
      public string Name {
        get { return result.Name; }
        set { SetName(value); }
      }
      /// <summary>
      /// Null throws; IsInitialized needs the name set.
      /// </summary>
      public Builder SetName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }
      /// <summary>
      /// Clearing makes IsInitialized false until a name is set again.
      /// </summary>
      public Builder ClearName() {
        result.hasName = false;
        result.name_ = "";
        return this;
      }
      
      public bool HasAddress {
        get { return result.HasAddress; }
      }
      public string Address {
        get { return result.Address; }
        set { SetAddress(value); }
      }
      /// <summary>
      /// Null throws; IsInitialized needs the address set.
      /// </summary>
      public Builder SetAddress(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasAddress = true;
        result.address_ = value;
        return this;
      }
      /// <summary>
      /// Clearing makes IsInitialized false until an address is set again.
      /// </summary>
      public Builder ClearAddress() {
        result.hasAddress = false;
        result.address_ = "";
        return this;
      }
      
    }
  }
  
  #endregion
  
}
