/*
 * Defines two protocol-buffer message classes for the remote programmer protocol, each an
 * immutable message paired with a nested mutable Builder. One message carries a device address and
 * a channel number for a status command. The other carries exception data: a type name, a message
 * text and optional serialized bytes. It can be converted to and from the RPC layer's RpcException
 * so that failures can travel over the wire. Each Builder fills a single message instance, either
 * through setters or by parsing tagged fields from a CodedInputStream, and then hands that
 * instance over when BuildPartial or Build is called.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages
{
  #region Summary Messages

  /// <summary>
  /// Message with two required scalar fields: DeviceAddress, an int32 with field number 1, and
  /// Channel, a uint64 with field number 2. Each field has a has-flag, so a value that was
  /// explicitly set to zero can be told apart from one that was never set.
  /// </summary>
  public sealed class SendStatusCommandWithReadParams_ChannelOptimizations : pb::GeneratedMessage<SendStatusCommandWithReadParams_ChannelOptimizations, SendStatusCommandWithReadParams_ChannelOptimizations.Builder>
  {
    /// <summary>
    /// Built with BuildPartial, which skips the required-field check, so the default instance has
    /// neither field set and does not pass IsInitialized.
    /// </summary>
    private static readonly SendStatusCommandWithReadParams_ChannelOptimizations defaultInstance = new Builder().BuildPartial();

    #region Constructors

    /// <summary>
    /// Sets both required fields before calling Build, so Build's IsInitialized check always passes
    /// here for any argument values.
    /// </summary>
    public static SendStatusCommandWithReadParams_ChannelOptimizations Create(int deviceAddress, ulong channel)
    {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      return builder.Build();
    }

    #endregion Constructors

    /// <summary>
    /// Reading the outer Descriptor forces ProgrammingMessagesOptimized to initialize first, so the
    /// descriptor and accessor-table statics read below are populated before they are used.
    /// </summary>
    static SendStatusCommandWithReadParams_ChannelOptimizations()
    {
      object unused = ProgrammingMessagesOptimized.Descriptor;
    }
    /// <summary>
    /// Public so the Builder can allocate an empty instance and then fill its private fields
    /// directly.
    /// </summary>
    public SendStatusCommandWithReadParams_ChannelOptimizations() { }

    public static SendStatusCommandWithReadParams_ChannelOptimizations DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override SendStatusCommandWithReadParams_ChannelOptimizations DefaultInstanceForType
    {
      get { return defaultInstance; }
    }

    protected override SendStatusCommandWithReadParams_ChannelOptimizations ThisMessage
    {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SendStatusCommandWithReadParams_ChannelOptimizations, SendStatusCommandWithReadParams_ChannelOptimizations.Builder> InternalFieldAccessors
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SendStatusCommandWithReadParams_ChannelOptimizations__FieldAccessorTable; }
    }

    /// <summary>
    /// The wire tag for this field is (1 &lt;&lt; 3) | 0 = 8, because field number 1 uses varint
    /// wire type 0; MergeFrom switches on that value.
    /// </summary>
    public const int DeviceAddressFieldNumber = 1;
    private bool hasDeviceAddress;
    private int deviceAddress_;
    public bool HasDeviceAddress
    {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress
    {
      get { return deviceAddress_; }
    }

    /// <summary>
    /// Wire tag (2 &lt;&lt; 3) | 0 = 16 for a varint, matching the case 16 branch in the Builder's
    /// parser.
    /// </summary>
    public const int ChannelFieldNumber = 2;
    private bool hasChannel;
    private ulong channel_;
    public bool HasChannel
    {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel
    {
      get { return channel_; }
    }

    /// <summary>
    /// Both has-flags must be true; the stored values are not checked, so DeviceAddress 0 with
    /// Channel 0 is valid as long as both were set.
    /// </summary>
    public override bool IsInitialized
    {
      get
      {
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        return true;
      }
    }

    /// <summary>
    /// Writes only the fields whose has-flag is set, in ascending field-number order. It then
    /// writes any unknown fields kept from parsing, so fields this class does not know about
    /// survive a parse-and-resend round trip.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
    {
      int size = SerializedSize;
      if (HasDeviceAddress)
      {
        output.WriteInt32(1, DeviceAddress);
      }
      if (HasChannel)
      {
        output.WriteUInt64(2, Channel);
      }
      UnknownFields.WriteTo(output);
    }

    /// <summary>
    /// -1 marks the size as not yet computed. Once computed, the value is cached and never
    /// recomputed, which holds only if the message is not changed after this point.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize
    {
      get
      {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasDeviceAddress)
        {
          // Example: DeviceAddress 5 costs 1 tag byte plus 1 varint byte, 2 in all. A negative
          // int32 is sign-extended to a 10-byte varint, so it costs 11 bytes.
          size += pb::CodedOutputStream.ComputeInt32Size(1, DeviceAddress);
        }
        if (HasChannel)
        {
          // Example: Channel 300 needs a two-byte varint, so with the one-byte tag it adds 3
          // bytes.
          size += pb::CodedOutputStream.ComputeUInt64Size(2, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    /// <summary>
    /// Every parse overload starts from a fresh builder, merges the input and calls BuildParsed. In
    /// this library, BuildParsed rejects a message that is missing a required field with
    /// InvalidProtocolBufferException.
    /// </summary>
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(pb::ByteString data) { return CreateBuilder().MergeFrom(data).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(byte[] data) { return CreateBuilder().MergeFrom(data).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) { return CreateBuilder().MergeFrom(input).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed(); }
    /// <summary>
    /// The delimited forms first read a varint length prefix, then parse exactly that many bytes.
    /// This allows several messages to be read one after another from one stream.
    /// </summary>
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) { return CreateBuilder().MergeDelimitedFrom(input).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) { return CreateBuilder().MergeFrom(input).BuildParsed(); }
    public static SendStatusCommandWithReadParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed(); }
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// Copies this message's set fields and unknown fields into a new builder, so later edits on
    /// the builder do not change this instance.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(SendStatusCommandWithReadParams_ChannelOptimizations prototype)
    {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Holds one mutable message in result. Setters write that message's private fields directly,
    /// and BuildPartial hands the same object to the caller. After that the builder is spent until
    /// Clear gives it a new instance.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<SendStatusCommandWithReadParams_ChannelOptimizations, Builder>
    {
      protected override Builder ThisBuilder
      {
        get { return this; }
      }
      public Builder() { }
      /// <summary>
      /// The instance being filled. It is null after a build, and every accessor below reads
      /// through it.
      /// </summary>
      SendStatusCommandWithReadParams_ChannelOptimizations result = new SendStatusCommandWithReadParams_ChannelOptimizations();

      protected override SendStatusCommandWithReadParams_ChannelOptimizations MessageBeingBuilt
      {
        get { return result; }
      }

      /// <summary>
      /// Discards every set field and unknown field by swapping in a fresh instance. This also
      /// makes a builder usable again after BuildPartial.
      /// </summary>
      public override Builder Clear()
      {
        result = new SendStatusCommandWithReadParams_ChannelOptimizations();
        return this;
      }

      public override Builder Clone()
      {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType
      {
        get { return SendStatusCommandWithReadParams_ChannelOptimizations.Descriptor; }
      }

      public override SendStatusCommandWithReadParams_ChannelOptimizations DefaultInstanceForType
      {
        get { return SendStatusCommandWithReadParams_ChannelOptimizations.DefaultInstance; }
      }

      /// <summary>
      /// Hands over the message itself, not a copy, and nulls result so no later setter can change
      /// a message that has already been returned. A second call throws. Required fields are not
      /// checked here.
      /// </summary>
      public override SendStatusCommandWithReadParams_ChannelOptimizations BuildPartial()
      {
        if (result == null)
        {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SendStatusCommandWithReadParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }

      /// <summary>
      /// A message of the same class takes the typed field-by-field path. Any other IMessage goes
      /// to the base implementation, which merges through descriptors.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other)
      {
        if (other is SendStatusCommandWithReadParams_ChannelOptimizations)
        {
          return MergeFrom((SendStatusCommandWithReadParams_ChannelOptimizations) other);
        }
        else
        {
          base.MergeFrom(other);
          return this;
        }
      }

      public override Builder MergeFrom(SendStatusCommandWithReadParams_ChannelOptimizations other)
      {
        // Reference comparison with the default instance skips work, since that instance has no
        // fields set. Otherwise each field set in other overwrites this builder's value, fields
        // that are unset in other are left alone, and unknown fields are added on.
        if (other == SendStatusCommandWithReadParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasDeviceAddress)
        {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel)
        {
          Channel = other.Channel;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input)
      {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      /// <summary>
      /// Reads tags until the value 0 (end of input) or an end-group tag (when this message sits
      /// inside a group). Unrecognized tags go into an unknown-field builder that is created lazily
      /// from the existing unknown fields. That set is stored back only on exit, so it does not
      /// change until the whole message has been read.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
      {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while (true)
        {
          tag = input.ReadTag();
          switch (tag)
          {
            case 0:
              if (unknownFields != null)
              {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            default:
              {
                // A field number this class knows, but sent with another wire type (for example
                // field 1 as tag 10, length-delimited), also ends up here and is kept as an
                // unknown field.
                if (pb::WireFormat.IsEndGroupTag(tag))
                {
                  if (unknownFields != null)
                  {
                    this.UnknownFields = unknownFields.Build();
                  }
                  return this;
                }
                if (unknownFields == null)
                {
                  unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                }
                ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                break;
              }
            case 8:
              {
                // If the field appears more than once in the input, each read overwrites the last,
                // so the final occurrence wins.
                DeviceAddress = input.ReadInt32();
                break;
              }
            case 16:
              {
                Channel = input.ReadUInt64();
                break;
              }
          }
        }
      }

      public bool HasDeviceAddress
      {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress
      {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value)
      {
        // Marking the has-flag is what makes a zero value count as present for IsInitialized and
        // WriteTo.
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress()
      {
        // Resetting the flag drops the field from serialization and causes IsInitialized to fail
        // until the field is set again.
        result.hasDeviceAddress = false;
        result.deviceAddress_ = 0;
        return this;
      }

      public bool HasChannel
      {
        get { return result.HasChannel; }
      }
      [global::System.CLSCompliant(false)]
      public ulong Channel
      {
        get { return result.Channel; }
        set { SetChannel(value); }
      }
      [global::System.CLSCompliant(false)]
      public Builder SetChannel(ulong value)
      {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }
      public Builder ClearChannel()
      {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
    }
  }

  #endregion

  #region Exception

  /// <summary>
  /// Message that carries an exception across the protocol. Serialization (bytes, field 1) is
  /// optional, while Type (string, field 2) and Message (string, field 3) are both required. The
  /// wrapper methods translate between this message and the RPC layer's RpcException.
  /// </summary>
  public sealed class ProgrammerException : pb::GeneratedMessage<ProgrammerException, ProgrammerException.Builder>
  {
    /// <summary>
    /// Has no fields set, so it does not pass IsInitialized, because Type and Message are required.
    /// </summary>
    private static readonly ProgrammerException defaultInstance = new Builder().BuildPartial();

    public ProgrammerException() { }

    #region ExceptionWrapper methods

    /// <summary>
    /// Serialization is copied only when the source has it. Type and Message are always copied, so
    /// a null from the source makes the setter throw, and Build throws if the result lacks a
    /// required field.
    /// </summary>
    private static ProgrammerException Create(Zenrovio.Rpc.Messages.RpcException ex)
    {
      var builder = CreateBuilder();
      if (ex.HasSerialization)
      {
        builder.SetSerialization(ex.Serialization);
      }
      builder.SetType(ex.Type);
      builder.SetMessage(ex.Message);
      return builder.Build();
    }

    /// <summary>
    /// Rebuilds an RpcException from this message's three fields and lets ExceptionWrapper turn it
    /// back into a System.Exception. This is the reverse of WrapException.
    /// </summary>
    public static System.Exception UnwrapException(ProgrammerException ex)
    {
      var rpcExceptionBuilder = global::Zenrovio.Rpc.Messages.RpcException.CreateBuilder();
      rpcExceptionBuilder.SetSerialization(ex.Serialization);
      rpcExceptionBuilder.SetType(ex.Type);
      rpcExceptionBuilder.SetMessage(ex.Message);
      return global::Zenrovio.Rpc.ExceptionWrapper.UnwrapException(rpcExceptionBuilder.Build());
    }

    /// <summary>
    /// ExceptionWrapper first turns the exception into an RpcException, and Create then copies that
    /// into this message type for sending.
    /// </summary>
    public static ProgrammerException WrapException(System.Exception ex)
    {
      return Create(global::Zenrovio.Rpc.ExceptionWrapper.WrapException(ex));
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Forces the outer descriptor class to initialize before this type's Descriptor or accessor
    /// table is read.
    /// </summary>
    static ProgrammerException()
    {
      object unused = ProgrammingMessagesOptimized.Descriptor;
    }

    #endregion

    public static ProgrammerException DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override ProgrammerException DefaultInstanceForType
    {
      get { return defaultInstance; }
    }

    protected override ProgrammerException ThisMessage
    {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<ProgrammerException, ProgrammerException.Builder> InternalFieldAccessors
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ProgrammerException__FieldAccessorTable; }
    }

    public const int SerializationFieldNumber = 1;
    private bool hasSerialization;
    /// <summary>
    /// Unset fields default to an empty ByteString or an empty string, so these getters never
    /// return null even when the has-flag is false.
    /// </summary>
    private pb::ByteString serialization_ = pb::ByteString.Empty;
    public bool HasSerialization
    {
      get { return hasSerialization; }
    }
    public pb::ByteString Serialization
    {
      get { return serialization_; }
    }

    /// <summary>
    /// Tag 18 = (2 &lt;&lt; 3) | 2, length-delimited; field 1 uses tag 10 and field 3 uses tag 26
    /// in the same way.
    /// </summary>
    public const int TypeFieldNumber = 2;
    private bool hasType;
    private string type_ = "";
    public bool HasType
    {
      get { return hasType; }
    }
    public string Type
    {
      get { return type_; }
    }

    public const int MessageFieldNumber = 3;
    private bool hasMessage;
    private string message_ = "";
    public bool HasMessage
    {
      get { return hasMessage; }
    }
    public string Message
    {
      get { return message_; }
    }

    /// <summary>
    /// Serialization is not checked here, so a message carrying only Type and Message is complete.
    /// </summary>
    public override bool IsInitialized
    {
      get
      {
        if (!hasType) return false;
        if (!hasMessage) return false;
        return true;
      }
    }

    /// <summary>
    /// Writes the set fields in field-number order, followed by any preserved unknown fields.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
    {
      int size = SerializedSize;
      if (HasSerialization)
      {
        output.WriteBytes(1, Serialization);
      }
      if (HasType)
      {
        output.WriteString(2, Type);
      }
      if (HasMessage)
      {
        output.WriteString(3, Message);
      }
      UnknownFields.WriteTo(output);
    }

    private int memoizedSerializedSize = -1;
    public override int SerializedSize
    {
      get
      {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasSerialization)
        {
          // Bytes cost the tag, a varint length and the payload. For example, 200 bytes take 1 + 2
          // + 200 = 203 bytes.
          size += pb::CodedOutputStream.ComputeBytesSize(1, Serialization);
        }
        if (HasType)
        {
          // Strings are measured in UTF-8 bytes, not characters: "abc" costs 1 + 1 + 3 = 5 bytes,
          // and each non-ASCII character adds more than one byte.
          size += pb::CodedOutputStream.ComputeStringSize(2, Type);
        }
        if (HasMessage)
        {
          size += pb::CodedOutputStream.ComputeStringSize(3, Message);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    public static ProgrammerException ParseFrom(pb::ByteString data) { return CreateBuilder().MergeFrom(data).BuildParsed(); }
    public static ProgrammerException ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed(); }
    public static ProgrammerException ParseFrom(byte[] data) { return CreateBuilder().MergeFrom(data).BuildParsed(); }
    public static ProgrammerException ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed(); }
    public static ProgrammerException ParseFrom(global::System.IO.Stream input) { return CreateBuilder().MergeFrom(input).BuildParsed(); }
    public static ProgrammerException ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed(); }
    public static ProgrammerException ParseDelimitedFrom(global::System.IO.Stream input) { return CreateBuilder().MergeDelimitedFrom(input).BuildParsed(); }
    public static ProgrammerException ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed(); }
    public static ProgrammerException ParseFrom(pb::CodedInputStream input) { return CreateBuilder().MergeFrom(input).BuildParsed(); }
    public static ProgrammerException ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) { return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed(); }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(ProgrammerException prototype)
    {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    public sealed class Builder : pb::GeneratedBuilder<ProgrammerException, Builder>
    {
      protected override Builder ThisBuilder
      {
        get { return this; }
      }
      public Builder() { }
      ProgrammerException result = new ProgrammerException();

      protected override ProgrammerException MessageBeingBuilt
      {
        get { return result; }
      }

      public override Builder Clear()
      {
        result = new ProgrammerException();
        return this;
      }

      public override Builder Clone()
      {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType
      {
        get { return ProgrammerException.Descriptor; }
      }

      public override ProgrammerException DefaultInstanceForType
      {
        get { return ProgrammerException.DefaultInstance; }
      }

      /// <summary>
      /// Returns the built instance without copying it, and leaves the builder unusable until Clear
      /// is called. Type and Message are not checked at this step.
      /// </summary>
      public override ProgrammerException BuildPartial()
      {
        if (result == null)
        {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        ProgrammerException returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other)
      {
        if (other is ProgrammerException)
        {
          return MergeFrom((ProgrammerException) other);
        }
        else
        {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Fields that are set in other replace this builder's values, unset ones leave them as they
      /// are, and unknown fields are merged in. The default instance is skipped by a reference
      /// check.
      /// </summary>
      public override Builder MergeFrom(ProgrammerException other)
      {
        if (other == ProgrammerException.DefaultInstance) return this;
        if (other.HasSerialization)
        {
          Serialization = other.Serialization;
        }
        if (other.HasType)
        {
          Type = other.Type;
        }
        if (other.HasMessage)
        {
          Message = other.Message;
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input)
      {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      /// <summary>
      /// Same loop as the other message: it stops at tag 0 or an end-group tag, and keeps
      /// unrecognized tags as unknown fields that are stored only on exit.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
      {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while (true)
        {
          tag = input.ReadTag();
          switch (tag)
          {
            case 0:
              if (unknownFields != null)
              {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            default:
              {
                if (pb::WireFormat.IsEndGroupTag(tag))
                {
                  if (unknownFields != null)
                  {
                    this.UnknownFields = unknownFields.Build();
                  }
                  return this;
                }
                if (unknownFields == null)
                {
                  unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                }
                ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                break;
              }
            case 10:
              {
                // A repeated occurrence replaces the earlier bytes rather than joining them, so
                // the last one wins.
                Serialization = input.ReadBytes();
                break;
              }
            case 18:
              {
                Type = input.ReadString();
                break;
              }
            case 26:
              {
                Message = input.ReadString();
                break;
              }
          }
        }
      }

      public bool HasSerialization
      {
        get { return result.HasSerialization; }
      }
      public pb::ByteString Serialization
      {
        get { return result.Serialization; }
        set { SetSerialization(value); }
      }
      public Builder SetSerialization(pb::ByteString value)
      {
        // Null is rejected with an exception instead of being stored. To unset the field, use
        // ClearSerialization, which restores ByteString.Empty and drops the has-flag.
        pb::ThrowHelper.ThrowIfNull((object)value, "value");
        result.hasSerialization = true;
        result.serialization_ = value;
        return this;
      }
      public Builder ClearSerialization()
      {
        result.hasSerialization = false;
        result.serialization_ = pb::ByteString.Empty;
        return this;
      }

      public bool HasType
      {
        get { return result.HasType; }
      }
      public string Type
      {
        get { return result.Type; }
        set { SetType(value); }
      }
      public Builder SetType(string value)
      {
        // Rejects null, which also makes Create throw when the source RpcException has a null
        // Type.
        pb::ThrowHelper.ThrowIfNull((object)value, "value");
        result.hasType = true;
        result.type_ = value;
        return this;
      }
      public Builder ClearType()
      {
        result.hasType = false;
        result.type_ = "";
        return this;
      }

      public bool HasMessage
      {
        get { return result.HasMessage; }
      }
      public string Message
      {
        get { return result.Message; }
        set { SetMessage(value); }
      }
      public Builder SetMessage(string value)
      {
        // Rejects null in the same way. An empty string is accepted and counts as set for
        // IsInitialized.
        pb::ThrowHelper.ThrowIfNull((object)value, "value");
        result.hasMessage = true;
        result.message_ = value;
        return this;
      }
      public Builder ClearMessage()
      {
        // After this, IsInitialized is false until Message is set again, because Message is a
        // required field.
        result.hasMessage = false;
        result.message_ = "";
        return this;
      }
    }
  }

  #endregion
}
