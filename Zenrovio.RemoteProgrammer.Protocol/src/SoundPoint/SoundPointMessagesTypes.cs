// Messages of SoundPointMessages.proto that Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint (AccessPoint) sends and reads, from the schema embedded in
// SoundPointMessages.cs, in the shape of the generated classes of this part.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages {
  #region Messages
  public sealed class StartSessionRequest : pb::GeneratedMessage<StartSessionRequest, StartSessionRequest.Builder> {
    public StartSessionRequest() { }
    /// <summary>
    /// Shared empty instance, assigned once by the static constructor. DefaultInstance and
    /// DefaultInstanceForType both return it, and the builder's typed MergeFrom treats it as a
    /// source with nothing to copy.
    /// </summary>
    private static readonly StartSessionRequest defaultInstance;

    public static StartSessionRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override StartSessionRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    /// <summary>
    /// Returns this so the generic base class can work with the concrete StartSessionRequest type
    /// without casting.
    /// </summary>
    protected override StartSessionRequest ThisMessage {
      get { return this; }
    }

    /// <summary>
    /// Reads the message description kept by SoundPointMessages. The builder's DescriptorForType
    /// returns this same object, so a message and its builder always agree on the schema.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__Descriptor; }
    }

    /// <summary>
    /// Table the base class uses to reach fields by descriptor rather than by property, as in the
    /// base MergeFrom(IMessage) path taken for messages of another type.
    /// </summary>
    protected override pb::FieldAccess.FieldAccessorTable<StartSessionRequest, StartSessionRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// With no declared fields nothing is required, so every instance counts as complete: the
    /// default, a freshly built one, and anything parsed. The checked build paths therefore never
    /// reject this message.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    /// <summary>
    /// The serialized form is only the preserved unknown fields. A request built in code writes
    /// zero bytes, while a parsed one writes back the unknown fields it was read with.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      UnknownFields.WriteTo(output);
    }
    /// <summary>
    /// Minus one marks "not computed yet", because a real size is never negative. Zero is a valid
    /// cached size for this message, so zero cannot serve as the marker.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Computes the size once and caches it. With no unknown fields the sum is 0, which is stored
    /// and then returned by the first check on every later call. The cache is never reset, so it
    /// depends on the message not changing once it has been sized.
    /// </summary>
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
    /// <summary>
    /// Each ParseFrom overload feeds its input to a new Builder's MergeFrom and finishes with
    /// BuildParsed. The ByteString, byte array and Stream forms go through the base builder's
    /// MergeFrom, which reads them as a CodedInputStream and reaches the tag loop in the Builder.
    /// </summary>
    public static StartSessionRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static StartSessionRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static StartSessionRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static StartSessionRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    /// <summary>
    /// Returns a builder over a new empty message. CreateBuilderForType does the same through the
    /// instance, for code that holds only a message reference.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// Copies this message into a new builder via CreateBuilder(prototype). Edits made through that
    /// builder go into the builder's own message and never reach this instance.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Merges the prototype into a fresh builder. Passing DefaultInstance yields an empty builder,
    /// because the typed merge returns early for it.
    /// </summary>
    public static Builder CreateBuilder(StartSessionRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Builds the shared default from an empty builder with BuildPartial, which makes no
    /// completeness check. It then reads SoundPointMessages.Descriptor, so that class's static
    /// state is initialized along with this one.
    /// </summary>
    static StartSessionRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    /// <summary>
    /// Mutable companion of StartSessionRequest. It edits one private message in place and gives
    /// that instance away on build, so each builder yields one message per Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<StartSessionRequest, Builder> {
      /// <summary>
      /// The message under construction. It becomes null once BuildPartial hands it out, and only
      /// Clear puts a new one back.
      /// </summary>
      private StartSessionRequest result = new StartSessionRequest();

      /// <summary>
      /// Returns this so chained calls inherited from the base class keep the concrete Builder
      /// type.
      /// </summary>
      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override StartSessionRequest MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Replaces the message instead of emptying it. This also revives the builder after a build,
      /// because BuildPartial leaves result null.
      /// </summary>
      public override Builder Clear() {
        result = new StartSessionRequest();
        return this;
      }

      /// <summary>
      /// Copies the current state into a second builder so the two can diverge. Changes to the
      /// clone never reach this builder's message.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      /// <summary>
      /// Points at the message class's descriptor, so reflection done through the builder matches
      /// the built message.
      /// </summary>
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest.Descriptor; }
      }

      public override StartSessionRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest.DefaultInstance; }
      }

      /// <summary>
      /// Hands out the message without checking IsInitialized and then drops the reference. The
      /// returned instance can no longer be changed through this builder. A second call without
      /// Clear finds result null and throws InvalidOperationException.
      /// </summary>
      public override StartSessionRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        StartSessionRequest returnMe = result;
        result = null;
        return returnMe;
      }

      /// <summary>
      /// A StartSessionRequest takes the typed merge below. Any other message type falls back to
      /// the base class, which merges through descriptors.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is StartSessionRequest) {
          return MergeFrom((StartSessionRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Merging the shared default changes nothing, so the method returns at once. Otherwise only
      /// the source's unknown fields are added, because this message declares no fields of its own.
      /// </summary>
      public override Builder MergeFrom(StartSessionRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionRequest.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      /// <summary>
      /// Delegates with ExtensionRegistry.Empty, so no extension is recognized and, for this
      /// field-less message, every field read becomes an unknown field.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      /// <summary>
      /// Reads tags until the input ends or an end-group tag appears. Unknown fields are collected
      /// in a builder that is created only when the first such tag arrives, so input with no fields
      /// allocates nothing extra.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        // ReadTag returns 0 at the end of the input, and that ends the loop normally.
        while ((tag = input.ReadTag()) != 0) {
          // An end-group tag closes this message when it is read as a group inside another
          // message. Unknown fields gathered so far are saved before returning, so nothing read is
          // lost on that exit.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // The unknown-field builder starts from the existing UnknownFields. Fields merged in
          // earlier calls are kept, and the new ones are added to them.
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          // ParseUnknownField consumes the field's value according to the wire type in the tag, so
          // the next ReadTag starts on a tag boundary.
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }

        // Assigns only when at least one unknown field was seen. Empty input leaves UnknownFields
        // exactly as it was.
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }

    }
  }

  /// <summary>
  /// Carries one int32 ErrorCode as field 1, and IsInitialized requires it. A response parsed from
  /// well-formed bytes that lack the field is still rejected by BuildParsed's completeness check.
  /// </summary>
  public sealed class StartSessionResponse : pb::GeneratedMessage<StartSessionResponse, StartSessionResponse.Builder> {
    public StartSessionResponse() { }
    private static readonly StartSessionResponse defaultInstance;

    public static StartSessionResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override StartSessionResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override StartSessionResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<StartSessionResponse, StartSessionResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_StartSessionResponse__FieldAccessorTable; }
    }
    /// <summary>
    /// The field number is what the tag byte encodes. hasErrorCode records presence separately from
    /// the value, so an explicit 0 and an absent field can be told apart.
    /// </summary>
    public const int ErrorCodeFieldNumber = 1;    private bool hasErrorCode;
    /// <summary>
    /// Stays 0 when the field is absent, so check HasErrorCode before treating ErrorCode as a real
    /// result.
    /// </summary>
    private int errorCode_ = 0;
    public bool HasErrorCode {
      get { return hasErrorCode; }
    }
    public int ErrorCode {
      get { return errorCode_; }
    }
    /// <summary>
    /// Checks only the presence flag. Any value, including 0 or a negative number, makes the
    /// response complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasErrorCode) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Presence, not the value, decides whether the field is written. ErrorCode 0 still goes out
      // as two bytes: tag 0x08, then value 0x00.
      if (HasErrorCode) {
        output.WriteInt32(1, ErrorCode);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked sizes: ErrorCode 5 costs one tag byte plus one value byte, 2 in all. 300 needs two
    /// varint bytes, 3 in all. A negative int32 is sign-extended to ten varint bytes, 11 in all.
    /// When unset, the size is just the unknown fields.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasErrorCode) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, ErrorCode);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static StartSessionResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static StartSessionResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static StartSessionResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static StartSessionResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(StartSessionResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default built here has no ErrorCode, so DefaultInstance itself reports IsInitialized as
    /// false.
    /// </summary>
    static StartSessionResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    /// <summary>
    /// Builder for the response. Its ErrorCode members write straight into the message being built,
    /// so they must be used before the build or after Clear, while result is not null.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<StartSessionResponse, Builder> {
      private StartSessionResponse result = new StartSessionResponse();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override StartSessionResponse MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new StartSessionResponse();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse.Descriptor; }
      }

      public override StartSessionResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse.DefaultInstance; }
      }

      /// <summary>
      /// Lets the caller take a response that still lacks ErrorCode. Only the base class's checked
      /// build paths refuse one.
      /// </summary>
      public override StartSessionResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        StartSessionResponse returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is StartSessionResponse) {
          return MergeFrom((StartSessionResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// A code present in the source overwrites this builder's code. An absent one leaves both the
      /// current value and the current flag untouched.
      /// </summary>
      public override Builder MergeFrom(StartSessionResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.StartSessionResponse.DefaultInstance) return this;
        if (other.HasErrorCode) {
          ErrorCode = other.ErrorCode;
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
          // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0. The same field number with
          // another wire type, such as tag 13 for fixed32, does not match and is kept as an
          // unknown field.
          if (tag == 8) {
            // When field 1 appears more than once, each read overwrites the previous one, so the
            // last occurrence wins.
            ErrorCode = input.ReadInt32();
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

      public bool HasErrorCode {
        get { return result.HasErrorCode; }
      }
      public int ErrorCode {
        get { return result.ErrorCode; }
        set { SetErrorCode(value); }
      }
      /// <summary>
      /// Sets the flag and the value together. The ErrorCode property setter routes here too, so
      /// both paths mark the field present.
      /// </summary>
      public Builder SetErrorCode(int value) {
        result.hasErrorCode = true;
        result.errorCode_ = value;
        return this;
      }
      /// <summary>
      /// Returns the field to the unset state: flag false and value 0, the same pair a new message
      /// starts with.
      /// </summary>
      public Builder ClearErrorCode() {
        result.hasErrorCode = false;
        result.errorCode_ = 0;
        return this;
      }
    }
  }

  /// <summary>
  /// Field-less like StartSessionRequest, so any well-formed input parses into it. Fields meant for
  /// some other message are kept as unknown fields and written back out by WriteTo.
  /// </summary>
  public sealed class EndSessionRequest : pb::GeneratedMessage<EndSessionRequest, EndSessionRequest.Builder> {
    public EndSessionRequest() { }
    private static readonly EndSessionRequest defaultInstance;

    public static EndSessionRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override EndSessionRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override EndSessionRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<EndSessionRequest, EndSessionRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// Always true, so neither Build nor BuildParsed can fail on a missing field for this request.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// A message whose only content is an unknown varint field 3 with value 1 sizes to 2 bytes: tag
    /// byte 0x18 and value byte 0x01. That number is cached on first use.
    /// </summary>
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
    public static EndSessionRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static EndSessionRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static EndSessionRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static EndSessionRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(EndSessionRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Runs before the first access to any static member, so DefaultInstance is already assigned
    /// whenever it is read.
    /// </summary>
    static EndSessionRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<EndSessionRequest, Builder> {
      private EndSessionRequest result = new EndSessionRequest();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override EndSessionRequest MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// A fresh message also drops any unknown fields collected by earlier merges or parsing.
      /// </summary>
      public override Builder Clear() {
        result = new EndSessionRequest();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest.Descriptor; }
      }

      public override EndSessionRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest.DefaultInstance; }
      }

      /// <summary>
      /// The instance returned is the very object this builder edited, not a copy. Nulling the
      /// field is what keeps it from changing afterwards.
      /// </summary>
      public override EndSessionRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        EndSessionRequest returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is EndSessionRequest) {
          return MergeFrom((EndSessionRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(EndSessionRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionRequest.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      /// <summary>
      /// Any tag goes to unknown fields here. For example, the two-byte input 0x18 0x01 becomes one
      /// unknown varint field 3 with value 1, and the loop then ends on tag 0.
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
  /// Same single required ErrorCode as StartSessionResponse, also on field 1. The bytes of either
  /// response therefore parse as the other without error.
  /// </summary>
  public sealed class EndSessionResponse : pb::GeneratedMessage<EndSessionResponse, EndSessionResponse.Builder> {
    public EndSessionResponse() { }
    private static readonly EndSessionResponse defaultInstance;

    public static EndSessionResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override EndSessionResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override EndSessionResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<EndSessionResponse, EndSessionResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_EndSessionResponse__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1 again. hasErrorCode starts false, so a new or default response has no code.
    /// </summary>
    public const int ErrorCodeFieldNumber = 1;    private bool hasErrorCode;
    private int errorCode_ = 0;
    public bool HasErrorCode {
      get { return hasErrorCode; }
    }
    public int ErrorCode {
      get { return errorCode_; }
    }
    /// <summary>
    /// A response whose ErrorCode was never set, whether built or parsed, is incomplete.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasErrorCode) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Written as a varint: values 0 to 127 take one byte, and 128 already needs two.
      if (HasErrorCode) {
        output.WriteInt32(1, ErrorCode);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked sizes: ErrorCode 127 gives 1 + 1 = 2 bytes, and 128 gives 1 + 2 = 3 bytes. Unknown
    /// fields picked up while parsing are added on top.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasErrorCode) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, ErrorCode);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static EndSessionResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static EndSessionResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static EndSessionResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static EndSessionResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(EndSessionResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default built here has no code and an empty unknown-field set, so its cached size, once
    /// computed, is 0.
    /// </summary>
    static EndSessionResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<EndSessionResponse, Builder> {
      private EndSessionResponse result = new EndSessionResponse();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override EndSessionResponse MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new EndSessionResponse();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse.Descriptor; }
      }

      public override EndSessionResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse.DefaultInstance; }
      }

      /// <summary>
      /// Does not validate. A caller that needs the ErrorCode guarantee should use the base class's
      /// checked build, or test IsInitialized on the result.
      /// </summary>
      public override EndSessionResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        EndSessionResponse returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is EndSessionResponse) {
          return MergeFrom((EndSessionResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// When both sides have a code, the argument's code replaces this builder's, so merge order
      /// decides which code survives.
      /// </summary>
      public override Builder MergeFrom(EndSessionResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.EndSessionResponse.DefaultInstance) return this;
        if (other.HasErrorCode) {
          ErrorCode = other.ErrorCode;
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
          // Only tag 8 fills ErrorCode. Any other tag, including field 1 sent with the wrong wire
          // type, ends up in unknown fields.
          if (tag == 8) {
            // A negative code written as ten varint bytes reads back as the same negative int.
            ErrorCode = input.ReadInt32();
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

      public bool HasErrorCode {
        get { return result.HasErrorCode; }
      }
      public int ErrorCode {
        get { return result.ErrorCode; }
        set { SetErrorCode(value); }
      }
      /// <summary>
      /// Marks the code present even when it is 0.
      /// </summary>
      public Builder SetErrorCode(int value) {
        result.hasErrorCode = true;
        result.errorCode_ = value;
        return this;
      }
      /// <summary>
      /// After this, HasErrorCode is false, and a build through the checked path would be refused.
      /// </summary>
      public Builder ClearErrorCode() {
        result.hasErrorCode = false;
        result.errorCode_ = 0;
        return this;
      }
    }
  }

  /// <summary>
  /// Names the remote to connect to in a required string field 1. IsInitialized checks only that
  /// the name was set, so an empty string passes.
  /// </summary>
  public sealed class ConnectToRemoteRequest : pb::GeneratedMessage<ConnectToRemoteRequest, ConnectToRemoteRequest.Builder> {
    public ConnectToRemoteRequest() { }
    private static readonly ConnectToRemoteRequest defaultInstance;

    public static ConnectToRemoteRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override ConnectToRemoteRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override ConnectToRemoteRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<ConnectToRemoteRequest, ConnectToRemoteRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// hasName is separate from the text, so a name deliberately set to "" still counts as present.
    /// </summary>
    public const int NameFieldNumber = 1;    private bool hasName;
    /// <summary>
    /// Starts as the empty string rather than null, so Name never returns null.
    /// </summary>
    private string name_ = "";
    public bool HasName {
      get { return hasName; }
    }
    public string Name {
      get { return name_; }
    }
    public override bool IsInitialized {
      get {
        // Presence alone decides completeness; the name's length and content are not examined.
        if (!hasName) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Written as a length-delimited field: tag 0x0A, a varint byte count, then the UTF-8 bytes
      // of the name.
      if (HasName) {
        output.WriteString(1, Name);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked sizes: "abc" gives 1 + 1 + 3 = 5 bytes. A 200-character ASCII name gives 1 + 2 + 200
    /// = 203, because a length above 127 takes two varint bytes. A set empty name gives 2.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, Name);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static ConnectToRemoteRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectToRemoteRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectToRemoteRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ConnectToRemoteRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ConnectToRemoteRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default has no name, so it is not complete, and its Name reads as "".
    /// </summary>
    static ConnectToRemoteRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<ConnectToRemoteRequest, Builder> {
      private ConnectToRemoteRequest result = new ConnectToRemoteRequest();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override ConnectToRemoteRequest MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new ConnectToRemoteRequest();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest.Descriptor; }
      }

      public override ConnectToRemoteRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest.DefaultInstance; }
      }

      /// <summary>
      /// Returns the request even without a name. Completeness is left to the checked build paths
      /// or to the caller.
      /// </summary>
      public override ConnectToRemoteRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ConnectToRemoteRequest returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ConnectToRemoteRequest) {
          return MergeFrom((ConnectToRemoteRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// A name set in the source replaces this builder's, including a name set to "". An unset
      /// source name leaves the current one.
      /// </summary>
      public override Builder MergeFrom(ConnectToRemoteRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteRequest.DefaultInstance) return this;
        if (other.HasName) {
          Name = other.Name;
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
          // Tag 10 is field 1 with wire type 2: (1 << 3) | 2, the length-delimited form used for
          // strings.
          if (tag == 10) {
            // ReadString reads the length prefix and decodes that many bytes as UTF-8. A repeated
            // field 1 keeps the last name read.
            Name = input.ReadString();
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
      /// Null is rejected before the flag is touched, so a failed call leaves the builder as it
      /// was. The empty string is allowed and counts as set.
      /// </summary>
      public Builder SetName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }
      /// <summary>
      /// Restores both the flag and the "" default. ClearName followed by a read of Name gives "",
      /// not null.
      /// </summary>
      public Builder ClearName() {
        result.hasName = false;
        result.name_ = "";
        return this;
      }
    }
  }

  /// <summary>
  /// Result of a connect request, carrying only the required ErrorCode on field 1.
  /// </summary>
  public sealed class ConnectToRemoteResponse : pb::GeneratedMessage<ConnectToRemoteResponse, ConnectToRemoteResponse.Builder> {
    public ConnectToRemoteResponse() { }
    private static readonly ConnectToRemoteResponse defaultInstance;

    public static ConnectToRemoteResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override ConnectToRemoteResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override ConnectToRemoteResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<ConnectToRemoteResponse, ConnectToRemoteResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectToRemoteResponse__FieldAccessorTable; }
    }
    /// <summary>
    /// Same field number and varint encoding as the other error-code responses.
    /// </summary>
    public const int ErrorCodeFieldNumber = 1;    private bool hasErrorCode;
    private int errorCode_ = 0;
    public bool HasErrorCode {
      get { return hasErrorCode; }
    }
    public int ErrorCode {
      get { return errorCode_; }
    }
    public override bool IsInitialized {
      get {
        // Returns false exactly when no code was set; the value itself is never examined.
        if (!hasErrorCode) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // A set code is always written, so a sender that must say "no error" has to set a value
      // explicitly.
      if (HasErrorCode) {
        output.WriteInt32(1, ErrorCode);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked size: ErrorCode 16384 is 2^14, which needs 15 bits and so three 7-bit varint groups.
    /// The total is 1 + 3 = 4 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasErrorCode) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, ErrorCode);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static ConnectToRemoteResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectToRemoteResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectToRemoteResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ConnectToRemoteResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ConnectToRemoteResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default has HasErrorCode false and ErrorCode 0.
    /// </summary>
    static ConnectToRemoteResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<ConnectToRemoteResponse, Builder> {
      private ConnectToRemoteResponse result = new ConnectToRemoteResponse();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override ConnectToRemoteResponse MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new ConnectToRemoteResponse();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse.Descriptor; }
      }

      public override ConnectToRemoteResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse.DefaultInstance; }
      }

      /// <summary>
      /// Hands over the message. The builder then holds null until Clear, so its ErrorCode members
      /// cannot be used in between.
      /// </summary>
      public override ConnectToRemoteResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ConnectToRemoteResponse returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ConnectToRemoteResponse) {
          return MergeFrom((ConnectToRemoteResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Copies a present code and always merges unknown fields. This is how ToBuilder and
      /// CreateBuilder(prototype) reproduce an existing response.
      /// </summary>
      public override Builder MergeFrom(ConnectToRemoteResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectToRemoteResponse.DefaultInstance) return this;
        if (other.HasErrorCode) {
          ErrorCode = other.ErrorCode;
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
          // Varint field 1. Other field numbers are preserved as unknown rather than dropped.
          if (tag == 8) {
            ErrorCode = input.ReadInt32();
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

      public bool HasErrorCode {
        get { return result.HasErrorCode; }
      }
      public int ErrorCode {
        get { return result.ErrorCode; }
        set { SetErrorCode(value); }
      }
      /// <summary>
      /// Any int is accepted; no range is enforced here.
      /// </summary>
      public Builder SetErrorCode(int value) {
        result.hasErrorCode = true;
        result.errorCode_ = value;
        return this;
      }
      /// <summary>
      /// Resets the builder's field; a message already built keeps its own code.
      /// </summary>
      public Builder ClearErrorCode() {
        result.hasErrorCode = false;
        result.errorCode_ = 0;
        return this;
      }
    }
  }

  /// <summary>
  /// Names the remote to disconnect. Its field layout matches ConnectToRemoteRequest, so the bytes
  /// alone do not tell the two requests apart.
  /// </summary>
  public sealed class DisconnectRemoteRequest : pb::GeneratedMessage<DisconnectRemoteRequest, DisconnectRemoteRequest.Builder> {
    public DisconnectRemoteRequest() { }
    private static readonly DisconnectRemoteRequest defaultInstance;

    public static DisconnectRemoteRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override DisconnectRemoteRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override DisconnectRemoteRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<DisconnectRemoteRequest, DisconnectRemoteRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1, a string with its own presence flag.
    /// </summary>
    public const int NameFieldNumber = 1;    private bool hasName;
    /// <summary>
    /// Empty by default, never null.
    /// </summary>
    private string name_ = "";
    public bool HasName {
      get { return hasName; }
    }
    public string Name {
      get { return name_; }
    }
    public override bool IsInitialized {
      get {
        // A request with no name set is incomplete and would be refused by the checked build
        // paths.
        if (!hasName) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Written only when present, as tag 0x0A, length, then the UTF-8 bytes.
      if (HasName) {
        output.WriteString(1, Name);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      // Length counts UTF-8 bytes, not characters: "é" is two bytes, so a name of just that
      // character costs 1 + 1 + 2 = 4.
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, Name);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static DisconnectRemoteRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DisconnectRemoteRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DisconnectRemoteRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DisconnectRemoteRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// ToBuilder gives an independent builder, so the name can be changed and rebuilt without
    /// touching this request.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(DisconnectRemoteRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default has no name and reports IsInitialized as false.
    /// </summary>
    static DisconnectRemoteRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<DisconnectRemoteRequest, Builder> {
      private DisconnectRemoteRequest result = new DisconnectRemoteRequest();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override DisconnectRemoteRequest MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new DisconnectRemoteRequest();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest.Descriptor; }
      }

      public override DisconnectRemoteRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest.DefaultInstance; }
      }

      /// <summary>
      /// After this call, SetName and the other builder members find result null until Clear is
      /// called.
      /// </summary>
      public override DisconnectRemoteRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        DisconnectRemoteRequest returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is DisconnectRemoteRequest) {
          return MergeFrom((DisconnectRemoteRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// A present source name replaces the current one, and unknown fields are added to those
      /// already held.
      /// </summary>
      public override Builder MergeFrom(DisconnectRemoteRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteRequest.DefaultInstance) return this;
        if (other.HasName) {
          Name = other.Name;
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
          // Tag 10 carries the name. A string sent under any other tag is kept as an unknown field
          // instead.
          if (tag == 10) {
            Name = input.ReadString();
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
      /// Rejects null so that a present name is always a real string; "" is still valid.
      /// </summary>
      public Builder SetName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }
      /// <summary>
      /// Returns to unset with Name reading "".
      /// </summary>
      public Builder ClearName() {
        result.hasName = false;
        result.name_ = "";
        return this;
      }
    }
  }

  /// <summary>
  /// Result of a disconnect request: one required int32 ErrorCode on field 1.
  /// </summary>
  public sealed class DisconnectRemoteResponse : pb::GeneratedMessage<DisconnectRemoteResponse, DisconnectRemoteResponse.Builder> {
    public DisconnectRemoteResponse() { }
    private static readonly DisconnectRemoteResponse defaultInstance;

    public static DisconnectRemoteResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override DisconnectRemoteResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override DisconnectRemoteResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<DisconnectRemoteResponse, DisconnectRemoteResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_DisconnectRemoteResponse__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1, varint encoded.
    /// </summary>
    public const int ErrorCodeFieldNumber = 1;    private bool hasErrorCode;
    private int errorCode_ = 0;
    public bool HasErrorCode {
      get { return hasErrorCode; }
    }
    public int ErrorCode {
      get { return errorCode_; }
    }
    public override bool IsInitialized {
      get {
        // Incomplete until a code is set.
        if (!hasErrorCode) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Writes the code whenever its flag is set, including 0.
      if (HasErrorCode) {
        output.WriteInt32(1, ErrorCode);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked size: ErrorCode 1 gives 2 bytes; ErrorCode -5 gives 11, because negative int32 values
    /// are sign-extended to 64 bits.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasErrorCode) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, ErrorCode);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static DisconnectRemoteResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DisconnectRemoteResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DisconnectRemoteResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DisconnectRemoteResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Copies the prototype's code, when present, and its unknown fields into a fresh builder.
    /// </summary>
    public static Builder CreateBuilder(DisconnectRemoteResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Default response with no code.
    /// </summary>
    static DisconnectRemoteResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<DisconnectRemoteResponse, Builder> {
      private DisconnectRemoteResponse result = new DisconnectRemoteResponse();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override DisconnectRemoteResponse MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new DisconnectRemoteResponse();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse.Descriptor; }
      }

      public override DisconnectRemoteResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse.DefaultInstance; }
      }

      /// <summary>
      /// Does not check completeness before returning the message.
      /// </summary>
      public override DisconnectRemoteResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        DisconnectRemoteResponse returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is DisconnectRemoteResponse) {
          return MergeFrom((DisconnectRemoteResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// An unset source code leaves the builder's own code and flag unchanged.
      /// </summary>
      public override Builder MergeFrom(DisconnectRemoteResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.DisconnectRemoteResponse.DefaultInstance) return this;
        if (other.HasErrorCode) {
          ErrorCode = other.ErrorCode;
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
          // (1 << 3) | 0 = 8 selects the error code. Everything else is kept as unknown fields.
          if (tag == 8) {
            // Reading field 1 again overwrites the earlier value, so the last one wins.
            ErrorCode = input.ReadInt32();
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

      public bool HasErrorCode {
        get { return result.HasErrorCode; }
      }
      public int ErrorCode {
        get { return result.ErrorCode; }
        set { SetErrorCode(value); }
      }
      /// <summary>
      /// Setting marks the field present, which is what IsInitialized checks.
      /// </summary>
      public Builder SetErrorCode(int value) {
        result.hasErrorCode = true;
        result.errorCode_ = value;
        return this;
      }
      /// <summary>
      /// Unsets the field and resets the value to 0.
      /// </summary>
      public Builder ClearErrorCode() {
        result.hasErrorCode = false;
        result.errorCode_ = 0;
        return this;
      }
    }
  }

  /// <summary>
  /// Pairs a required int32 Code (field 1) with a required byte payload Data (field 2).
  /// IsInitialized fails when either flag is unset, so a payload that is set but empty is
  /// acceptable while an absent one is not.
  /// </summary>
  public sealed class SendCodeWithDataRequest : pb::GeneratedMessage<SendCodeWithDataRequest, SendCodeWithDataRequest.Builder> {
    public SendCodeWithDataRequest() { }
    private static readonly SendCodeWithDataRequest defaultInstance;

    public static SendCodeWithDataRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override SendCodeWithDataRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override SendCodeWithDataRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SendCodeWithDataRequest, SendCodeWithDataRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1 holds the code, varint encoded.
    /// </summary>
    public const int CodeFieldNumber = 1;    private bool hasCode;
    private int code_ = 0;
    public bool HasCode {
      get { return hasCode; }
    }
    public int Code {
      get { return code_; }
    }
    /// <summary>
    /// Field 2 holds the raw payload, length-delimited.
    /// </summary>
    public const int DataFieldNumber = 2;    private bool hasData;
    /// <summary>
    /// Starts as ByteString.Empty, so Data is never null even when unset.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public bool HasData {
      get { return hasData; }
    }
    public pb::ByteString Data {
      get { return data_; }
    }
    public override bool IsInitialized {
      get {
        // Both checks must pass. A request carrying only Code, or only Data, is incomplete.
        if (!hasCode) return false;
        if (!hasData) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Fields are written in number order: Code first, then Data, then unknown fields.
      if (HasCode) {
        output.WriteInt32(1, Code);
      }
      if (HasData) {
        output.WriteBytes(2, Data);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked size: Code 5 with a 3-byte payload gives 2 + (1 + 1 + 3) = 7 bytes. A 300-byte
    /// payload alone costs 1 + 2 + 300 = 303, because its length needs two varint bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasCode) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, Code);
        }
        if (HasData) {
          size += pb::CodedOutputStream.ComputeBytesSize(2, Data);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static SendCodeWithDataRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SendCodeWithDataRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SendCodeWithDataRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SendCodeWithDataRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SendCodeWithDataRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default has neither field set, so it is incomplete, and its Data is ByteString.Empty.
    /// </summary>
    static SendCodeWithDataRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<SendCodeWithDataRequest, Builder> {
      private SendCodeWithDataRequest result = new SendCodeWithDataRequest();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override SendCodeWithDataRequest MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new SendCodeWithDataRequest();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest.Descriptor; }
      }

      public override SendCodeWithDataRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest.DefaultInstance; }
      }

      /// <summary>
      /// Hands over the request even if Code or Data is missing.
      /// </summary>
      public override SendCodeWithDataRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SendCodeWithDataRequest returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SendCodeWithDataRequest) {
          return MergeFrom((SendCodeWithDataRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Each field merges on its own. A source with only Data set replaces Data and leaves this
      /// builder's Code as it was.
      /// </summary>
      public override Builder MergeFrom(SendCodeWithDataRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataRequest.DefaultInstance) return this;
        if (other.HasCode) {
          Code = other.Code;
        }
        if (other.HasData) {
          Data = other.Data;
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
          // Tag 8: field 1, varint, read as the code.
          if (tag == 8) {
            Code = input.ReadInt32();
            continue;
          }
          // Tag 18 is field 2 with wire type 2: (2 << 3) | 2, the length-delimited form for bytes.
          if (tag == 18) {
            // ReadBytes reads the length prefix and takes that many bytes. A second field 2
            // replaces the first payload instead of adding to it.
            Data = input.ReadBytes();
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

      public bool HasCode {
        get { return result.HasCode; }
      }
      public int Code {
        get { return result.Code; }
        set { SetCode(value); }
      }
      /// <summary>
      /// Marks the code present, so 0 is a valid code.
      /// </summary>
      public Builder SetCode(int value) {
        result.hasCode = true;
        result.code_ = value;
        return this;
      }
      public Builder ClearCode() {
        result.hasCode = false;
        result.code_ = 0;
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
      /// Null is refused. ByteString.Empty is accepted and counts as a present, zero-length
      /// payload.
      /// </summary>
      public Builder SetData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasData = true;
        result.data_ = value;
        return this;
      }
      /// <summary>
      /// Unsets the payload and puts back ByteString.Empty.
      /// </summary>
      public Builder ClearData() {
        result.hasData = false;
        result.data_ = pb::ByteString.Empty;
        return this;
      }
    }
  }

  /// <summary>
  /// Reply to SendCodeWithDataRequest, carrying only the required int32 ErrorCode on field 1.
  /// </summary>
  public sealed class SendCodeWithDataResponse : pb::GeneratedMessage<SendCodeWithDataResponse, SendCodeWithDataResponse.Builder> {
    public SendCodeWithDataResponse() { }
    private static readonly SendCodeWithDataResponse defaultInstance;

    public static SendCodeWithDataResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override SendCodeWithDataResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override SendCodeWithDataResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SendCodeWithDataResponse, SendCodeWithDataResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SendCodeWithDataResponse__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1 with its presence flag, laid out like the other error-code responses.
    /// </summary>
    public const int ErrorCodeFieldNumber = 1;    private bool hasErrorCode;
    private int errorCode_ = 0;
    public bool HasErrorCode {
      get { return hasErrorCode; }
    }
    public int ErrorCode {
      get { return errorCode_; }
    }
    public override bool IsInitialized {
      get {
        // Incomplete until a code has been set.
        if (!hasErrorCode) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // A present code is always written, so the receiver sees an explicit value even when it is
      // 0.
      if (HasErrorCode) {
        output.WriteInt32(1, ErrorCode);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked size: ErrorCode 200 needs two varint bytes, giving 1 + 2 = 3.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasErrorCode) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, ErrorCode);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static SendCodeWithDataResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SendCodeWithDataResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SendCodeWithDataResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SendCodeWithDataResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SendCodeWithDataResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Default response: no code, size 0 once computed.
    /// </summary>
    static SendCodeWithDataResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<SendCodeWithDataResponse, Builder> {
      private SendCodeWithDataResponse result = new SendCodeWithDataResponse();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override SendCodeWithDataResponse MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new SendCodeWithDataResponse();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse.Descriptor; }
      }

      public override SendCodeWithDataResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse.DefaultInstance; }
      }

      /// <summary>
      /// Returns the response as is; the missing-code check belongs to the checked build paths.
      /// </summary>
      public override SendCodeWithDataResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SendCodeWithDataResponse returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SendCodeWithDataResponse) {
          return MergeFrom((SendCodeWithDataResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// A present source code wins over the current one.
      /// </summary>
      public override Builder MergeFrom(SendCodeWithDataResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SendCodeWithDataResponse.DefaultInstance) return this;
        if (other.HasErrorCode) {
          ErrorCode = other.ErrorCode;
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
          // Only tag 8 sets the code.
          if (tag == 8) {
            ErrorCode = input.ReadInt32();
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

      public bool HasErrorCode {
        get { return result.HasErrorCode; }
      }
      public int ErrorCode {
        get { return result.ErrorCode; }
        set { SetErrorCode(value); }
      }
      /// <summary>
      /// Stores the code and marks it present in one step.
      /// </summary>
      public Builder SetErrorCode(int value) {
        result.hasErrorCode = true;
        result.errorCode_ = value;
        return this;
      }
      /// <summary>
      /// Back to unset with value 0.
      /// </summary>
      public Builder ClearErrorCode() {
        result.hasErrorCode = false;
        result.errorCode_ = 0;
        return this;
      }
    }
  }

  /// <summary>
  /// Carries the user actions as one required string on field 1. This class only checks that the
  /// string is present; its contents are not parsed here.
  /// </summary>
  public sealed class SoundPointUserActionsRequest : pb::GeneratedMessage<SoundPointUserActionsRequest, SoundPointUserActionsRequest.Builder> {
    public SoundPointUserActionsRequest() { }
    private static readonly SoundPointUserActionsRequest defaultInstance;

    public static SoundPointUserActionsRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override SoundPointUserActionsRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override SoundPointUserActionsRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SoundPointUserActionsRequest, SoundPointUserActionsRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1, a UTF-8 string with a presence flag.
    /// </summary>
    public const int UserActionsFieldNumber = 1;    private bool hasUserActions;
    /// <summary>
    /// Empty by default, never null.
    /// </summary>
    private string userActions_ = "";
    public bool HasUserActions {
      get { return hasUserActions; }
    }
    public string UserActions {
      get { return userActions_; }
    }
    public override bool IsInitialized {
      get {
        // The text may be empty once set; only an unset field makes the request incomplete.
        if (!hasUserActions) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Written as tag 0x0A, length and UTF-8 bytes when present.
      if (HasUserActions) {
        output.WriteString(1, UserActions);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked size: a 130-byte UTF-8 string gives 1 + 2 + 130 = 133, since 130 exceeds the 127 that
    /// fits in one length byte.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasUserActions) {
          size += pb::CodedOutputStream.ComputeStringSize(1, UserActions);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static SoundPointUserActionsRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SoundPointUserActionsRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SoundPointUserActionsRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SoundPointUserActionsRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SoundPointUserActionsRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default has no user actions and is incomplete.
    /// </summary>
    static SoundPointUserActionsRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<SoundPointUserActionsRequest, Builder> {
      private SoundPointUserActionsRequest result = new SoundPointUserActionsRequest();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override SoundPointUserActionsRequest MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new SoundPointUserActionsRequest();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest.Descriptor; }
      }

      public override SoundPointUserActionsRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest.DefaultInstance; }
      }

      /// <summary>
      /// Returns the request without checking that UserActions was set.
      /// </summary>
      public override SoundPointUserActionsRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SoundPointUserActionsRequest returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SoundPointUserActionsRequest) {
          return MergeFrom((SoundPointUserActionsRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// A set source string replaces this builder's string.
      /// </summary>
      public override Builder MergeFrom(SoundPointUserActionsRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsRequest.DefaultInstance) return this;
        if (other.HasUserActions) {
          UserActions = other.UserActions;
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
          // (1 << 3) | 2 = 10 reads the string. A later field 1 replaces an earlier one rather
          // than appending to it.
          if (tag == 10) {
            UserActions = input.ReadString();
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

      public bool HasUserActions {
        get { return result.HasUserActions; }
      }
      public string UserActions {
        get { return result.UserActions; }
        set { SetUserActions(value); }
      }
      /// <summary>
      /// Null is rejected; "" is stored and counts as present.
      /// </summary>
      public Builder SetUserActions(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasUserActions = true;
        result.userActions_ = value;
        return this;
      }
      /// <summary>
      /// Unsets the field and restores "".
      /// </summary>
      public Builder ClearUserActions() {
        result.hasUserActions = false;
        result.userActions_ = "";
        return this;
      }
    }
  }

  /// <summary>
  /// Reply to SoundPointUserActionsRequest with no fields, so it is complete in every state and
  /// serializes to just its unknown fields.
  /// </summary>
  public sealed class SoundPointUserActionsResponse : pb::GeneratedMessage<SoundPointUserActionsResponse, SoundPointUserActionsResponse.Builder> {
    public SoundPointUserActionsResponse() { }
    private static readonly SoundPointUserActionsResponse defaultInstance;

    public static SoundPointUserActionsResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override SoundPointUserActionsResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override SoundPointUserActionsResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SoundPointUserActionsResponse, SoundPointUserActionsResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointUserActionsResponse__FieldAccessorTable; }
    }
    /// <summary>
    /// Nothing is required, so building it can never fail on a missing field.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // A response built in code writes zero bytes, because the unknown-field set starts empty.
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// The size equals the unknown-field size, which is 0 for a response that was not parsed from
    /// bytes.
    /// </summary>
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
    public static SoundPointUserActionsResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SoundPointUserActionsResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SoundPointUserActionsResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SoundPointUserActionsResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SoundPointUserActionsResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default is an empty, complete response.
    /// </summary>
    static SoundPointUserActionsResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<SoundPointUserActionsResponse, Builder> {
      private SoundPointUserActionsResponse result = new SoundPointUserActionsResponse();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override SoundPointUserActionsResponse MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new SoundPointUserActionsResponse();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse.Descriptor; }
      }

      public override SoundPointUserActionsResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse.DefaultInstance; }
      }

      /// <summary>
      /// Hands over the response. With no fields to check, BuildPartial and a checked build yield
      /// the same result.
      /// </summary>
      public override SoundPointUserActionsResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SoundPointUserActionsResponse returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SoundPointUserActionsResponse) {
          return MergeFrom((SoundPointUserActionsResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Only unknown fields are merged, since no declared fields exist.
      /// </summary>
      public override Builder MergeFrom(SoundPointUserActionsResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointUserActionsResponse.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      /// <summary>
      /// Every tag is stored as an unknown field, so the original bytes' fields survive a parse and
      /// re-write.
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
  /// Describes one remote by a required ServiceName string on field 1. It appears as each element
  /// of ConnectedSoundPointRemotesRequest, whose completeness depends on every element having its
  /// name.
  /// </summary>
  public sealed class SoundPointRemote : pb::GeneratedMessage<SoundPointRemote, SoundPointRemote.Builder> {
    public SoundPointRemote() { }
    private static readonly SoundPointRemote defaultInstance;

    public static SoundPointRemote DefaultInstance {
      get { return defaultInstance; }
    }

    public override SoundPointRemote DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override SoundPointRemote ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SoundPointRemote, SoundPointRemote.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_SoundPointRemote__FieldAccessorTable; }
    }
    /// <summary>
    /// Field 1, a string with presence tracked separately.
    /// </summary>
    public const int ServiceNameFieldNumber = 1;    private bool hasServiceName;
    /// <summary>
    /// Empty by default, never null.
    /// </summary>
    private string serviceName_ = "";
    public bool HasServiceName {
      get { return hasServiceName; }
    }
    public string ServiceName {
      get { return serviceName_; }
    }
    public override bool IsInitialized {
      get {
        // A remote without a service name is incomplete. Inside a list it also makes the enclosing
        // request incomplete.
        if (!hasServiceName) return false;
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Written as tag 0x0A, length, then the UTF-8 bytes of the name.
      if (HasServiceName) {
        output.WriteString(1, ServiceName);
      }
      UnknownFields.WriteTo(output);
    }
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked size: ServiceName "svc" gives 1 + 1 + 3 = 5. That number is also the length prefix
    /// the enclosing list writes for this element.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasServiceName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, ServiceName);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static SoundPointRemote ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SoundPointRemote ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SoundPointRemote ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SoundPointRemote ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SoundPointRemote prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default has no service name and is incomplete.
    /// </summary>
    static SoundPointRemote() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<SoundPointRemote, Builder> {
      private SoundPointRemote result = new SoundPointRemote();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override SoundPointRemote MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new SoundPointRemote();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.Descriptor; }
      }

      public override SoundPointRemote DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.DefaultInstance; }
      }

      /// <summary>
      /// Returns the remote unchecked. The list parser relies on this to add elements whether or
      /// not their name is set.
      /// </summary>
      public override SoundPointRemote BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SoundPointRemote returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SoundPointRemote) {
          return MergeFrom((SoundPointRemote) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// A set source name replaces the builder's name, and unknown fields are added to those
      /// already held.
      /// </summary>
      public override Builder MergeFrom(SoundPointRemote other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.DefaultInstance) return this;
        if (other.HasServiceName) {
          ServiceName = other.ServiceName;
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
          // Tag 10 carries the service name, read as UTF-8.
          if (tag == 10) {
            ServiceName = input.ReadString();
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

      public bool HasServiceName {
        get { return result.HasServiceName; }
      }
      public string ServiceName {
        get { return result.ServiceName; }
        set { SetServiceName(value); }
      }
      /// <summary>
      /// Null is rejected; an empty name is allowed and counts as set.
      /// </summary>
      public Builder SetServiceName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasServiceName = true;
        result.serviceName_ = value;
        return this;
      }
      /// <summary>
      /// Unsets the name, which makes the remote incomplete again.
      /// </summary>
      public Builder ClearServiceName() {
        result.hasServiceName = false;
        result.serviceName_ = "";
        return this;
      }
    }
  }

  /// <summary>
  /// Lists remotes as a repeated SoundPointRemote on field 1. The list may be empty and no field is
  /// required, yet the request is complete only when every listed remote has its ServiceName.
  /// </summary>
  public sealed class ConnectedSoundPointRemotesRequest : pb::GeneratedMessage<ConnectedSoundPointRemotesRequest, ConnectedSoundPointRemotesRequest.Builder> {
    public ConnectedSoundPointRemotesRequest() { }
    private static readonly ConnectedSoundPointRemotesRequest defaultInstance;

    public static ConnectedSoundPointRemotesRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override ConnectedSoundPointRemotesRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override ConnectedSoundPointRemotesRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<ConnectedSoundPointRemotesRequest, ConnectedSoundPointRemotesRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_SoundPoint_Messages_ConnectedSoundPointRemotesRequest__FieldAccessorTable; }
    }
    /// <summary>
    /// PopsicleList stays mutable while the builder fills it and is frozen by MakeReadOnly when the
    /// request is built.
    /// </summary>
    public const int ConnectedRemotesFieldNumber = 1;    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote> connectedRemotes_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote>();
    /// <summary>
    /// Returns the list object itself. On a built request it is read-only, so elements cannot be
    /// added or removed through it.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote> ConnectedRemotesList {
      get { return connectedRemotes_; }
    }
    public int ConnectedRemotesCount {
      get { return connectedRemotes_.Count; }
    }
    /// <summary>
    /// The index must be between 0 and ConnectedRemotesCount - 1.
    /// </summary>
    public global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote GetConnectedRemotes(int index) {
      return connectedRemotes_[index];
    }
    /// <summary>
    /// An empty list yields true. A single remote lacking ServiceName yields false for the whole
    /// request.
    /// </summary>
    public override bool IsInitialized {
      get {
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote element in ConnectedRemotesList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      // Each remote is written in list order as tag 0x0A, its length, then its own bytes.
      // Duplicates are written as many times as they occur.
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote element in ConnectedRemotesList) {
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
        // Each entry costs tag + length prefix + element size. Two remotes named "svc" give 2 × (1
        // + 1 + 5) = 14 bytes.
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote element in ConnectedRemotesList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    public static ConnectedSoundPointRemotesRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectedSoundPointRemotesRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ConnectedSoundPointRemotesRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ConnectedSoundPointRemotesRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ConnectedSoundPointRemotesRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// The default holds an empty list, which is frozen by the BuildPartial call here and so cannot
    /// be changed.
    /// </summary>
    static ConnectedSoundPointRemotesRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointMessages.Descriptor, null);
    }

    public sealed class Builder : pb::GeneratedBuilder<ConnectedSoundPointRemotesRequest, Builder> {
      private ConnectedSoundPointRemotesRequest result = new ConnectedSoundPointRemotesRequest();

      protected override Builder ThisBuilder {
        get { return this; }
      }

      protected override ConnectedSoundPointRemotesRequest MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new ConnectedSoundPointRemotesRequest();
        return this;
      }

      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest.Descriptor; }
      }

      public override ConnectedSoundPointRemotesRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest.DefaultInstance; }
      }

      /// <summary>
      /// Validation is left to IsInitialized, which checks each element.
      /// </summary>
      public override ConnectedSoundPointRemotesRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // Freezing before hand-off means a later change through the builder's list reference, or
        // through a retained list reference, cannot alter the built request.
        result.connectedRemotes_.MakeReadOnly();
        ConnectedSoundPointRemotesRequest returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ConnectedSoundPointRemotesRequest) {
          return MergeFrom((ConnectedSoundPointRemotesRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// AddRange appends rather than replaces. Merging sources with 2 and then 3 remotes gives 5
      /// in that order, with duplicates kept.
      /// </summary>
      public override Builder MergeFrom(ConnectedSoundPointRemotesRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.ConnectedSoundPointRemotesRequest.DefaultInstance) return this;
        // An empty source list is skipped, so only its unknown fields merge.
        if (other.connectedRemotes_.Count != 0) {
          base.AddRange(other.connectedRemotes_, result.connectedRemotes_);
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
          // Tag 10 here introduces an embedded SoundPointRemote message, not a string. Each
          // occurrence adds one element.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.CreateBuilder();
            // ReadMessage reads the length prefix and parses exactly that many bytes into the
            // sub-builder, so the outer loop resumes at the next tag.
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial skips the element's completeness check. A remote without ServiceName is
            // added here and caught later by the request's IsInitialized.
            AddConnectedRemotes(subBuilder.BuildPartial());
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
      /// Gives access to the live list being built. Changes made through it show up in the request
      /// until it is built and frozen.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote> ConnectedRemotesList {
        get { return result.connectedRemotes_; }
      }
      public int ConnectedRemotesCount {
        get { return result.ConnectedRemotesCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote GetConnectedRemotes(int index) {
        return result.GetConnectedRemotes(index);
      }
      /// <summary>
      /// Only null is rejected. The remote's own completeness is not checked here.
      /// </summary>
      public Builder AddConnectedRemotes(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.connectedRemotes_.Add(value);
        return this;
      }
      /// <summary>
      /// Calls Build on the sub-builder, which uses the element's completeness check, unlike the
      /// plain value overload.
      /// </summary>
      public Builder AddConnectedRemotes(global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.connectedRemotes_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends every item of values, in order, after any remotes already present.
      /// </summary>
      public Builder AddRangeConnectedRemotes(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages.SoundPointRemote> values) {
        base.AddRange(values, result.connectedRemotes_);
        return this;
      }
      /// <summary>
      /// Empties the list in place; unknown fields and other state remain.
      /// </summary>
      public Builder ClearConnectedRemotes() {
        result.connectedRemotes_.Clear();
        return this;
      }
    }
  }

  #endregion
}
