/*
 * Defines two Protocol Buffers message types on the Google.ProtocolBuffers runtime. One holds a
 * repeated list of 64-bit unsigned values in field 1; the other holds four required 32-bit
 * integers in fields 1 to 4. Each message is filled through its nested Builder, which writes into
 * a private result instance and hands it over on BuildPartial. After that the builder holds null
 * until Clear. Parsing runs ParseFrom, then Builder.MergeFrom (tag-by-tag decoding that keeps
 * unknown tags), then BuildParsed. Writing reads the cached SerializedSize and then calls WriteTo.
 * Descriptors and field accessor tables come from static fields of ProgrammingMessages.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages
  /// <summary>
  /// Holds a sequence of ulong values in repeated field 1, so order and duplicates are kept as
  /// added, and an empty list is a valid message.
  /// </summary>
  public sealed class UlongArray : pb::GeneratedMessage<UlongArray, UlongArray.Builder> {
    public UlongArray() { }
    /// <summary>
    /// Shared empty instance, set once in the static constructor; MergeFrom compares against it by
    /// reference to skip merges that would add nothing.
    /// </summary>
    private static readonly UlongArray defaultInstance;
    
    public static UlongArray DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override UlongArray DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override UlongArray ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<UlongArray, UlongArray.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_UlongArray__FieldAccessorTable; }
    }
    
    public const int DataFieldNumber = 1;
    /// <summary>
    /// Backing list. The message only exposes it read-only, while the Builder changes it directly
    /// until BuildPartial freezes it with MakeReadOnly.
    /// </summary>
    private pbc::PopsicleList<ulong> data_ = new pbc::PopsicleList<ulong>();
    /// <summary>
    /// ulong is not CLS-compliant, hence this attribute on every member that exposes it.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public scg::IList<ulong> DataList {
      // Returns a read-only view over data_, so callers of a built message cannot add or remove
      // elements through it.
      get { return pbc::Lists.AsReadOnly(data_); }
    }
    public int DataCount {
      get { return data_.Count; }
    }
    [global::System.CLSCompliant(false)]
    public ulong GetData(int index) {
      // Throws if index is outside 0 to DataCount - 1, as list indexing does.
      return data_[index];
    }
    
    /// <summary>
    /// A repeated field has no required elements, so any UlongArray, including an empty one, counts
    /// as complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        return true;
      }
    }
    
    /// <summary>
    /// Writes each element as its own tag 8 plus varint rather than one packed block, then appends
    /// the unknown fields kept from parsing; reading SerializedSize first fills the size cache.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (data_.Count > 0) {
        foreach (ulong element in data_) {
          output.WriteUInt64(1, element);
        }
      }
      UnknownFields.WriteTo(output);
    }
    
    /// <summary>
    /// -1 means not yet computed; once set, the value is returned as is, since a built message's
    /// fields no longer change.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        {
          // Each element costs its varint length plus one tag byte, because tag 8 fits in one
          // byte; for example, values 1 and 300 take 1 and 2 bytes plus 2 tag bytes, 5 bytes in
          // total.
          int dataSize = 0;
          foreach (ulong element in DataList) {
            dataSize += pb::CodedOutputStream.ComputeUInt64SizeNoTag(element);
          }
          size += dataSize;
          size += 1 * DataList.Count;
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    
    /// <summary>
    /// Every ParseFrom overload runs the same pipeline: a fresh builder, MergeFrom over the input,
    /// then BuildParsed to finish the message.
    /// </summary>
    public static UlongArray ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static UlongArray ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static UlongArray ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static UlongArray ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static UlongArray ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static UlongArray ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// The delimited form reads a varint length prefix first, so several messages can follow one
    /// another on one stream.
    /// </summary>
    public static UlongArray ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static UlongArray ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static UlongArray ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static UlongArray ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// ToBuilder and CreateBuilder(prototype) copy through MergeFrom into a new result, so edits on
    /// the new builder leave the original message unchanged.
    /// </summary>
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(UlongArray prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// Builds the empty default instance, then reads ProgrammingMessages.Descriptor only to force
    /// that class's static initialization; the comparison result is discarded.
    /// </summary>
    static UlongArray() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Mutable builder that owns one UlongArray in result. Every setter writes into it and
    /// BuildPartial gives it away, so one builder yields one message unless Clear is called.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<UlongArray, Builder> {
      private UlongArray result = new UlongArray();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override UlongArray MessageBeingBuilt {
        get { return result; }
      }
      
      /// <summary>
      /// Replacing result rather than emptying it also revives a builder whose result was already
      /// handed out by a build.
      /// </summary>
      public override Builder Clear() {
        result = new UlongArray();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray.Descriptor; }
      }
      
      public override UlongArray DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray.DefaultInstance; }
      }
      
      /// <summary>
      /// Freezing the list before handing it over keeps the built message unchanging; nulling
      /// result makes later builds on this builder throw until Clear.
      /// </summary>
      public override UlongArray BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        result.data_.MakeReadOnly();
        UlongArray returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// Same-type messages take the typed path below; any other message falls back to the base
      /// class merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is UlongArray) {
          return MergeFrom((UlongArray) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Repeated data is appended, not replaced: merging [1,2] into a builder holding [5] gives
      /// [5,1,2]. Unknown fields are merged in as well.
      /// </summary>
      public override Builder MergeFrom(UlongArray other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.UlongArray.DefaultInstance) return this;
        if (other.data_.Count != 0) {
          base.AddRange(other.data_, result.data_);
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      /// <summary>
      /// Reads tags until ReadTag returns 0 at end of input. Tag 8 is field 1 with wire type 0 (1
      /// &lt;&lt; 3 | 0), one element per occurrence. A length-delimited field 1 (tag 10) is not
      /// matched here and ends up among the unknown fields.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 8) {
            AddData(input.ReadUInt64());
            continue;
          }
          // An end-group tag means this message was embedded as a group, so parsing stops here and
          // leaves the rest of the stream to the caller.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // The unknown-field builder is made lazily and seeded with the current UnknownFields, so
          // earlier unknown fields survive, and input without unknown tags allocates nothing.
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
      /// Unlike the message's DataList, this is the live list, so changes made through it go
      /// straight into the message being built.
      /// </summary>
      [global::System.CLSCompliant(false)]
      public pbc::IPopsicleList<ulong> DataList {
        get { return result.data_; }
      }
      public int DataCount {
        get { return result.DataCount; }
      }
      [global::System.CLSCompliant(false)]
      public ulong GetData(int index) {
        return result.GetData(index);
      }
      [global::System.CLSCompliant(false)]
      public Builder SetData(int index, ulong value) {
        result.data_[index] = value;
        return this;
      }
      [global::System.CLSCompliant(false)]
      public Builder AddData(ulong value) {
        result.data_.Add(value);
        return this;
      }
      [global::System.CLSCompliant(false)]
      public Builder AddRangeData(scg::IEnumerable<ulong> values) {
        base.AddRange(values, result.data_);
        return this;
      }
      /// <summary>
      /// Empties the list in place; elements merged or added earlier are all dropped.
      /// </summary>
      public Builder ClearData() {
        result.data_.Clear();
        return this;
      }
    }
    
    /// <summary>
    /// Convenience factory that copies the array into a new built message; an empty array gives a
    /// message with no elements.
    /// </summary>
    public static UlongArray Create(ulong[] data)
    {
      var builder = CreateBuilder();
      builder.AddRangeData(data);
      return builder.Build();
    }
  }
  
  /// <summary>
  /// Carries four int32 fields numbered 1 to 4. Each field has a has-flag, so an explicit 0 and an
  /// unset field stay distinct.
  /// </summary>
  public sealed class ReadParams : pb::GeneratedMessage<ReadParams, ReadParams.Builder> {
    public ReadParams() { }
    /// <summary>
    /// All four has-flags are false on this instance, so it fails IsInitialized. It serves as the
    /// no-op marker for MergeFrom and as the type's empty prototype.
    /// </summary>
    private static readonly ReadParams defaultInstance;
    
    public static ReadParams DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override ReadParams DefaultInstanceForType {
      get { return defaultInstance; }
    }
    
    protected override ReadParams ThisMessage {
      get { return this; }
    }
    
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<ReadParams, ReadParams.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams__FieldAccessorTable; }
    }
    
    public const int AddressFieldNumber = 1;
    /// <summary>
    /// Presence flag: set by SetAddress and by parsing, cleared by ClearAddress. Address reads 0
    /// while it is false.
    /// </summary>
    private bool hasAddress;
    private int address_;
    public bool HasAddress {
      get { return hasAddress; }
    }
    public int Address {
      get { return address_; }
    }
    
    public const int LengthFieldNumber = 2;
    private bool hasLength;
    private int length_;
    public bool HasLength {
      get { return hasLength; }
    }
    public int Length {
      get { return length_; }
    }
    
    public const int DestOffsetFieldNumber = 3;
    private bool hasDestOffset;
    private int destOffset_;
    public bool HasDestOffset {
      get { return hasDestOffset; }
    }
    public int DestOffset {
      get { return destOffset_; }
    }
    
    public const int OutputBufferSizeFieldNumber = 4;
    private bool hasOutputBufferSize;
    private int outputBufferSize_;
    public bool HasOutputBufferSize {
      get { return hasOutputBufferSize; }
    }
    public int OutputBufferSize {
      get { return outputBufferSize_; }
    }
    
    /// <summary>
    /// All four fields must be present, even when zero, so building or parsing a message that lacks
    /// any of them is rejected by the runtime's completeness check.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasAddress) return false;
        if (!hasLength) return false;
        if (!hasDestOffset) return false;
        if (!hasOutputBufferSize) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Fields are written in field-number order and only when present; with Address set to 0, tag 8
    /// and a 0 byte are still written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasAddress) {
        output.WriteInt32(1, Address);
      }
      if (HasLength) {
        output.WriteInt32(2, Length);
      }
      if (HasDestOffset) {
        output.WriteInt32(3, DestOffset);
      }
      if (HasOutputBufferSize) {
        output.WriteInt32(4, OutputBufferSize);
      }
      UnknownFields.WriteTo(output);
    }
    
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        // Each present field costs one tag byte plus its varint. Non-negative values under 128
        // take one byte, while a negative int32 is sign-extended to a 10-byte varint, so Address =
        // -1 alone costs 11 bytes.
        if (HasAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, Address);
        }
        if (HasLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, Length);
        }
        if (HasDestOffset) {
          size += pb::CodedOutputStream.ComputeInt32Size(3, DestOffset);
        }
        if (HasOutputBufferSize) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, OutputBufferSize);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    
    /// <summary>
    /// Parsing ends in BuildParsed, so input that lacks any of the four fields fails instead of
    /// yielding a partial message.
    /// </summary>
    public static ReadParams ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ReadParams ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static ReadParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static ReadParams ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static ReadParams ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static ReadParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static ReadParams ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static ReadParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ReadParams prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }
    
    /// <summary>
    /// As for UlongArray, builds the all-unset default and forces ProgrammingMessages to run its
    /// static initialization.
    /// </summary>
    static ReadParams() {
      defaultInstance = new Builder().BuildPartial();
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
    }
    
    /// <summary>
    /// Holds one mutable ReadParams. Setters write its fields and has-flags directly, and
    /// BuildPartial hands it out and leaves this builder empty until Clear.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<ReadParams, Builder> {
      private ReadParams result = new ReadParams();
      
      protected override Builder ThisBuilder {
        get { return this; }
      }
      
      protected override ReadParams MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new ReadParams();
        return this;
      }
      
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams.Descriptor; }
      }
      
      public override ReadParams DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams.DefaultInstance; }
      }
      
      /// <summary>
      /// No IsInitialized check happens here, so this can return a message with missing fields; the
      /// static constructor uses that to make the all-unset default instance.
      /// </summary>
      public override ReadParams BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ReadParams returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is ReadParams) {
          return MergeFrom((ReadParams) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// Only fields present in other overwrite this builder, and absent ones keep their values.
      /// For example, merging {Length=4} into {Address=16, Length=8} gives {Address=16, Length=4}.
      /// </summary>
      public override Builder MergeFrom(ReadParams other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.ReadParams.DefaultInstance) return this;
        if (other.HasAddress) {
          Address = other.Address;
        }
        if (other.HasLength) {
          Length = other.Length;
        }
        if (other.HasDestOffset) {
          DestOffset = other.DestOffset;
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
      /// Tags are the field number shifted left by 3 plus wire type 0, giving 8, 16, 24 and 32 for
      /// fields 1 to 4. A repeated occurrence of a field overwrites the earlier value, so the last
      /// one wins.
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
            DestOffset = input.ReadInt32();
            continue;
          }
          if (tag == 32) {
            OutputBufferSize = input.ReadInt32();
            continue;
          }
          // An end-group tag ends this message when it is embedded as a group; the remaining
          // stream is left to the caller.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // Created only on the first unknown tag and seeded with existing unknown fields, so
          // those from earlier merges are kept.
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
        // Routing the setter through SetAddress keeps the has-flag in step with the value.
        set { SetAddress(value); }
      }
      public Builder SetAddress(int value) {
        result.hasAddress = true;
        result.address_ = value;
        return this;
      }
      /// <summary>
      /// Resets both the value and the flag, so a later Build fails the completeness check until
      /// the field is set again.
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
      
      public bool HasDestOffset {
        get { return result.HasDestOffset; }
      }
      public int DestOffset {
        get { return result.DestOffset; }
        set { SetDestOffset(value); }
      }
      public Builder SetDestOffset(int value) {
        result.hasDestOffset = true;
        result.destOffset_ = value;
        return this;
      }
      public Builder ClearDestOffset() {
        result.hasDestOffset = false;
        result.destOffset_ = 0;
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
    /// Sets all four fields, so the completeness check in Build always passes here; any int values
    /// are accepted, including negatives.
    /// </summary>
    public static ReadParams Create(
      int address,
      int length,
      int destOffset,
      int outputBufferSize)
    {
      var builder = CreateBuilder();
      builder.SetAddress(address);
      builder.SetLength(length);
      builder.SetDestOffset(destOffset);
      builder.SetOutputBufferSize(outputBufferSize);
      return builder.Build();
    }
  }
  #endregion

}
