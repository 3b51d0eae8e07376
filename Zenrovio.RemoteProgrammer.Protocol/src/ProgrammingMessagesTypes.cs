// Messages of ProgrammingMessages.proto, from the schema embedded in ProgrammingMessages.cs, in the shape of the
// generated classes beside them.
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages
  public sealed class ReadMoreParams : pb::GeneratedMessage<ReadMoreParams, ReadMoreParams.Builder> {
    public ReadMoreParams() { }
    /// <summary>
    /// Shared instance with every field unset, assigned once in the static constructor and never
    /// replaced. Builder.MergeFrom compares an incoming message against it by reference and skips
    /// the merge, because merging it would change nothing.
    /// </summary>
    private static readonly ReadMoreParams defaultInstance;
    
    /// <summary>
    /// Returns the shared empty instance. None of the three required fields is set on it, so its
    /// IsInitialized is false. It serves as a placeholder and is not a usable request.
    /// </summary>
    public static ReadMoreParams DefaultInstance {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Instance-side route to the same default. Inherited code that holds only a message object
    /// uses it to reach the empty instance of this type.
    /// </summary>
    public override ReadMoreParams DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    /// <summary>
    /// Lets the generic base class hand back this object typed as ReadMoreParams, so inherited
    /// methods can return the concrete type without casts.
    /// </summary>
    protected override ReadMoreParams ThisMessage {
      get { return this; }
    }
    
    /// <summary>
    /// Schema description of this message, read from a static field of ProgrammingMessages. The
    /// static constructor below runs before any static member of this type is used, and it reads
    /// ProgrammingMessages.Descriptor first, so that class has been initialized by the time this
    /// getter runs.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__Descriptor; }
    }
    
    /// <summary>
    /// Per-field accessor table, also taken from ProgrammingMessages. Inherited code uses it to
    /// read and write fields by descriptor instead of through the typed properties below.
    /// </summary>
    protected override pb::FieldAccess.FieldAccessorTable<ReadMoreParams, ReadMoreParams.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadMoreParams__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field number 1. The same number appears as the tag literal 8 in the parser, which is (1
    /// &lt;&lt; 3) | 0 for a varint, and as the first argument of WriteInt32 and ComputeInt32Size.
    /// All four must change together, or the encoder and the parser stop agreeing.
    /// </summary>
    public const int LengthFieldNumber = 1;
    /// <summary>
    /// Presence flag kept apart from the value, so an explicit 0 can be told apart from an unset
    /// field. IsInitialized, WriteTo, SerializedSize and Builder.MergeFrom all branch on this flag,
    /// not on the value.
    /// </summary>
    private bool hasLength;
    /// <summary>
    /// Holds 0 whenever the field is unset or has been cleared. Read it only after HasLength is
    /// true.
    /// </summary>
    private int length_ = 0;
    /// <summary>
    /// True only after SetLength or a parsed field 1. ClearLength makes it false again.
    /// </summary>
    public bool HasLength {
      get { return hasLength; }
    }
    /// <summary>
    /// Returns 0 when the field is unset, which is the same as an explicit 0. Check HasLength to
    /// tell the two apart.
    /// </summary>
    public int Length {
      get { return length_; }
    }
    
    /// <summary>
    /// Field number 2. The parser reads it under tag 16, which is (2 &lt;&lt; 3) | 0, and WriteTo
    /// writes it second.
    /// </summary>
    public const int DestOffsetFieldNumber = 2;
    /// <summary>
    /// Presence flag for DestOffset. A set value of 0 is still written out and still counts toward
    /// IsInitialized.
    /// </summary>
    private bool hasDestOffset;
    private int destOffset_ = 0;
    public bool HasDestOffset {
      get { return hasDestOffset; }
    }
    public int DestOffset {
      get { return destOffset_; }
    }
    
    /// <summary>
    /// Field number 3. The parser reads it under tag 24, which is (3 &lt;&lt; 3) | 0, and it is the
    /// last known field written.
    /// </summary>
    public const int OutputBufferSizeFieldNumber = 3;
    /// <summary>
    /// Presence flag for OutputBufferSize, tested the same way as the flags of the other two
    /// fields.
    /// </summary>
    private bool hasOutputBufferSize;
    private int outputBufferSize_ = 0;
    public bool HasOutputBufferSize {
      get { return hasOutputBufferSize; }
    }
    public int OutputBufferSize {
      get { return outputBufferSize_; }
    }
    
    /// <summary>
    /// All three fields are required, and the check returns false at the first one that is not set.
    /// A builder given only Length and DestOffset reports false, so Build and BuildParsed refuse to
    /// produce the message. Values are not range-checked, so a negative length still passes.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasLength) return false;
        if (!hasDestOffset) return false;
        if (!hasOutputBufferSize) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the set fields in field-number order, then the unknown fields kept from parsing. A
    /// field whose flag is false is skipped. The output depends on presence, not on values: a set 0
    /// is written, while an unset field produces no bytes at all.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasLength) {
        // Each value is written as a varint after a one-byte tag. Values 0 to 127 take one byte
        // and 128 to 16383 take two. Any negative value takes ten bytes, because int32 varints are
        // sign-extended to 64 bits.
        output.WriteInt32(1, Length);
      }
      if (HasDestOffset) {
        output.WriteInt32(2, DestOffset);
      }
      if (HasOutputBufferSize) {
        output.WriteInt32(3, OutputBufferSize);
      }
      // Writes back, unchanged, the fields this type did not recognize when parsing. Parsing and
      // re-serializing therefore keeps fields whose numbers are outside 1 to 3.
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// Cache for SerializedSize. The value -1 means not yet computed, since a real size is never
    /// negative. The cache stays correct because a message no longer changes once its builder has
    /// handed it out.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Adds up the encoded length of each set field and of the unknown fields, then caches the
    /// total. Example: Create(16, 0, 64) sets all three fields, and each costs one tag byte plus a
    /// one-byte varint, so the total is 2 + 2 + 2 = 6. That is exactly the number of bytes WriteTo
    /// emits.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        // Every call after the first returns the cached value, including a cached 0 for an empty
        // message.
        if (size != -1) return size;
        
        size = 0;
        if (HasLength) {
          // Counts the tag byte plus the varint. Length 300 gives 1 + 2 = 3 bytes, and Length -1
          // gives 1 + 10 = 11.
          size += pb::CodedOutputStream.ComputeInt32Size(1, Length);
        }
        if (HasDestOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DestOffset);
        }
        if (HasOutputBufferSize) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, OutputBufferSize);
        }
        // Unknown fields are included so that this total matches what WriteTo writes.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Every ParseFrom overload follows the same path: a fresh builder, a merge of the input, then
    /// BuildParsed. BuildParsed rejects a result whose IsInitialized is false and reports it as a
    /// parse failure. Input without field 2, for example, fails here; it does not come back with
    /// DestOffset 0.
    /// </summary>
    public static ReadMoreParams ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    /// <summary>
    /// This message declares no extensions. The registry is only passed on to the handling of
    /// unrecognized fields.
    /// </summary>
    public static ReadMoreParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Same path as the ByteString overload, reading from the byte array.
    /// </summary>
    public static ReadMoreParams ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadMoreParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Treats everything left in the stream as one message. Two messages written back to back
    /// without length prefixes would merge into one, with later values replacing earlier ones. Use
    /// ParseDelimitedFrom to read several messages from one stream.
    /// </summary>
    public static ReadMoreParams ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadMoreParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads a varint length prefix, then exactly that many bytes as the message, and leaves the
    /// stream positioned just after it. A 6-byte message is preceded by one length byte, 7 bytes in
    /// all.
    /// </summary>
    public static ReadMoreParams ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ReadMoreParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Reads from an existing CodedInputStream up to its end or its current limit, so the caller
    /// decides where the message stops.
    /// </summary>
    public static ReadMoreParams ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadMoreParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// New builder with all fields unset and no unknown fields.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// Copies this message's set fields and unknown fields into a new builder. This instance is
    /// left unchanged, so a modified copy can be made from a built message.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    /// <summary>
    /// Used by inherited code that needs a builder for this type without knowing the type at
    /// compile time.
    /// </summary>
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Builder pre-filled from prototype through MergeFrom. Fields unset in prototype stay unset,
    /// and passing DefaultInstance gives an empty builder.
    /// </summary>
    public static Builder CreateBuilder(ReadMoreParams prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Runs once, before any static member of this type is used.
    /// </summary>
    static ReadMoreParams() {
      // BuildPartial skips the required-field check, and that is what lets an all-unset instance
      // become the default.
      defaultInstance = new Builder().BuildPartial();
      // Reading ProgrammingMessages.Descriptor makes that class run its static initialization now.
      // The result of the comparison is discarded.
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Mutable front end for the one ReadMoreParams held in result. Its setters write that
    /// message's private fields directly. A builder yields one message: after BuildPartial, result
    /// is null until Clear gives it a new instance.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<ReadMoreParams, Builder> {
      /// <summary>
      /// The instance under construction. Clear replaces it; BuildPartial hands it out and sets
      /// this field to null.
      /// </summary>
      private ReadMoreParams result = new ReadMoreParams();
      
      /// <summary>
      /// Lets inherited fluent methods return this builder as its concrete type.
      /// </summary>
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      /// <summary>
      /// Gives inherited members such as Build and IsInitialized access to the instance being
      /// filled. That is how Build can run the required-field check before it calls BuildPartial.
      /// </summary>
      protected override ReadMoreParams MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Starts over with a new empty instance, dropping both the set fields and the unknown
      /// fields. Because result is replaced rather than reset, this is also how to reuse a builder
      /// after Build.
      /// </summary>
      public override Builder Clear() {
        result = new ReadMoreParams();
        return this;
      }
      
      /// <summary>
      /// Copies the current state into a second builder by merging result into it. Afterwards the
      /// two builders hold different instances and change independently.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      /// <summary>
      /// Same descriptor as the message type, for inherited code that starts from the builder.
      /// </summary>
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.Descriptor; }
      }
      
      /// <summary>
      /// Same shared empty instance that the message type exposes.
      /// </summary>
      public override ReadMoreParams DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns result as it is, without checking required fields, and nulls the field so later
      /// setter calls cannot alter the returned message. A second call throws
      /// InvalidOperationException, and any further setter or getter needs Clear first. Build and
      /// BuildParsed add the IsInitialized check in front of this method.
      /// </summary>
      public override ReadMoreParams BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ReadMoreParams returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// Takes the typed path when other is a ReadMoreParams. Any other message goes to the base
      /// class's general merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ReadMoreParams) {
          return MergeFrom((ReadMoreParams) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Copies each field that other has set, overwriting the builder's value. Fields that other
      /// leaves unset keep their current value. Example: a builder with Length 5 and DestOffset 1,
      /// merged with an other holding only Length 9, ends with Length 9 and DestOffset 1.
      /// </summary>
      public override Builder MergeFrom(ReadMoreParams other) {
        // The shared default has no set fields and no unknown fields, so merging it would change
        // nothing. The reference test skips that work.
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadMoreParams.DefaultInstance) return this;
        if (other.HasLength) {
          // The assignment goes through the Length property, which calls SetLength and so also
          // sets the presence flag.
          Length = other.Length;
        }
        if (other.HasDestOffset) {
          DestOffset = other.DestOffset;
        }
        if (other.HasOutputBufferSize) {
          OutputBufferSize = other.OutputBufferSize;
        }
        // Unknown fields of other are merged into this builder's unknown-field set; they do not
        // replace it.
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      /// <summary>
      /// Without a registry the merge uses an empty one, since this type has no extensions to look
      /// up.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads one tag after another until the input ends. Fields 1 to 3 are stored and anything
      /// else is kept as an unknown field. A field that appears more than once keeps its last
      /// value.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        // Created only when the first unrecognized tag appears, so input with only known fields
        // allocates nothing extra.
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        // ReadTag returns 0 at the end of input, which ends the loop.
        while ((tag = input.ReadTag()) != 0) {
          // Tag 8 is field 1 with wire type 0, that is (1 << 3) | 0. Field 1 sent with another
          // wire type, such as tag 10, does not match here. It is kept as an unknown field and
          // leaves Length unset.
          if (tag == 8) {
            // A later occurrence overwrites an earlier one: two field-1 entries with 4 and then 7
            // leave Length at 7.
            Length = input.ReadInt32();
            continue;
          }
          // Tag 16 is field 2 as a varint.
          if (tag == 16) {
            DestOffset = input.ReadInt32();
            continue;
          }
          // Tag 24 is field 3 as a varint.
          if (tag == 24) {
            OutputBufferSize = input.ReadInt32();
            continue;
          }
          // An end-group tag ends this message early, which happens when it is read as a group
          // inside an enclosing message. Unknown fields collected so far are stored before
          // returning.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // Starts from the unknown fields already present, so earlier ones are kept, not
          // replaced.
          if (unknownFields == null) {
            unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
          }
          // Reads or skips the value that follows the unrecognized tag and records it in
          // unknownFields.
          ParseUnknownField(input, unknownFields, extensionRegistry, tag);
        }
        
        // Stores the collected unknown fields once the input is exhausted. The existing set is
        // left alone when none were seen.
        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      /// <summary>
      /// Reads the flag of the message under construction, so it reflects every setter call and
      /// merge so far.
      /// </summary>
      public bool HasLength {
        get { return result.HasLength; }
      }
      /// <summary>
      /// Assigning this property calls SetLength, which also marks the field present. There is no
      /// way to set the value without setting the flag.
      /// </summary>
      public int Length {
        get { return result.Length; }
        set { SetLength(value); }
      }
      /// <summary>
      /// Marks field 1 present and stores any int, negative values included, then returns this
      /// builder for chaining.
      /// </summary>
      public Builder SetLength(int value) {
        result.hasLength = true;
        result.length_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 1 and restores 0. WriteTo then omits the field, and IsInitialized stays false
      /// until it is set again.
      /// </summary>
      public Builder ClearLength() {
        result.hasLength = false;
        result.length_ = 0;
        return this;
      }
      
      /// <summary>
      /// Same pattern as Length, for field 2.
      /// </summary>
      public bool HasDestOffset {
        get { return result.HasDestOffset; }
      }
      public int DestOffset {
        get { return result.DestOffset; }
        set { SetDestOffset(value); }
      }
      /// <summary>
      /// Marks field 2 present. A value of 0 still counts as set and is still written.
      /// </summary>
      public Builder SetDestOffset(int value) {
        result.hasDestOffset = true;
        result.destOffset_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 2. Until it is set again, the message cannot pass Build.
      /// </summary>
      public Builder ClearDestOffset() {
        result.hasDestOffset = false;
        result.destOffset_ = 0;
        return this;
      }
      
      /// <summary>
      /// Same pattern again, for field 3.
      /// </summary>
      public bool HasOutputBufferSize {
        get { return result.HasOutputBufferSize; }
      }
      public int OutputBufferSize {
        get { return result.OutputBufferSize; }
        set { SetOutputBufferSize(value); }
      }
      /// <summary>
      /// Marks field 3 present with the given value.
      /// </summary>
      public Builder SetOutputBufferSize(int value) {
        result.hasOutputBufferSize = true;
        result.outputBufferSize_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 3 and restores 0.
      /// </summary>
      public Builder ClearOutputBufferSize() {
        result.hasOutputBufferSize = false;
        result.outputBufferSize_ = 0;
        return this;
      }
      
    }
    
    /// <summary>
    /// Builds a complete message in one call. All three required fields are set before Build, so
    /// its IsInitialized check passes. Values are stored as passed; Create(32, 0, 64) yields a
    /// 6-byte message.
    /// </summary>
    public static ReadMoreParams Create(int length, int destOffset, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetLength(length);
      builder.SetDestOffset(destOffset);
      builder.SetOutputBufferSize(outputBufferSize);
      // Build runs the IsInitialized check, then BuildPartial. This local builder is not used
      // again.
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with a required bool under field 1 and a required bytes payload under field 2. It uses
  /// the same builder and parsing pattern as ReadMoreParams. The payload is a ByteString, which
  /// does not change once stored, so messages and builders can share the same payload object
  /// without copying it.
  /// </summary>
  public sealed class ReadResponse : pb::GeneratedMessage<ReadResponse, ReadResponse.Builder> {
    public ReadResponse() { }
    /// <summary>
    /// Shared instance with both fields unset, so it fails IsInitialized.
    /// </summary>
    private static readonly ReadResponse defaultInstance;
    
    public static ReadResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ReadResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ReadResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ReadResponse, ReadResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, read under tag 8 and written with WriteBool.
    /// </summary>
    public const int ReturnValueFieldNumber = 1;
    private bool hasReturnValue;
    /// <summary>
    /// false when the field is unset. HasReturnValue tells an explicit false apart from a missing
    /// field.
    /// </summary>
    private bool returnValue_ = false;
    public bool HasReturnValue {
      get { return hasReturnValue; }
    }
    public bool ReturnValue {
      get { return returnValue_; }
    }
    
    /// <summary>
    /// Field 2, length-delimited, read under tag 18, which is (2 &lt;&lt; 3) | 2.
    /// </summary>
    public const int DataFieldNumber = 2;
    private bool hasData;
    /// <summary>
    /// Holds ByteString.Empty when the field is unset or cleared. An explicitly set empty payload
    /// also reads as Empty, so HasData is the only way to tell the two apart.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public bool HasData {
      get { return hasData; }
    }
    public pb::ByteString Data {
      get { return data_; }
    }
    
    /// <summary>
    /// Both fields are required. A response with ReturnValue false and an empty but set Data is
    /// initialized. One without Data is not, whatever ReturnValue says.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasReturnValue) return false;
        if (!hasData) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes ReturnValue, then Data, then the unknown fields, each only if present.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasReturnValue) {
        // A bool takes one varint byte, 0 or 1, after tag 8.
        output.WriteBool(1, ReturnValue);
      }
      if (HasData) {
        // Writes tag 18, then the payload length as a varint, then the raw bytes.
        output.WriteBytes(2, Data);
      }
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 means the size has not been computed yet.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: ReturnValue true with 100 data bytes gives 2 + (1 + 1 + 100) = 104 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasReturnValue) {
          // Always 2 bytes for this field: one tag byte and one value byte.
          size += pb::CodedOutputStream.ComputeBoolSize(1, ReturnValue);
        }
        if (HasData) {
          // Tag byte, varint length, then the bytes. A 200-byte payload costs 1 + 2 + 200 = 203,
          // because the length 200 needs a two-byte varint.
          size += pb::CodedOutputStream.ComputeBytesSize(2, Data);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete response. BuildParsed fails it if either field is missing.
    /// </summary>
    public static ReadResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ReadResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the stream to its end as a single response.
    /// </summary>
    public static ReadResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Length-prefixed form, for reading one response among several on a stream.
    /// </summary>
    public static ReadResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ReadResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ReadResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Builder seeded with prototype's set fields. The Data assignment in MergeFrom passes the same
    /// ByteString reference, so the payload is shared.
    /// </summary>
    public static Builder CreateBuilder(ReadResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Creates the all-unset default after making ProgrammingMessages initialize.
    /// </summary>
    static ReadResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one ReadResponse, with the same single-use rule as the other builders here:
    /// BuildPartial hands out result and leaves null behind until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<ReadResponse, Builder> {
      private ReadResponse result = new ReadResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ReadResponse MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Replaces result with a new empty response, unknown fields included.
      /// </summary>
      public override Builder Clear() {
        result = new ReadResponse();
        return this;
      }
      
      /// <summary>
      /// Second builder with the same values. Both builders share the same Data payload object.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse.Descriptor; }
      }
      
      public override ReadResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// No required-field check here; Build and BuildParsed add it. A second call throws.
      /// </summary>
      public override ReadResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ReadResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// Typed merge for a ReadResponse, base-class merge for anything else.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ReadResponse) {
          return MergeFrom((ReadResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each field that other has set. Data is replaced, not appended: merging a
      /// 4-byte payload into a builder holding 10 bytes leaves just the 4 bytes.
      /// </summary>
      public override Builder MergeFrom(ReadResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadResponse.DefaultInstance) return this;
        if (other.HasReturnValue) {
          ReturnValue = other.ReturnValue;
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
          // Tag 8 is field 1 as a varint. ReadBool treats any nonzero value as true.
          if (tag == 8) {
            ReturnValue = input.ReadBool();
            continue;
          }
          // Tag 18 is field 2 with wire type 2, length-delimited.
          if (tag == 18) {
            // A second field-2 entry replaces the first payload; it is not concatenated to it.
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
      
      /// <summary>
      /// Presence of field 1 in the response under construction.
      /// </summary>
      public bool HasReturnValue {
        get { return result.HasReturnValue; }
      }
      public bool ReturnValue {
        get { return result.ReturnValue; }
        set { SetReturnValue(value); }
      }
      /// <summary>
      /// Marks field 1 present. false counts as set just as true does.
      /// </summary>
      public Builder SetReturnValue(bool value) {
        result.hasReturnValue = true;
        result.returnValue_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 1 and restores false.
      /// </summary>
      public Builder ClearReturnValue() {
        result.hasReturnValue = false;
        result.returnValue_ = false;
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
      /// Rejects null by throwing, so HasData never marks a null payload. An empty ByteString is
      /// accepted and counts as set.
      /// </summary>
      public Builder SetData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasData = true;
        result.data_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 2 and restores ByteString.Empty.
      /// </summary>
      public Builder ClearData() {
        result.hasData = false;
        result.data_ = pb::ByteString.Empty;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message with four required fields: int32 values under fields 1 to 3 and a bytes payload under
  /// field 4. Create copies a byte array into the payload. The int fields are stored exactly as
  /// passed, with no check against the payload's length.
  /// </summary>
  public sealed class WriteParams : pb::GeneratedMessage<WriteParams, WriteParams.Builder> {
    public WriteParams() { }
    private static readonly WriteParams defaultInstance;
    
    public static WriteParams DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteParams DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteParams ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteParams, WriteParams.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteParams__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, read under tag 8.
    /// </summary>
    public const int AddressFieldNumber = 1;
    private bool hasAddress;
    /// <summary>
    /// 0 when unset; HasAddress tells an explicit 0 apart.
    /// </summary>
    private int address_ = 0;
    public bool HasAddress {
      get { return hasAddress; }
    }
    public int Address {
      get { return address_; }
    }
    
    /// <summary>
    /// Field 2, read under tag 16.
    /// </summary>
    public const int LengthFieldNumber = 2;
    private bool hasLength;
    private int length_ = 0;
    public bool HasLength {
      get { return hasLength; }
    }
    public int Length {
      get { return length_; }
    }
    
    /// <summary>
    /// Field 3, read under tag 24.
    /// </summary>
    public const int SourceOffsetFieldNumber = 3;
    private bool hasSourceOffset;
    private int sourceOffset_ = 0;
    public bool HasSourceOffset {
      get { return hasSourceOffset; }
    }
    public int SourceOffset {
      get { return sourceOffset_; }
    }
    
    /// <summary>
    /// Field 4, read under tag 34, which is (4 &lt;&lt; 3) | 2, length-delimited.
    /// </summary>
    public const int DataFieldNumber = 4;
    private bool hasData;
    /// <summary>
    /// Holds ByteString.Empty when unset. Use HasData to tell an explicitly empty payload from a
    /// missing one.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public bool HasData {
      get { return hasData; }
    }
    public pb::ByteString Data {
      get { return data_; }
    }
    
    /// <summary>
    /// All four fields are required, and the check stops at the first unset one. Data may be empty,
    /// as long as it was set.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasAddress) return false;
        if (!hasLength) return false;
        if (!hasSourceOffset) return false;
        if (!hasData) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes Address, Length, SourceOffset and Data in field order, each only if present, then the
    /// unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasAddress) {
        output.WriteInt32(1, Address);
      }
      if (HasLength) {
        output.WriteInt32(2, Length);
      }
      if (HasSourceOffset) {
        output.WriteInt32(3, SourceOffset);
      }
      if (HasData) {
        // Tag 34, then the varint length, then the payload bytes.
        output.WriteBytes(4, Data);
      }
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 marks the size as not yet computed.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Create(4096, 8, 0, eight bytes). Address 4096 needs a two-byte varint, so it costs
    /// 3. Length 8 and SourceOffset 0 cost 2 each. Data costs 1 + 1 + 8 = 10. The total is 17.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasAddress) {
          // A negative Address would cost 11 bytes here: the tag plus a ten-byte varint.
          size += pb::CodedOutputStream.ComputeInt32Size(1, Address);
        }
        if (HasLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, Length);
        }
        if (HasSourceOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, SourceOffset);
        }
        if (HasData) {
          size += pb::CodedOutputStream.ComputeBytesSize(4, Data);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses one complete WriteParams. BuildParsed rejects it if any of the four fields is
    /// missing.
    /// </summary>
    public static WriteParams ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteParams ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads the whole rest of the stream as one message.
    /// </summary>
    public static WriteParams ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed message and leaves the stream just after it.
    /// </summary>
    public static WriteParams ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteParams ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Builder seeded with prototype's set fields. The Data payload is shared by reference.
    /// </summary>
    public static Builder CreateBuilder(WriteParams prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default is the all-unset instance. Touching ProgrammingMessages.Descriptor initializes
    /// that class first.
    /// </summary>
    static WriteParams() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one WriteParams. It is single-use between Clear calls.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<WriteParams, Builder> {
      private WriteParams result = new WriteParams();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteParams MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// New empty message, discarding both fields and unknown fields.
      /// </summary>
      public override Builder Clear() {
        result = new WriteParams();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.Descriptor; }
      }
      
      public override WriteParams DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.DefaultInstance; }
      }
      
      /// <summary>
      /// Returns result without checking required fields and nulls it. A second call throws.
      /// </summary>
      public override WriteParams BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteParams returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteParams) {
          return MergeFrom((WriteParams) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites each field that other has set. The Data payload is replaced as a whole, not
      /// merged byte by byte.
      /// </summary>
      public override Builder MergeFrom(WriteParams other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteParams.DefaultInstance) return this;
        if (other.HasAddress) {
          Address = other.Address;
        }
        if (other.HasLength) {
          Length = other.Length;
        }
        if (other.HasSourceOffset) {
          SourceOffset = other.SourceOffset;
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
      
      /// <summary>
      /// Parses tags 8, 16, 24 and 34 into fields 1 to 4. Everything else becomes an unknown field,
      /// and the last occurrence of a repeated field wins.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            Address = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            Length = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            SourceOffset = input.ReadInt32();
            continue;
          }
          // Tag 34 is field 4, length-delimited.
          if (tag == 34) {
            Data = input.ReadBytes();
            continue;
          }
          // An end-group tag ends this message when it is being read as a group.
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
      
      public bool HasAddress {
        get { return result.HasAddress; }
      }
      public int Address {
        get { return result.Address; }
        set { SetAddress(value); }
      }
      /// <summary>
      /// Accepts any int, negatives included, and marks field 1 present.
      /// </summary>
      public Builder SetAddress(int value) {
        result.hasAddress = true;
        result.address_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 1; Build then fails until it is set again.
      /// </summary>
      public Builder ClearAddress() {
        result.hasAddress = false;
        result.address_ = 0;
        return this;
      }
      
      public bool HasLength {
        get { return result.HasLength; }
      }
      public int Length {
        get { return result.Length; }
        set { SetLength(value); }
      }
      public Builder SetLength(int value) {
        result.hasLength = true;
        result.length_ = value;
        return this;
      }
      public Builder ClearLength() {
        result.hasLength = false;
        result.length_ = 0;
        return this;
      }
      
      public bool HasSourceOffset {
        get { return result.HasSourceOffset; }
      }
      public int SourceOffset {
        get { return result.SourceOffset; }
        set { SetSourceOffset(value); }
      }
      public Builder SetSourceOffset(int value) {
        result.hasSourceOffset = true;
        result.sourceOffset_ = value;
        return this;
      }
      public Builder ClearSourceOffset() {
        result.hasSourceOffset = false;
        result.sourceOffset_ = 0;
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
      /// Rejects a null payload. An empty one is accepted and counts as set.
      /// </summary>
      public Builder SetData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasData = true;
        result.data_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 4 and restores the empty payload.
      /// </summary>
      public Builder ClearData() {
        result.hasData = false;
        result.data_ = pb::ByteString.Empty;
        return this;
      }
      
    }
    
    /// <summary>
    /// One-call constructor. All four fields are set before Build, so the required check passes.
    /// </summary>
    public static WriteParams Create(int address, int length, int sourceOffset, byte[] data) {
      var builder = CreateBuilder();
      builder.SetAddress(address);
      builder.SetLength(length);
      builder.SetSourceOffset(sourceOffset);
      // ByteString.CopyFrom copies the whole array, so later changes to the caller's array do not
      // reach the message. length and sourceOffset are stored separately and do not trim the copy.
      builder.SetData(pb::ByteString.CopyFrom(data));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with seven required fields: int32 values under fields 1 to 3 and 5 to 7, and a bytes
  /// payload under field 4. The numbering matters when comparing it with WriteWithReadParams2,
  /// which puts ReadAddress at field 5 and moves the last three fields up by one.
  /// </summary>
  public sealed class WriteWithReadParams1 : pb::GeneratedMessage<WriteWithReadParams1, WriteWithReadParams1.Builder> {
    public WriteWithReadParams1() { }
    private static readonly WriteWithReadParams1 defaultInstance;
    
    public static WriteWithReadParams1 DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteWithReadParams1 DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteWithReadParams1 ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteWithReadParams1, WriteWithReadParams1.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams1__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, tag 8.
    /// </summary>
    public const int WriteAddressFieldNumber = 1;
    private bool hasWriteAddress;
    private int writeAddress_ = 0;
    public bool HasWriteAddress {
      get { return hasWriteAddress; }
    }
    public int WriteAddress {
      get { return writeAddress_; }
    }
    
    /// <summary>
    /// Field 2, tag 16.
    /// </summary>
    public const int ReqLengthFieldNumber = 2;
    private bool hasReqLength;
    private int reqLength_ = 0;
    public bool HasReqLength {
      get { return hasReqLength; }
    }
    public int ReqLength {
      get { return reqLength_; }
    }
    
    /// <summary>
    /// Field 3, tag 24.
    /// </summary>
    public const int ReqDataOffsetFieldNumber = 3;
    private bool hasReqDataOffset;
    private int reqDataOffset_ = 0;
    public bool HasReqDataOffset {
      get { return hasReqDataOffset; }
    }
    public int ReqDataOffset {
      get { return reqDataOffset_; }
    }
    
    /// <summary>
    /// Field 4, tag 34, length-delimited.
    /// </summary>
    public const int ReqDataFieldNumber = 4;
    private bool hasReqData;
    /// <summary>
    /// Empty when unset; HasReqData tells an explicitly empty payload apart.
    /// </summary>
    private pb::ByteString reqData_ = pb::ByteString.Empty;
    public bool HasReqData {
      get { return hasReqData; }
    }
    public pb::ByteString ReqData {
      get { return reqData_; }
    }
    
    /// <summary>
    /// Field 5, tag 40, which is (5 &lt;&lt; 3) | 0.
    /// </summary>
    public const int RespLengthFieldNumber = 5;
    private bool hasRespLength;
    private int respLength_ = 0;
    public bool HasRespLength {
      get { return hasRespLength; }
    }
    public int RespLength {
      get { return respLength_; }
    }
    
    /// <summary>
    /// Field 6, tag 48.
    /// </summary>
    public const int RespDataOffsetFieldNumber = 6;
    private bool hasRespDataOffset;
    private int respDataOffset_ = 0;
    public bool HasRespDataOffset {
      get { return hasRespDataOffset; }
    }
    public int RespDataOffset {
      get { return respDataOffset_; }
    }
    
    /// <summary>
    /// Field 7, tag 56.
    /// </summary>
    public const int OutputBufferSizeFieldNumber = 7;
    private bool hasOutputBufferSize;
    private int outputBufferSize_ = 0;
    public bool HasOutputBufferSize {
      get { return hasOutputBufferSize; }
    }
    public int OutputBufferSize {
      get { return outputBufferSize_; }
    }
    
    /// <summary>
    /// All seven fields are required and are checked in field order. The first unset one makes the
    /// result false.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasWriteAddress) return false;
        if (!hasReqLength) return false;
        if (!hasReqDataOffset) return false;
        if (!hasReqData) return false;
        if (!hasRespLength) return false;
        if (!hasRespDataOffset) return false;
        if (!hasOutputBufferSize) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the seven fields in number order, skipping unset ones, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasWriteAddress) {
        output.WriteInt32(1, WriteAddress);
      }
      if (HasReqLength) {
        output.WriteInt32(2, ReqLength);
      }
      if (HasReqDataOffset) {
        output.WriteInt32(3, ReqDataOffset);
      }
      if (HasReqData) {
        // ReqData goes out fourth, between ReqDataOffset and RespLength. Output follows
        // field-number order, not any grouping by name.
        output.WriteBytes(4, ReqData);
      }
      if (HasRespLength) {
        output.WriteInt32(5, RespLength);
      }
      if (HasRespDataOffset) {
        output.WriteInt32(6, RespDataOffset);
      }
      if (HasOutputBufferSize) {
        output.WriteInt32(7, OutputBufferSize);
      }
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// Size cache; -1 until first computed.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Create(0, 4, 0, four bytes, 16, 0, 64). The six int fields hold one-byte values,
    /// giving 6 × 2 = 12. ReqData costs 1 + 1 + 4 = 6. The total is 18.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasWriteAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, WriteAddress);
        }
        if (HasReqLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, ReqLength);
        }
        if (HasReqDataOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, ReqDataOffset);
        }
        if (HasReqData) {
          // Tag, varint length and payload bytes.
          size += pb::CodedOutputStream.ComputeBytesSize(4, ReqData);
        }
        if (HasRespLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(5, RespLength);
        }
        if (HasRespDataOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(6, RespDataOffset);
        }
        if (HasOutputBufferSize) {
          size += pb::CodedOutputStream.ComputeInt32Size(7, OutputBufferSize);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete message. BuildParsed fails when any of the seven fields is missing.
    /// </summary>
    public static WriteWithReadParams1 ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams1 ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams1 ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams1 ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Treats the rest of the stream as this single message.
    /// </summary>
    public static WriteWithReadParams1 ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams1 ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed message.
    /// </summary>
    public static WriteWithReadParams1 ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteWithReadParams1 ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteWithReadParams1 ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams1 ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Builder copied from prototype's set fields; the payload object is shared.
    /// </summary>
    public static Builder CreateBuilder(WriteWithReadParams1 prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Creates the all-unset default after making ProgrammingMessages initialize.
    /// </summary>
    static WriteWithReadParams1() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one WriteWithReadParams1, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<WriteWithReadParams1, Builder> {
      private WriteWithReadParams1 result = new WriteWithReadParams1();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteWithReadParams1 MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteWithReadParams1();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.Descriptor; }
      }
      
      public override WriteWithReadParams1 DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.DefaultInstance; }
      }
      
      /// <summary>
      /// No required-field check. Nulling result keeps the returned message from changing
      /// afterwards.
      /// </summary>
      public override WriteWithReadParams1 BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteWithReadParams1 returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteWithReadParams1) {
          return MergeFrom((WriteWithReadParams1) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites field by field with whatever other has set. ReqData is replaced, not appended.
      /// </summary>
      public override Builder MergeFrom(WriteWithReadParams1 other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams1.DefaultInstance) return this;
        if (other.HasWriteAddress) {
          WriteAddress = other.WriteAddress;
        }
        if (other.HasReqLength) {
          ReqLength = other.ReqLength;
        }
        if (other.HasReqDataOffset) {
          ReqDataOffset = other.ReqDataOffset;
        }
        if (other.HasReqData) {
          ReqData = other.ReqData;
        }
        if (other.HasRespLength) {
          RespLength = other.RespLength;
        }
        if (other.HasRespDataOffset) {
          RespDataOffset = other.RespDataOffset;
        }
        if (other.HasOutputBufferSize) {
          OutputBufferSize = other.OutputBufferSize;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tags 8, 16, 24, 34, 40, 48 and 56 map to fields 1 to 7. A tag with the right field number
      /// but a different wire type is kept as an unknown field.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            WriteAddress = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            ReqLength = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            ReqDataOffset = input.ReadInt32();
            continue;
          }
          // Tag 34 is field 4, length-delimited.
          if (tag == 34) {
            ReqData = input.ReadBytes();
            continue;
          }
          // Tag 40 is field 5. In WriteWithReadParams2 the same tag means ReadAddress, so bytes
          // written as this type and parsed as that one put RespLength into ReadAddress.
          if (tag == 40) {
            RespLength = input.ReadInt32();
            continue;
          }
          // Tag 48 is field 6.
          if (tag == 48) {
            RespDataOffset = input.ReadInt32();
            continue;
          }
          // Tag 56 is field 7.
          if (tag == 56) {
            OutputBufferSize = input.ReadInt32();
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
      
      public bool HasWriteAddress {
        get { return result.HasWriteAddress; }
      }
      public int WriteAddress {
        get { return result.WriteAddress; }
        set { SetWriteAddress(value); }
      }
      /// <summary>
      /// Stores any int as the write address and marks field 1 present.
      /// </summary>
      public Builder SetWriteAddress(int value) {
        result.hasWriteAddress = true;
        result.writeAddress_ = value;
        return this;
      }
      public Builder ClearWriteAddress() {
        result.hasWriteAddress = false;
        result.writeAddress_ = 0;
        return this;
      }
      
      public bool HasReqLength {
        get { return result.HasReqLength; }
      }
      public int ReqLength {
        get { return result.ReqLength; }
        set { SetReqLength(value); }
      }
      public Builder SetReqLength(int value) {
        result.hasReqLength = true;
        result.reqLength_ = value;
        return this;
      }
      public Builder ClearReqLength() {
        result.hasReqLength = false;
        result.reqLength_ = 0;
        return this;
      }
      
      public bool HasReqDataOffset {
        get { return result.HasReqDataOffset; }
      }
      public int ReqDataOffset {
        get { return result.ReqDataOffset; }
        set { SetReqDataOffset(value); }
      }
      public Builder SetReqDataOffset(int value) {
        result.hasReqDataOffset = true;
        result.reqDataOffset_ = value;
        return this;
      }
      public Builder ClearReqDataOffset() {
        result.hasReqDataOffset = false;
        result.reqDataOffset_ = 0;
        return this;
      }
      
      public bool HasReqData {
        get { return result.HasReqData; }
      }
      public pb::ByteString ReqData {
        get { return result.ReqData; }
        set { SetReqData(value); }
      }
      /// <summary>
      /// Rejects null; an empty payload is accepted.
      /// </summary>
      public Builder SetReqData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasReqData = true;
        result.reqData_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 4 and restores the empty payload.
      /// </summary>
      public Builder ClearReqData() {
        result.hasReqData = false;
        result.reqData_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasRespLength {
        get { return result.HasRespLength; }
      }
      public int RespLength {
        get { return result.RespLength; }
        set { SetRespLength(value); }
      }
      public Builder SetRespLength(int value) {
        result.hasRespLength = true;
        result.respLength_ = value;
        return this;
      }
      public Builder ClearRespLength() {
        result.hasRespLength = false;
        result.respLength_ = 0;
        return this;
      }
      
      public bool HasRespDataOffset {
        get { return result.HasRespDataOffset; }
      }
      public int RespDataOffset {
        get { return result.RespDataOffset; }
        set { SetRespDataOffset(value); }
      }
      public Builder SetRespDataOffset(int value) {
        result.hasRespDataOffset = true;
        result.respDataOffset_ = value;
        return this;
      }
      public Builder ClearRespDataOffset() {
        result.hasRespDataOffset = false;
        result.respDataOffset_ = 0;
        return this;
      }
      
      public bool HasOutputBufferSize {
        get { return result.HasOutputBufferSize; }
      }
      public int OutputBufferSize {
        get { return result.OutputBufferSize; }
        set { SetOutputBufferSize(value); }
      }
      public Builder SetOutputBufferSize(int value) {
        result.hasOutputBufferSize = true;
        result.outputBufferSize_ = value;
        return this;
      }
      public Builder ClearOutputBufferSize() {
        result.hasOutputBufferSize = false;
        result.outputBufferSize_ = 0;
        return this;
      }
      
    }
    
    /// <summary>
    /// Sets all seven fields, copying reqData into a new ByteString, and builds. Every required
    /// field is set, so Build's check passes. No relation between reqLength, reqDataOffset and
    /// reqData.Length is enforced; each value is stored as passed.
    /// </summary>
    public static WriteWithReadParams1 Create(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respLength, int respDataOffset, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetWriteAddress(writeAddress);
      builder.SetReqLength(reqLength);
      builder.SetReqDataOffset(reqDataOffset);
      builder.SetReqData(pb::ByteString.CopyFrom(reqData));
      builder.SetRespLength(respLength);
      builder.SetRespDataOffset(respDataOffset);
      builder.SetOutputBufferSize(outputBufferSize);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with eight required fields: int32 values under fields 1 to 3 and 5 to 8, and bytes
  /// under field 4. Compared with WriteWithReadParams1, it adds ReadAddress as field 5 and moves
  /// RespLength, RespDataOffset and OutputBufferSize to fields 6, 7 and 8.
  /// </summary>
  public sealed class WriteWithReadParams2 : pb::GeneratedMessage<WriteWithReadParams2, WriteWithReadParams2.Builder> {
    public WriteWithReadParams2() { }
    private static readonly WriteWithReadParams2 defaultInstance;
    
    public static WriteWithReadParams2 DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteWithReadParams2 DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteWithReadParams2 ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteWithReadParams2, WriteWithReadParams2.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, tag 8.
    /// </summary>
    public const int WriteAddressFieldNumber = 1;
    private bool hasWriteAddress;
    private int writeAddress_ = 0;
    public bool HasWriteAddress {
      get { return hasWriteAddress; }
    }
    public int WriteAddress {
      get { return writeAddress_; }
    }
    
    public const int ReqLengthFieldNumber = 2;
    private bool hasReqLength;
    private int reqLength_ = 0;
    public bool HasReqLength {
      get { return hasReqLength; }
    }
    public int ReqLength {
      get { return reqLength_; }
    }
    
    public const int ReqDataOffsetFieldNumber = 3;
    private bool hasReqDataOffset;
    private int reqDataOffset_ = 0;
    public bool HasReqDataOffset {
      get { return hasReqDataOffset; }
    }
    public int ReqDataOffset {
      get { return reqDataOffset_; }
    }
    
    /// <summary>
    /// Field 4, tag 34; empty when unset.
    /// </summary>
    public const int ReqDataFieldNumber = 4;
    private bool hasReqData;
    private pb::ByteString reqData_ = pb::ByteString.Empty;
    public bool HasReqData {
      get { return hasReqData; }
    }
    public pb::ByteString ReqData {
      get { return reqData_; }
    }
    
    /// <summary>
    /// Field 5, tag 40. This is the number WriteWithReadParams1 uses for RespLength.
    /// </summary>
    public const int ReadAddressFieldNumber = 5;
    private bool hasReadAddress;
    private int readAddress_ = 0;
    public bool HasReadAddress {
      get { return hasReadAddress; }
    }
    public int ReadAddress {
      get { return readAddress_; }
    }
    
    /// <summary>
    /// Field 6, tag 48.
    /// </summary>
    public const int RespLengthFieldNumber = 6;
    private bool hasRespLength;
    private int respLength_ = 0;
    public bool HasRespLength {
      get { return hasRespLength; }
    }
    public int RespLength {
      get { return respLength_; }
    }
    
    /// <summary>
    /// Field 7, tag 56.
    /// </summary>
    public const int RespDataOffsetFieldNumber = 7;
    private bool hasRespDataOffset;
    private int respDataOffset_ = 0;
    public bool HasRespDataOffset {
      get { return hasRespDataOffset; }
    }
    public int RespDataOffset {
      get { return respDataOffset_; }
    }
    
    /// <summary>
    /// Field 8, tag 64, which is (8 &lt;&lt; 3) | 0.
    /// </summary>
    public const int OutputBufferSizeFieldNumber = 8;
    private bool hasOutputBufferSize;
    private int outputBufferSize_ = 0;
    public bool HasOutputBufferSize {
      get { return hasOutputBufferSize; }
    }
    public int OutputBufferSize {
      get { return outputBufferSize_; }
    }
    
    /// <summary>
    /// All eight fields are required.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasWriteAddress) return false;
        if (!hasReqLength) return false;
        if (!hasReqDataOffset) return false;
        if (!hasReqData) return false;
        if (!hasReadAddress) return false;
        if (!hasRespLength) return false;
        if (!hasRespDataOffset) return false;
        if (!hasOutputBufferSize) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes fields 1 to 8 in order, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasWriteAddress) {
        output.WriteInt32(1, WriteAddress);
      }
      if (HasReqLength) {
        output.WriteInt32(2, ReqLength);
      }
      if (HasReqDataOffset) {
        output.WriteInt32(3, ReqDataOffset);
      }
      if (HasReqData) {
        output.WriteBytes(4, ReqData);
      }
      if (HasReadAddress) {
        output.WriteInt32(5, ReadAddress);
      }
      if (HasRespLength) {
        output.WriteInt32(6, RespLength);
      }
      if (HasRespDataOffset) {
        output.WriteInt32(7, RespDataOffset);
      }
      if (HasOutputBufferSize) {
        output.WriteInt32(8, OutputBufferSize);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Create(0, 4, 0, four bytes, 128, 16, 0, 64). ReadAddress 128 needs a two-byte
    /// varint, so it costs 3. The other six int fields cost 2 each, 12 in all, and ReqData costs 6.
    /// The total is 21.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasWriteAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, WriteAddress);
        }
        if (HasReqLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, ReqLength);
        }
        if (HasReqDataOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, ReqDataOffset);
        }
        if (HasReqData) {
          size += pb::CodedOutputStream.ComputeBytesSize(4, ReqData);
        }
        if (HasReadAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(5, ReadAddress);
        }
        if (HasRespLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(6, RespLength);
        }
        if (HasRespDataOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(7, RespDataOffset);
        }
        if (HasOutputBufferSize) {
          size += pb::CodedOutputStream.ComputeInt32Size(8, OutputBufferSize);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete message. BuildParsed fails when any of the eight fields is absent.
    /// </summary>
    public static WriteWithReadParams2 ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams2 ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams2 ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams2 ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one message.
    /// </summary>
    public static WriteWithReadParams2 ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams2 ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed message.
    /// </summary>
    public static WriteWithReadParams2 ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteWithReadParams2 ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteWithReadParams2 ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams2 ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Builder seeded with prototype's set fields.
    /// </summary>
    public static Builder CreateBuilder(WriteWithReadParams2 prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static WriteWithReadParams2() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one WriteWithReadParams2, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<WriteWithReadParams2, Builder> {
      private WriteWithReadParams2 result = new WriteWithReadParams2();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteWithReadParams2 MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteWithReadParams2();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.Descriptor; }
      }
      
      public override WriteWithReadParams2 DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without checking required fields; a second call throws.
      /// </summary>
      public override WriteWithReadParams2 BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteWithReadParams2 returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteWithReadParams2) {
          return MergeFrom((WriteWithReadParams2) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each field that other has set.
      /// </summary>
      public override Builder MergeFrom(WriteWithReadParams2 other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.DefaultInstance) return this;
        if (other.HasWriteAddress) {
          WriteAddress = other.WriteAddress;
        }
        if (other.HasReqLength) {
          ReqLength = other.ReqLength;
        }
        if (other.HasReqDataOffset) {
          ReqDataOffset = other.ReqDataOffset;
        }
        if (other.HasReqData) {
          ReqData = other.ReqData;
        }
        if (other.HasReadAddress) {
          ReadAddress = other.ReadAddress;
        }
        if (other.HasRespLength) {
          RespLength = other.RespLength;
        }
        if (other.HasRespDataOffset) {
          RespDataOffset = other.RespDataOffset;
        }
        if (other.HasOutputBufferSize) {
          OutputBufferSize = other.OutputBufferSize;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tags 8 to 64 in steps of 8 map to fields 1 to 8. The exception is field 4, which arrives
      /// as tag 34 because it is length-delimited.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            WriteAddress = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            ReqLength = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            ReqDataOffset = input.ReadInt32();
            continue;
          }
          if (tag == 34) {
            ReqData = input.ReadBytes();
            continue;
          }
          // Tag 40 is ReadAddress here; a WriteWithReadParams1 sender puts RespLength under the
          // same tag.
          if (tag == 40) {
            ReadAddress = input.ReadInt32();
            continue;
          }
          if (tag == 48) {
            RespLength = input.ReadInt32();
            continue;
          }
          if (tag == 56) {
            RespDataOffset = input.ReadInt32();
            continue;
          }
          // Tag 64 is field 8.
          if (tag == 64) {
            OutputBufferSize = input.ReadInt32();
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
      
      public bool HasWriteAddress {
        get { return result.HasWriteAddress; }
      }
      public int WriteAddress {
        get { return result.WriteAddress; }
        set { SetWriteAddress(value); }
      }
      public Builder SetWriteAddress(int value) {
        result.hasWriteAddress = true;
        result.writeAddress_ = value;
        return this;
      }
      public Builder ClearWriteAddress() {
        result.hasWriteAddress = false;
        result.writeAddress_ = 0;
        return this;
      }
      
      public bool HasReqLength {
        get { return result.HasReqLength; }
      }
      public int ReqLength {
        get { return result.ReqLength; }
        set { SetReqLength(value); }
      }
      public Builder SetReqLength(int value) {
        result.hasReqLength = true;
        result.reqLength_ = value;
        return this;
      }
      public Builder ClearReqLength() {
        result.hasReqLength = false;
        result.reqLength_ = 0;
        return this;
      }
      
      public bool HasReqDataOffset {
        get { return result.HasReqDataOffset; }
      }
      public int ReqDataOffset {
        get { return result.ReqDataOffset; }
        set { SetReqDataOffset(value); }
      }
      public Builder SetReqDataOffset(int value) {
        result.hasReqDataOffset = true;
        result.reqDataOffset_ = value;
        return this;
      }
      public Builder ClearReqDataOffset() {
        result.hasReqDataOffset = false;
        result.reqDataOffset_ = 0;
        return this;
      }
      
      public bool HasReqData {
        get { return result.HasReqData; }
      }
      public pb::ByteString ReqData {
        get { return result.ReqData; }
        set { SetReqData(value); }
      }
      public Builder SetReqData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasReqData = true;
        result.reqData_ = value;
        return this;
      }
      public Builder ClearReqData() {
        result.hasReqData = false;
        result.reqData_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasReadAddress {
        get { return result.HasReadAddress; }
      }
      public int ReadAddress {
        get { return result.ReadAddress; }
        set { SetReadAddress(value); }
      }
      /// <summary>
      /// Marks field 5 present with the given read address.
      /// </summary>
      public Builder SetReadAddress(int value) {
        result.hasReadAddress = true;
        result.readAddress_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 5, so Build fails until it is set again.
      /// </summary>
      public Builder ClearReadAddress() {
        result.hasReadAddress = false;
        result.readAddress_ = 0;
        return this;
      }
      
      public bool HasRespLength {
        get { return result.HasRespLength; }
      }
      public int RespLength {
        get { return result.RespLength; }
        set { SetRespLength(value); }
      }
      public Builder SetRespLength(int value) {
        result.hasRespLength = true;
        result.respLength_ = value;
        return this;
      }
      public Builder ClearRespLength() {
        result.hasRespLength = false;
        result.respLength_ = 0;
        return this;
      }
      
      public bool HasRespDataOffset {
        get { return result.HasRespDataOffset; }
      }
      public int RespDataOffset {
        get { return result.RespDataOffset; }
        set { SetRespDataOffset(value); }
      }
      public Builder SetRespDataOffset(int value) {
        result.hasRespDataOffset = true;
        result.respDataOffset_ = value;
        return this;
      }
      public Builder ClearRespDataOffset() {
        result.hasRespDataOffset = false;
        result.respDataOffset_ = 0;
        return this;
      }
      
      public bool HasOutputBufferSize {
        get { return result.HasOutputBufferSize; }
      }
      public int OutputBufferSize {
        get { return result.OutputBufferSize; }
        set { SetOutputBufferSize(value); }
      }
      public Builder SetOutputBufferSize(int value) {
        result.hasOutputBufferSize = true;
        result.outputBufferSize_ = value;
        return this;
      }
      public Builder ClearOutputBufferSize() {
        result.hasOutputBufferSize = false;
        result.outputBufferSize_ = 0;
        return this;
      }
      
    }
    
    /// <summary>
    /// Sets all eight fields in field order, copying reqData, and builds. None is left unset, so
    /// Build's required check passes.
    /// </summary>
    public static WriteWithReadParams2 Create(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int readAddress, int respLength, int respDataOffset, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetWriteAddress(writeAddress);
      builder.SetReqLength(reqLength);
      builder.SetReqDataOffset(reqDataOffset);
      builder.SetReqData(pb::ByteString.CopyFrom(reqData));
      builder.SetReadAddress(readAddress);
      builder.SetRespLength(respLength);
      builder.SetRespDataOffset(respDataOffset);
      builder.SetOutputBufferSize(outputBufferSize);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with six required fields: int32 under fields 1 to 3, bytes under field 4, and int32
  /// under fields 5 and 6. It has no response length; RespDataOffset sits at field 5 and
  /// OutputBufferSize at field 6.
  /// </summary>
  public sealed class WriteWithStatusParams : pb::GeneratedMessage<WriteWithStatusParams, WriteWithStatusParams.Builder> {
    public WriteWithStatusParams() { }
    private static readonly WriteWithStatusParams defaultInstance;
    
    public static WriteWithStatusParams DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override WriteWithStatusParams DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override WriteWithStatusParams ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteWithStatusParams, WriteWithStatusParams.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams__FieldAccessorTable; }
    }
    
    public const int WriteAddressFieldNumber = 1;
    private bool hasWriteAddress;
    private int writeAddress_ = 0;
    public bool HasWriteAddress {
      get { return hasWriteAddress; }
    }
    public int WriteAddress {
      get { return writeAddress_; }
    }
    
    public const int ReqLengthFieldNumber = 2;
    private bool hasReqLength;
    private int reqLength_ = 0;
    public bool HasReqLength {
      get { return hasReqLength; }
    }
    public int ReqLength {
      get { return reqLength_; }
    }
    
    public const int ReqDataOffsetFieldNumber = 3;
    private bool hasReqDataOffset;
    private int reqDataOffset_ = 0;
    public bool HasReqDataOffset {
      get { return hasReqDataOffset; }
    }
    public int ReqDataOffset {
      get { return reqDataOffset_; }
    }
    
    public const int ReqDataFieldNumber = 4;
    private bool hasReqData;
    private pb::ByteString reqData_ = pb::ByteString.Empty;
    public bool HasReqData {
      get { return hasReqData; }
    }
    public pb::ByteString ReqData {
      get { return reqData_; }
    }
    
    /// <summary>
    /// Field 5, tag 40.
    /// </summary>
    public const int RespDataOffsetFieldNumber = 5;
    private bool hasRespDataOffset;
    private int respDataOffset_ = 0;
    public bool HasRespDataOffset {
      get { return hasRespDataOffset; }
    }
    public int RespDataOffset {
      get { return respDataOffset_; }
    }
    
    /// <summary>
    /// Field 6, tag 48.
    /// </summary>
    public const int OutputBufferSizeFieldNumber = 6;
    private bool hasOutputBufferSize;
    private int outputBufferSize_ = 0;
    public bool HasOutputBufferSize {
      get { return hasOutputBufferSize; }
    }
    public int OutputBufferSize {
      get { return outputBufferSize_; }
    }
    
    /// <summary>
    /// All six fields are required.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasWriteAddress) return false;
        if (!hasReqLength) return false;
        if (!hasReqDataOffset) return false;
        if (!hasReqData) return false;
        if (!hasRespDataOffset) return false;
        if (!hasOutputBufferSize) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the six fields in order, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasWriteAddress) {
        output.WriteInt32(1, WriteAddress);
      }
      if (HasReqLength) {
        output.WriteInt32(2, ReqLength);
      }
      if (HasReqDataOffset) {
        output.WriteInt32(3, ReqDataOffset);
      }
      if (HasReqData) {
        output.WriteBytes(4, ReqData);
      }
      if (HasRespDataOffset) {
        output.WriteInt32(5, RespDataOffset);
      }
      if (HasOutputBufferSize) {
        output.WriteInt32(6, OutputBufferSize);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Create(16, 2, 0, two bytes, 0, 64). The five int fields cost 2 bytes each, 10 in
    /// all. ReqData costs 1 + 1 + 2 = 4. The total is 14.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasWriteAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, WriteAddress);
        }
        if (HasReqLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, ReqLength);
        }
        if (HasReqDataOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, ReqDataOffset);
        }
        if (HasReqData) {
          size += pb::CodedOutputStream.ComputeBytesSize(4, ReqData);
        }
        if (HasRespDataOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(5, RespDataOffset);
        }
        if (HasOutputBufferSize) {
          size += pb::CodedOutputStream.ComputeInt32Size(6, OutputBufferSize);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete message; BuildParsed fails if any field is missing.
    /// </summary>
    public static WriteWithStatusParams ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithStatusParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithStatusParams ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithStatusParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one message.
    /// </summary>
    public static WriteWithStatusParams ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithStatusParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed message.
    /// </summary>
    public static WriteWithStatusParams ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteWithStatusParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteWithStatusParams ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithStatusParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(WriteWithStatusParams prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static WriteWithStatusParams() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one WriteWithStatusParams, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<WriteWithStatusParams, Builder> {
      private WriteWithStatusParams result = new WriteWithStatusParams();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override WriteWithStatusParams MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteWithStatusParams();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.Descriptor; }
      }
      
      public override WriteWithStatusParams DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without checking required fields; a second call throws.
      /// </summary>
      public override WriteWithStatusParams BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteWithStatusParams returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteWithStatusParams) {
          return MergeFrom((WriteWithStatusParams) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each field that other has set; ReqData is replaced.
      /// </summary>
      public override Builder MergeFrom(WriteWithStatusParams other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.DefaultInstance) return this;
        if (other.HasWriteAddress) {
          WriteAddress = other.WriteAddress;
        }
        if (other.HasReqLength) {
          ReqLength = other.ReqLength;
        }
        if (other.HasReqDataOffset) {
          ReqDataOffset = other.ReqDataOffset;
        }
        if (other.HasReqData) {
          ReqData = other.ReqData;
        }
        if (other.HasRespDataOffset) {
          RespDataOffset = other.RespDataOffset;
        }
        if (other.HasOutputBufferSize) {
          OutputBufferSize = other.OutputBufferSize;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tags 8, 16, 24, 34, 40 and 48 map to fields 1 to 6. Anything else goes to the unknown
      /// fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            WriteAddress = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            ReqLength = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            ReqDataOffset = input.ReadInt32();
            continue;
          }
          if (tag == 34) {
            ReqData = input.ReadBytes();
            continue;
          }
          // In this type, tag 40 is RespDataOffset. In the two WriteWithRead types, field 5 holds
          // RespLength or ReadAddress instead.
          if (tag == 40) {
            RespDataOffset = input.ReadInt32();
            continue;
          }
          // Here tag 48 is OutputBufferSize.
          if (tag == 48) {
            OutputBufferSize = input.ReadInt32();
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
      
      public bool HasWriteAddress {
        get { return result.HasWriteAddress; }
      }
      public int WriteAddress {
        get { return result.WriteAddress; }
        set { SetWriteAddress(value); }
      }
      public Builder SetWriteAddress(int value) {
        result.hasWriteAddress = true;
        result.writeAddress_ = value;
        return this;
      }
      public Builder ClearWriteAddress() {
        result.hasWriteAddress = false;
        result.writeAddress_ = 0;
        return this;
      }
      
      public bool HasReqLength {
        get { return result.HasReqLength; }
      }
      public int ReqLength {
        get { return result.ReqLength; }
        set { SetReqLength(value); }
      }
      public Builder SetReqLength(int value) {
        result.hasReqLength = true;
        result.reqLength_ = value;
        return this;
      }
      public Builder ClearReqLength() {
        result.hasReqLength = false;
        result.reqLength_ = 0;
        return this;
      }
      
      public bool HasReqDataOffset {
        get { return result.HasReqDataOffset; }
      }
      public int ReqDataOffset {
        get { return result.ReqDataOffset; }
        set { SetReqDataOffset(value); }
      }
      public Builder SetReqDataOffset(int value) {
        result.hasReqDataOffset = true;
        result.reqDataOffset_ = value;
        return this;
      }
      public Builder ClearReqDataOffset() {
        result.hasReqDataOffset = false;
        result.reqDataOffset_ = 0;
        return this;
      }
      
      public bool HasReqData {
        get { return result.HasReqData; }
      }
      public pb::ByteString ReqData {
        get { return result.ReqData; }
        set { SetReqData(value); }
      }
      /// <summary>
      /// Rejects null; an empty payload is accepted and counts as set.
      /// </summary>
      public Builder SetReqData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasReqData = true;
        result.reqData_ = value;
        return this;
      }
      public Builder ClearReqData() {
        result.hasReqData = false;
        result.reqData_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasRespDataOffset {
        get { return result.HasRespDataOffset; }
      }
      public int RespDataOffset {
        get { return result.RespDataOffset; }
        set { SetRespDataOffset(value); }
      }
      public Builder SetRespDataOffset(int value) {
        result.hasRespDataOffset = true;
        result.respDataOffset_ = value;
        return this;
      }
      public Builder ClearRespDataOffset() {
        result.hasRespDataOffset = false;
        result.respDataOffset_ = 0;
        return this;
      }
      
      public bool HasOutputBufferSize {
        get { return result.HasOutputBufferSize; }
      }
      public int OutputBufferSize {
        get { return result.OutputBufferSize; }
        set { SetOutputBufferSize(value); }
      }
      public Builder SetOutputBufferSize(int value) {
        result.hasOutputBufferSize = true;
        result.outputBufferSize_ = value;
        return this;
      }
      public Builder ClearOutputBufferSize() {
        result.hasOutputBufferSize = false;
        result.outputBufferSize_ = 0;
        return this;
      }
      
    }
    
    /// <summary>
    /// Sets all six fields, copying reqData, then builds. The required check passes because nothing
    /// is left unset.
    /// </summary>
    public static WriteWithStatusParams Create(int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respDataOffset, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetWriteAddress(writeAddress);
      builder.SetReqLength(reqLength);
      builder.SetReqDataOffset(reqDataOffset);
      builder.SetReqData(pb::ByteString.CopyFrom(reqData));
      builder.SetRespDataOffset(respDataOffset);
      builder.SetOutputBufferSize(outputBufferSize);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with three required int32 values: BufferOffset under field 1, Length under field 2 and
  /// OutputBufferSize under field 3. Its field numbers and tags are the same as those of
  /// ReadMoreParams, so bytes of one parse as the other, with fields matched by number, not by
  /// name.
  /// </summary>
  public sealed class GetInputDataParams : pb::GeneratedMessage<GetInputDataParams, GetInputDataParams.Builder> {
    public GetInputDataParams() { }
    private static readonly GetInputDataParams defaultInstance;
    
    public static GetInputDataParams DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetInputDataParams DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetInputDataParams ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetInputDataParams, GetInputDataParams.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetInputDataParams__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, tag 8.
    /// </summary>
    public const int BufferOffsetFieldNumber = 1;
    private bool hasBufferOffset;
    private int bufferOffset_ = 0;
    public bool HasBufferOffset {
      get { return hasBufferOffset; }
    }
    public int BufferOffset {
      get { return bufferOffset_; }
    }
    
    /// <summary>
    /// Field 2, tag 16.
    /// </summary>
    public const int LengthFieldNumber = 2;
    private bool hasLength;
    private int length_ = 0;
    public bool HasLength {
      get { return hasLength; }
    }
    public int Length {
      get { return length_; }
    }
    
    /// <summary>
    /// Field 3, tag 24.
    /// </summary>
    public const int OutputBufferSizeFieldNumber = 3;
    private bool hasOutputBufferSize;
    private int outputBufferSize_ = 0;
    public bool HasOutputBufferSize {
      get { return hasOutputBufferSize; }
    }
    public int OutputBufferSize {
      get { return outputBufferSize_; }
    }
    
    /// <summary>
    /// All three fields are required.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasBufferOffset) return false;
        if (!hasLength) return false;
        if (!hasOutputBufferSize) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the set fields in order, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasBufferOffset) {
        output.WriteInt32(1, BufferOffset);
      }
      if (HasLength) {
        output.WriteInt32(2, Length);
      }
      if (HasOutputBufferSize) {
        output.WriteInt32(3, OutputBufferSize);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Create(256, 32, 64). BufferOffset 256 needs a two-byte varint, so it costs 3. The
    /// other two fields cost 2 each. The total is 7.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasBufferOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, BufferOffset);
        }
        if (HasLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, Length);
        }
        if (HasOutputBufferSize) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, OutputBufferSize);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete message; BuildParsed fails if any field is missing.
    /// </summary>
    public static GetInputDataParams ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetInputDataParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetInputDataParams ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetInputDataParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one message.
    /// </summary>
    public static GetInputDataParams ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetInputDataParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed message.
    /// </summary>
    public static GetInputDataParams ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetInputDataParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetInputDataParams ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetInputDataParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetInputDataParams prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static GetInputDataParams() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one GetInputDataParams, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<GetInputDataParams, Builder> {
      private GetInputDataParams result = new GetInputDataParams();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetInputDataParams MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetInputDataParams();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.Descriptor; }
      }
      
      public override GetInputDataParams DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without checking required fields; a second call throws.
      /// </summary>
      public override GetInputDataParams BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetInputDataParams returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetInputDataParams) {
          return MergeFrom((GetInputDataParams) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each field that other has set.
      /// </summary>
      public override Builder MergeFrom(GetInputDataParams other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetInputDataParams.DefaultInstance) return this;
        if (other.HasBufferOffset) {
          BufferOffset = other.BufferOffset;
        }
        if (other.HasLength) {
          Length = other.Length;
        }
        if (other.HasOutputBufferSize) {
          OutputBufferSize = other.OutputBufferSize;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tags 8, 16 and 24 hold fields 1 to 3. The last occurrence of each wins.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            BufferOffset = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            Length = input.ReadInt32();
            continue;
          }
          if (tag == 24) {
            OutputBufferSize = input.ReadInt32();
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
      
      public bool HasBufferOffset {
        get { return result.HasBufferOffset; }
      }
      public int BufferOffset {
        get { return result.BufferOffset; }
        set { SetBufferOffset(value); }
      }
      /// <summary>
      /// Marks field 1 present with any int value.
      /// </summary>
      public Builder SetBufferOffset(int value) {
        result.hasBufferOffset = true;
        result.bufferOffset_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 1 and restores 0.
      /// </summary>
      public Builder ClearBufferOffset() {
        result.hasBufferOffset = false;
        result.bufferOffset_ = 0;
        return this;
      }
      
      public bool HasLength {
        get { return result.HasLength; }
      }
      public int Length {
        get { return result.Length; }
        set { SetLength(value); }
      }
      public Builder SetLength(int value) {
        result.hasLength = true;
        result.length_ = value;
        return this;
      }
      public Builder ClearLength() {
        result.hasLength = false;
        result.length_ = 0;
        return this;
      }
      
      public bool HasOutputBufferSize {
        get { return result.HasOutputBufferSize; }
      }
      public int OutputBufferSize {
        get { return result.OutputBufferSize; }
        set { SetOutputBufferSize(value); }
      }
      public Builder SetOutputBufferSize(int value) {
        result.hasOutputBufferSize = true;
        result.outputBufferSize_ = value;
        return this;
      }
      public Builder ClearOutputBufferSize() {
        result.hasOutputBufferSize = false;
        result.outputBufferSize_ = 0;
        return this;
      }
      
    }
    
    /// <summary>
    /// Sets all three fields and builds, so the required check passes here.
    /// </summary>
    public static GetInputDataParams Create(int bufferOffset, int length, int outputBufferSize) {
      var builder = CreateBuilder();
      builder.SetBufferOffset(bufferOffset);
      builder.SetLength(length);
      builder.SetOutputBufferSize(outputBufferSize);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with a required int32 BufferOffset under field 1, a required int32 Length under field
  /// 2 and a required bytes Data under field 3.
  /// </summary>
  public sealed class SetOutputDataParams : pb::GeneratedMessage<SetOutputDataParams, SetOutputDataParams.Builder> {
    public SetOutputDataParams() { }
    private static readonly SetOutputDataParams defaultInstance;
    
    public static SetOutputDataParams DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override SetOutputDataParams DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override SetOutputDataParams ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<SetOutputDataParams, SetOutputDataParams.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams__FieldAccessorTable; }
    }
    
    public const int BufferOffsetFieldNumber = 1;
    private bool hasBufferOffset;
    private int bufferOffset_ = 0;
    public bool HasBufferOffset {
      get { return hasBufferOffset; }
    }
    public int BufferOffset {
      get { return bufferOffset_; }
    }
    
    public const int LengthFieldNumber = 2;
    private bool hasLength;
    private int length_ = 0;
    public bool HasLength {
      get { return hasLength; }
    }
    public int Length {
      get { return length_; }
    }
    
    /// <summary>
    /// Field 3, read under tag 26, which is (3 &lt;&lt; 3) | 2.
    /// </summary>
    public const int DataFieldNumber = 3;
    private bool hasData;
    /// <summary>
    /// Empty when unset; HasData tells an explicitly empty payload apart.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public bool HasData {
      get { return hasData; }
    }
    public pb::ByteString Data {
      get { return data_; }
    }
    
    /// <summary>
    /// All three fields are required; an empty Data counts once it is set.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasBufferOffset) return false;
        if (!hasLength) return false;
        if (!hasData) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes BufferOffset, Length and Data in order, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasBufferOffset) {
        output.WriteInt32(1, BufferOffset);
      }
      if (HasLength) {
        output.WriteInt32(2, Length);
      }
      if (HasData) {
        output.WriteBytes(3, Data);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Create(0, 3, three bytes) costs 2 + 2 + (1 + 1 + 3) = 9 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasBufferOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, BufferOffset);
        }
        if (HasLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, Length);
        }
        if (HasData) {
          size += pb::CodedOutputStream.ComputeBytesSize(3, Data);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete message; BuildParsed fails if any field is missing.
    /// </summary>
    public static SetOutputDataParams ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static SetOutputDataParams ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static SetOutputDataParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SetOutputDataParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SetOutputDataParams prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    static SetOutputDataParams() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<SetOutputDataParams, Builder> {
      private SetOutputDataParams result = new SetOutputDataParams();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override SetOutputDataParams MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new SetOutputDataParams();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.Descriptor; }
      }
      
      public override SetOutputDataParams DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.DefaultInstance; }
      }
      
      public override SetOutputDataParams BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SetOutputDataParams returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SetOutputDataParams) {
          return MergeFrom((SetOutputDataParams) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each field that other has set; Data is replaced as a whole.
      /// </summary>
      public override Builder MergeFrom(SetOutputDataParams other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.DefaultInstance) return this;
        if (other.HasBufferOffset) {
          BufferOffset = other.BufferOffset;
        }
        if (other.HasLength) {
          Length = other.Length;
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
      
      /// <summary>
      /// Tags 8, 16 and 26 map to fields 1 to 3. Anything else goes to the unknown fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            BufferOffset = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            Length = input.ReadInt32();
            continue;
          }
          // Tag 26 is field 3, length-delimited. A later field-3 entry replaces the payload.
          if (tag == 26) {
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
      
      public bool HasBufferOffset {
        get { return result.HasBufferOffset; }
      }
      public int BufferOffset {
        get { return result.BufferOffset; }
        set { SetBufferOffset(value); }
      }
      public Builder SetBufferOffset(int value) {
        result.hasBufferOffset = true;
        result.bufferOffset_ = value;
        return this;
      }
      public Builder ClearBufferOffset() {
        result.hasBufferOffset = false;
        result.bufferOffset_ = 0;
        return this;
      }
      
      public bool HasLength {
        get { return result.HasLength; }
      }
      public int Length {
        get { return result.Length; }
        set { SetLength(value); }
      }
      public Builder SetLength(int value) {
        result.hasLength = true;
        result.length_ = value;
        return this;
      }
      public Builder ClearLength() {
        result.hasLength = false;
        result.length_ = 0;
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
      /// Rejects null; an empty payload is accepted.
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
      
    }
    
    /// <summary>
    /// Copies data into a ByteString, stores the two ints as passed, and builds. length is not
    /// compared with data.Length.
    /// </summary>
    public static SetOutputDataParams Create(int bufferOffset, int length, byte[] data) {
      var builder = CreateBuilder();
      builder.SetBufferOffset(bufferOffset);
      builder.SetLength(length);
      builder.SetData(pb::ByteString.CopyFrom(data));
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Message with nine required fields in three encodings. SignalLevel, NoiseLevel, BatteryPercent
  /// and Antenna are int32. BatteryLevel is a double. WirelessChannel, AlternateChannelId,
  /// BestDiscChannelId and LastTimeHeardFrom are uint32.
  /// </summary>
  public sealed class GetProgrammerChannelLevelsResponse : pb::GeneratedMessage<GetProgrammerChannelLevelsResponse, GetProgrammerChannelLevelsResponse.Builder> {
    public GetProgrammerChannelLevelsResponse() { }
    private static readonly GetProgrammerChannelLevelsResponse defaultInstance;
    
    public static GetProgrammerChannelLevelsResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override GetProgrammerChannelLevelsResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override GetProgrammerChannelLevelsResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<GetProgrammerChannelLevelsResponse, GetProgrammerChannelLevelsResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetProgrammerChannelLevelsResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, int32, tag 8.
    /// </summary>
    public const int SignalLevelFieldNumber = 1;
    private bool hasSignalLevel;
    private int signalLevel_ = 0;
    public bool HasSignalLevel {
      get { return hasSignalLevel; }
    }
    public int SignalLevel {
      get { return signalLevel_; }
    }
    
    /// <summary>
    /// Field 2, int32, tag 16.
    /// </summary>
    public const int NoiseLevelFieldNumber = 2;
    private bool hasNoiseLevel;
    private int noiseLevel_ = 0;
    public bool HasNoiseLevel {
      get { return hasNoiseLevel; }
    }
    public int NoiseLevel {
      get { return noiseLevel_; }
    }
    
    /// <summary>
    /// Field 3, a double, read under tag 25, which is (3 &lt;&lt; 3) | 1, fixed 64-bit.
    /// </summary>
    public const int BatteryLevelFieldNumber = 3;
    private bool hasBatteryLevel;
    /// <summary>
    /// 0D when unset. The checks use HasBatteryLevel, since 0.0 is also a valid set value.
    /// </summary>
    private double batteryLevel_ = 0D;
    public bool HasBatteryLevel {
      get { return hasBatteryLevel; }
    }
    public double BatteryLevel {
      get { return batteryLevel_; }
    }
    
    /// <summary>
    /// Field 4, int32, tag 32.
    /// </summary>
    public const int BatteryPercentFieldNumber = 4;
    private bool hasBatteryPercent;
    private int batteryPercent_ = 0;
    public bool HasBatteryPercent {
      get { return hasBatteryPercent; }
    }
    public int BatteryPercent {
      get { return batteryPercent_; }
    }
    
    /// <summary>
    /// Field 5, uint32, tag 40.
    /// </summary>
    public const int WirelessChannelFieldNumber = 5;
    private bool hasWirelessChannel;
    private uint wirelessChannel_ = 0;
    public bool HasWirelessChannel {
      get { return hasWirelessChannel; }
    }
    /// <summary>
    /// uint is not CLS-compliant, hence the attribute; languages without unsigned types may not be
    /// able to use this property.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public uint WirelessChannel {
      get { return wirelessChannel_; }
    }
    
    /// <summary>
    /// Field 6, uint32, tag 48.
    /// </summary>
    public const int AlternateChannelIdFieldNumber = 6;
    private bool hasAlternateChannelId;
    private uint alternateChannelId_ = 0;
    public bool HasAlternateChannelId {
      get { return hasAlternateChannelId; }
    }
    [global::System.CLSCompliant(false)]
    public uint AlternateChannelId {
      get { return alternateChannelId_; }
    }
    
    /// <summary>
    /// Field 7, uint32, tag 56.
    /// </summary>
    public const int BestDiscChannelIdFieldNumber = 7;
    private bool hasBestDiscChannelId;
    private uint bestDiscChannelId_ = 0;
    public bool HasBestDiscChannelId {
      get { return hasBestDiscChannelId; }
    }
    [global::System.CLSCompliant(false)]
    public uint BestDiscChannelId {
      get { return bestDiscChannelId_; }
    }
    
    /// <summary>
    /// Field 8, uint32, tag 64.
    /// </summary>
    public const int LastTimeHeardFromFieldNumber = 8;
    private bool hasLastTimeHeardFrom;
    private uint lastTimeHeardFrom_ = 0;
    public bool HasLastTimeHeardFrom {
      get { return hasLastTimeHeardFrom; }
    }
    [global::System.CLSCompliant(false)]
    public uint LastTimeHeardFrom {
      get { return lastTimeHeardFrom_; }
    }
    
    /// <summary>
    /// Field 9, int32, tag 72.
    /// </summary>
    public const int AntennaFieldNumber = 9;
    private bool hasAntenna;
    private int antenna_ = 0;
    public bool HasAntenna {
      get { return hasAntenna; }
    }
    public int Antenna {
      get { return antenna_; }
    }
    
    /// <summary>
    /// All nine fields are required; a response lacking any one of them fails Build and
    /// BuildParsed.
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
        return true;
      }
    }
    
    /// <summary>
    /// Writes the nine fields in number order, using the writer that matches each field's type,
    /// then the unknown fields.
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
        // A double is written as 8 fixed bytes after tag 25, whatever its value.
        output.WriteDouble(3, BatteryLevel);
      }
      if (HasBatteryPercent) {
        output.WriteInt32(4, BatteryPercent);
      }
      if (HasWirelessChannel) {
        // uint32 varint: values up to 127 take one byte, and values of 2^28 or more take five.
        // They never take ten bytes, as negative int32 values do.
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
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example with every field set: SignalLevel -40 costs 11 bytes (tag plus a ten-byte varint)
    /// and NoiseLevel -90 another 11. BatteryLevel costs 9 and BatteryPercent 80 costs 2. Four
    /// small uint fields cost 2 each, 8 in all, and Antenna 1 costs 2. The total is 43.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasSignalLevel) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, SignalLevel);
        }
        if (HasNoiseLevel) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, NoiseLevel);
        }
        if (HasBatteryLevel) {
          // 9 bytes for this field: one tag byte and eight value bytes.
          size += pb::CodedOutputStream.ComputeDoubleSize(3, BatteryLevel);
        }
        if (HasBatteryPercent) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, BatteryPercent);
        }
        if (HasWirelessChannel) {
          // Tag byte plus the unsigned varint; a value of 300 gives 1 + 2 = 3.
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
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete response; BuildParsed fails if any of the nine fields is missing.
    /// </summary>
    public static GetProgrammerChannelLevelsResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one response.
    /// </summary>
    public static GetProgrammerChannelLevelsResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed response.
    /// </summary>
    public static GetProgrammerChannelLevelsResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static GetProgrammerChannelLevelsResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetProgrammerChannelLevelsResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static GetProgrammerChannelLevelsResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one GetProgrammerChannelLevelsResponse, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<GetProgrammerChannelLevelsResponse, Builder> {
      private GetProgrammerChannelLevelsResponse result = new GetProgrammerChannelLevelsResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override GetProgrammerChannelLevelsResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new GetProgrammerChannelLevelsResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse.Descriptor; }
      }
      
      public override GetProgrammerChannelLevelsResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without checking required fields; a second call throws.
      /// </summary>
      public override GetProgrammerChannelLevelsResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        GetProgrammerChannelLevelsResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetProgrammerChannelLevelsResponse) {
          return MergeFrom((GetProgrammerChannelLevelsResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each of the nine fields that other has set.
      /// </summary>
      public override Builder MergeFrom(GetProgrammerChannelLevelsResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetProgrammerChannelLevelsResponse.DefaultInstance) return this;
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
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Maps tags 8, 16, 25, 32, 40, 48, 56, 64 and 72 to fields 1 to 9. Only field 3 uses wire
      /// type 1, which is why its tag is 25 rather than 24.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            SignalLevel = input.ReadInt32();
            continue;
          }
          if (tag == 16) {
            NoiseLevel = input.ReadInt32();
            continue;
          }
          // Tag 25 is field 3 as a fixed 64-bit double. If field 3 arrives as a varint under tag
          // 24, it does not match and goes to the unknown fields.
          if (tag == 25) {
            BatteryLevel = input.ReadDouble();
            continue;
          }
          if (tag == 32) {
            BatteryPercent = input.ReadInt32();
            continue;
          }
          if (tag == 40) {
            // ReadUInt32 keeps the value unsigned, so a wire value of 4294967295 stays 4294967295
            // and does not become -1.
            WirelessChannel = input.ReadUInt32();
            continue;
          }
          if (tag == 48) {
            AlternateChannelId = input.ReadUInt32();
            continue;
          }
          if (tag == 56) {
            BestDiscChannelId = input.ReadUInt32();
            continue;
          }
          if (tag == 64) {
            LastTimeHeardFrom = input.ReadUInt32();
            continue;
          }
          // Tag 72 is field 9.
          if (tag == 72) {
            Antenna = input.ReadInt32();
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
      
      public bool HasSignalLevel {
        get { return result.HasSignalLevel; }
      }
      public int SignalLevel {
        get { return result.SignalLevel; }
        set { SetSignalLevel(value); }
      }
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
      /// <summary>
      /// Stores any double, NaN included, as given, and marks field 3 present.
      /// </summary>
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
      /// <summary>
      /// Takes a uint, so the method is marked as not CLS-compliant.
      /// </summary>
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
      /// <summary>
      /// Marks field 9 present with any int value.
      /// </summary>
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
      
    }
  }
  
  /// <summary>
  /// Message with a required uint32 Result under field 1 and a required bool IsWellKnownAddress
  /// under field 2.
  /// </summary>
  public sealed class StopAndRetrieveRemoteControlAddressesResponse : pb::GeneratedMessage<StopAndRetrieveRemoteControlAddressesResponse, StopAndRetrieveRemoteControlAddressesResponse.Builder> {
    public StopAndRetrieveRemoteControlAddressesResponse() { }
    private static readonly StopAndRetrieveRemoteControlAddressesResponse defaultInstance;
    
    public static StopAndRetrieveRemoteControlAddressesResponse DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override StopAndRetrieveRemoteControlAddressesResponse DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override StopAndRetrieveRemoteControlAddressesResponse ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<StopAndRetrieveRemoteControlAddressesResponse, StopAndRetrieveRemoteControlAddressesResponse.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_StopAndRetrieveRemoteControlAddressesResponse__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, uint32, tag 8.
    /// </summary>
    public const int ResultFieldNumber = 1;
    private bool hasResult;
    /// <summary>
    /// 0 when unset; HasResult tells an explicit 0 apart.
    /// </summary>
    private uint result_ = 0;
    public bool HasResult {
      get { return hasResult; }
    }
    [global::System.CLSCompliant(false)]
    public uint Result {
      get { return result_; }
    }
    
    /// <summary>
    /// Field 2, bool, tag 16.
    /// </summary>
    public const int IsWellKnownAddressFieldNumber = 2;
    private bool hasIsWellKnownAddress;
    private bool isWellKnownAddress_ = false;
    public bool HasIsWellKnownAddress {
      get { return hasIsWellKnownAddress; }
    }
    public bool IsWellKnownAddress {
      get { return isWellKnownAddress_; }
    }
    
    /// <summary>
    /// Both fields are required.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasResult) return false;
        if (!hasIsWellKnownAddress) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes Result, then IsWellKnownAddress, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasResult) {
        output.WriteUInt32(1, Result);
      }
      if (HasIsWellKnownAddress) {
        output.WriteBool(2, IsWellKnownAddress);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Result 1000 and IsWellKnownAddress true cost (1 + 2) + 2 = 5 bytes.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasResult) {
          size += pb::CodedOutputStream.ComputeUInt32Size(1, Result);
        }
        if (HasIsWellKnownAddress) {
          size += pb::CodedOutputStream.ComputeBoolSize(2, IsWellKnownAddress);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete response; BuildParsed fails if either field is missing.
    /// </summary>
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static StopAndRetrieveRemoteControlAddressesResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(StopAndRetrieveRemoteControlAddressesResponse prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static StopAndRetrieveRemoteControlAddressesResponse() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for this response. Inside it, lowercase result is the message being built and
    /// uppercase Result is the field-1 property; result.result_ is the value stored in that
    /// message.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<StopAndRetrieveRemoteControlAddressesResponse, Builder> {
      private StopAndRetrieveRemoteControlAddressesResponse result = new StopAndRetrieveRemoteControlAddressesResponse();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override StopAndRetrieveRemoteControlAddressesResponse MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new StopAndRetrieveRemoteControlAddressesResponse();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse.Descriptor; }
      }
      
      public override StopAndRetrieveRemoteControlAddressesResponse DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse.DefaultInstance; }
      }
      
      public override StopAndRetrieveRemoteControlAddressesResponse BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        StopAndRetrieveRemoteControlAddressesResponse returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is StopAndRetrieveRemoteControlAddressesResponse) {
          return MergeFrom((StopAndRetrieveRemoteControlAddressesResponse) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Result = other.Result assigns the builder's Result property, which calls SetResult. The
      /// private result field is not affected by the similar name.
      /// </summary>
      public override Builder MergeFrom(StopAndRetrieveRemoteControlAddressesResponse other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.StopAndRetrieveRemoteControlAddressesResponse.DefaultInstance) return this;
        if (other.HasResult) {
          Result = other.Result;
        }
        if (other.HasIsWellKnownAddress) {
          IsWellKnownAddress = other.IsWellKnownAddress;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tag 8 reads field 1 as a uint32 and tag 16 reads field 2 as a bool.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            Result = input.ReadUInt32();
            continue;
          }
          if (tag == 16) {
            IsWellKnownAddress = input.ReadBool();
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
      
      public bool HasResult {
        get { return result.HasResult; }
      }
      [global::System.CLSCompliant(false)]
      public uint Result {
        get { return result.Result; }
        set { SetResult(value); }
      }
      /// <summary>
      /// Writes into result.result_ and marks field 1 present.
      /// </summary>
      [global::System.CLSCompliant(false)]
      public Builder SetResult(uint value) {
        result.hasResult = true;
        result.result_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 1 and restores 0.
      /// </summary>
      public Builder ClearResult() {
        result.hasResult = false;
        result.result_ = 0;
        return this;
      }
      
      public bool HasIsWellKnownAddress {
        get { return result.HasIsWellKnownAddress; }
      }
      public bool IsWellKnownAddress {
        get { return result.IsWellKnownAddress; }
        set { SetIsWellKnownAddress(value); }
      }
      /// <summary>
      /// Marks field 2 present; false counts as set.
      /// </summary>
      public Builder SetIsWellKnownAddress(bool value) {
        result.hasIsWellKnownAddress = true;
        result.isWellKnownAddress_ = value;
        return this;
      }
      public Builder ClearIsWellKnownAddress() {
        result.hasIsWellKnownAddress = false;
        result.isWellKnownAddress_ = false;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message with a required string Name under field 1 and an optional string Value under field 2.
  /// NameValuePairCollection repeats it as its element type.
  /// </summary>
  public sealed class NameValuePair : pb::GeneratedMessage<NameValuePair, NameValuePair.Builder> {
    public NameValuePair() { }
    private static readonly NameValuePair defaultInstance;
    
    public static NameValuePair DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override NameValuePair DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override NameValuePair ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<NameValuePair, NameValuePair.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePair__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, a length-delimited string, tag 10, which is (1 &lt;&lt; 3) | 2.
    /// </summary>
    public const int NameFieldNumber = 1;
    private bool hasName;
    /// <summary>
    /// Empty string when unset; HasName tells an explicitly empty name apart.
    /// </summary>
    private string name_ = "";
    public bool HasName {
      get { return hasName; }
    }
    public string Name {
      get { return name_; }
    }
    
    /// <summary>
    /// Field 2, tag 18.
    /// </summary>
    public const int ValueFieldNumber = 2;
    private bool hasValue;
    /// <summary>
    /// Empty string when unset. Value is optional, so a valid message can hand this default to
    /// callers.
    /// </summary>
    private string value_ = "";
    public bool HasValue {
      get { return hasValue; }
    }
    public string Value {
      get { return value_; }
    }
    
    /// <summary>
    /// Only Name is required. A pair with Name set and no Value is initialized; a pair with only
    /// Value is not.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasName) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes Name, then Value if it is set, then the unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasName) {
        output.WriteString(1, Name);
      }
      if (HasValue) {
        output.WriteString(2, Value);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Strings are counted in UTF-8 bytes, not characters. Name "mode" and Value "fast" cost 1 + 1
    /// + 4 each, 12 in all. A one-character name "é" costs 1 + 1 + 2.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasName) {
          size += pb::CodedOutputStream.ComputeStringSize(1, Name);
        }
        if (HasValue) {
          size += pb::CodedOutputStream.ComputeStringSize(2, Value);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete pair; BuildParsed fails only when Name is missing.
    /// </summary>
    public static NameValuePair ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static NameValuePair ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static NameValuePair ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static NameValuePair ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one pair.
    /// </summary>
    public static NameValuePair ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static NameValuePair ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed pair.
    /// </summary>
    public static NameValuePair ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static NameValuePair ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static NameValuePair ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static NameValuePair ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(NameValuePair prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static NameValuePair() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one NameValuePair, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<NameValuePair, Builder> {
      private NameValuePair result = new NameValuePair();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override NameValuePair MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new NameValuePair();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Descriptor; }
      }
      
      public override NameValuePair DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without checking Name; a second call throws.
      /// </summary>
      public override NameValuePair BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        NameValuePair returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is NameValuePair) {
          return MergeFrom((NameValuePair) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites Name and Value with whichever of them other has set.
      /// </summary>
      public override Builder MergeFrom(NameValuePair other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.DefaultInstance) return this;
        if (other.HasName) {
          Name = other.Name;
        }
        if (other.HasValue) {
          Value = other.Value;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tag 10 reads field 1 and tag 18 reads field 2, each as a length-prefixed UTF-8 string.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            Name = input.ReadString();
            continue;
          }
          if (tag == 18) {
            Value = input.ReadString();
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
      /// Rejects null. An empty string is accepted and marks the name present.
      /// </summary>
      public Builder SetName(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasName = true;
        result.name_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 1, so IsInitialized is false until a name is set again.
      /// </summary>
      public Builder ClearName() {
        result.hasName = false;
        result.name_ = "";
        return this;
      }
      
      public bool HasValue {
        get { return result.HasValue; }
      }
      public string Value {
        get { return result.Value; }
        set { SetValue(value); }
      }
      /// <summary>
      /// Rejects null; an empty value is accepted.
      /// </summary>
      public Builder SetValue(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasValue = true;
        result.value_ = value;
        return this;
      }
      /// <summary>
      /// Unsets field 2. The pair stays initialized, because Value is optional.
      /// </summary>
      public Builder ClearValue() {
        result.hasValue = false;
        result.value_ = "";
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message holding a repeated NameValuePair list under field 1, with no other fields. Order and
  /// duplicates are kept exactly as added or parsed, and nothing enforces unique names.
  /// </summary>
  public sealed class NameValuePairCollection : pb::GeneratedMessage<NameValuePairCollection, NameValuePairCollection.Builder> {
    public NameValuePairCollection() { }
    private static readonly NameValuePairCollection defaultInstance;
    
    public static NameValuePairCollection DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override NameValuePairCollection DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override NameValuePairCollection ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<NameValuePairCollection, NameValuePairCollection.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_NameValuePairCollection__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1. Each element is written as its own entry under tag 10.
    /// </summary>
    public const int NameValuePairFieldNumber = 1;
    /// <summary>
    /// List shared between the builder and the message. BuildPartial freezes it with MakeReadOnly
    /// before handing the message out, so the list of a built collection cannot be changed through
    /// NameValuePairList.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> nameValuePair_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair>();
    /// <summary>
    /// Exposes the list itself. On a built message the list is frozen, so attempts to modify it are
    /// refused.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> NameValuePairList {
      get { return nameValuePair_; }
    }
    /// <summary>
    /// Number of pairs; 0 for an empty or default collection.
    /// </summary>
    public int NameValuePairCount {
      get { return nameValuePair_.Count; }
    }
    /// <summary>
    /// Element at index, in the order added or parsed.
    /// </summary>
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair GetNameValuePair(int index) {
      return nameValuePair_[index];
    }
    
    /// <summary>
    /// True only if every element has its Name set; an empty list counts as initialized. One pair
    /// without a name makes the whole collection fail Build and BuildParsed.
    /// </summary>
    public override bool IsInitialized {
      get {
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair element in NameValuePairList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Writes each element as tag 10, its length, then its bytes, in list order. The unknown fields
    /// follow.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair element in NameValuePairList) {
        output.WriteMessage(1, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: two pairs of 12 bytes each cost 1 + 1 + 12 = 14 apiece, 28 in total.
    /// ComputeMessageSize uses each element's SerializedSize.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair element in NameValuePairList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete collection. BuildParsed fails if any parsed pair lacks a Name.
    /// </summary>
    public static NameValuePairCollection ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static NameValuePairCollection ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static NameValuePairCollection ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static NameValuePairCollection ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one collection.
    /// </summary>
    public static NameValuePairCollection ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static NameValuePairCollection ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed collection.
    /// </summary>
    public static NameValuePairCollection ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static NameValuePairCollection ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static NameValuePairCollection ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static NameValuePairCollection ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(NameValuePairCollection prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// The default is built through BuildPartial, so its list is frozen too.
    /// </summary>
    static NameValuePairCollection() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one collection. Until BuildPartial, its list is open to additions and
    /// replacements.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<NameValuePairCollection, Builder> {
      private NameValuePairCollection result = new NameValuePairCollection();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override NameValuePairCollection MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// New empty collection with a fresh, unfrozen list. This is also how to reuse the builder
      /// after Build.
      /// </summary>
      public override Builder Clear() {
        result = new NameValuePairCollection();
        return this;
      }
      
      /// <summary>
      /// Copies the element references into the new builder's list. The elements are shared and the
      /// lists are separate.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection.Descriptor; }
      }
      
      public override NameValuePairCollection DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection.DefaultInstance; }
      }
      
      /// <summary>
      /// Freezes the list, hands out result and nulls it; a second call throws.
      /// </summary>
      public override NameValuePairCollection BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // After this, Add, Clear or assignment by index on the list is refused, so the returned
        // collection keeps its elements.
        result.nameValuePair_.MakeReadOnly();
        NameValuePairCollection returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is NameValuePairCollection) {
          return MergeFrom((NameValuePairCollection) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's elements after the existing ones instead of replacing them. Merging
      /// collections of 2 and 3 pairs gives 5, duplicates included.
      /// </summary>
      public override Builder MergeFrom(NameValuePairCollection other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePairCollection.DefaultInstance) return this;
        // An empty list in other adds nothing and is skipped.
        if (other.nameValuePair_.Count != 0) {
          base.AddRange(other.nameValuePair_, result.nameValuePair_);
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Each tag 10 holds one element. Elements are appended in wire order, so repeated entries
      /// accumulate instead of overwriting one another.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            // A fresh builder for each element keeps the pairs independent of one another.
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.CreateBuilder();
            // Reads the element's length prefix and parses exactly that many bytes into
            // subBuilder.
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial skips the Name check for each element. The collection's own
            // IsInitialized catches a nameless pair when BuildParsed runs.
            AddNameValuePair(subBuilder.BuildPartial());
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
      /// Live list of the collection under construction; adding through it has the same effect as
      /// AddNameValuePair.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> NameValuePairList {
        get { return result.nameValuePair_; }
      }
      public int NameValuePairCount {
        get { return result.NameValuePairCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair GetNameValuePair(int index) {
        return result.GetNameValuePair(index);
      }
      /// <summary>
      /// Replaces the element at index, which must already exist.
      /// </summary>
      public Builder SetNameValuePair(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.nameValuePair_[index] = value;
        return this;
      }
      /// <summary>
      /// Builds the given element builder, which applies its Name check, and stores the result at
      /// index.
      /// </summary>
      public Builder SetNameValuePair(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.nameValuePair_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Rejects null and appends the pair at the end.
      /// </summary>
      public Builder AddNameValuePair(global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.nameValuePair_.Add(value);
        return this;
      }
      /// <summary>
      /// Builds the element first, so a pair without a Name is refused here rather than later.
      /// </summary>
      public Builder AddNameValuePair(global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.nameValuePair_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends every element of values, in enumeration order.
      /// </summary>
      public Builder AddRangeNameValuePair(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.NameValuePair> values) {
        base.AddRange(values, result.nameValuePair_);
        return this;
      }
      /// <summary>
      /// Empties the list. The collection stays initialized, because an empty list passes
      /// IsInitialized.
      /// </summary>
      public Builder ClearNameValuePair() {
        result.nameValuePair_.Clear();
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message with eleven required fields: a string Id under field 1, bytes VendorData under field
  /// 2, uint32 counters and levels under fields 3 to 5, 7, 8, 10 and 11, a bool SelfAnnounced under
  /// field 6 and a double BatteryLevel under field 9. DiscoverAidsResults carries a list of these.
  /// </summary>
  public sealed class AidDiscoveryData : pb::GeneratedMessage<AidDiscoveryData, AidDiscoveryData.Builder> {
    public AidDiscoveryData() { }
    private static readonly AidDiscoveryData defaultInstance;
    
    public static AidDiscoveryData DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override AidDiscoveryData DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override AidDiscoveryData ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<AidDiscoveryData, AidDiscoveryData.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_AidDiscoveryData__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1, string, tag 10.
    /// </summary>
    public const int IdFieldNumber = 1;
    private bool hasId;
    /// <summary>
    /// Empty string when unset; HasId tells an explicitly empty Id apart.
    /// </summary>
    private string id_ = "";
    public bool HasId {
      get { return hasId; }
    }
    public string Id {
      get { return id_; }
    }
    
    /// <summary>
    /// Field 2, bytes, tag 18.
    /// </summary>
    public const int VendorDataFieldNumber = 2;
    private bool hasVendorData;
    /// <summary>
    /// Empty when unset; HasVendorData tells an explicitly empty payload apart.
    /// </summary>
    private pb::ByteString vendorData_ = pb::ByteString.Empty;
    public bool HasVendorData {
      get { return hasVendorData; }
    }
    public pb::ByteString VendorData {
      get { return vendorData_; }
    }
    
    /// <summary>
    /// Field 3, uint32, tag 24.
    /// </summary>
    public const int LastChannelIdFieldNumber = 3;
    private bool hasLastChannelId;
    private uint lastChannelId_ = 0;
    public bool HasLastChannelId {
      get { return hasLastChannelId; }
    }
    [global::System.CLSCompliant(false)]
    public uint LastChannelId {
      get { return lastChannelId_; }
    }
    
    /// <summary>
    /// Field 4, uint32, tag 32.
    /// </summary>
    public const int NumRespOnVertAntennaFieldNumber = 4;
    private bool hasNumRespOnVertAntenna;
    private uint numRespOnVertAntenna_ = 0;
    public bool HasNumRespOnVertAntenna {
      get { return hasNumRespOnVertAntenna; }
    }
    [global::System.CLSCompliant(false)]
    public uint NumRespOnVertAntenna {
      get { return numRespOnVertAntenna_; }
    }
    
    /// <summary>
    /// Field 5, uint32, tag 40.
    /// </summary>
    public const int NumRespOnHorizAntennaFieldNumber = 5;
    private bool hasNumRespOnHorizAntenna;
    private uint numRespOnHorizAntenna_ = 0;
    public bool HasNumRespOnHorizAntenna {
      get { return hasNumRespOnHorizAntenna; }
    }
    [global::System.CLSCompliant(false)]
    public uint NumRespOnHorizAntenna {
      get { return numRespOnHorizAntenna_; }
    }
    
    /// <summary>
    /// Field 6, bool, tag 48.
    /// </summary>
    public const int SelfAnnouncedFieldNumber = 6;
    private bool hasSelfAnnounced;
    private bool selfAnnounced_ = false;
    public bool HasSelfAnnounced {
      get { return hasSelfAnnounced; }
    }
    public bool SelfAnnounced {
      get { return selfAnnounced_; }
    }
    
    /// <summary>
    /// Field 7, uint32, tag 56.
    /// </summary>
    public const int AvgSignalLevelFieldNumber = 7;
    private bool hasAvgSignalLevel;
    private uint avgSignalLevel_ = 0;
    public bool HasAvgSignalLevel {
      get { return hasAvgSignalLevel; }
    }
    [global::System.CLSCompliant(false)]
    public uint AvgSignalLevel {
      get { return avgSignalLevel_; }
    }
    
    /// <summary>
    /// Field 8, uint32, tag 64.
    /// </summary>
    public const int AvgNoiseLevelFieldNumber = 8;
    private bool hasAvgNoiseLevel;
    private uint avgNoiseLevel_ = 0;
    public bool HasAvgNoiseLevel {
      get { return hasAvgNoiseLevel; }
    }
    [global::System.CLSCompliant(false)]
    public uint AvgNoiseLevel {
      get { return avgNoiseLevel_; }
    }
    
    /// <summary>
    /// Field 9, a double, tag 73, which is (9 &lt;&lt; 3) | 1.
    /// </summary>
    public const int BatteryLevelFieldNumber = 9;
    private bool hasBatteryLevel;
    private double batteryLevel_ = 0D;
    public bool HasBatteryLevel {
      get { return hasBatteryLevel; }
    }
    public double BatteryLevel {
      get { return batteryLevel_; }
    }
    
    /// <summary>
    /// Field 10, uint32, tag 80. It is unsigned here, while BatteryPercent in
    /// GetProgrammerChannelLevelsResponse is int32. Both are varints, so small positive values
    /// encode the same way in either.
    /// </summary>
    public const int BatteryPercentFieldNumber = 10;
    private bool hasBatteryPercent;
    private uint batteryPercent_ = 0;
    public bool HasBatteryPercent {
      get { return hasBatteryPercent; }
    }
    [global::System.CLSCompliant(false)]
    public uint BatteryPercent {
      get { return batteryPercent_; }
    }
    
    /// <summary>
    /// Field 11, tag 88. Every tag up to field 11 fits in one byte, since tags below 128 need no
    /// second varint byte.
    /// </summary>
    public const int TimeSinceHeardFromFieldNumber = 11;
    private bool hasTimeSinceHeardFrom;
    private uint timeSinceHeardFrom_ = 0;
    public bool HasTimeSinceHeardFrom {
      get { return hasTimeSinceHeardFrom; }
    }
    [global::System.CLSCompliant(false)]
    public uint TimeSinceHeardFrom {
      get { return timeSinceHeardFrom_; }
    }
    
    /// <summary>
    /// All eleven fields are required. An entry missing any of them, even VendorData, fails the
    /// check, and so does any DiscoverAidsResults that contains it.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasId) return false;
        if (!hasVendorData) return false;
        if (!hasLastChannelId) return false;
        if (!hasNumRespOnVertAntenna) return false;
        if (!hasNumRespOnHorizAntenna) return false;
        if (!hasSelfAnnounced) return false;
        if (!hasAvgSignalLevel) return false;
        if (!hasAvgNoiseLevel) return false;
        if (!hasBatteryLevel) return false;
        if (!hasBatteryPercent) return false;
        if (!hasTimeSinceHeardFrom) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes the eleven fields in number order, each with its type's writer, then the unknown
    /// fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasId) {
        output.WriteString(1, Id);
      }
      if (HasVendorData) {
        output.WriteBytes(2, VendorData);
      }
      if (HasLastChannelId) {
        output.WriteUInt32(3, LastChannelId);
      }
      if (HasNumRespOnVertAntenna) {
        output.WriteUInt32(4, NumRespOnVertAntenna);
      }
      if (HasNumRespOnHorizAntenna) {
        output.WriteUInt32(5, NumRespOnHorizAntenna);
      }
      if (HasSelfAnnounced) {
        output.WriteBool(6, SelfAnnounced);
      }
      if (HasAvgSignalLevel) {
        output.WriteUInt32(7, AvgSignalLevel);
      }
      if (HasAvgNoiseLevel) {
        output.WriteUInt32(8, AvgNoiseLevel);
      }
      if (HasBatteryLevel) {
        output.WriteDouble(9, BatteryLevel);
      }
      if (HasBatteryPercent) {
        output.WriteUInt32(10, BatteryPercent);
      }
      if (HasTimeSinceHeardFrom) {
        output.WriteUInt32(11, TimeSinceHeardFrom);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: Id "A1", 3 VendorData bytes, SelfAnnounced true, BatteryLevel set and seven small
    /// uint values. Id costs 1 + 1 + 2 = 4, VendorData 1 + 1 + 3 = 5, the bool 2 and the double 9.
    /// The seven uints cost 2 each, 14 in all. The total is 34.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasId) {
          size += pb::CodedOutputStream.ComputeStringSize(1, Id);
        }
        if (HasVendorData) {
          size += pb::CodedOutputStream.ComputeBytesSize(2, VendorData);
        }
        if (HasLastChannelId) {
          size += pb::CodedOutputStream.ComputeUInt32Size(3, LastChannelId);
        }
        if (HasNumRespOnVertAntenna) {
          size += pb::CodedOutputStream.ComputeUInt32Size(4, NumRespOnVertAntenna);
        }
        if (HasNumRespOnHorizAntenna) {
          size += pb::CodedOutputStream.ComputeUInt32Size(5, NumRespOnHorizAntenna);
        }
        if (HasSelfAnnounced) {
          size += pb::CodedOutputStream.ComputeBoolSize(6, SelfAnnounced);
        }
        if (HasAvgSignalLevel) {
          size += pb::CodedOutputStream.ComputeUInt32Size(7, AvgSignalLevel);
        }
        if (HasAvgNoiseLevel) {
          size += pb::CodedOutputStream.ComputeUInt32Size(8, AvgNoiseLevel);
        }
        if (HasBatteryLevel) {
          size += pb::CodedOutputStream.ComputeDoubleSize(9, BatteryLevel);
        }
        if (HasBatteryPercent) {
          size += pb::CodedOutputStream.ComputeUInt32Size(10, BatteryPercent);
        }
        if (HasTimeSinceHeardFrom) {
          size += pb::CodedOutputStream.ComputeUInt32Size(11, TimeSinceHeardFrom);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses one entry; BuildParsed fails if any of the eleven fields is missing.
    /// </summary>
    public static AidDiscoveryData ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static AidDiscoveryData ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static AidDiscoveryData ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static AidDiscoveryData ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one entry.
    /// </summary>
    public static AidDiscoveryData ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static AidDiscoveryData ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed entry.
    /// </summary>
    public static AidDiscoveryData ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static AidDiscoveryData ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static AidDiscoveryData ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static AidDiscoveryData ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(AidDiscoveryData prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// All-unset default, created after ProgrammingMessages is initialized.
    /// </summary>
    static AidDiscoveryData() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one AidDiscoveryData, single-use until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<AidDiscoveryData, Builder> {
      private AidDiscoveryData result = new AidDiscoveryData();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override AidDiscoveryData MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new AidDiscoveryData();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.Descriptor; }
      }
      
      public override AidDiscoveryData DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands out result without checking required fields; a second call throws.
      /// </summary>
      public override AidDiscoveryData BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        AidDiscoveryData returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is AidDiscoveryData) {
          return MergeFrom((AidDiscoveryData) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Overwrites with each field that other has set. VendorData and Id are replaced, not
      /// combined.
      /// </summary>
      public override Builder MergeFrom(AidDiscoveryData other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.DefaultInstance) return this;
        if (other.HasId) {
          Id = other.Id;
        }
        if (other.HasVendorData) {
          VendorData = other.VendorData;
        }
        if (other.HasLastChannelId) {
          LastChannelId = other.LastChannelId;
        }
        if (other.HasNumRespOnVertAntenna) {
          NumRespOnVertAntenna = other.NumRespOnVertAntenna;
        }
        if (other.HasNumRespOnHorizAntenna) {
          NumRespOnHorizAntenna = other.NumRespOnHorizAntenna;
        }
        if (other.HasSelfAnnounced) {
          SelfAnnounced = other.SelfAnnounced;
        }
        if (other.HasAvgSignalLevel) {
          AvgSignalLevel = other.AvgSignalLevel;
        }
        if (other.HasAvgNoiseLevel) {
          AvgNoiseLevel = other.AvgNoiseLevel;
        }
        if (other.HasBatteryLevel) {
          BatteryLevel = other.BatteryLevel;
        }
        if (other.HasBatteryPercent) {
          BatteryPercent = other.BatteryPercent;
        }
        if (other.HasTimeSinceHeardFrom) {
          TimeSinceHeardFrom = other.TimeSinceHeardFrom;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Tags 10 and 18 are parsed as length-delimited, tag 73 as a fixed 64-bit value, and the
      /// rest as varints. Each tag maps to the field whose number is the tag shifted right by
      /// three.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          // Tag 10 is field 1, a UTF-8 string.
          if (tag == 10) {
            Id = input.ReadString();
            continue;
          }
          // Tag 18 is field 2, raw bytes.
          if (tag == 18) {
            VendorData = input.ReadBytes();
            continue;
          }
          if (tag == 24) {
            LastChannelId = input.ReadUInt32();
            continue;
          }
          if (tag == 32) {
            NumRespOnVertAntenna = input.ReadUInt32();
            continue;
          }
          if (tag == 40) {
            NumRespOnHorizAntenna = input.ReadUInt32();
            continue;
          }
          // Tag 48 is field 6, a bool varint.
          if (tag == 48) {
            SelfAnnounced = input.ReadBool();
            continue;
          }
          if (tag == 56) {
            AvgSignalLevel = input.ReadUInt32();
            continue;
          }
          if (tag == 64) {
            AvgNoiseLevel = input.ReadUInt32();
            continue;
          }
          // Tag 73 is field 9, a fixed 8-byte double.
          if (tag == 73) {
            BatteryLevel = input.ReadDouble();
            continue;
          }
          // Tag 80 is field 10.
          if (tag == 80) {
            BatteryPercent = input.ReadUInt32();
            continue;
          }
          // Tag 88 is field 11.
          if (tag == 88) {
            TimeSinceHeardFrom = input.ReadUInt32();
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
      
      public bool HasId {
        get { return result.HasId; }
      }
      public string Id {
        get { return result.Id; }
        set { SetId(value); }
      }
      /// <summary>
      /// Rejects null. An empty Id is accepted and counts as set.
      /// </summary>
      public Builder SetId(string value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasId = true;
        result.id_ = value;
        return this;
      }
      public Builder ClearId() {
        result.hasId = false;
        result.id_ = "";
        return this;
      }
      
      public bool HasVendorData {
        get { return result.HasVendorData; }
      }
      public pb::ByteString VendorData {
        get { return result.VendorData; }
        set { SetVendorData(value); }
      }
      /// <summary>
      /// Rejects a null payload; an empty one is accepted.
      /// </summary>
      public Builder SetVendorData(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasVendorData = true;
        result.vendorData_ = value;
        return this;
      }
      public Builder ClearVendorData() {
        result.hasVendorData = false;
        result.vendorData_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasLastChannelId {
        get { return result.HasLastChannelId; }
      }
      [global::System.CLSCompliant(false)]
      public uint LastChannelId {
        get { return result.LastChannelId; }
        set { SetLastChannelId(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetLastChannelId(uint value) {
        result.hasLastChannelId = true;
        result.lastChannelId_ = value;
        return this;
      }
      public Builder ClearLastChannelId() {
        result.hasLastChannelId = false;
        result.lastChannelId_ = 0;
        return this;
      }
      
      public bool HasNumRespOnVertAntenna {
        get { return result.HasNumRespOnVertAntenna; }
      }
      [global::System.CLSCompliant(false)]
      public uint NumRespOnVertAntenna {
        get { return result.NumRespOnVertAntenna; }
        set { SetNumRespOnVertAntenna(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetNumRespOnVertAntenna(uint value) {
        result.hasNumRespOnVertAntenna = true;
        result.numRespOnVertAntenna_ = value;
        return this;
      }
      public Builder ClearNumRespOnVertAntenna() {
        result.hasNumRespOnVertAntenna = false;
        result.numRespOnVertAntenna_ = 0;
        return this;
      }
      
      public bool HasNumRespOnHorizAntenna {
        get { return result.HasNumRespOnHorizAntenna; }
      }
      [global::System.CLSCompliant(false)]
      public uint NumRespOnHorizAntenna {
        get { return result.NumRespOnHorizAntenna; }
        set { SetNumRespOnHorizAntenna(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetNumRespOnHorizAntenna(uint value) {
        result.hasNumRespOnHorizAntenna = true;
        result.numRespOnHorizAntenna_ = value;
        return this;
      }
      public Builder ClearNumRespOnHorizAntenna() {
        result.hasNumRespOnHorizAntenna = false;
        result.numRespOnHorizAntenna_ = 0;
        return this;
      }
      
      public bool HasSelfAnnounced {
        get { return result.HasSelfAnnounced; }
      }
      public bool SelfAnnounced {
        get { return result.SelfAnnounced; }
        set { SetSelfAnnounced(value); }
      }
      public Builder SetSelfAnnounced(bool value) {
        result.hasSelfAnnounced = true;
        result.selfAnnounced_ = value;
        return this;
      }
      public Builder ClearSelfAnnounced() {
        result.hasSelfAnnounced = false;
        result.selfAnnounced_ = false;
        return this;
      }
      
      public bool HasAvgSignalLevel {
        get { return result.HasAvgSignalLevel; }
      }
      [global::System.CLSCompliant(false)]
      public uint AvgSignalLevel {
        get { return result.AvgSignalLevel; }
        set { SetAvgSignalLevel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetAvgSignalLevel(uint value) {
        result.hasAvgSignalLevel = true;
        result.avgSignalLevel_ = value;
        return this;
      }
      public Builder ClearAvgSignalLevel() {
        result.hasAvgSignalLevel = false;
        result.avgSignalLevel_ = 0;
        return this;
      }
      
      public bool HasAvgNoiseLevel {
        get { return result.HasAvgNoiseLevel; }
      }
      [global::System.CLSCompliant(false)]
      public uint AvgNoiseLevel {
        get { return result.AvgNoiseLevel; }
        set { SetAvgNoiseLevel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetAvgNoiseLevel(uint value) {
        result.hasAvgNoiseLevel = true;
        result.avgNoiseLevel_ = value;
        return this;
      }
      public Builder ClearAvgNoiseLevel() {
        result.hasAvgNoiseLevel = false;
        result.avgNoiseLevel_ = 0;
        return this;
      }
      
      public bool HasBatteryLevel {
        get { return result.HasBatteryLevel; }
      }
      public double BatteryLevel {
        get { return result.BatteryLevel; }
        set { SetBatteryLevel(value); }
      }
      /// <summary>
      /// Stores any double as given and marks field 9 present.
      /// </summary>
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
      [global::System.CLSCompliant(false)]
      public uint BatteryPercent {
        get { return result.BatteryPercent; }
        set { SetBatteryPercent(value); }
      }
      /// <summary>
      /// Takes a uint, so the method is marked as not CLS-compliant; stores it as field 10.
      /// </summary>
      [global::System.CLSCompliant(false)]
      public Builder SetBatteryPercent(uint value) {
        result.hasBatteryPercent = true;
        result.batteryPercent_ = value;
        return this;
      }
      public Builder ClearBatteryPercent() {
        result.hasBatteryPercent = false;
        result.batteryPercent_ = 0;
        return this;
      }
      
      public bool HasTimeSinceHeardFrom {
        get { return result.HasTimeSinceHeardFrom; }
      }
      [global::System.CLSCompliant(false)]
      public uint TimeSinceHeardFrom {
        get { return result.TimeSinceHeardFrom; }
        set { SetTimeSinceHeardFrom(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetTimeSinceHeardFrom(uint value) {
        result.hasTimeSinceHeardFrom = true;
        result.timeSinceHeardFrom_ = value;
        return this;
      }
      public Builder ClearTimeSinceHeardFrom() {
        result.hasTimeSinceHeardFrom = false;
        result.timeSinceHeardFrom_ = 0;
        return this;
      }
      
    }
  }
  
  /// <summary>
  /// Message holding a repeated AidDiscoveryData list under field 1. The list is handled as in
  /// NameValuePairCollection: appended to on merge and parse, and frozen at build.
  /// </summary>
  public sealed class DiscoverAidsResults : pb::GeneratedMessage<DiscoverAidsResults, DiscoverAidsResults.Builder> {
    public DiscoverAidsResults() { }
    private static readonly DiscoverAidsResults defaultInstance;
    
    public static DiscoverAidsResults DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override DiscoverAidsResults DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override DiscoverAidsResults ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<DiscoverAidsResults, DiscoverAidsResults.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_DiscoverAidsResults__FieldAccessorTable; }
    }
    
    /// <summary>
    /// Field 1. Each entry is written under its own tag 10.
    /// </summary>
    public const int DataFieldNumber = 1;
    /// <summary>
    /// List shared between the builder and the message, frozen by BuildPartial.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData> data_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData>();
    /// <summary>
    /// Exposes the list itself, which is read-only once the message is built.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData> DataList {
      get { return data_; }
    }
    /// <summary>
    /// Number of entries; 0 for an empty or default result.
    /// </summary>
    public int DataCount {
      get { return data_.Count; }
    }
    /// <summary>
    /// Entry at index, in the order added or parsed.
    /// </summary>
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData GetData(int index) {
      return data_[index];
    }
    
    /// <summary>
    /// True only if every entry has all eleven fields set; an empty result list is initialized.
    /// </summary>
    public override bool IsInitialized {
      get {
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData element in DataList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }
    
    /// <summary>
    /// Writes each entry as tag 10, its length and its bytes, in list order, then the unknown
    /// fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData element in DataList) {
        output.WriteMessage(1, element);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Example: two entries of 34 bytes each cost 1 + 1 + 34 = 36 apiece, 72 in total.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData element in DataList) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Parses a complete result list. BuildParsed fails if any entry is incomplete.
    /// </summary>
    public static DiscoverAidsResults ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DiscoverAidsResults ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static DiscoverAidsResults ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static DiscoverAidsResults ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Consumes the rest of the stream as one result list.
    /// </summary>
    public static DiscoverAidsResults ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DiscoverAidsResults ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads one length-prefixed result list.
    /// </summary>
    public static DiscoverAidsResults ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static DiscoverAidsResults ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static DiscoverAidsResults ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static DiscoverAidsResults ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(DiscoverAidsResults prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Default built through BuildPartial, so its list is frozen.
    /// </summary>
    static DiscoverAidsResults() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Builder for one DiscoverAidsResults; its list is open to changes until BuildPartial.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<DiscoverAidsResults, Builder> {
      private DiscoverAidsResults result = new DiscoverAidsResults();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override DiscoverAidsResults MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// New empty result with a fresh, unfrozen list, usable again after Build.
      /// </summary>
      public override Builder Clear() {
        result = new DiscoverAidsResults();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults.Descriptor; }
      }
      
      public override DiscoverAidsResults DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults.DefaultInstance; }
      }
      
      /// <summary>
      /// Freezes the list, hands out result and nulls it; a second call throws.
      /// </summary>
      public override DiscoverAidsResults BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        // From here on, the list refuses changes, so the returned message keeps its entries.
        result.data_.MakeReadOnly();
        DiscoverAidsResults returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is DiscoverAidsResults) {
          return MergeFrom((DiscoverAidsResults) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Appends other's entries after the existing ones; nothing is deduplicated.
      /// </summary>
      public override Builder MergeFrom(DiscoverAidsResults other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.DiscoverAidsResults.DefaultInstance) return this;
        if (other.data_.Count != 0) {
          base.AddRange(other.data_, result.data_);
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
          // Each tag 10 entry is parsed into its own AidDiscoveryData and appended in wire order.
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            // BuildPartial for each entry skips the eleven-field check. The list's IsInitialized
            // catches an incomplete entry when BuildParsed runs.
            AddData(subBuilder.BuildPartial());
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
      
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData> DataList {
        get { return result.data_; }
      }
      public int DataCount {
        get { return result.DataCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData GetData(int index) {
        return result.GetData(index);
      }
      /// <summary>
      /// Replaces the entry at an existing index; rejects null.
      /// </summary>
      public Builder SetData(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.data_[index] = value;
        return this;
      }
      /// <summary>
      /// Builds the entry first, so an incomplete one is refused before it is stored.
      /// </summary>
      public Builder SetData(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.data_[index] = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Rejects null and appends the entry at the end.
      /// </summary>
      public Builder AddData(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.data_.Add(value);
        return this;
      }
      /// <summary>
      /// Builds the entry first, applying its required-field check, then appends it.
      /// </summary>
      public Builder AddData(global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.data_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends every entry of values, in enumeration order.
      /// </summary>
      public Builder AddRangeData(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.AidDiscoveryData> values) {
        base.AddRange(values, result.data_);
        return this;
      }
      /// <summary>
      /// Empties the list; an empty result still passes IsInitialized.
      /// </summary>
      public Builder ClearData() {
        result.data_.Clear();
        return this;
      }
      
    }
  }
  
  #endregion
  
}
