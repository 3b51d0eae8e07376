/*
 * Defines a protocol buffer message that pairs an unsigned 64-bit channel number (field 1) with a
 * WirelessChannelLevelResponse (field 2), together with its builder. The nested Builder owns one
 * mutable instance and hands it out on BuildPartial, after which that builder is spent until Clear
 * is called. Parsing runs through the Builder's tag loop over a CodedInputStream, and WriteTo and
 * SerializedSize serialize the message. The two Create helpers let callers wrap either real
 * readings or an exception in one call; an exception becomes a zero-valued response that carries
 * the error.
 */
namespace Zenrovio.RemoteProgrammer.Protocol.Messages
{
  public sealed class WirelessChannelLevel : Google.ProtocolBuffers.GeneratedMessage<WirelessChannelLevel, WirelessChannelLevel.Builder>
  {
    public static WirelessChannelLevel Create(ulong channel, WirelessChannelLevelResponse levels)
    {
      WirelessChannelLevel.Builder builder = CreateBuilder();
      builder.SetChannel(channel);
      builder.SetLevels(levels);
      return builder.Build();
    }

    /// <summary>
    /// Builds a reply for a channel whose reading failed. The channel is always set and the levels
    /// come from the exception.
    /// </summary>
    public static WirelessChannelLevel Create(ulong channel, System.Exception ex)
    {
      WirelessChannelLevel.Builder builder = CreateBuilder();
      builder.SetChannel(channel);
      // BuildPartial is needed here because levels is still unset, so the message does not pass
      // IsInitialized yet. The instance is then finished in place by SetLevels.
      WirelessChannelLevel level = builder.BuildPartial();
      level.SetLevels(ex);
      return level;
    }

    /// <summary>
    /// Mutates an already built message directly and bypasses the builder. The memoized serialized
    /// size is not touched here.
    /// </summary>
    public void SetLevels(WirelessChannelLevelResponse levels)
    {
      this.levels_ = levels;
      this.hasLevels = true;
    }

    /// <summary>
    /// Every numeric reading is set to 0, so the response carries only the wrapped exception in its
    /// error field alongside neutral readings.
    /// </summary>
    public void SetLevels(System.Exception ex)
    {
      WirelessChannelLevelResponse.Builder builder = WirelessChannelLevelResponse.CreateBuilder();
      builder.SetSignalLevel(0);
      builder.SetNoiseLevel(0);
      builder.SetBatteryLevel(0);
      builder.SetBatteryPercent(0);
      builder.SetWirelessChannel(0);
      builder.SetAlternateChannelId(0);
      builder.SetBestDiscChannelId(0);
      builder.SetLastTimeHeardFrom(0);
      builder.SetAntenna(0);
      builder.SetError(ProgrammerException.WrapException(ex));
      this.levels_ = builder.Build();
      this.hasLevels = true;
    }

    #region Singleton

    /// <summary>
    /// An instance with no fields set. MergeFrom compares against this exact reference to skip
    /// merging.
    /// </summary>
    public static WirelessChannelLevel DefaultInstance { get; } = new Builder().BuildPartial();
    public override WirelessChannelLevel DefaultInstanceForType => DefaultInstance;
    protected override WirelessChannelLevel ThisMessage => this;

    #endregion

    #region FromData

    public sealed class Builder : Google.ProtocolBuffers.GeneratedBuilder<WirelessChannelLevel, Builder>
    {
      protected override Builder ThisBuilder => this;
      /// <summary>
      /// The single instance being filled. It becomes null once BuildPartial hands it out.
      /// </summary>
      private WirelessChannelLevel result = new WirelessChannelLevel();
      protected override WirelessChannelLevel MessageBeingBuilt => result;

      #region Type and creator functions

      public Builder() { }

      /// <summary>
      /// Replaces the handed-out or partly filled instance with a fresh one, which makes a spent
      /// builder usable again.
      /// </summary>
      public override Builder Clear()
      {
        result = new WirelessChannelLevel();
        return this;
      }

      public override Builder Clone() => new Builder().MergeFrom(result);
      public override Google.ProtocolBuffers.Descriptors.MessageDescriptor DescriptorForType => WirelessChannelLevel.Descriptor;
      public override WirelessChannelLevel DefaultInstanceForType => WirelessChannelLevel.DefaultInstance;

