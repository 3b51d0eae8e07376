/*
 * Defines two protocol buffer messages with no declared fields, on the Google.ProtocolBuffers
 * runtime: ChangeLocationCodeResponse and GetProgrammingServersRequest. Each message type has a
 * nested Builder that owns one mutable instance until BuildPartial hands it out and drops its
 * reference, so a builder yields one message per fill. Parsing runs from the static ParseFrom and
 * ParseDelimitedFrom overloads into a fresh Builder, whose MergeFrom reads tags until end of input
 * or an end-group tag and keeps every field as unknown, then BuildParsed returns the message.
 * Descriptors and field accessor tables come from the RegistrationMessages class, which the static
 * constructors touch so that its setup runs first. Each instance caches its serialised size after
 * the first computation.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages

  #region ChangeLocationCodeResponse
  /// <summary>
  /// Declares no fields of its own, so all content read into it lives in UnknownFields, and WriteTo
  /// writes that same set back out.
  /// </summary>
  public sealed class ChangeLocationCodeResponse : pb::GeneratedMessage<ChangeLocationCodeResponse, ChangeLocationCodeResponse.Builder> {
    /// <summary>
    /// Shared empty instance set up in the static constructor; the typed MergeFrom compares against
    /// it by reference so that merging the default costs nothing.
    /// </summary>
    private static readonly ChangeLocationCodeResponse defaultInstance;

    /// <summary>
    /// Returns a new empty message on each call, whereas DefaultInstance always returns the same
    /// shared object.
    /// </summary>
    public static ChangeLocationCodeResponse Create() {
      return CreateBuilder().Build();
    }
    public static ChangeLocationCodeResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public override ChangeLocationCodeResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override ChangeLocationCodeResponse ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<ChangeLocationCodeResponse, ChangeLocationCodeResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ChangeLocationCodeResponse__FieldAccessorTable; }
    }

    /// <summary>
    /// With no required fields there is nothing to check, so this is true for every instance,
    /// including ones parsed from arbitrary input.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Reading SerializedSize first fills memoizedSerializedSize before any bytes are written; the
    /// only content written is the unknown field set.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// The size is computed once and then served from memoizedSerializedSize. Example: a message
    /// parsed from one unknown varint field, field 5 with value 1, has size 2 (one tag byte 0x28
    /// and one value byte), and later calls return 2 without recomputing.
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
    /// Each ParseFrom overload creates a fresh builder, merges the whole input into it and builds;
    /// the variants that take an extension registry pass it down to MergeFrom, where it reaches
    /// ParseUnknownField.
    /// </summary>
    public static ChangeLocationCodeResponse ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// The delimited forms first read a varint length prefix and then consume only that many bytes,
    /// so several messages can be read one after another from one stream.
    /// </summary>
    public static ChangeLocationCodeResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(pb::CodedInputStream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static ChangeLocationCodeResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// ToBuilder copies this message's unknown fields into a new builder and leaves this instance
    /// unchanged; for DefaultInstance the typed merge returns early, which gives an empty builder.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ChangeLocationCodeResponse prototype) {
      return new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// BuildPartial skips initialisation checks when building the default instance; reading
    /// RegistrationMessages.Descriptor is done only to force that class's static setup, and the
    /// comparison result is discarded.
    /// </summary>
    static ChangeLocationCodeResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }

    /// <summary>
    /// -1 marks "not yet computed"; any real size is zero or more.
    /// </summary>
    private int memoizedSerializedSize = -1;

    public ChangeLocationCodeResponse() {}
    
    /// <summary>
    /// Keeps one message in result; every merge writes into that object until BuildPartial detaches
    /// it.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<ChangeLocationCodeResponse, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      private ChangeLocationCodeResponse result = new ChangeLocationCodeResponse();

      public Builder() {}

      protected override ChangeLocationCodeResponse MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Swaps in a new message rather than emptying the current one, so a message already handed
      /// out is not touched, and the builder becomes usable again after a build.
      /// </summary>
      public override Builder Clear() {
        result = new ChangeLocationCodeResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse.Descriptor; }
      }
      
      public override global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// A second call throws InvalidOperationException because result is now null; detaching the
      /// message is what stops later builder calls from changing a message that has already been
      /// returned.
      /// </summary>
      public override global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ChangeLocationCodeResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A message of this same type takes the typed merge; any other IMessage goes to the base
      /// class, which merges by descriptor.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ChangeLocationCodeResponse) {
          return MergeFrom((ChangeLocationCodeResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The reference check against DefaultInstance skips the common empty case; otherwise the
      /// other message's unknown fields are added to this builder's.
      /// </summary>
      public override Builder MergeFrom(ChangeLocationCodeResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ChangeLocationCodeResponse.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      /// <summary>
      /// Uses the empty registry, so no extensions are recognised and every field stays unknown.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// A tag of 0 means end of input, and an end-group tag means a group that the caller is
      /// reading has ended; both store the collected fields and return. The unknown-field builder
      /// is created lazily from the existing UnknownFields on the first real tag, so earlier
      /// content is kept, and empty input leaves UnknownFields as it was. Example: bytes 08 01 give
      /// tag 8 (field 1, varint); ParseUnknownField reads the value 1, the next ReadTag returns 0,
      /// and the set holding field 1 = 1 is stored.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        while (true) {
          uint tag = input.ReadTag();
          if (tag == 0) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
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
      }
    }
  }
  #endregion
  
  #region GetProgrammingServersRequest
  /// <summary>
  /// Same layout as ChangeLocationCodeResponse: a request with no declared fields, whose content on
  /// the wire is carried entirely in UnknownFields.
  /// </summary>
  public sealed class GetProgrammingServersRequest : pb::GeneratedMessage<GetProgrammingServersRequest, GetProgrammingServersRequest.Builder> {
    /// <summary>
    /// Empty shared instance; DefaultInstanceForType and the builder's typed MergeFrom both rely on
    /// it being one fixed object.
    /// </summary>
    private static readonly GetProgrammingServersRequest defaultInstance;

    public static GetProgrammingServersRequest Create() {
      return CreateBuilder().Build();
    }
    public static GetProgrammingServersRequest DefaultInstance {
      get { return defaultInstance; }
    }

    public override GetProgrammingServersRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override GetProgrammingServersRequest ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<GetProgrammingServersRequest, GetProgrammingServersRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammingServersRequest__FieldAccessorTable; }
    }

    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// As above, touching SerializedSize fills the size cache before the unknown fields are
    /// written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// Caches the unknown-field byte count on first use; an instance with nothing in it reports 0.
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
    /// The byte-array, ByteString, Stream and CodedInputStream overloads differ only in their input
    /// source; all of them end in BuildParsed on a new builder.
    /// </summary>
    public static GetProgrammingServersRequest ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed message, which allows a stream to hold several requests in
    /// sequence.
    /// </summary>
    public static GetProgrammingServersRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(pb::CodedInputStream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static GetProgrammingServersRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// A prototype equal to DefaultInstance leaves the new builder empty; any other prototype has
    /// its unknown fields copied.
    /// </summary>
    public static Builder CreateBuilder(GetProgrammingServersRequest prototype) {
      return new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Builds the shared empty request and forces the RegistrationMessages static setup, which
    /// Descriptor and InternalFieldAccessors depend on.
    /// </summary>
    static GetProgrammingServersRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.RegistrationMessages.Descriptor, null);
    }

    private int memoizedSerializedSize = -1;

    public GetProgrammingServersRequest() {}
    
    public sealed class Builder : pb::GeneratedBuilder<GetProgrammingServersRequest, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      /// <summary>
      /// Starts with a new request, so the builder needs no setup before merging or building.
      /// </summary>
      private GetProgrammingServersRequest result = new GetProgrammingServersRequest();

      public Builder() {}

      protected override GetProgrammingServersRequest MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Afterwards the builder holds a new empty request, even if BuildPartial has already
      /// detached the previous one.
      /// </summary>
      public override Builder Clear() {
        result = new GetProgrammingServersRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest.Descriptor; }
      }
      
      public override global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands over the single request and then nulls result, so each fill of this builder produces
      /// at most one message.
      /// </summary>
      public override global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetProgrammingServersRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// Typed requests merge directly, and other message types go through the base class's
      /// descriptor-based merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetProgrammingServersRequest) {
          return MergeFrom((GetProgrammingServersRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Merging the shared default is a no-op; anything else adds its unknown fields to the
      /// request being built.
      /// </summary>
      public override Builder MergeFrom(GetProgrammingServersRequest other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammingServersRequest.DefaultInstance) return this;
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Same tag loop as the response builder: it stops at tag 0 or an end-group tag, builds the
      /// unknown-field set only if at least one tag was read, and passes each tag with the registry
      /// to ParseUnknownField.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        while (true) {
          uint tag = input.ReadTag();
          if (tag == 0) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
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
      }
    }
  }
  #endregion
  
  #endregion
}
