// Messages of Messages.proto, from the schema embedded in Messages.cs, in the shape of the generated classes beside them.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.Rpc.Messages {
  #region Messages
  /// <summary>
  /// One RPC envelope in protocol buffers form. Each of its six fields pairs a value with a
  /// has-flag, and only fields whose flag is set are counted, written or copied by a merge, so an
  /// explicitly set empty string or Request differs from an absent one. RequestId, HostName,
  /// Operation and MessageType must all be set for IsInitialized to hold. Data carries opaque bytes
  /// and Error an optional RpcException. Field values change only through the nested Builder, which
  /// fills one instance in place and gives it up at BuildPartial.
  /// </summary>
  public sealed class RpcHeaderImpl : pb::GeneratedMessage<RpcHeaderImpl, RpcHeaderImpl.Builder> {
    /// <summary>
    /// Creates a message with every has-flag false and every value at its default; the Builder
    /// starts from such an instance and writes into it directly.
    /// </summary>
    public RpcHeaderImpl() { }
    /// <summary>
    /// Filled once by the static constructor from an empty Builder and returned by both
    /// DefaultInstance properties; the typed MergeFrom treats it as having nothing to copy.
    /// </summary>
    private static readonly RpcHeaderImpl defaultInstance;
    
    public static RpcHeaderImpl DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override RpcHeaderImpl DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override RpcHeaderImpl ThisMessage {
      get { return this; }
    }
    
    #region Nested types
    public static class Types {
      /// <summary>
      /// Wire numbers of field 4. The stream MergeFrom checks each received number against these
      /// two members with Enum.IsDefined, so a number such as 2 never becomes a MessageType value
      /// and is kept among the unknown fields instead.
      /// </summary>
      public enum MessageType {
        Request = 0,
        Response = 1,
      }
    }
    #endregion
    
    /// <summary>
    /// Points into static tables of the Messages class. InternalFieldAccessors reads its table from
    /// the same class, so both need that class initialized, and the static constructor below
    /// touches it for that reason.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<RpcHeaderImpl, RpcHeaderImpl.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_RpcHeaderImpl__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 holds bytes, which use the length-delimited wire type 2, so on the wire it carries
    /// tag 1 &lt;&lt; 3 | 2 = 10, the number the stream MergeFrom matches.
    /// </summary>
    public const int RequestIdFieldNumber = 1;
    private bool hasRequestId;
    /// <summary>
    /// Starts as ByteString.Empty rather than null, so RequestId never returns null; only
    /// HasRequestId tells whether a request id was sent.
    /// </summary>
    private pb::ByteString requestId_ = pb::ByteString.Empty;
    public bool HasRequestId {
      get { return hasRequestId; }
    }
    public pb::ByteString RequestId {
      get { return requestId_; }
    }
    
    /// <summary>
    /// Field 2 is a length-delimited string: tag 2 &lt;&lt; 3 | 2 = 18.
    /// </summary>
    public const int HostNameFieldNumber = 2;
    private bool hasHostName;
    private string hostName_ = "";
    public bool HasHostName {
      get { return hasHostName; }
    }
    public string HostName {
      get { return hostName_; }
    }
    
    /// <summary>
    /// Field 3 is a length-delimited string as well: tag 3 &lt;&lt; 3 | 2 = 26.
    /// </summary>
    public const int OperationFieldNumber = 3;
    private bool hasOperation;
    private string operation_ = "";
    public bool HasOperation {
      get { return hasOperation; }
    }
    public string Operation {
      get { return operation_; }
    }
    
    /// <summary>
    /// Field 4 is an enum sent as a varint (wire type 0): tag 4 &lt;&lt; 3 | 0 = 32.
    /// </summary>
    public const int MessageTypeFieldNumber = 4;
    private bool hasMessageType;
    /// <summary>
    /// Defaults to Request (0), so a header whose type was never set still reads as Request; only
    /// HasMessageType separates the two cases.
    /// </summary>
    private global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType messageType_ = global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType.Request;
    public bool HasMessageType {
      get { return hasMessageType; }
    }
    public global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType MessageType {
      get { return messageType_; }
    }
    
    /// <summary>
    /// Field 5 carries opaque payload bytes under tag 5 &lt;&lt; 3 | 2 = 42; this class never looks
    /// inside them.
    /// </summary>
    public const int DataFieldNumber = 5;
    private bool hasData;
    private pb::ByteString data_ = pb::ByteString.Empty;
    public bool HasData {
      get { return hasData; }
    }
    public pb::ByteString Data {
      get { return data_; }
    }
    
    /// <summary>
    /// Field 6 embeds a whole RpcException as a length-delimited message: tag 6 &lt;&lt; 3 | 2 =
    /// 50.
    /// </summary>
    public const int ErrorFieldNumber = 6;
    private bool hasError;
    /// <summary>
    /// Holds RpcException.DefaultInstance while no error is set, so Error is never null and callers
    /// need HasError to tell a real error from the empty placeholder.
    /// </summary>
    private global::Zenrovio.Rpc.Messages.RpcException error_ = global::Zenrovio.Rpc.Messages.RpcException.DefaultInstance;
    public bool HasError {
      get { return hasError; }
    }
    public global::Zenrovio.Rpc.Messages.RpcException Error {
      get { return error_; }
    }
    
    /// <summary>
    /// Checks the four required header fields, then checks the error's own required fields, but
    /// only if an error is present. Example: all four header fields set plus an Error that has Type
    /// but no Message gives false, while the same header without Error gives true. Data never
    /// affects the result.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasRequestId) return false;
        if (!hasHostName) return false;
        if (!hasOperation) return false;
        if (!hasMessageType) return false;
        if (HasError) {
          if (!Error.IsInitialized) return false;
        }
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      // Reading SerializedSize here fills memoizedSerializedSize before any byte is written.
      int size = SerializedSize;
      // Fields go out in field-number order, each only when its has-flag is set, so an unset Data
      // or Error costs no bytes at all.
      if (HasRequestId) {
        output.WriteBytes(1, RequestId);
      }
      if (HasHostName) {
        output.WriteString(2, HostName);
      }
      if (HasOperation) {
        output.WriteString(3, Operation);
      }
      if (HasMessageType) {
        output.WriteEnum(4, (int) MessageType);
      }
      if (HasData) {
        output.WriteBytes(5, Data);
      }
      if (HasError) {
        output.WriteMessage(6, Error);
      }
      // Fields this class had no member for when the message was parsed are written back after the
      // known ones, so a message that is parsed and written again keeps them.
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 means not yet computed. Once set, the cached size is never recomputed, which holds
    /// because the Builder stops touching a message after BuildPartial gives it away.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Sums, for each set field, the bytes of its tag plus its encoded value. Example: a 16-byte
    /// RequestId gives 1 tag + 1 length + 16 = 18, HostName "Programmer1" gives 1 + 1 + 11 = 13, a
    /// 4-byte Operation gives 1 + 1 + 4 = 6 and MessageType Response gives 1 + 1 = 2. That totals
    /// 39 bytes when there is no Data, Error or unknown field.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasRequestId) {
          size += pb::CodedOutputStream.ComputeBytesSize(1, RequestId);
        }
        if (HasHostName) {
          size += pb::CodedOutputStream.ComputeStringSize(2, HostName);
        }
        if (HasOperation) {
          size += pb::CodedOutputStream.ComputeStringSize(3, Operation);
        }
        if (HasMessageType) {
          size += pb::CodedOutputStream.ComputeEnumSize(4, (int) MessageType);
        }
        if (HasData) {
          size += pb::CodedOutputStream.ComputeBytesSize(5, Data);
        }
        if (HasError) {
          size += pb::CodedOutputStream.ComputeMessageSize(6, Error);
        }
        // Unknown fields count too, because WriteTo writes them back after the known fields.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Each ParseFrom overload starts from a fresh Builder, merges the whole input into it and
    /// finishes with BuildParsed. The overloads differ only in the input type and in whether an
    /// ExtensionRegistry is handed on to nested parsing. A field repeated in the input follows the
    /// rules of the stream MergeFrom, so the last HostName seen wins.
    /// </summary>
    public static RpcHeaderImpl ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static RpcHeaderImpl ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static RpcHeaderImpl ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static RpcHeaderImpl ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads from the stream until ReadTag reports the end of input, so whatever follows this
    /// message in the stream is parsed as part of it.
    /// </summary>
    public static RpcHeaderImpl ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static RpcHeaderImpl ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads a varint length prefix first and then only that many bytes. Several delimited messages
    /// can therefore be read one after another from a single stream, unlike ParseFrom(Stream),
    /// which keeps reading to the end.
    /// </summary>
    public static RpcHeaderImpl ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static RpcHeaderImpl ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static RpcHeaderImpl ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static RpcHeaderImpl ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// ToBuilder and CreateBuilder(prototype) start a new Builder and copy the set fields and
    /// unknown fields into it through MergeFrom. The source message is never changed, so editing a
    /// received header means building a new one.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(RpcHeaderImpl prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Builds the shared default from an empty Builder with BuildPartial, which skips the
    /// required-field check that an empty header would fail.
    /// </summary>
    static RpcHeaderImpl() {
      defaultInstance = new Builder().BuildPartial();
      // Only reads Messages.Descriptor and discards the comparison. The read makes the runtime
      // initialize the Messages class, whose static tables Descriptor and InternalFieldAccessors
      // return.
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    /// <summary>
    /// Collects field values for one RpcHeaderImpl. Setters write straight into the held result,
    /// and BuildPartial hands that same object out and forgets it, so no copy is made and later
    /// calls on the Builder can't alter a message already built. Clear gives the Builder a fresh
    /// instance to start over.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<RpcHeaderImpl, Builder> {
      /// <summary>
      /// The message under construction; null from BuildPartial until Clear.
      /// </summary>
      private RpcHeaderImpl result = new RpcHeaderImpl();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override RpcHeaderImpl MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Replacing result, rather than resetting its fields one by one, also drops unknown fields
      /// and makes a Builder usable again after it has built.
      /// </summary>
      public override Builder Clear() {
        result = new RpcHeaderImpl();
        return this;
      }
      
      /// <summary>
      /// Copies the set fields and unknown fields gathered so far into a new Builder, after which
      /// the two fill separate messages.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Descriptor; }
      }
      
      public override RpcHeaderImpl DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.RpcHeaderImpl.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns the message without checking IsInitialized, so a header missing required fields
      /// can come out of here. A second call finds result null and throws
      /// InvalidOperationException.
      /// </summary>
      public override RpcHeaderImpl BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        RpcHeaderImpl returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A message of this same type goes to the typed merge below; any other message type is left
      /// to the base class's merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is RpcHeaderImpl) {
          return MergeFrom((RpcHeaderImpl) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Copies every field that is set in other over the same field here and leaves unset ones
      /// alone. Error is merged field by field rather than replaced, and unknown fields are added.
      /// Example: a Builder with HostName A and Operation X, merged with a header that has only
      /// HostName B, ends with HostName B and Operation X.
      /// </summary>
      public override Builder MergeFrom(RpcHeaderImpl other) {
        // The default instance has nothing set, so merging it would change nothing; returning
        // early skips the field checks.
        if (other == global::Zenrovio.Rpc.Messages.RpcHeaderImpl.DefaultInstance) return this;
        if (other.HasRequestId) {
          RequestId = other.RequestId;
        }
        if (other.HasHostName) {
          HostName = other.HostName;
        }
        if (other.HasOperation) {
          Operation = other.Operation;
        }
        if (other.HasMessageType) {
          MessageType = other.MessageType;
        }
        if (other.HasData) {
          Data = other.Data;
        }
        if (other.HasError) {
          MergeError(other.Error);
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        // Without a registry, the merge uses ExtensionRegistry.Empty.
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tags until ReadTag returns 0 at the end of the input and routes each known tag to
      /// its setter. A scalar field sent twice keeps its last value, and a second Error is merged
      /// into the first. Any tag not matched below, including a known field number sent with
      /// another wire type, is kept through ParseUnknownField. The unknown-field builder is made
      /// only when first needed and starts from the existing UnknownFields, so earlier ones are
      /// kept.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            RequestId = input.ReadBytes();
            continue;
          }
          if (tag == 18) {
            HostName = input.ReadString();
            continue;
          }
          if (tag == 26) {
            Operation = input.ReadString();
            continue;
          }
          if (tag == 32) {
            int rawValue = input.ReadEnum();
            // Worked case: a received value of 2 fails Enum.IsDefined, since only 0 and 1 are
            // members. MessageType then keeps its previous value and flag, and 2 is stored as
            // varint field 4 among the unknown fields, where WriteTo sends it on again. If no
            // valid type ever arrived, the header fails IsInitialized.
            if (!global::System.Enum.IsDefined(typeof(global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType), rawValue)) {
              if (unknownFields == null) {
                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
              }
              unknownFields.MergeVarintField(4, (ulong) rawValue);
            } else {
              MessageType = (global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType) rawValue;
            }
            continue;
          }
          if (tag == 42) {
            Data = input.ReadBytes();
            continue;
          }
          if (tag == 50) {
            // A second Error on the wire is merged into the first rather than replacing it: the
            // sub-builder is seeded with the current Error before the new bytes are read.
            global::Zenrovio.Rpc.Messages.RpcException.Builder subBuilder = global::Zenrovio.Rpc.Messages.RpcException.CreateBuilder();
            if (HasError) {
              subBuilder.MergeFrom(Error);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial does not check the nested error's required Type and Message, so an
            // incomplete error is accepted here and only the outer IsInitialized reports it.
            Error = subBuilder.BuildPartial();
            continue;
          }
          // An end-group tag ends this message when it was read as part of a group. The unknown
          // fields gathered so far are saved before returning, as at the normal end of input.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // Created lazily, so a message with only known fields never builds an unknown-field set.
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
      /// The Builder's properties read through to the held message, and each property setter calls
      /// the matching Set method, so both styles behave alike.
      /// </summary>
      public bool HasRequestId {
        get { return result.HasRequestId; }
      }
      public pb::ByteString RequestId {
        get { return result.RequestId; }
        set { SetRequestId(value); }
      }
      /// <summary>
      /// Reference-typed setters pass the value to ThrowHelper.ThrowIfNull before storing it.
      /// Setting a field, even to its default value, raises its has-flag.
      /// </summary>
      public Builder SetRequestId(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasRequestId = true;
        result.requestId_ = value;
        return this;
      }
      /// <summary>
      /// Resets value and flag together. A cleared RequestId is then skipped by WriteTo and by
      /// MergeFrom, and IsInitialized fails until it is set again.
      /// </summary>
      public Builder ClearRequestId() {
        result.hasRequestId = false;
        result.requestId_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasHostName {
        get { return result.HasHostName; }
      }
      public string HostName {
        get { return result.HostName; }
        set { SetHostName(value); }
      }
      /// <summary>
      /// An empty string still counts as set and satisfies IsInitialized; it is written as tag 18
      /// with length 0.
      /// </summary>
      public Builder SetHostName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasHostName = true;
        result.hostName_ = value;
        return this;
      }
      public Builder ClearHostName() {
        result.hasHostName = false;
        result.hostName_ = "";
        return this;
      }
      
      public bool HasOperation {
        get { return result.HasOperation; }
      }
      public string Operation {
        get { return result.Operation; }
        set { SetOperation(value); }
      }
      public Builder SetOperation(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasOperation = true;
        result.operation_ = value;
        return this;
      }
      public Builder ClearOperation() {
        result.hasOperation = false;
        result.operation_ = "";
        return this;
      }
      
      public bool HasMessageType {
        get { return result.HasMessageType; }
      }
      public global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType MessageType {
        get { return result.MessageType; }
        set { SetMessageType(value); }
      }
      /// <summary>
      /// Takes any MessageType value with no check, including a number outside 0 and 1 cast to the
      /// enum. WriteTo sends such a number as given, and a receiver parsing with this class keeps
      /// it as an unknown field.
      /// </summary>
      public Builder SetMessageType(global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType value) {
        result.hasMessageType = true;
        result.messageType_ = value;
        return this;
      }
      /// <summary>
      /// Returns the type to Request with its flag down, the same state as a fresh message.
      /// </summary>
      public Builder ClearMessageType() {
        result.hasMessageType = false;
        result.messageType_ = global::Zenrovio.Rpc.Messages.RpcHeaderImpl.Types.MessageType.Request;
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
      /// Data may be any ByteString. ByteString.Empty still counts as present and is written as tag
      /// 42 with length 0.
      /// </summary>
      public Builder SetData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasData = true;
        result.data_ = value;
        return this;
      }
      public Builder ClearData() {
        result.hasData = false;
        result.data_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasError {
        get { return result.HasError; }
      }
      public global::Zenrovio.Rpc.Messages.RpcException Error {
        get { return result.Error; }
        set { SetError(value); }
      }
      /// <summary>
      /// Replaces any existing Error outright, unlike MergeError, which combines the two.
      /// </summary>
      public Builder SetError(global::Zenrovio.Rpc.Messages.RpcException value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasError = true;
        result.error_ = value;
        return this;
      }
      /// <summary>
      /// Calls Build on the given RpcException builder and stores the result, replacing any
      /// previous Error.
      /// </summary>
      public Builder SetError(global::Zenrovio.Rpc.Messages.RpcException.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasError = true;
        result.error_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// If an error other than the default is already set, the new one is merged into it field by
      /// field through a fresh RpcException builder; otherwise the new one is taken as it is.
      /// Example: an existing error with Type T and Message M1, merged with one that has only
      /// Message M2, gives Type T and Message M2.
      /// </summary>
      public Builder MergeError(global::Zenrovio.Rpc.Messages.RpcException value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasError &&
            result.error_ != global::Zenrovio.Rpc.Messages.RpcException.DefaultInstance) {
            result.error_ = global::Zenrovio.Rpc.Messages.RpcException.CreateBuilder(result.error_).MergeFrom(value).BuildPartial();
        } else {
          result.error_ = value;
        }
        result.hasError = true;
        return this;
      }
      /// <summary>
      /// Puts the default RpcException back, so Error stays non-null while HasError is false.
      /// </summary>
      public Builder ClearError() {
        result.hasError = false;
        result.error_ = global::Zenrovio.Rpc.Messages.RpcException.DefaultInstance;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// A failure passed over the wire. Type and Message are required strings and Serialization is
  /// optional opaque bytes. RpcHeaderImpl embeds it as its Error field, so its required fields also
  /// decide whether such a header is initialized. Like the header, it changes only through its
  /// Builder and keeps unknown fields for writing back.
  /// </summary>
  public sealed class RpcException : pb::GeneratedMessage<RpcException, RpcException.Builder> {
    public RpcException() { }
    /// <summary>
    /// Built once by the static constructor. RpcHeaderImpl uses it as the placeholder for an absent
    /// Error, and MergeError uses it to tell a real error from none.
    /// </summary>
    private static readonly RpcException defaultInstance;
    
    public static RpcException DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override RpcException DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override RpcException ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_RpcException__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<RpcException, RpcException.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_RpcException__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 holds bytes, tag 10. The same tag numbers appear in other messages here, since a tag
    /// depends only on field number and wire type.
    /// </summary>
    public const int SerializationFieldNumber = 1;
    private bool hasSerialization;
    private pb::ByteString serialization_ = pb::ByteString.Empty;
    public bool HasSerialization {
      get { return hasSerialization; }
    }
    public pb::ByteString Serialization {
      get { return serialization_; }
    }
    
    /// <summary>
    /// Field 2 is a required string, tag 18.
    /// </summary>
    public const int TypeFieldNumber = 2;
    private bool hasType;
    private string type_ = "";
    public bool HasType {
      get { return hasType; }
    }
    public string Type {
      get { return type_; }
    }
    
    /// <summary>
    /// Field 3 is a required string, tag 26.
    /// </summary>
    public const int MessageFieldNumber = 3;
    private bool hasMessage;
    private string message_ = "";
    public bool HasMessage {
      get { return hasMessage; }
    }
    public string Message {
      get { return message_; }
    }
    
    /// <summary>
    /// Type and Message must both be set, while Serialization may be absent. Example: an error with
    /// only Type set gives false, and so does any RpcHeaderImpl that carries it as Error.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasType) return false;
        if (!hasMessage) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes Serialization, Type and Message in field order, skipping unset ones, then the unknown
    /// fields. Empty strings that were set are still written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasSerialization) {
        output.WriteBytes(1, Serialization);
      }
      if (HasType) {
        output.WriteString(2, Type);
      }
      if (HasMessage) {
        output.WriteString(3, Message);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Type "System.Exception" (16 ASCII bytes) gives 1 + 1 + 16 = 18 bytes and Message
    /// "Boom" gives 1 + 1 + 4 = 6, so with no Serialization the total is 24. A string's length
    /// prefix grows to two bytes once its UTF-8 form reaches 128 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasSerialization) {
          size += pb::CodedOutputStream.ComputeBytesSize(1, Serialization);
        }
        if (HasType) {
          size += pb::CodedOutputStream.ComputeStringSize(2, Type);
        }
        if (HasMessage) {
          size += pb::CodedOutputStream.ComputeStringSize(3, Message);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses one RpcException from the whole input through a fresh Builder and BuildParsed, in the
    /// same way as the RpcHeaderImpl overloads.
    /// </summary>
    public static RpcException ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static RpcException ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static RpcException ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static RpcException ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static RpcException ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static RpcException ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static RpcException ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static RpcException ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static RpcException ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static RpcException ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Copies the prototype's set fields and unknown fields; a prototype that is DefaultInstance
    /// gives an empty Builder.
    /// </summary>
    public static Builder CreateBuilder(RpcException prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Sets up the shared default that RpcHeaderImpl's error_ field starts out holding.
    /// </summary>
    static RpcException() {
      defaultInstance = new Builder().BuildPartial();
      // Reading Messages.Descriptor forces that class's static setup before Descriptor or
      // InternalFieldAccessors is used; the comparison's result is dropped.
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    /// <summary>
    /// Fills one RpcException in place. BuildPartial gives the instance away and leaves the Builder
    /// without a message until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<RpcException, Builder> {
      private RpcException result = new RpcException();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override RpcException MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Starts over with a new empty message, discarding both fields and unknown fields.
      /// </summary>
      public override Builder Clear() {
        result = new RpcException();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.RpcException.Descriptor; }
      }
      
      public override RpcException DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.RpcException.DefaultInstance; }
      }
      
      /// <summary>
      /// Performs no required-field check. The stream merge of RpcHeaderImpl builds nested errors
      /// through this method, so incomplete errors survive the parsing of a header.
      /// </summary>
      public override RpcException BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        RpcException returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is RpcException) {
          return MergeFrom((RpcException) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Copies each set field of other over this one; since there are no nested messages here,
      /// every set field simply takes other's value. Example: a Builder with Type T and Message M1,
      /// merged with one that has only Message M2, yields T and M2.
      /// </summary>
      public override Builder MergeFrom(RpcException other) {
        if (other == global::Zenrovio.Rpc.Messages.RpcException.DefaultInstance) return this;
        if (other.HasSerialization) {
          Serialization = other.Serialization;
        }
        if (other.HasType) {
          Type = other.Type;
        }
        if (other.HasMessage) {
          Message = other.Message;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Recognizes three tags, 10, 18 and 26, for fields 1 to 3. A repeated field keeps the last
      /// value read, and anything else lands in the unknown fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            Serialization = input.ReadBytes();
            continue;
          }
          if (tag == 18) {
            Type = input.ReadString();
            continue;
          }
          if (tag == 26) {
            Message = input.ReadString();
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
      /// Reports whether Serialization was set, which the value alone can't show once an empty
      /// ByteString is allowed.
      /// </summary>
      public bool HasSerialization {
        get { return result.HasSerialization; }
      }
      public pb::ByteString Serialization {
        get { return result.Serialization; }
        set { SetSerialization(value); }
      }
      /// <summary>
      /// Any ByteString is accepted, empty included; it then counts as present and is written.
      /// </summary>
      public Builder SetSerialization(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasSerialization = true;
        result.serialization_ = value;
        return this;
      }
      public Builder ClearSerialization() {
        result.hasSerialization = false;
        result.serialization_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasType {
        get { return result.HasType; }
      }
      public string Type {
        get { return result.Type; }
        set { SetType(value); }
      }
      /// <summary>
      /// Setting Type is one of the two steps that IsInitialized needs; the text is stored as
      /// given.
      /// </summary>
      public Builder SetType(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasType = true;
        result.type_ = value;
        return this;
      }
      public Builder ClearType() {
        result.hasType = false;
        result.type_ = "";
        return this;
      }
      
      public bool HasMessage {
        get { return result.HasMessage; }
      }
      public string Message {
        get { return result.Message; }
        set { SetMessage(value); }
      }
      public Builder SetMessage(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasMessage = true;
        result.message_ = value;
        return this;
      }
      /// <summary>
      /// Clearing Message makes IsInitialized false again until a new Message is set.
      /// </summary>
      public Builder ClearMessage() {
        result.hasMessage = false;
        result.message_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// A list of host names in one repeated string field. No field is required, so IsInitialized
  /// always holds, and an empty list is a valid reply that encodes to zero bytes apart from unknown
  /// fields. The list is mutable inside the Builder and frozen when BuildPartial hands the message
  /// out.
  /// </summary>
  public sealed class GetConnectedHostsResponse : pb::GeneratedMessage<GetConnectedHostsResponse, GetConnectedHostsResponse.Builder> {
    public GetConnectedHostsResponse() { }
    private static readonly GetConnectedHostsResponse defaultInstance;
    
    public static GetConnectedHostsResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetConnectedHostsResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetConnectedHostsResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetConnectedHostsResponse, GetConnectedHostsResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetConnectedHostsResponse__FieldAccessorTable; }
    }
    
    public const int ConnectedHostFieldNumber = 1;
    /// <summary>
    /// Starts empty and mutable; BuildPartial calls MakeReadOnly on it before the message is handed
    /// out.
    /// </summary>
    private pbc::PopsicleList<string> connectedHost_ = new pbc::PopsicleList<string>();
    /// <summary>
    /// Returns a read-only wrapper around the list, so callers of a built message can read the host
    /// names but not add, remove or replace them.
    /// </summary>
    public scg::IList<string> ConnectedHostList {
      get { return pbc::Lists.AsReadOnly(connectedHost_); }
    }
    public int ConnectedHostCount {
      get { return connectedHost_.Count; }
    }
    /// <summary>
    /// The index runs from 0 to ConnectedHostCount - 1, in wire order; an index outside that range
    /// fails in the list's indexer.
    /// </summary>
    public string GetConnectedHost(int index) {
      return connectedHost_[index];
    }
    
    /// <summary>
    /// With no required field, every instance counts as initialized, including the default and any
    /// empty list.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Writes each host as its own field 1 entry, in list order and with duplicates included; an
    /// empty list writes nothing before the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (connectedHost_.Count > 0) {
        foreach (string element in connectedHost_) {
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
          // dataSize counts each string's length prefix and UTF-8 bytes, without its tag. Example:
          // hosts "a" and "bc" give (1 + 1) + (1 + 2) = 5.
          int dataSize = 0;
          foreach (string element in ConnectedHostList) {
            dataSize += pb::CodedOutputStream.ComputeStringSizeNoTag(element);
          }
          size += dataSize;
          // Adds one tag byte per entry, since tag 10 fits in a single byte: the example above
          // grows to 5 + 2 = 7 bytes.
          size += 1 * connectedHost_.Count;
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses the host list from the whole input; entries come back in the order they were written.
    /// </summary>
    public static GetConnectedHostsResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetConnectedHostsResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Adds the prototype's hosts into the new Builder's own list, where they can be changed
    /// without affecting the prototype.
    /// </summary>
    public static Builder CreateBuilder(GetConnectedHostsResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Makes the shared default through BuildPartial, so its empty list is already frozen.
    /// </summary>
    static GetConnectedHostsResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    /// <summary>
    /// Builds one host list; entries are added in place to the held message's list until
    /// BuildPartial freezes it.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<GetConnectedHostsResponse, Builder> {
      private GetConnectedHostsResponse result = new GetConnectedHostsResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetConnectedHostsResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetConnectedHostsResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse.Descriptor; }
      }
      
      public override GetConnectedHostsResponse DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// Freezing the list before handing out the message means a reference taken earlier from the
      /// Builder's ConnectedHostList can no longer change the built message.
      /// </summary>
      public override GetConnectedHostsResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        result.connectedHost_.MakeReadOnly();
        GetConnectedHostsResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetConnectedHostsResponse) {
          return MergeFrom((GetConnectedHostsResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's hosts after the ones already here instead of replacing them, and keeps
      /// duplicates. Example: a Builder holding [h1], merged with [h2, h1], ends with [h1, h2, h1].
      /// </summary>
      public override Builder MergeFrom(GetConnectedHostsResponse other) {
        if (other == global::Zenrovio.Rpc.Messages.GetConnectedHostsResponse.DefaultInstance) return this;
        // Skipping an empty list avoids a call that would add nothing.
        if (other.connectedHost_.Count != 0) {
          base.AddRange(other.connectedHost_, result.connectedHost_);
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Every tag 10 appends one more host, so entries keep their wire order and merging two
      /// encoded lists concatenates them. Other tags go to the unknown fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            AddConnectedHost(input.ReadString());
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
      /// Exposes the live list of the message being built, so changes made through it show up in
      /// the build. It is the same object that BuildPartial later freezes.
      /// </summary>
      public pbc::IPopsicleList<string> ConnectedHostList {
        get { return result.connectedHost_; }
      }
      public int ConnectedHostCount {
        get { return result.ConnectedHostCount; }
      }
      public string GetConnectedHost(int index) {
        return result.GetConnectedHost(index);
      }
      /// <summary>
      /// Replaces the host at an index that must already exist; a null value is checked before the
      /// list is touched.
      /// </summary>
      public Builder SetConnectedHost(int index, string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.connectedHost_[index] = value;
        return this;
      }
      /// <summary>
      /// Adds one host at the end of the list without looking for duplicates.
      /// </summary>
      public Builder AddConnectedHost(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.connectedHost_.Add(value);
        return this;
      }
      /// <summary>
      /// Appends all given hosts through the base class's AddRange, in the order the sequence
      /// yields them.
      /// </summary>
      public Builder AddRangeConnectedHost(scg::IEnumerable<string> values) {
        base.AddRange(values, result.connectedHost_);
        return this;
      }
      /// <summary>
      /// Empties the list but keeps other state, such as unknown fields, unlike Clear, which starts
      /// a new message.
      /// </summary>
      public Builder ClearConnectedHost() {
        result.connectedHost_.Clear();
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Asks about one host by name, held in a single required string in field 1. The request carries
  /// nothing else, so its bytes match those of a DisconnectHostRequest with the same name.
  /// </summary>
  public sealed class IsHostConnectedRequest : pb::GeneratedMessage<IsHostConnectedRequest, IsHostConnectedRequest.Builder> {
    public IsHostConnectedRequest() { }
    private static readonly IsHostConnectedRequest defaultInstance;
    
    public static IsHostConnectedRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override IsHostConnectedRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override IsHostConnectedRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<IsHostConnectedRequest, IsHostConnectedRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_IsHostConnectedRequest__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 is a string, tag 10.
    /// </summary>
    public const int HostNameFieldNumber = 1;
    private bool hasHostName;
    private string hostName_ = "";
    public bool HasHostName {
      get { return hasHostName; }
    }
    public string HostName {
      get { return hostName_; }
    }
    
    /// <summary>
    /// Only the has-flag counts, so SetHostName("") is enough to make the request initialized.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasHostName) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasHostName) {
        output.WriteString(1, HostName);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Example: HostName "Programmer1" gives 1 tag + 1 length + 11 = 13 bytes; an empty name
        // that was set still costs 2.
        if (HasHostName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, HostName);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static IsHostConnectedRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static IsHostConnectedRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static IsHostConnectedRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(IsHostConnectedRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static IsHostConnectedRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<IsHostConnectedRequest, Builder> {
      private IsHostConnectedRequest result = new IsHostConnectedRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override IsHostConnectedRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new IsHostConnectedRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.IsHostConnectedRequest.Descriptor; }
      }
      
      public override IsHostConnectedRequest DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.IsHostConnectedRequest.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out the request as it stands, with or without a name, and leaves the Builder without
      /// a message until Clear.
      /// </summary>
      public override IsHostConnectedRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        IsHostConnectedRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is IsHostConnectedRequest) {
          return MergeFrom((IsHostConnectedRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A set HostName in other replaces this one; an unset one leaves it alone.
      /// </summary>
      public override Builder MergeFrom(IsHostConnectedRequest other) {
        if (other == global::Zenrovio.Rpc.Messages.IsHostConnectedRequest.DefaultInstance) return this;
        if (other.HasHostName) {
          HostName = other.HostName;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tag 10 sets the name, a later tag 10 overwrites an earlier one, and other tags are kept as
      /// unknown fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            HostName = input.ReadString();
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
      
      public bool HasHostName {
        get { return result.HasHostName; }
      }
      public string HostName {
        get { return result.HostName; }
        set { SetHostName(value); }
      }
      /// <summary>
      /// Stores the name as given; nothing here trims it or checks it against known hosts.
      /// </summary>
      public Builder SetHostName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasHostName = true;
        result.hostName_ = value;
        return this;
      }
      public Builder ClearHostName() {
        result.hasHostName = false;
        result.hostName_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Answers a yes-or-no question in one required bool, field 1. Because the value defaults to
  /// false, a reply that never had Value set looks like false unless HasValue or IsInitialized is
  /// checked.
  /// </summary>
  public sealed class IsHostConnectedResponse : pb::GeneratedMessage<IsHostConnectedResponse, IsHostConnectedResponse.Builder> {
    public IsHostConnectedResponse() { }
    private static readonly IsHostConnectedResponse defaultInstance;
    
    public static IsHostConnectedResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override IsHostConnectedResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override IsHostConnectedResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<IsHostConnectedResponse, IsHostConnectedResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_IsHostConnectedResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 is a varint, so its tag is 1 &lt;&lt; 3 | 0 = 8.
    /// </summary>
    public const int ValueFieldNumber = 1;
    private bool hasValue;
    private bool value_ = false;
    public bool HasValue {
      get { return hasValue; }
    }
    public bool Value {
      get { return value_; }
    }
    
    /// <summary>
    /// Requires the has-flag, not a true value: an explicit false passes and an unset value fails.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasValue) return false;
        return true;
      }
    }
    
    /// <summary>
    /// An explicit false is still written, as tag 8 followed by one byte 0, two bytes in all; an
    /// unset value writes nothing.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasValue) {
        output.WriteBool(1, Value);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasValue) {
          size += pb::CodedOutputStream.ComputeBoolSize(1, Value);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static IsHostConnectedResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static IsHostConnectedResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static IsHostConnectedResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(IsHostConnectedResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static IsHostConnectedResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<IsHostConnectedResponse, Builder> {
      private IsHostConnectedResponse result = new IsHostConnectedResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override IsHostConnectedResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new IsHostConnectedResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.IsHostConnectedResponse.Descriptor; }
      }
      
      public override IsHostConnectedResponse DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.IsHostConnectedResponse.DefaultInstance; }
      }
      
      public override IsHostConnectedResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        IsHostConnectedResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is IsHostConnectedResponse) {
          return MergeFrom((IsHostConnectedResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      public override Builder MergeFrom(IsHostConnectedResponse other) {
        if (other == global::Zenrovio.Rpc.Messages.IsHostConnectedResponse.DefaultInstance) return this;
        if (other.HasValue) {
          Value = other.Value;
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
          // Tag 8 is field 1 as a varint; ReadBool turns any non-zero varint into true.
          if (tag == 8) {
            Value = input.ReadBool();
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
      
      public bool HasValue {
        get { return result.HasValue; }
      }
      public bool Value {
        get { return result.Value; }
        set { SetValue(value); }
      }
      /// <summary>
      /// Raises the flag for false as well as true, which is what IsInitialized looks for.
      /// </summary>
      public Builder SetValue(bool value) {
        result.hasValue = true;
        result.value_ = value;
        return this;
      }
      /// <summary>
      /// Returns the value to false with the flag down, so the response is no longer initialized.
      /// </summary>
      public Builder ClearValue() {
        result.hasValue = false;
        result.value_ = false;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Names one assembly in a single required string, field 1 (tag 10). The name is carried as
  /// given, with no format check in this class.
  /// </summary>
  public sealed class GetAssemblyVersionRequest : pb::GeneratedMessage<GetAssemblyVersionRequest, GetAssemblyVersionRequest.Builder> {
    public GetAssemblyVersionRequest() { }
    private static readonly GetAssemblyVersionRequest defaultInstance;
    
    public static GetAssemblyVersionRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetAssemblyVersionRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetAssemblyVersionRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetAssemblyVersionRequest, GetAssemblyVersionRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionRequest__FieldAccessorTable; }
    }
    
    public const int AssemblyNameFieldNumber = 1;
    private bool hasAssemblyName;
    private string assemblyName_ = "";
    public bool HasAssemblyName {
      get { return hasAssemblyName; }
    }
    public string AssemblyName {
      get { return assemblyName_; }
    }
    
    /// <summary>
    /// A request without AssemblyName is not initialized, while one whose name was set to an empty
    /// string is.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasAssemblyName) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasAssemblyName) {
        output.WriteString(1, AssemblyName);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Example: a 20-byte name costs 1 + 1 + 20 = 22 bytes.
        if (HasAssemblyName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, AssemblyName);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetAssemblyVersionRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetAssemblyVersionRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetAssemblyVersionRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static GetAssemblyVersionRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetAssemblyVersionRequest, Builder> {
      private GetAssemblyVersionRequest result = new GetAssemblyVersionRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetAssemblyVersionRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetAssemblyVersionRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest.Descriptor; }
      }
      
      public override GetAssemblyVersionRequest DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest.DefaultInstance; }
      }
      
      public override GetAssemblyVersionRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetAssemblyVersionRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetAssemblyVersionRequest) {
          return MergeFrom((GetAssemblyVersionRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Takes other's name if it has one and keeps the current one otherwise.
      /// </summary>
      public override Builder MergeFrom(GetAssemblyVersionRequest other) {
        if (other == global::Zenrovio.Rpc.Messages.GetAssemblyVersionRequest.DefaultInstance) return this;
        if (other.HasAssemblyName) {
          AssemblyName = other.AssemblyName;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tag 10 into AssemblyName, with a later occurrence overwriting an earlier one; other
      /// tags are kept as unknown fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            AssemblyName = input.ReadString();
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
      
      public bool HasAssemblyName {
        get { return result.HasAssemblyName; }
      }
      public string AssemblyName {
        get { return result.AssemblyName; }
        set { SetAssemblyName(value); }
      }
      /// <summary>
      /// Any non-null string is accepted and stored unchanged.
      /// </summary>
      public Builder SetAssemblyName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasAssemblyName = true;
        result.assemblyName_ = value;
        return this;
      }
      public Builder ClearAssemblyName() {
        result.hasAssemblyName = false;
        result.assemblyName_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Carries one required version string in field 1 (tag 10). The text is kept as a string; this
  /// class does not parse it into a version number.
  /// </summary>
  public sealed class GetAssemblyVersionResponse : pb::GeneratedMessage<GetAssemblyVersionResponse, GetAssemblyVersionResponse.Builder> {
    public GetAssemblyVersionResponse() { }
    private static readonly GetAssemblyVersionResponse defaultInstance;
    
    public static GetAssemblyVersionResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetAssemblyVersionResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetAssemblyVersionResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetAssemblyVersionResponse, GetAssemblyVersionResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetAssemblyVersionResponse__FieldAccessorTable; }
    }
    
    public const int AssemblyVersionFieldNumber = 1;
    private bool hasAssemblyVersion;
    private string assemblyVersion_ = "";
    public bool HasAssemblyVersion {
      get { return hasAssemblyVersion; }
    }
    public string AssemblyVersion {
      get { return assemblyVersion_; }
    }
    
    /// <summary>
    /// Fails only when AssemblyVersion was never set; the contents are not inspected.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasAssemblyVersion) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasAssemblyVersion) {
        output.WriteString(1, AssemblyVersion);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasAssemblyVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(1, AssemblyVersion);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetAssemblyVersionResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetAssemblyVersionResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetAssemblyVersionResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static GetAssemblyVersionResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<GetAssemblyVersionResponse, Builder> {
      private GetAssemblyVersionResponse result = new GetAssemblyVersionResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetAssemblyVersionResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetAssemblyVersionResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse.Descriptor; }
      }
      
      public override GetAssemblyVersionResponse DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse.DefaultInstance; }
      }
      
      public override GetAssemblyVersionResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetAssemblyVersionResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetAssemblyVersionResponse) {
          return MergeFrom((GetAssemblyVersionResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Copies other's version text when it is set.
      /// </summary>
      public override Builder MergeFrom(GetAssemblyVersionResponse other) {
        if (other == global::Zenrovio.Rpc.Messages.GetAssemblyVersionResponse.DefaultInstance) return this;
        if (other.HasAssemblyVersion) {
          AssemblyVersion = other.AssemblyVersion;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tag 10 into AssemblyVersion; if two arrive, the later one wins.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            AssemblyVersion = input.ReadString();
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
      
      public bool HasAssemblyVersion {
        get { return result.HasAssemblyVersion; }
      }
      public string AssemblyVersion {
        get { return result.AssemblyVersion; }
        set { SetAssemblyVersion(value); }
      }
      /// <summary>
      /// Any non-null string is stored as the version, empty included.
      /// </summary>
      public Builder SetAssemblyVersion(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasAssemblyVersion = true;
        result.assemblyVersion_ = value;
        return this;
      }
      public Builder ClearAssemblyVersion() {
        result.hasAssemblyVersion = false;
        result.assemblyVersion_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Names one host in a single required string, field 1. Its layout matches IsHostConnectedRequest
  /// exactly, so the same bytes parse as either message, and only the type chosen for parsing tells
  /// them apart.
  /// </summary>
  public sealed class DisconnectHostRequest : pb::GeneratedMessage<DisconnectHostRequest, DisconnectHostRequest.Builder> {
    public DisconnectHostRequest() { }
    private static readonly DisconnectHostRequest defaultInstance;
    
    public static DisconnectHostRequest DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override DisconnectHostRequest DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override DisconnectHostRequest ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<DisconnectHostRequest, DisconnectHostRequest.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_DisconnectHostRequest__FieldAccessorTable; }
    }
    
    public const int HostNameFieldNumber = 1;
    private bool hasHostName;
    private string hostName_ = "";
    public bool HasHostName {
      get { return hasHostName; }
    }
    public string HostName {
      get { return hostName_; }
    }
    
    /// <summary>
    /// Needs HostName set; an empty name is allowed.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasHostName) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasHostName) {
        output.WriteString(1, HostName);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Uses the same size rule as IsHostConnectedRequest: tag, length and UTF-8 bytes of the
        // name.
        if (HasHostName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, HostName);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static DisconnectHostRequest ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static DisconnectHostRequest ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static DisconnectHostRequest ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DisconnectHostRequest ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(DisconnectHostRequest prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static DisconnectHostRequest() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<DisconnectHostRequest, Builder> {
      private DisconnectHostRequest result = new DisconnectHostRequest();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override DisconnectHostRequest MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new DisconnectHostRequest();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.DisconnectHostRequest.Descriptor; }
      }
      
      public override DisconnectHostRequest DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.DisconnectHostRequest.DefaultInstance; }
      }
      
      public override DisconnectHostRequest BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        DisconnectHostRequest returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is DisconnectHostRequest) {
          return MergeFrom((DisconnectHostRequest) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// A set HostName in other replaces the current one.
      /// </summary>
      public override Builder MergeFrom(DisconnectHostRequest other) {
        if (other == global::Zenrovio.Rpc.Messages.DisconnectHostRequest.DefaultInstance) return this;
        if (other.HasHostName) {
          HostName = other.HostName;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Only tag 10 is recognized; a second name overwrites the first.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            HostName = input.ReadString();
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
      
      public bool HasHostName {
        get { return result.HasHostName; }
      }
      public string HostName {
        get { return result.HostName; }
        set { SetHostName(value); }
      }
      /// <summary>
      /// Stores the host name as given once it passes the null check.
      /// </summary>
      public Builder SetHostName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasHostName = true;
        result.hostName_ = value;
        return this;
      }
      /// <summary>
      /// Clearing the name leaves the request uninitialized until a new name is set.
      /// </summary>
      public Builder ClearHostName() {
        result.hasHostName = false;
        result.hostName_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// A snapshot of server figures in 28 required fields: strings in fields 1 and 2, a double in
  /// field 4, int32 values in fields 3 and 5 to 19, and int64 values in fields 20 to 28. Every
  /// field must be set for IsInitialized to hold, so a sender has to fill them all, with zero a
  /// valid value. Fields 15 to 19 share their names with ServerConfig's properties.
  /// </summary>
  public sealed class GetServerDataResponse : pb::GeneratedMessage<GetServerDataResponse, GetServerDataResponse.Builder> {
    public GetServerDataResponse() { }
    private static readonly GetServerDataResponse defaultInstance;
    
    public static GetServerDataResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetServerDataResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetServerDataResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetServerDataResponse, GetServerDataResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.Rpc.Messages.Messages.internal__static_Zenrovio_Rpc_Messages_GetServerDataResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1 is a string with tag 10; field 2 below uses tag 18.
    /// </summary>
    public const int OsVersionFieldNumber = 1;
    private bool hasOsVersion;
    private string osVersion_ = "";
    public bool HasOsVersion {
      get { return hasOsVersion; }
    }
    public string OsVersion {
      get { return osVersion_; }
    }
    
    public const int MachineNameFieldNumber = 2;
    private bool hasMachineName;
    private string machineName_ = "";
    public bool HasMachineName {
      get { return hasMachineName; }
    }
    public string MachineName {
      get { return machineName_; }
    }
    
    /// <summary>
    /// Field 3 is an int32 varint, tag 24. A negative int32 is sign-extended to ten bytes on the
    /// wire, so -1 here would cost 11 bytes with its tag.
    /// </summary>
    public const int NumberOfProcessorsFieldNumber = 3;
    private bool hasNumberOfProcessors;
    private int numberOfProcessors_ = 0;
    public bool HasNumberOfProcessors {
      get { return hasNumberOfProcessors; }
    }
    public int NumberOfProcessors {
      get { return numberOfProcessors_; }
    }
    
    public const int CpuLoadFieldNumber = 4;
    private bool hasCpuLoad;
    /// <summary>
    /// Field 4 is a double sent as 8 fixed bytes under wire type 1: tag 4 &lt;&lt; 3 | 1 = 33,
    /// always 9 bytes when set.
    /// </summary>
    private double cpuLoad_ = 0D;
    public bool HasCpuLoad {
      get { return hasCpuLoad; }
    }
    public double CpuLoad {
      get { return cpuLoad_; }
    }
    
    /// <summary>
    /// Fields 5 to 10 are int32 varints whose tags step by 8, one per field number: 40, 48, 56, 64,
    /// 72 and 80.
    /// </summary>
    public const int MaxWorkerThreadsFieldNumber = 5;
    private bool hasMaxWorkerThreads;
    private int maxWorkerThreads_ = 0;
    public bool HasMaxWorkerThreads {
      get { return hasMaxWorkerThreads; }
    }
    public int MaxWorkerThreads {
      get { return maxWorkerThreads_; }
    }
    
    public const int MaxCompletionPortThreadsFieldNumber = 6;
    private bool hasMaxCompletionPortThreads;
    private int maxCompletionPortThreads_ = 0;
    public bool HasMaxCompletionPortThreads {
      get { return hasMaxCompletionPortThreads; }
    }
    public int MaxCompletionPortThreads {
      get { return maxCompletionPortThreads_; }
    }
    
    public const int MinWorkerThreadsFieldNumber = 7;
    private bool hasMinWorkerThreads;
    private int minWorkerThreads_ = 0;
    public bool HasMinWorkerThreads {
      get { return hasMinWorkerThreads; }
    }
    public int MinWorkerThreads {
      get { return minWorkerThreads_; }
    }
    
    public const int MinCompletionPortThreadsFieldNumber = 8;
    private bool hasMinCompletionPortThreads;
    private int minCompletionPortThreads_ = 0;
    public bool HasMinCompletionPortThreads {
      get { return hasMinCompletionPortThreads; }
    }
    public int MinCompletionPortThreads {
      get { return minCompletionPortThreads_; }
    }
    
    public const int ActiveWorkerThreadsFieldNumber = 9;
    private bool hasActiveWorkerThreads;
    private int activeWorkerThreads_ = 0;
    public bool HasActiveWorkerThreads {
      get { return hasActiveWorkerThreads; }
    }
    public int ActiveWorkerThreads {
      get { return activeWorkerThreads_; }
    }
    
    public const int ActiveCompletionPortThreadsFieldNumber = 10;
    private bool hasActiveCompletionPortThreads;
    private int activeCompletionPortThreads_ = 0;
    public bool HasActiveCompletionPortThreads {
      get { return hasActiveCompletionPortThreads; }
    }
    public int ActiveCompletionPortThreads {
      get { return activeCompletionPortThreads_; }
    }
    
    /// <summary>
    /// Field 11 uses tag 88; fields 11 to 14 follow the same int32 pattern up to tag 112.
    /// </summary>
    public const int ActiveConnectionsFieldNumber = 11;
    private bool hasActiveConnections;
    private int activeConnections_ = 0;
    public bool HasActiveConnections {
      get { return hasActiveConnections; }
    }
    public int ActiveConnections {
      get { return activeConnections_; }
    }
    
    public const int PendingRequestsFieldNumber = 12;
    private bool hasPendingRequests;
    private int pendingRequests_ = 0;
    public bool HasPendingRequests {
      get { return hasPendingRequests; }
    }
    public int PendingRequests {
      get { return pendingRequests_; }
    }
    
    public const int WaitingHostsFieldNumber = 13;
    private bool hasWaitingHosts;
    private int waitingHosts_ = 0;
    public bool HasWaitingHosts {
      get { return hasWaitingHosts; }
    }
    public int WaitingHosts {
      get { return waitingHosts_; }
    }
    
    public const int ConnectedHostsFieldNumber = 14;
    private bool hasConnectedHosts;
    private int connectedHosts_ = 0;
    public bool HasConnectedHosts {
      get { return hasConnectedHosts; }
    }
    public int ConnectedHosts {
      get { return connectedHosts_; }
    }
    
    /// <summary>
    /// Field 15 uses tag 120, the last tag in this message that fits in one byte.
    /// </summary>
    public const int RequestTimeoutFieldNumber = 15;
    private bool hasRequestTimeout;
    private int requestTimeout_ = 0;
    public bool HasRequestTimeout {
      get { return hasRequestTimeout; }
    }
    public int RequestTimeout {
      get { return requestTimeout_; }
    }
    
    /// <summary>
    /// Field 16 gives tag 16 &lt;&lt; 3 = 128, which needs two varint bytes (0x80 0x01); from here
    /// on, every tag costs 2 bytes. Example: HeartbeatInterval 5 encodes in 2 + 1 = 3 bytes, while
    /// RequestTimeout 30 in field 15 takes 1 + 1 = 2.
    /// </summary>
    public const int HeartbeatIntervalFieldNumber = 16;
    private bool hasHeartbeatInterval;
    private int heartbeatInterval_ = 0;
    public bool HasHeartbeatInterval {
      get { return hasHeartbeatInterval; }
    }
    public int HeartbeatInterval {
      get { return heartbeatInterval_; }
    }
    
    /// <summary>
    /// Fields 16 to 19 are int32 values with the two-byte tags 128, 136, 144 and 152.
    /// </summary>
    public const int HostReconnectTimeoutFieldNumber = 17;
    private bool hasHostReconnectTimeout;
    private int hostReconnectTimeout_ = 0;
    public bool HasHostReconnectTimeout {
      get { return hasHostReconnectTimeout; }
    }
    public int HostReconnectTimeout {
      get { return hostReconnectTimeout_; }
    }
    
    public const int ResponseDelayFieldNumber = 18;
    private bool hasResponseDelay;
    private int responseDelay_ = 0;
    public bool HasResponseDelay {
      get { return hasResponseDelay; }
    }
    public int ResponseDelay {
      get { return responseDelay_; }
    }
    
    public const int MaxConnectionsFieldNumber = 19;
    private bool hasMaxConnections;
    private int maxConnections_ = 0;
    public bool HasMaxConnections {
      get { return hasMaxConnections; }
    }
    public int MaxConnections {
      get { return maxConnections_; }
    }
    
    /// <summary>
    /// Field 20 begins the int64 fields, tag 160. Values up to 127 take one byte, and larger ones
    /// take one byte per seven bits.
    /// </summary>
    public const int HandleCountFieldNumber = 20;
    private bool hasHandleCount;
    private long handleCount_ = 0L;
    public bool HasHandleCount {
      get { return hasHandleCount; }
    }
    public long HandleCount {
      get { return handleCount_; }
    }
    
    public const int PagedMemoryFieldNumber = 21;
    private bool hasPagedMemory;
    private long pagedMemory_ = 0L;
    public bool HasPagedMemory {
      get { return hasPagedMemory; }
    }
    public long PagedMemory {
      get { return pagedMemory_; }
    }
    
    public const int PagedSystemMemoryFieldNumber = 22;
    private bool hasPagedSystemMemory;
    private long pagedSystemMemory_ = 0L;
    public bool HasPagedSystemMemory {
      get { return hasPagedSystemMemory; }
    }
    public long PagedSystemMemory {
      get { return pagedSystemMemory_; }
    }
    
    public const int PeakPagedMemoryFieldNumber = 23;
    private bool hasPeakPagedMemory;
    private long peakPagedMemory_ = 0L;
    public bool HasPeakPagedMemory {
      get { return hasPeakPagedMemory; }
    }
    public long PeakPagedMemory {
      get { return peakPagedMemory_; }
    }
    
    public const int VirtualMemoryFieldNumber = 24;
    private bool hasVirtualMemory;
    private long virtualMemory_ = 0L;
    public bool HasVirtualMemory {
      get { return hasVirtualMemory; }
    }
    public long VirtualMemory {
      get { return virtualMemory_; }
    }
    
    public const int PeakVirtualMemoryFieldNumber = 25;
    private bool hasPeakVirtualMemory;
    private long peakVirtualMemory_ = 0L;
    public bool HasPeakVirtualMemory {
      get { return hasPeakVirtualMemory; }
    }
    public long PeakVirtualMemory {
      get { return peakVirtualMemory_; }
    }
    
    public const int PrivateMemoryFieldNumber = 26;
    private bool hasPrivateMemory;
    private long privateMemory_ = 0L;
    public bool HasPrivateMemory {
      get { return hasPrivateMemory; }
    }
    public long PrivateMemory {
      get { return privateMemory_; }
    }
    
    public const int WorkingSetFieldNumber = 27;
    private bool hasWorkingSet;
    private long workingSet_ = 0L;
    public bool HasWorkingSet {
      get { return hasWorkingSet; }
    }
    public long WorkingSet {
      get { return workingSet_; }
    }
    
    public const int PeakWorkingSetFieldNumber = 28;
    private bool hasPeakWorkingSet;
    private long peakWorkingSet_ = 0L;
    public bool HasPeakWorkingSet {
      get { return hasPeakWorkingSet; }
    }
    public long PeakWorkingSet {
      get { return peakWorkingSet_; }
    }
    
    /// <summary>
    /// All 28 has-flags must be set; the checks run in field order and stop at the first missing
    /// one. Example: a reply that fills everything except PeakWorkingSet is not initialized, while
    /// one with every field set to 0 is.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasOsVersion) return false;
        if (!hasMachineName) return false;
        if (!hasNumberOfProcessors) return false;
        if (!hasCpuLoad) return false;
        if (!hasMaxWorkerThreads) return false;
        if (!hasMaxCompletionPortThreads) return false;
        if (!hasMinWorkerThreads) return false;
        if (!hasMinCompletionPortThreads) return false;
        if (!hasActiveWorkerThreads) return false;
        if (!hasActiveCompletionPortThreads) return false;
        if (!hasActiveConnections) return false;
        if (!hasPendingRequests) return false;
        if (!hasWaitingHosts) return false;
        if (!hasConnectedHosts) return false;
        if (!hasRequestTimeout) return false;
        if (!hasHeartbeatInterval) return false;
        if (!hasHostReconnectTimeout) return false;
        if (!hasResponseDelay) return false;
        if (!hasMaxConnections) return false;
        if (!hasHandleCount) return false;
        if (!hasPagedMemory) return false;
        if (!hasPagedSystemMemory) return false;
        if (!hasPeakPagedMemory) return false;
        if (!hasVirtualMemory) return false;
        if (!hasPeakVirtualMemory) return false;
        if (!hasPrivateMemory) return false;
        if (!hasWorkingSet) return false;
        if (!hasPeakWorkingSet) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      // Caches the size first, then writes the 28 fields in field order.
      int size = SerializedSize;
      if (HasOsVersion) {
        output.WriteString(1, OsVersion);
      }
      if (HasMachineName) {
        output.WriteString(2, MachineName);
      }
      if (HasNumberOfProcessors) {
        output.WriteInt32(3, NumberOfProcessors);
      }
      // CpuLoad goes out as 8 raw bytes whatever its value, NaN included.
      if (HasCpuLoad) {
        output.WriteDouble(4, CpuLoad);
      }
      if (HasMaxWorkerThreads) {
        output.WriteInt32(5, MaxWorkerThreads);
      }
      if (HasMaxCompletionPortThreads) {
        output.WriteInt32(6, MaxCompletionPortThreads);
      }
      if (HasMinWorkerThreads) {
        output.WriteInt32(7, MinWorkerThreads);
      }
      if (HasMinCompletionPortThreads) {
        output.WriteInt32(8, MinCompletionPortThreads);
      }
      if (HasActiveWorkerThreads) {
        output.WriteInt32(9, ActiveWorkerThreads);
      }
      if (HasActiveCompletionPortThreads) {
        output.WriteInt32(10, ActiveCompletionPortThreads);
      }
      if (HasActiveConnections) {
        output.WriteInt32(11, ActiveConnections);
      }
      if (HasPendingRequests) {
        output.WriteInt32(12, PendingRequests);
      }
      if (HasWaitingHosts) {
        output.WriteInt32(13, WaitingHosts);
      }
      if (HasConnectedHosts) {
        output.WriteInt32(14, ConnectedHosts);
      }
      if (HasRequestTimeout) {
        output.WriteInt32(15, RequestTimeout);
      }
      if (HasHeartbeatInterval) {
        output.WriteInt32(16, HeartbeatInterval);
      }
      if (HasHostReconnectTimeout) {
        output.WriteInt32(17, HostReconnectTimeout);
      }
      if (HasResponseDelay) {
        output.WriteInt32(18, ResponseDelay);
      }
      if (HasMaxConnections) {
        output.WriteInt32(19, MaxConnections);
      }
      if (HasHandleCount) {
        output.WriteInt64(20, HandleCount);
      }
      if (HasPagedMemory) {
        output.WriteInt64(21, PagedMemory);
      }
      if (HasPagedSystemMemory) {
        output.WriteInt64(22, PagedSystemMemory);
      }
      if (HasPeakPagedMemory) {
        output.WriteInt64(23, PeakPagedMemory);
      }
      if (HasVirtualMemory) {
        output.WriteInt64(24, VirtualMemory);
      }
      if (HasPeakVirtualMemory) {
        output.WriteInt64(25, PeakVirtualMemory);
      }
      if (HasPrivateMemory) {
        output.WriteInt64(26, PrivateMemory);
      }
      if (HasWorkingSet) {
        output.WriteInt64(27, WorkingSet);
      }
      if (HasPeakWorkingSet) {
        output.WriteInt64(28, PeakWorkingSet);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: NumberOfProcessors 4 costs 1 + 1 = 2, CpuLoad costs 9, and a MachineName of 8 bytes
    /// costs 1 + 1 + 8 = 10. PagedMemory 1,000,000 costs 2 tag bytes + 3 value bytes = 5, since
    /// 1,000,000 lies between 2^14 and 2^21.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasOsVersion) {
          size += pb::CodedOutputStream.ComputeStringSize(1, OsVersion);
        }
        if (HasMachineName) {
          size += pb::CodedOutputStream.ComputeStringSize(2, MachineName);
        }
        if (HasNumberOfProcessors) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, NumberOfProcessors);
        }
        if (HasCpuLoad) {
          size += pb::CodedOutputStream.ComputeDoubleSize(4, CpuLoad);
        }
        if (HasMaxWorkerThreads) {
          size += pb::CodedOutputStream.ComputeInt32Size(5, MaxWorkerThreads);
        }
        if (HasMaxCompletionPortThreads) {
          size += pb::CodedOutputStream.ComputeInt32Size(6, MaxCompletionPortThreads);
        }
        if (HasMinWorkerThreads) {
          size += pb::CodedOutputStream.ComputeInt32Size(7, MinWorkerThreads);
        }
        if (HasMinCompletionPortThreads) {
          size += pb::CodedOutputStream.ComputeInt32Size(8, MinCompletionPortThreads);
        }
        if (HasActiveWorkerThreads) {
          size += pb::CodedOutputStream.ComputeInt32Size(9, ActiveWorkerThreads);
        }
        if (HasActiveCompletionPortThreads) {
          size += pb::CodedOutputStream.ComputeInt32Size(10, ActiveCompletionPortThreads);
        }
        if (HasActiveConnections) {
          size += pb::CodedOutputStream.ComputeInt32Size(11, ActiveConnections);
        }
        if (HasPendingRequests) {
          size += pb::CodedOutputStream.ComputeInt32Size(12, PendingRequests);
        }
        if (HasWaitingHosts) {
          size += pb::CodedOutputStream.ComputeInt32Size(13, WaitingHosts);
        }
        if (HasConnectedHosts) {
          size += pb::CodedOutputStream.ComputeInt32Size(14, ConnectedHosts);
        }
        if (HasRequestTimeout) {
          size += pb::CodedOutputStream.ComputeInt32Size(15, RequestTimeout);
        }
        if (HasHeartbeatInterval) {
          size += pb::CodedOutputStream.ComputeInt32Size(16, HeartbeatInterval);
        }
        if (HasHostReconnectTimeout) {
          size += pb::CodedOutputStream.ComputeInt32Size(17, HostReconnectTimeout);
        }
        if (HasResponseDelay) {
          size += pb::CodedOutputStream.ComputeInt32Size(18, ResponseDelay);
        }
        if (HasMaxConnections) {
          size += pb::CodedOutputStream.ComputeInt32Size(19, MaxConnections);
        }
        if (HasHandleCount) {
          // ComputeInt64Size counts the two-byte tag of fields 20 to 28 plus 1 to 10 value bytes;
          // a negative long always takes 10.
          size += pb::CodedOutputStream.ComputeInt64Size(20, HandleCount);
        }
        if (HasPagedMemory) {
          size += pb::CodedOutputStream.ComputeInt64Size(21, PagedMemory);
        }
        if (HasPagedSystemMemory) {
          size += pb::CodedOutputStream.ComputeInt64Size(22, PagedSystemMemory);
        }
        if (HasPeakPagedMemory) {
          size += pb::CodedOutputStream.ComputeInt64Size(23, PeakPagedMemory);
        }
        if (HasVirtualMemory) {
          size += pb::CodedOutputStream.ComputeInt64Size(24, VirtualMemory);
        }
        if (HasPeakVirtualMemory) {
          size += pb::CodedOutputStream.ComputeInt64Size(25, PeakVirtualMemory);
        }
        if (HasPrivateMemory) {
          size += pb::CodedOutputStream.ComputeInt64Size(26, PrivateMemory);
        }
        if (HasWorkingSet) {
          size += pb::CodedOutputStream.ComputeInt64Size(27, WorkingSet);
        }
        if (HasPeakWorkingSet) {
          size += pb::CodedOutputStream.ComputeInt64Size(28, PeakWorkingSet);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static GetServerDataResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static GetServerDataResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetServerDataResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetServerDataResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetServerDataResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default has every flag down and so fails IsInitialized, which BuildPartial does not
    /// check.
    /// </summary>
    static GetServerDataResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.Rpc.Messages.Messages.Descriptor, null);
    }
    
    /// <summary>
    /// Collects the 28 values one setter at a time. The order of setting doesn't matter, since
    /// WriteTo always writes in field order.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<GetServerDataResponse, Builder> {
      private GetServerDataResponse result = new GetServerDataResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetServerDataResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetServerDataResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.Rpc.Messages.GetServerDataResponse.Descriptor; }
      }
      
      public override GetServerDataResponse DefaultInstanceForType {
        get { return global::Zenrovio.Rpc.Messages.GetServerDataResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out the snapshot as it stands, even with some of the 28 fields unset.
      /// </summary>
      public override GetServerDataResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetServerDataResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetServerDataResponse) {
          return MergeFrom((GetServerDataResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Each set field of other replaces the same field here and unset ones are left alone, so
      /// merging a partial snapshot into a full one updates just the fields it carries.
      /// </summary>
      public override Builder MergeFrom(GetServerDataResponse other) {
        if (other == global::Zenrovio.Rpc.Messages.GetServerDataResponse.DefaultInstance) return this;
        if (other.HasOsVersion) {
          OsVersion = other.OsVersion;
        }
        if (other.HasMachineName) {
          MachineName = other.MachineName;
        }
        if (other.HasNumberOfProcessors) {
          NumberOfProcessors = other.NumberOfProcessors;
        }
        if (other.HasCpuLoad) {
          CpuLoad = other.CpuLoad;
        }
        if (other.HasMaxWorkerThreads) {
          MaxWorkerThreads = other.MaxWorkerThreads;
        }
        if (other.HasMaxCompletionPortThreads) {
          MaxCompletionPortThreads = other.MaxCompletionPortThreads;
        }
        if (other.HasMinWorkerThreads) {
          MinWorkerThreads = other.MinWorkerThreads;
        }
        if (other.HasMinCompletionPortThreads) {
          MinCompletionPortThreads = other.MinCompletionPortThreads;
        }
        if (other.HasActiveWorkerThreads) {
          ActiveWorkerThreads = other.ActiveWorkerThreads;
        }
        if (other.HasActiveCompletionPortThreads) {
          ActiveCompletionPortThreads = other.ActiveCompletionPortThreads;
        }
        if (other.HasActiveConnections) {
          ActiveConnections = other.ActiveConnections;
        }
        if (other.HasPendingRequests) {
          PendingRequests = other.PendingRequests;
        }
        if (other.HasWaitingHosts) {
          WaitingHosts = other.WaitingHosts;
        }
        if (other.HasConnectedHosts) {
          ConnectedHosts = other.ConnectedHosts;
        }
        if (other.HasRequestTimeout) {
          RequestTimeout = other.RequestTimeout;
        }
        if (other.HasHeartbeatInterval) {
          HeartbeatInterval = other.HeartbeatInterval;
        }
        if (other.HasHostReconnectTimeout) {
          HostReconnectTimeout = other.HostReconnectTimeout;
        }
        if (other.HasResponseDelay) {
          ResponseDelay = other.ResponseDelay;
        }
        if (other.HasMaxConnections) {
          MaxConnections = other.MaxConnections;
        }
        if (other.HasHandleCount) {
          HandleCount = other.HandleCount;
        }
        if (other.HasPagedMemory) {
          PagedMemory = other.PagedMemory;
        }
        if (other.HasPagedSystemMemory) {
          PagedSystemMemory = other.PagedSystemMemory;
        }
        if (other.HasPeakPagedMemory) {
          PeakPagedMemory = other.PeakPagedMemory;
        }
        if (other.HasVirtualMemory) {
          VirtualMemory = other.VirtualMemory;
        }
        if (other.HasPeakVirtualMemory) {
          PeakVirtualMemory = other.PeakVirtualMemory;
        }
        if (other.HasPrivateMemory) {
          PrivateMemory = other.PrivateMemory;
        }
        if (other.HasWorkingSet) {
          WorkingSet = other.WorkingSet;
        }
        if (other.HasPeakWorkingSet) {
          PeakWorkingSet = other.PeakWorkingSet;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Recognizes the 28 tags listed below; each sets one field, and a repeated field keeps its
      /// last value. A field sent with an unexpected wire type does not match its tag, so it ends
      /// up among the unknown fields and its has-flag stays down.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            OsVersion = input.ReadString();
            continue;
          }
          if (tag == 18) {
            MachineName = input.ReadString();
            continue;
          }
          if (tag == 24) {
            NumberOfProcessors = input.ReadInt32();
            continue;
          }
          // The tag is 33, not 32, because the double arrives as 8 fixed bytes under wire type 1.
          if (tag == 33) {
            CpuLoad = input.ReadDouble();
            continue;
          }
          if (tag == 40) {
            MaxWorkerThreads = input.ReadInt32();
            continue;
          }
          if (tag == 48) {
            MaxCompletionPortThreads = input.ReadInt32();
            continue;
          }
          if (tag == 56) {
            MinWorkerThreads = input.ReadInt32();
            continue;
          }
          if (tag == 64) {
            MinCompletionPortThreads = input.ReadInt32();
            continue;
          }
          if (tag == 72) {
            ActiveWorkerThreads = input.ReadInt32();
            continue;
          }
          if (tag == 80) {
            ActiveCompletionPortThreads = input.ReadInt32();
            continue;
          }
          if (tag == 88) {
            ActiveConnections = input.ReadInt32();
            continue;
          }
          if (tag == 96) {
            PendingRequests = input.ReadInt32();
            continue;
          }
          if (tag == 104) {
            WaitingHosts = input.ReadInt32();
            continue;
          }
          if (tag == 112) {
            ConnectedHosts = input.ReadInt32();
            continue;
          }
          if (tag == 120) {
            RequestTimeout = input.ReadInt32();
            continue;
          }
          // ReadTag returns the decoded varint, so the two-byte tag of field 16 compares as 128.
          if (tag == 128) {
            HeartbeatInterval = input.ReadInt32();
            continue;
          }
          if (tag == 136) {
            HostReconnectTimeout = input.ReadInt32();
            continue;
          }
          if (tag == 144) {
            ResponseDelay = input.ReadInt32();
            continue;
          }
          if (tag == 152) {
            MaxConnections = input.ReadInt32();
            continue;
          }
          // Tag 160 starts the int64 fields 20 to 28, which are read with ReadInt64.
          if (tag == 160) {
            HandleCount = input.ReadInt64();
            continue;
          }
          if (tag == 168) {
            PagedMemory = input.ReadInt64();
            continue;
          }
          if (tag == 176) {
            PagedSystemMemory = input.ReadInt64();
            continue;
          }
          if (tag == 184) {
            PeakPagedMemory = input.ReadInt64();
            continue;
          }
          if (tag == 192) {
            VirtualMemory = input.ReadInt64();
            continue;
          }
          if (tag == 200) {
            PeakVirtualMemory = input.ReadInt64();
            continue;
          }
          if (tag == 208) {
            PrivateMemory = input.ReadInt64();
            continue;
          }
          if (tag == 216) {
            WorkingSet = input.ReadInt64();
            continue;
          }
          // Tag 224 is field 28 << 3, the last known tag; anything else falls through to the group
          // and unknown-field handling.
          if (tag == 224) {
            PeakWorkingSet = input.ReadInt64();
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
      
      public bool HasOsVersion {
        get { return result.HasOsVersion; }
      }
      public string OsVersion {
        get { return result.OsVersion; }
        set { SetOsVersion(value); }
      }
      /// <summary>
      /// String setters reject null and keep the text as given.
      /// </summary>
      public Builder SetOsVersion(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasOsVersion = true;
        result.osVersion_ = value;
        return this;
      }
      public Builder ClearOsVersion() {
        result.hasOsVersion = false;
        result.osVersion_ = "";
        return this;
      }
      
      public bool HasMachineName {
        get { return result.HasMachineName; }
      }
      public string MachineName {
        get { return result.MachineName; }
        set { SetMachineName(value); }
      }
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
      
      public bool HasNumberOfProcessors {
        get { return result.HasNumberOfProcessors; }
      }
      public int NumberOfProcessors {
        get { return result.NumberOfProcessors; }
        set { SetNumberOfProcessors(value); }
      }
      /// <summary>
      /// Numeric setters have no checks: any int, negative included, is stored and marks the field
      /// as set.
      /// </summary>
      public Builder SetNumberOfProcessors(int value) {
        result.hasNumberOfProcessors = true;
        result.numberOfProcessors_ = value;
        return this;
      }
      public Builder ClearNumberOfProcessors() {
        result.hasNumberOfProcessors = false;
        result.numberOfProcessors_ = 0;
        return this;
      }
      
      public bool HasCpuLoad {
        get { return result.HasCpuLoad; }
      }
      public double CpuLoad {
        get { return result.CpuLoad; }
        set { SetCpuLoad(value); }
      }
      /// <summary>
      /// Any double is stored, NaN and infinities included.
      /// </summary>
      public Builder SetCpuLoad(double value) {
        result.hasCpuLoad = true;
        result.cpuLoad_ = value;
        return this;
      }
      public Builder ClearCpuLoad() {
        result.hasCpuLoad = false;
        result.cpuLoad_ = 0D;
        return this;
      }
      
      public bool HasMaxWorkerThreads {
        get { return result.HasMaxWorkerThreads; }
      }
      public int MaxWorkerThreads {
        get { return result.MaxWorkerThreads; }
        set { SetMaxWorkerThreads(value); }
      }
      public Builder SetMaxWorkerThreads(int value) {
        result.hasMaxWorkerThreads = true;
        result.maxWorkerThreads_ = value;
        return this;
      }
      public Builder ClearMaxWorkerThreads() {
        result.hasMaxWorkerThreads = false;
        result.maxWorkerThreads_ = 0;
        return this;
      }
      
      public bool HasMaxCompletionPortThreads {
        get { return result.HasMaxCompletionPortThreads; }
      }
      public int MaxCompletionPortThreads {
        get { return result.MaxCompletionPortThreads; }
        set { SetMaxCompletionPortThreads(value); }
      }
      public Builder SetMaxCompletionPortThreads(int value) {
        result.hasMaxCompletionPortThreads = true;
        result.maxCompletionPortThreads_ = value;
        return this;
      }
      public Builder ClearMaxCompletionPortThreads() {
        result.hasMaxCompletionPortThreads = false;
        result.maxCompletionPortThreads_ = 0;
        return this;
      }
      
      public bool HasMinWorkerThreads {
        get { return result.HasMinWorkerThreads; }
      }
      public int MinWorkerThreads {
        get { return result.MinWorkerThreads; }
        set { SetMinWorkerThreads(value); }
      }
      public Builder SetMinWorkerThreads(int value) {
        result.hasMinWorkerThreads = true;
        result.minWorkerThreads_ = value;
        return this;
      }
      public Builder ClearMinWorkerThreads() {
        result.hasMinWorkerThreads = false;
        result.minWorkerThreads_ = 0;
        return this;
      }
      
      public bool HasMinCompletionPortThreads {
        get { return result.HasMinCompletionPortThreads; }
      }
      public int MinCompletionPortThreads {
        get { return result.MinCompletionPortThreads; }
        set { SetMinCompletionPortThreads(value); }
      }
      public Builder SetMinCompletionPortThreads(int value) {
        result.hasMinCompletionPortThreads = true;
        result.minCompletionPortThreads_ = value;
        return this;
      }
      public Builder ClearMinCompletionPortThreads() {
        result.hasMinCompletionPortThreads = false;
        result.minCompletionPortThreads_ = 0;
        return this;
      }
      
      public bool HasActiveWorkerThreads {
        get { return result.HasActiveWorkerThreads; }
      }
      public int ActiveWorkerThreads {
        get { return result.ActiveWorkerThreads; }
        set { SetActiveWorkerThreads(value); }
      }
      public Builder SetActiveWorkerThreads(int value) {
        result.hasActiveWorkerThreads = true;
        result.activeWorkerThreads_ = value;
        return this;
      }
      public Builder ClearActiveWorkerThreads() {
        result.hasActiveWorkerThreads = false;
        result.activeWorkerThreads_ = 0;
        return this;
      }
      
      public bool HasActiveCompletionPortThreads {
        get { return result.HasActiveCompletionPortThreads; }
      }
      public int ActiveCompletionPortThreads {
        get { return result.ActiveCompletionPortThreads; }
        set { SetActiveCompletionPortThreads(value); }
      }
      public Builder SetActiveCompletionPortThreads(int value) {
        result.hasActiveCompletionPortThreads = true;
        result.activeCompletionPortThreads_ = value;
        return this;
      }
      public Builder ClearActiveCompletionPortThreads() {
        result.hasActiveCompletionPortThreads = false;
        result.activeCompletionPortThreads_ = 0;
        return this;
      }
      
      public bool HasActiveConnections {
        get { return result.HasActiveConnections; }
      }
      public int ActiveConnections {
        get { return result.ActiveConnections; }
        set { SetActiveConnections(value); }
      }
      public Builder SetActiveConnections(int value) {
        result.hasActiveConnections = true;
        result.activeConnections_ = value;
        return this;
      }
      public Builder ClearActiveConnections() {
        result.hasActiveConnections = false;
        result.activeConnections_ = 0;
        return this;
      }
      
      public bool HasPendingRequests {
        get { return result.HasPendingRequests; }
      }
      public int PendingRequests {
        get { return result.PendingRequests; }
        set { SetPendingRequests(value); }
      }
      public Builder SetPendingRequests(int value) {
        result.hasPendingRequests = true;
        result.pendingRequests_ = value;
        return this;
      }
      public Builder ClearPendingRequests() {
        result.hasPendingRequests = false;
        result.pendingRequests_ = 0;
        return this;
      }
      
      public bool HasWaitingHosts {
        get { return result.HasWaitingHosts; }
      }
      public int WaitingHosts {
        get { return result.WaitingHosts; }
        set { SetWaitingHosts(value); }
      }
      public Builder SetWaitingHosts(int value) {
        result.hasWaitingHosts = true;
        result.waitingHosts_ = value;
        return this;
      }
      public Builder ClearWaitingHosts() {
        result.hasWaitingHosts = false;
        result.waitingHosts_ = 0;
        return this;
      }
      
      public bool HasConnectedHosts {
        get { return result.HasConnectedHosts; }
      }
      public int ConnectedHosts {
        get { return result.ConnectedHosts; }
        set { SetConnectedHosts(value); }
      }
      public Builder SetConnectedHosts(int value) {
        result.hasConnectedHosts = true;
        result.connectedHosts_ = value;
        return this;
      }
      public Builder ClearConnectedHosts() {
        result.hasConnectedHosts = false;
        result.connectedHosts_ = 0;
        return this;
      }
      
      public bool HasRequestTimeout {
        get { return result.HasRequestTimeout; }
      }
      public int RequestTimeout {
        get { return result.RequestTimeout; }
        set { SetRequestTimeout(value); }
      }
      public Builder SetRequestTimeout(int value) {
        result.hasRequestTimeout = true;
        result.requestTimeout_ = value;
        return this;
      }
      public Builder ClearRequestTimeout() {
        result.hasRequestTimeout = false;
        result.requestTimeout_ = 0;
        return this;
      }
      
      public bool HasHeartbeatInterval {
        get { return result.HasHeartbeatInterval; }
      }
      public int HeartbeatInterval {
        get { return result.HeartbeatInterval; }
        set { SetHeartbeatInterval(value); }
      }
      public Builder SetHeartbeatInterval(int value) {
        result.hasHeartbeatInterval = true;
        result.heartbeatInterval_ = value;
        return this;
      }
      public Builder ClearHeartbeatInterval() {
        result.hasHeartbeatInterval = false;
        result.heartbeatInterval_ = 0;
        return this;
      }
      
      public bool HasHostReconnectTimeout {
        get { return result.HasHostReconnectTimeout; }
      }
      public int HostReconnectTimeout {
        get { return result.HostReconnectTimeout; }
        set { SetHostReconnectTimeout(value); }
      }
      public Builder SetHostReconnectTimeout(int value) {
        result.hasHostReconnectTimeout = true;
        result.hostReconnectTimeout_ = value;
        return this;
      }
      public Builder ClearHostReconnectTimeout() {
        result.hasHostReconnectTimeout = false;
        result.hostReconnectTimeout_ = 0;
        return this;
      }
      
      public bool HasResponseDelay {
        get { return result.HasResponseDelay; }
      }
      public int ResponseDelay {
        get { return result.ResponseDelay; }
        set { SetResponseDelay(value); }
      }
      public Builder SetResponseDelay(int value) {
        result.hasResponseDelay = true;
        result.responseDelay_ = value;
        return this;
      }
      public Builder ClearResponseDelay() {
        result.hasResponseDelay = false;
        result.responseDelay_ = 0;
        return this;
      }
      
      public bool HasMaxConnections {
        get { return result.HasMaxConnections; }
      }
      public int MaxConnections {
        get { return result.MaxConnections; }
        set { SetMaxConnections(value); }
      }
      public Builder SetMaxConnections(int value) {
        result.hasMaxConnections = true;
        result.maxConnections_ = value;
        return this;
      }
      public Builder ClearMaxConnections() {
        result.hasMaxConnections = false;
        result.maxConnections_ = 0;
        return this;
      }
      
      public bool HasHandleCount {
        get { return result.HasHandleCount; }
      }
      public long HandleCount {
        get { return result.HandleCount; }
        set { SetHandleCount(value); }
      }
      /// <summary>
      /// HandleCount and the memory fields below take any long; a negative value is stored and sent
      /// as a ten-byte varint.
      /// </summary>
      public Builder SetHandleCount(long value) {
        result.hasHandleCount = true;
        result.handleCount_ = value;
        return this;
      }
      public Builder ClearHandleCount() {
        result.hasHandleCount = false;
        result.handleCount_ = 0L;
        return this;
      }
      
      public bool HasPagedMemory {
        get { return result.HasPagedMemory; }
      }
      public long PagedMemory {
        get { return result.PagedMemory; }
        set { SetPagedMemory(value); }
      }
      public Builder SetPagedMemory(long value) {
        result.hasPagedMemory = true;
        result.pagedMemory_ = value;
        return this;
      }
      public Builder ClearPagedMemory() {
        result.hasPagedMemory = false;
        result.pagedMemory_ = 0L;
        return this;
      }
      
      public bool HasPagedSystemMemory {
        get { return result.HasPagedSystemMemory; }
      }
      public long PagedSystemMemory {
        get { return result.PagedSystemMemory; }
        set { SetPagedSystemMemory(value); }
      }
      public Builder SetPagedSystemMemory(long value) {
        result.hasPagedSystemMemory = true;
        result.pagedSystemMemory_ = value;
        return this;
      }
      public Builder ClearPagedSystemMemory() {
        result.hasPagedSystemMemory = false;
        result.pagedSystemMemory_ = 0L;
        return this;
      }
      
      public bool HasPeakPagedMemory {
        get { return result.HasPeakPagedMemory; }
      }
      public long PeakPagedMemory {
        get { return result.PeakPagedMemory; }
        set { SetPeakPagedMemory(value); }
      }
      public Builder SetPeakPagedMemory(long value) {
        result.hasPeakPagedMemory = true;
        result.peakPagedMemory_ = value;
        return this;
      }
      public Builder ClearPeakPagedMemory() {
        result.hasPeakPagedMemory = false;
        result.peakPagedMemory_ = 0L;
        return this;
      }
      
      public bool HasVirtualMemory {
        get { return result.HasVirtualMemory; }
      }
      public long VirtualMemory {
        get { return result.VirtualMemory; }
        set { SetVirtualMemory(value); }
      }
      public Builder SetVirtualMemory(long value) {
        result.hasVirtualMemory = true;
        result.virtualMemory_ = value;
        return this;
      }
      public Builder ClearVirtualMemory() {
        result.hasVirtualMemory = false;
        result.virtualMemory_ = 0L;
        return this;
      }
      
      public bool HasPeakVirtualMemory {
        get { return result.HasPeakVirtualMemory; }
      }
      public long PeakVirtualMemory {
        get { return result.PeakVirtualMemory; }
        set { SetPeakVirtualMemory(value); }
      }
      public Builder SetPeakVirtualMemory(long value) {
        result.hasPeakVirtualMemory = true;
        result.peakVirtualMemory_ = value;
        return this;
      }
      public Builder ClearPeakVirtualMemory() {
        result.hasPeakVirtualMemory = false;
        result.peakVirtualMemory_ = 0L;
        return this;
      }
      
      public bool HasPrivateMemory {
        get { return result.HasPrivateMemory; }
      }
      public long PrivateMemory {
        get { return result.PrivateMemory; }
        set { SetPrivateMemory(value); }
      }
      public Builder SetPrivateMemory(long value) {
        result.hasPrivateMemory = true;
        result.privateMemory_ = value;
        return this;
      }
      public Builder ClearPrivateMemory() {
        result.hasPrivateMemory = false;
        result.privateMemory_ = 0L;
        return this;
      }
      
      public bool HasWorkingSet {
        get { return result.HasWorkingSet; }
      }
      public long WorkingSet {
        get { return result.WorkingSet; }
        set { SetWorkingSet(value); }
      }
      public Builder SetWorkingSet(long value) {
        result.hasWorkingSet = true;
        result.workingSet_ = value;
        return this;
      }
      public Builder ClearWorkingSet() {
        result.hasWorkingSet = false;
        result.workingSet_ = 0L;
        return this;
      }
      
      public bool HasPeakWorkingSet {
        get { return result.HasPeakWorkingSet; }
      }
      public long PeakWorkingSet {
        get { return result.PeakWorkingSet; }
        set { SetPeakWorkingSet(value); }
      }
      public Builder SetPeakWorkingSet(long value) {
        result.hasPeakWorkingSet = true;
        result.peakWorkingSet_ = value;
        return this;
      }
      /// <summary>
      /// Clearing any of the 28 fields drops its has-flag, so the response stops being initialized
      /// until that field is set again.
      /// </summary>
      public Builder ClearPeakWorkingSet() {
        result.hasPeakWorkingSet = false;
        result.peakWorkingSet_ = 0L;
        return this;
      }
      
    }
  }
  
  #endregion
  
}
