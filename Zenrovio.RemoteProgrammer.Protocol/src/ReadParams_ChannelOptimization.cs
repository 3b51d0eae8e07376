/*
 * Defines two protocol buffer message types, each with a nested Builder: one pairs a nested
 * ReadParams with a device address and a channel, the other pairs an integer mode with a supported
 * flag. A message is filled only through its Builder, whose setters write straight into one
 * private result instance that BuildPartial hands out and then detaches. Parsing always runs
 * through a fresh builder: each ParseFrom overload merges the input into it, then calls
 * BuildParsed. Serialization writes the fields that are present in field-number order, then any
 * unknown fields, and the encoded size is computed once and cached.
 */
using System;
using System.IO;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages
{
  /// <summary>
  /// A message that holds three fields, all of which IsInitialized requires. The nested ReadParams
  /// must itself be initialized as well.
  /// </summary>
  public sealed class ReadParams_ChannelOptimizations : GeneratedMessage<ReadParams_ChannelOptimizations, ReadParams_ChannelOptimizations.Builder>
  {
    /// <summary>
    /// A shared instance that has no fields set. Builder.MergeFrom compares an incoming message
    /// against it by reference and returns early on a match.
    /// </summary>
    private static readonly ReadParams_ChannelOptimizations defaultInstance;

    /// <summary>
    /// Field 1 is length-delimited, so its wire tag is (1 &lt;&lt; 3) | 2 = 10, which is the case
    /// the parser matches.
    /// </summary>
    public const int ReadParamsFieldNumber = 1;
    /// <summary>
    /// Presence is tracked apart from the value, so a field explicitly set to 0 or false still
    /// counts as present and is still serialized.
    /// </summary>
    private bool hasReadParams;
    /// <summary>
    /// Starts as ReadParams.DefaultInstance, so the getter returns a usable object even when the
    /// field was never set.
    /// </summary>
    private ReadParams readParams_ = ReadParams.DefaultInstance;

    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_;

    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_;

    /// <summary>
    /// -1 means the size has not been computed yet; a real encoded size is never negative.
    /// </summary>
    private int memoizedSerializedSize = -1;

    static ReadParams_ChannelOptimizations()
    {
      // BuildPartial skips the required-field check, which an instance with no fields set would
      // fail.
      defaultInstance = new Builder().BuildPartial();
      // Reading this static property makes ProgrammingMessagesOptimized run its static
      // initialization; the local value itself is never used.
      object descriptor = ProgrammingMessagesOptimized.Descriptor;
    }

    public ReadParams_ChannelOptimizations()
    {
    }

    [CLSCompliant(false)]
    public static ReadParams_ChannelOptimizations Create(int deviceAddress, ulong channel, int address, int length, int destOffset, int outputBufferSize)
    {
      var builder = CreateBuilder();
      builder.SetDeviceAddress(deviceAddress).SetChannel(channel);
      builder.SetReadParams(ReadParams.Create(address, length, destOffset, outputBufferSize));
      return builder.Build();
    }

    public static ReadParams_ChannelOptimizations DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override ReadParams_ChannelOptimizations DefaultInstanceForType
    {
      get { return defaultInstance; }
    }

    protected override ReadParams_ChannelOptimizations ThisMessage
    {
      get { return this; }
    }

    public static MessageDescriptor Descriptor
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__Descriptor; }
    }

    protected override FieldAccessorTable<ReadParams_ChannelOptimizations, Builder> InternalFieldAccessors
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_ReadParams_ChannelOptimizations__FieldAccessorTable; }
    }

    public bool HasReadParams
    {
      get { return hasReadParams; }
    }

    public ReadParams ReadParams
    {
      get { return readParams_; }
    }

    public bool HasDeviceAddress
    {
      get { return hasDeviceAddress; }
    }

    public int DeviceAddress
    {
      get { return deviceAddress_; }
    }

    public bool HasChannel
    {
      get { return hasChannel; }
    }

    [CLSCompliant(false)]
    public ulong Channel
    {
      get { return channel_; }
    }

    /// <summary>
    /// Checks the presence of every top-level field first, then the nested message, so an empty or
    /// partly filled ReadParams makes the whole message uninitialized.
    /// </summary>
    public override bool IsInitialized
    {
      get
      {
        if (!hasReadParams)
        {
          return false;
        }

        if (!hasDeviceAddress)
        {
          return false;
        }

        if (!hasChannel)
        {
          return false;
        }

        if (!ReadParams.IsInitialized)
        {
          return false;
        }

        return true;
      }
    }

    public override void WriteTo(CodedOutputStream output)
    {
      // The returned value is not used here; the call fills the memoized size before any bytes are
      // written.
      int size = SerializedSize;

      if (HasReadParams)
      {
        // Written as a length-delimited field 1, with the nested message's own size as the prefix.
        output.WriteMessage(1, ReadParams);
      }

      if (HasDeviceAddress)
      {
        output.WriteInt32(2, DeviceAddress);
      }

      if (HasChannel)
      {
        output.WriteUInt64(3, Channel);
      }

      // Unknown fields are written after the known ones, so fields this type does not recognise
      // survive a parse-then-write round trip.
      UnknownFields.WriteTo(output);
    }

    public override int SerializedSize
    {
      get
      {
        // The size is computed once per message, after its builder has detached it. For example,
        // DeviceAddress 5 costs one tag byte plus one varint byte (2), and Channel 300 costs one
        // tag byte plus a two-byte varint (3).
        int size = memoizedSerializedSize;

        if (size != -1)
        {
          return size;
        }

        size = 0;

        if (HasReadParams)
        {
          size += CodedOutputStream.ComputeMessageSize(1, ReadParams);
        }

        if (HasDeviceAddress)
        {
          size += CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }

        if (HasChannel)
        {
          size += CodedOutputStream.ComputeUInt64Size(3, Channel);
        }

        // Bytes from preserved unknown fields count toward the total, matching what WriteTo emits.
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    public static ReadParams_ChannelOptimizations ParseFrom(ByteString data)
    {
      // Each ParseFrom overload follows the same pattern: merge into a new builder, then call
      // BuildParsed, which rejects a result whose required fields are missing.
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(ByteString data, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(byte[] data)
    {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(byte[] data, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(Stream input)
    {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(Stream input, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }

    /// <summary>
    /// Reads a varint length prefix before the message body, so several messages can be read one
    /// after another from a single stream.
    /// </summary>
    public static ReadParams_ChannelOptimizations ParseDelimitedFrom(Stream input)
    {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(CodedInputStream input)
    {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }

    public static ReadParams_ChannelOptimizations ParseFrom(CodedInputStream input, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }

    public static Builder CreateBuilder()
    {
      return new Builder();
    }

    public override Builder ToBuilder()
    {
      return CreateBuilder(this);
    }

    public override Builder CreateBuilderForType()
    {
      return new Builder();
    }

    /// <summary>
    /// Copies the prototype by merging it, so only fields that are present in the prototype become
    /// present in the new builder.
    /// </summary>
    public static Builder CreateBuilder(ReadParams_ChannelOptimizations prototype)
    {
      return new Builder().MergeFrom(prototype);
    }

    public sealed class Builder : GeneratedBuilder<ReadParams_ChannelOptimizations, Builder>
    {
      /// <summary>
      /// The single mutable instance that every setter writes into. A nested class may set the
      /// outer type's private fields directly.
      /// </summary>
      private ReadParams_ChannelOptimizations result = new ReadParams_ChannelOptimizations();

      public Builder()
      {
      }

      protected override Builder ThisBuilder
      {
        get { return this; }
      }

      protected override ReadParams_ChannelOptimizations MessageBeingBuilt
      {
        get { return result; }
      }

      public override Builder Clear()
      {
        // Replaces the instance instead of resetting its fields, which also gives the builder a
        // new result after BuildPartial has detached the old one.
        result = new ReadParams_ChannelOptimizations();
        return this;
      }

      public override Builder Clone()
      {
        return new Builder().MergeFrom(result);
      }

      public override MessageDescriptor DescriptorForType
      {
        get { return ReadParams_ChannelOptimizations.Descriptor; }
      }

      public override ReadParams_ChannelOptimizations DefaultInstanceForType
      {
        get { return ReadParams_ChannelOptimizations.DefaultInstance; }
      }

      /// <summary>
      /// Hands out the instance without copying it and then drops the reference, so later builder
      /// calls cannot change the returned message. A second call finds null and throws.
      /// </summary>
      public override ReadParams_ChannelOptimizations BuildPartial()
      {
        if (result == null)
        {
          throw new InvalidOperationException("build() has already been called on this Builder");
        }

        var built = result;
        result = null;
        return built;
      }

      /// <summary>
      /// Same-type messages take the typed merge below; any other message goes to the base class's
      /// general merge.
      /// </summary>
      public override Builder MergeFrom(IMessage other)
      {
        if (other is ReadParams_ChannelOptimizations)
        {
          return MergeFrom((ReadParams_ChannelOptimizations)other);
        }

        base.MergeFrom(other);
        return this;
      }

      public override Builder MergeFrom(ReadParams_ChannelOptimizations other)
      {
        // A reference match with the default instance means there are no fields to copy.
        if (other == ReadParams_ChannelOptimizations.DefaultInstance)
        {
          return this;
        }

        if (other.HasReadParams)
        {
          // The nested message is merged field by field instead of replaced, while the scalar
          // fields below simply overwrite.
          MergeReadParams(other.ReadParams);
        }

        if (other.HasDeviceAddress)
        {
          DeviceAddress = other.DeviceAddress;
        }

        if (other.HasChannel)
        {
          Channel = other.Channel;
        }

        // Unknown fields from the other message are carried over as well, so merging does not lose
        // them.
        MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(CodedInputStream input)
      {
        return MergeFrom(input, ExtensionRegistry.Empty);
      }

      public override Builder MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry)
      {
        // Created only when an unrecognised tag appears, so a message with only known fields does
        // not allocate this builder.
        UnknownFieldSet.Builder unknownFields = null;

        while (true)
        {
          // A tag is the field number shifted left by three, OR-ed with the wire type; a tag of 0
          // marks the end of input.
          uint tag = input.ReadTag();

          switch (tag)
          {
            case 0:
              if (unknownFields != null)
              {
                UnknownFields = unknownFields.Build();
              }
              return this;

            // If field 1 was already present, the new bytes are merged into a builder seeded with
            // the existing value, so repeated occurrences of field 1 combine instead of the last
            // one winning.
            case 10:
              ReadParams.Builder subBuilder = ReadParams.CreateBuilder();
              if (HasReadParams)
              {
                subBuilder.MergeFrom(ReadParams);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              // BuildPartial does not check the nested required fields here; the outer BuildParsed
              // or IsInitialized check catches them.
              ReadParams = subBuilder.BuildPartial();
              break;

            // Tag 16 is field 2 with varint encoding. The same field number with any other wire
            // type falls to the default case and is kept as an unknown field.
            case 16:
              DeviceAddress = input.ReadInt32();
              break;

            // Tag 24 is field 3 with varint encoding, read as an unsigned 64-bit value.
            case 24:
              Channel = input.ReadUInt64();
              break;

            default:
              // An end-group tag ends parsing early, which happens when this message is read as a
              // group inside another message.
              if (WireFormat.IsEndGroupTag(tag))
              {
                if (unknownFields != null)
                {
                  UnknownFields = unknownFields.Build();
                }
                return this;
              }

              if (unknownFields == null)
              {
                // Seeded with the unknown fields already on the result, so new ones are added to
                // them instead of replacing them.
                unknownFields = UnknownFieldSet.CreateBuilder(UnknownFields);
              }

              ParseUnknownField(input, unknownFields, extensionRegistry, tag);
              break;
          }
        }
      }

      public bool HasReadParams
      {
        get { return result.HasReadParams; }
      }

      public ReadParams ReadParams
      {
        get { return result.ReadParams; }
        set { SetReadParams(value); }
      }

      /// <summary>
      /// Rejects null and replaces any existing nested value outright, unlike MergeReadParams.
      /// </summary>
      public Builder SetReadParams(ReadParams value)
      {
        ThrowHelper.ThrowIfNull(value, "value");
        result.hasReadParams = true;
        result.readParams_ = value;
        return this;
      }

      public Builder SetReadParams(ReadParams.Builder builderForValue)
      {
        ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasReadParams = true;
        // Calls Build rather than BuildPartial, so the nested required fields are checked here,
        // unlike on the parse path.
        result.readParams_ = builderForValue.Build();
        return this;
      }

      /// <summary>
      /// Takes the value as it is when nothing meaningful is set yet; otherwise it merges into a
      /// copy of the current value. For example, if the current value has only address set and the
      /// incoming one has only length set, the result has both.
      /// </summary>
      public Builder MergeReadParams(ReadParams value)
      {
        ThrowHelper.ThrowIfNull(value, "value");

        if (result.HasReadParams && result.readParams_ != ReadParams.DefaultInstance)
        {
          result.readParams_ = ReadParams.CreateBuilder(result.readParams_).MergeFrom(value).BuildPartial();
        }
        else
        {
          result.readParams_ = value;
        }

        result.hasReadParams = true;
        return this;
      }

      public Builder ClearReadParams()
      {
        result.hasReadParams = false;
        // Resets to the default instance so the getter still returns a usable object after
        // clearing.
        result.readParams_ = ReadParams.DefaultInstance;
        return this;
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

      /// <summary>
      /// Accepts any int. A negative value is encoded as a 10-byte varint, so -1 costs 11 bytes
      /// including the tag.
      /// </summary>
      public Builder SetDeviceAddress(int value)
      {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }

      public Builder ClearDeviceAddress()
      {
        result.hasDeviceAddress = false;
        // Clearing sets both the flag and the value back, so HasDeviceAddress turns false and
        // DeviceAddress reads 0.
        result.deviceAddress_ = 0;
        return this;
      }

      public bool HasChannel
      {
        get { return result.HasChannel; }
      }

      [CLSCompliant(false)]
      public ulong Channel
      {
        get { return result.Channel; }
        set { SetChannel(value); }
      }

      [CLSCompliant(false)]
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

  /// <summary>
  /// A message with two fields, both of which IsInitialized requires; it has no nested messages.
  /// </summary>
  public sealed class SupportedMode : Google.ProtocolBuffers.GeneratedMessage<SupportedMode, SupportedMode.Builder>
  {
    private static readonly SupportedMode defaultInstance;

    /// <summary>
    /// Field 1 uses varint encoding, so its wire tag is (1 &lt;&lt; 3) | 0 = 8.
    /// </summary>
    public const int ModeFieldNumber = 1;
    private bool hasMode;
    private int mode_;

    /// <summary>
    /// Field 2 uses varint encoding, so its wire tag is (2 &lt;&lt; 3) | 0 = 16.
    /// </summary>
    public const int SupportedFieldNumber = 2;
    private bool hasSupported;
    private bool supported_;

    private int memoizedSerializedSize = -1;

    static SupportedMode()
    {
      defaultInstance = new Builder().BuildPartial();
      // Reading this property makes ProgrammingMessagesOptimized run its static initialization;
      // the value itself is never used.
      object descriptor = ProgrammingMessagesOptimized.Descriptor;
    }

    public SupportedMode()
    {
    }

    /// <summary>
    /// Sets both required fields before calling Build, so the initialization check passes for any
    /// arguments.
    /// </summary>
    public static SupportedMode Create(int mode, bool supported)
    {
      var builder = CreateBuilder();
      builder.SetMode(mode);
      builder.SetSupported(supported);
      return builder.Build();
    }

    public static SupportedMode DefaultInstance
    {
      get { return defaultInstance; }
    }

    public override SupportedMode DefaultInstanceForType
    {
      get { return defaultInstance; }
    }

    protected override SupportedMode ThisMessage
    {
      get { return this; }
    }

    public static MessageDescriptor Descriptor
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__Descriptor; }
    }

    protected override FieldAccessorTable<SupportedMode, Builder> InternalFieldAccessors
    {
      get { return ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SupportedMode__FieldAccessorTable; }
    }

    public bool HasMode
    {
      get { return hasMode; }
    }

    public int Mode
    {
      get { return mode_; }
    }

    public bool HasSupported
    {
      get { return hasSupported; }
    }

    public bool Supported
    {
      get { return supported_; }
    }

    /// <summary>
    /// A false Supported still passes, because only the presence flags are checked here.
    /// </summary>
    public override bool IsInitialized
    {
      get
      {
        if (!hasMode)
        {
          return false;
        }

        if (!hasSupported)
        {
          return false;
        }

        return true;
      }
    }

    public override void WriteTo(CodedOutputStream output)
    {
      // The returned value is not used here; the call fills the memoized size before writing.
      int size = SerializedSize;

      if (HasMode)
      {
        output.WriteInt32(1, Mode);
      }

      if (HasSupported)
      {
        output.WriteBool(2, Supported);
      }

      UnknownFields.WriteTo(output);
    }

    public override int SerializedSize
    {
      get
      {
        // For example, Mode 3 with Supported true gives 2 bytes for field 1 and 2 bytes for field
        // 2, a cached total of 4.
        int size = memoizedSerializedSize;

        if (size != -1)
        {
          return size;
        }

        size = 0;

        if (HasMode)
        {
          size += CodedOutputStream.ComputeInt32Size(1, Mode);
        }

        if (HasSupported)
        {
          size += CodedOutputStream.ComputeBoolSize(2, Supported);
        }

        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    /// <summary>
    /// As in the message above, each overload merges into a new builder and then calls BuildParsed,
    /// which rejects input that is missing Mode or Supported.
    /// </summary>
    public static SupportedMode ParseFrom(ByteString data)
    {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    public static SupportedMode ParseFrom(ByteString data, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }

    public static SupportedMode ParseFrom(byte[] data)
    {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }

    public static SupportedMode ParseFrom(byte[] data, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }

    public static SupportedMode ParseFrom(Stream input)
    {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }

    public static SupportedMode ParseFrom(Stream input, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }

    /// <summary>
    /// Expects a varint length prefix ahead of the message bytes.
    /// </summary>
    public static SupportedMode ParseDelimitedFrom(Stream input)
    {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }

    public static SupportedMode ParseDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }

    public static SupportedMode ParseFrom(CodedInputStream input)
    {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }

    public static SupportedMode ParseFrom(CodedInputStream input, ExtensionRegistry extensionRegistry)
    {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }

    public static Builder CreateBuilder()
    {
      return new Builder();
    }

    public override Builder ToBuilder()
    {
      return CreateBuilder(this);
    }

    public override Builder CreateBuilderForType()
    {
      return new Builder();
    }

    public static Builder CreateBuilder(SupportedMode prototype)
    {
      return new Builder().MergeFrom(prototype);
    }

    public sealed class Builder : GeneratedBuilder<SupportedMode, Builder>
    {
      /// <summary>
      /// The single mutable instance that the setters write into until BuildPartial detaches it.
      /// </summary>
      private SupportedMode result = new SupportedMode();

      public Builder()
      {
      }

      protected override Builder ThisBuilder
      {
        get { return this; }
      }

      protected override SupportedMode MessageBeingBuilt
      {
        get { return result; }
      }

      public override Builder Clear()
      {
        // Gives the builder a new instance, which also makes it usable again after a build.
        result = new SupportedMode();
        return this;
      }

      public override Builder Clone()
      {
        return new Builder().MergeFrom(result);
      }

      public override MessageDescriptor DescriptorForType
      {
        get { return SupportedMode.Descriptor; }
      }

      public override SupportedMode DefaultInstanceForType
      {
        get { return SupportedMode.DefaultInstance; }
      }

      /// <summary>
      /// Passes ownership of the instance to the caller without copying it; a second call throws
      /// because result is now null.
      /// </summary>
      public override SupportedMode BuildPartial()
      {
        if (result == null)
        {
          throw new InvalidOperationException("build() has already been called on this Builder");
        }

        var built = result;
        result = null;
        return built;
      }

      public override Builder MergeFrom(IMessage other)
      {
        if (other is SupportedMode)
        {
          return MergeFrom((SupportedMode)other);
        }

        base.MergeFrom(other);
        return this;
      }

      public override Builder MergeFrom(SupportedMode other)
      {
        // A reference match with the default instance means there are no fields to copy.
        if (other == SupportedMode.DefaultInstance)
        {
          return this;
        }

        if (other.HasMode)
        {
          Mode = other.Mode;
        }

        if (other.HasSupported)
        {
          // Copied whenever the other message has the field present, so an explicit false
          // overwrites a true already in the builder.
          Supported = other.Supported;
        }

        // Keeps the other message's unknown fields alongside any that are already here.
        MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(CodedInputStream input)
      {
        return MergeFrom(input, ExtensionRegistry.Empty);
      }

      public override Builder MergeFrom(CodedInputStream input, ExtensionRegistry extensionRegistry)
      {
        UnknownFieldSet.Builder unknownFields = null;

        while (true)
        {
          // A tag of 0 means the input has no more fields.
          uint tag = input.ReadTag();

          switch (tag)
          {
            case 0:
              if (unknownFields != null)
              {
                UnknownFields = unknownFields.Build();
              }
              return this;

            // Tag 8 is field 1 as a varint. A later occurrence of the same field overwrites an
            // earlier one.
            case 8:
              Mode = input.ReadInt32();
              break;

            // Tag 16 is field 2 as a varint, decoded as a bool.
            case 16:
              Supported = input.ReadBool();
              break;

            default:
              // Stops at an end-group tag so that an enclosing parser can continue from that
              // point.
              if (WireFormat.IsEndGroupTag(tag))
              {
                if (unknownFields != null)
                {
                  UnknownFields = unknownFields.Build();
                }
                return this;
              }

              if (unknownFields == null)
              {
                unknownFields = UnknownFieldSet.CreateBuilder(UnknownFields);
              }

              // Any tag that is not matched above, including a known field number with an
              // unexpected wire type, is stored as an unknown field.
              ParseUnknownField(input, unknownFields, extensionRegistry, tag);
              break;
          }
        }
      }

      public bool HasMode
      {
        get { return result.HasMode; }
      }

      public int Mode
      {
        get { return result.Mode; }
        set { SetMode(value); }
      }

      public Builder SetMode(int value)
      {
        result.hasMode = true;
        result.mode_ = value;
        return this;
      }

      public Builder ClearMode()
      {
        result.hasMode = false;
        result.mode_ = 0;
        return this;
      }

      public bool HasSupported
      {
        get { return result.HasSupported; }
      }

      public bool Supported
      {
        get { return result.Supported; }
        set { SetSupported(value); }
      }

      public Builder SetSupported(bool value)
      {
        result.hasSupported = true;
        result.supported_ = value;
        return this;
      }

      /// <summary>
      /// Clears the presence flag, so IsInitialized turns false until Supported is set again.
      /// </summary>
      public Builder ClearSupported()
      {
        result.hasSupported = false;
        result.supported_ = false;
        return this;
      }
    }
  }
}