      /// <summary>
      /// Hands over the instance itself rather than a copy and nulls the field, so a second call on
      /// the same builder throws until Clear runs.
      /// </summary>
      public override WirelessChannelLevel BuildPartial()
      {
        if(result == null)
        {
          throw new System.InvalidOperationException("build() has already been called on this Builder");
        }
        WirelessChannelLevel returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(Google.ProtocolBuffers.IMessage other) => other is WirelessChannelLevel ? MergeFrom((WirelessChannelLevel)other) : (Builder)base.MergeFrom(other);

      /// <summary>
      /// Channel is a scalar, so a set value in other overwrites this one. Levels is merged field
      /// by field through MergeLevels rather than replaced. Unknown fields from other are appended.
      /// </summary>
      public override Builder MergeFrom(WirelessChannelLevel other)
      {
        if(other == WirelessChannelLevel.DefaultInstance)
        {
          return this;
        }

        if(other.HasChannel)
        {
          Channel = other.Channel;
        }

        if(other.HasLevels)
        {
          MergeLevels(other.Levels);
        }

        MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(Google.ProtocolBuffers.CodedInputStream input) => MergeFrom(input, Google.ProtocolBuffers.ExtensionRegistry.Empty);

      /// <summary>
      /// Reads tags until the end of input (tag 0) or an end-group tag, which ends a nested group.
      /// Unrecognised tags go to an unknown-field set that is created only on first need and seeded
      /// with the existing unknown fields.
      /// </summary>
      public override Builder MergeFrom(Google.ProtocolBuffers.CodedInputStream input, Google.ProtocolBuffers.ExtensionRegistry extensionRegistry)
      {
        Google.ProtocolBuffers.UnknownFieldSet.Builder unknownFields = null;
        while(true)
        {
          uint tag = input.ReadTag();
          switch(tag)
          {
            case 0:
              if(unknownFields != null)
              {
                UnknownFields = unknownFields.Build();
              }
              return this;
            default:
              if(Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag))
              {
                if(unknownFields != null)
                {
                  UnknownFields = unknownFields.Build();
                }
                return this;
              }
              if(unknownFields == null)
              {
                unknownFields = Google.ProtocolBuffers.UnknownFieldSet.CreateBuilder(UnknownFields);
              }

              ParseUnknownField(input, unknownFields, extensionRegistry, tag);
              break;
            // A tag is the field number shifted left by 3, ORed with the wire type: 1<<3|0 = 8 is
            // field 1 as a varint.
            case 8:
            {
              Channel = input.ReadUInt64();
              break;
            }
            // 2<<3|2 = 18 is field 2 as a length-delimited message. If levels were already read,
            // the new occurrence is merged into them rather than replacing them.
            case 18:
            {
              WirelessChannelLevelResponse.Builder subBuilder = WirelessChannelLevelResponse.CreateBuilder();
              if(HasLevels)
              {
                subBuilder.MergeFrom(Levels);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              Levels = subBuilder.BuildPartial();
              break;
            }
          }
        }
      }

      #endregion

      #region Field accessors

      public bool HasChannel => result.HasChannel;

      [System.CLSCompliant(false)]
      public ulong Channel
      {
        get => result.Channel;
        set => SetChannel(value);
      }

      [System.CLSCompliant(false)]
      public Builder SetChannel(ulong value)
      {
        result.hasChannel = true;
        result.channel_ = value;
        return this;
      }

      /// <summary>
      /// Restores both the flag and the value, so the field is omitted when writing.
      /// </summary>
      public Builder ClearChannel()
      {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }

      public bool HasLevels => result.HasLevels;

      public WirelessChannelLevelResponse Levels
      {
        get => result.Levels;
        set => SetLevels(value);
      }

      /// <summary>
      /// Null is rejected because an unset field is expressed by hasLevels, not by a null
      /// reference.
      /// </summary>
      public Builder SetLevels(WirelessChannelLevelResponse value)
      {
        Google.ProtocolBuffers.ThrowHelper.ThrowIfNull(value, nameof(value));
        result.hasLevels = true;
        result.levels_ = value;
        return this;
      }

      /// <summary>
      /// Build is called on the given builder at once, so later changes to that builder do not
      /// reach this message.
      /// </summary>
      public Builder SetLevels(WirelessChannelLevelResponse.Builder builderForValue)
      {
        Google.ProtocolBuffers.ThrowHelper.ThrowIfNull(builderForValue, nameof(builderForValue));
        result.hasLevels = true;
        result.levels_ = builderForValue.Build();
        return this;
      }

      /// <summary>
      /// If levels are already set and not the shared default, the two responses are merged so
      /// fields set in value override those in the old one. Otherwise value is stored as is. For
      /// example, an existing response with only signal set, merged with one holding only noise,
      /// ends up with both.
      /// </summary>
      public Builder MergeLevels(WirelessChannelLevelResponse value)
      {
        Google.ProtocolBuffers.ThrowHelper.ThrowIfNull(value, nameof(value));
        if(result.HasLevels && result.levels_ != WirelessChannelLevelResponse.DefaultInstance)
        {
          result.levels_ = WirelessChannelLevelResponse.CreateBuilder(result.levels_).MergeFrom(value).BuildPartial();
        } else
        {
          result.levels_ = value;
        }
        result.hasLevels = true;
        return this;
      }

      /// <summary>
      /// Resets to the default instance instead of null, so Levels reads as an empty response after
      /// clearing.
      /// </summary>
      public Builder ClearLevels()
      {
        result.hasLevels = false;
        result.levels_ = WirelessChannelLevelResponse.DefaultInstance;
        return this;
      }

      #endregion
    }

    #endregion


    #region Metadata

    /// <summary>
    /// Reading this property forces the static setup of ProgrammingMessagesOptimized to run before
    /// the Descriptor and accessor table that come from it are used.
    /// </summary>
    static WirelessChannelLevel()
    {
      object unused = ProgrammingMessagesOptimized.Descriptor;
    }

    public static Google.ProtocolBuffers.Descriptors.MessageDescriptor Descriptor => ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__Descriptor;

    protected override Google.ProtocolBuffers.FieldAccess.FieldAccessorTable<WirelessChannelLevel, Builder> InternalFieldAccessors => ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WirelessChannelLevel__FieldAccessorTable;

    #endregion


    #region Properties

    public const int ChannelFieldNumber = 1;
    private bool hasChannel;
    private ulong channel_;
    public bool HasChannel => hasChannel;
    [System.CLSCompliant(false)]
    public ulong Channel => channel_;

    public const int LevelsFieldNumber = 2;
    private bool hasLevels;
    private WirelessChannelLevelResponse levels_ = WirelessChannelLevelResponse.DefaultInstance;
    public bool HasLevels => hasLevels;
    public WirelessChannelLevelResponse Levels => levels_;

    /// <summary>
    /// Both fields must be present and the nested response must itself be initialized.
    /// </summary>
    public override bool IsInitialized => hasChannel && hasLevels && Levels.IsInitialized;

    /// <summary>
    /// Fields are written in field-number order, and only the ones whose flags are set.
    /// </summary>
    public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output)
    {
      int size = SerializedSize;
      if(HasChannel)
      {
        output.WriteUInt64(ChannelFieldNumber, Channel);
      }

      if(HasLevels)
      {
        output.WriteMessage(LevelsFieldNumber, Levels);
      }
      UnknownFields.WriteTo(output);
    }

    /// <summary>
    /// -1 means not computed yet. Any other value is returned directly by SerializedSize.
    /// </summary>
    private int memoizedSerializedSize = -1;

    /// <summary>
    /// Sums the tag-plus-payload size of each present field and of the unknown fields. The result
    /// is cached on the first read.
    /// </summary>
    public override int SerializedSize
    {
      get
      {
        int size = memoizedSerializedSize;
        if(size != -1)
        {
          return size;
        }

        size = 0;
        if(HasChannel)
        {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeUInt64Size(ChannelFieldNumber, Channel);
        }

        if(HasLevels)
        {
          size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(LevelsFieldNumber, Levels);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    #endregion
    #region Parse Methods

    /// <summary>
    /// Each ParseFrom overload merges the input into a fresh builder and finishes it with
    /// BuildParsed.
    /// </summary>
    public static WirelessChannelLevel ParseFrom(Google.ProtocolBuffers.ByteString data) => CreateBuilder().MergeFrom(data).BuildParsed();
    public static WirelessChannelLevel ParseFrom(Google.ProtocolBuffers.ByteString data, Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) => CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    public static WirelessChannelLevel ParseFrom(byte[] data) => CreateBuilder().MergeFrom(data).BuildParsed();
    public static WirelessChannelLevel ParseFrom(byte[] data, Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) => CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    public static WirelessChannelLevel ParseFrom(System.IO.Stream input) => CreateBuilder().MergeFrom(input).BuildParsed();
    public static WirelessChannelLevel ParseFrom(System.IO.Stream input, Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) => CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    /// <summary>
    /// The delimited forms first read a varint length prefix, so several messages can follow one
    /// another in a single stream.
    /// </summary>
    public static WirelessChannelLevel ParseDelimitedFrom(System.IO.Stream input) => CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    public static WirelessChannelLevel ParseDelimitedFrom(System.IO.Stream input, Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) => CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    public static WirelessChannelLevel ParseFrom(Google.ProtocolBuffers.CodedInputStream input) => CreateBuilder().MergeFrom(input).BuildParsed();
    public static WirelessChannelLevel ParseFrom(Google.ProtocolBuffers.CodedInputStream input, Google.ProtocolBuffers.ExtensionRegistry extensionRegistry) => CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    #endregion

    public static Builder CreateBuilder() => new Builder();

    public override Builder ToBuilder() => CreateBuilder(this);

    public override Builder CreateBuilderForType() => new Builder();

    /// <summary>
    /// Copies the prototype's fields into a new builder through MergeFrom. ToBuilder relies on
    /// this, so the original message stays unchanged.
    /// </summary>
    public static Builder CreateBuilder(WirelessChannelLevel prototype) => new Builder().MergeFrom(prototype);
  }
}
