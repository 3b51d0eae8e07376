/*
 * Defines a protocol buffer message that pairs a nested WriteWithStatusParams payload with a
 * device address and a 64-bit channel. It also defines the Builder that assembles the message and
 * the code that writes it to and reads it from wire data. Callers use Create or fill a Builder
 * through its setters and then build; the builder changes one private instance and hands it over
 * at BuildPartial. Parsing runs the other way: each ParseFrom overload feeds a fresh builder's
 * MergeFrom, which reads tags until the input ends. IsInitialized requires all three fields.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages {

  #region "WriteWithStatusParams_ChannelOptimizations"
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.563")]
  public sealed class WriteWithStatusParams_ChannelOptimizations : pb::GeneratedMessage<WriteWithStatusParams_ChannelOptimizations, WriteWithStatusParams_ChannelOptimizations.Builder> {
    /// <summary>
    /// Fills the two scalar fields directly and passes the remaining seven arguments unchanged to
    /// WriteWithStatusParams.Create, which builds the nested payload.
    /// </summary>
    public static WriteWithStatusParams_ChannelOptimizations Create(int deviceAddress, ulong channel, int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int respDataOffset, int outputBufferSize) {
      WriteWithStatusParams_ChannelOptimizations.Builder msgBuilder = WriteWithStatusParams_ChannelOptimizations.CreateBuilder();
      msgBuilder.SetDeviceAddress(deviceAddress);
      msgBuilder.SetChannel(channel);

      var writeWithStatusParams = WriteWithStatusParams.Create(writeAddress, reqLength, reqDataOffset, reqData, respDataOffset, outputBufferSize);
      msgBuilder.SetWriteWithStatusParams(writeWithStatusParams);
      // All three required fields have been set above, so IsInitialized on the result depends only
      // on whether the nested payload is initialized.
      return msgBuilder.Build();
    }

    public WriteWithStatusParams_ChannelOptimizations() { }
    /// <summary>
    /// The default instance is an empty builder's result with no fields set, so its IsInitialized
    /// is false. MergeFrom compares against it by reference to skip merging an empty message.
    /// </summary>
    private static readonly WriteWithStatusParams_ChannelOptimizations defaultInstance = new Builder().BuildPartial();

    public static WriteWithStatusParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }

    public override WriteWithStatusParams_ChannelOptimizations DefaultInstanceForType {
      get { return DefaultInstance; }
    }

    protected override WriteWithStatusParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<WriteWithStatusParams_ChannelOptimizations, WriteWithStatusParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithStatusParams_ChannelOptimizations__FieldAccessorTable; }
    }

    /// <summary>
    /// Field numbers must match the tags used in MergeFrom and WriteTo: field 1 with
    /// length-delimited wire type gives tag 10, and fields 2 and 3 as varints give 16 and 24.
    /// </summary>
    public const int WriteWithStatusParamsFieldNumber = 1;
    private bool hasWriteWithStatusParams;
    /// <summary>
    /// Starts as the nested type's default instance rather than null, so the getter never returns
    /// null even when HasWriteWithStatusParams is false.
    /// </summary>
    private Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams writeWithStatusParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.DefaultInstance;
    public bool HasWriteWithStatusParams {
      get { return hasWriteWithStatusParams; }
    }
    public Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams WriteWithStatusParams {
      get { return writeWithStatusParams_; }
    }

    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_;
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }

    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_;
    public bool HasChannel {
      get { return hasChannel; }
    }
    /// <summary>
    /// ulong is not a CLS-compliant type, so the property has to be marked non-compliant to be
    /// exposed publicly.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }

    /// <summary>
    /// A message counts as complete only when every field has been set and the nested payload is
    /// itself complete. A missing nested payload fails at its has-flag before its own check runs.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasWriteWithStatusParams) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        if (!WriteWithStatusParams.IsInitialized) return false;
        return true;
      }
    }

    public override void WriteTo(pb::CodedOutputStream output) {
      // Reading SerializedSize here stores the total in memoizedSerializedSize before any bytes
      // are written.
      int size = SerializedSize;
      if (HasWriteWithStatusParams) {
        // WriteTo emits fields in field-number order, and only those whose has-flag is set.
        // Unknown fields kept from parsing are appended last, so re-serializing a parsed message
        // keeps data this type does not recognize.
        output.WriteMessage(1, WriteWithStatusParams);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }

    /// <summary>
    /// A value of -1 means the size has not been computed yet. The size is computed once and never
    /// recomputed, which holds because the builder gives up its instance at BuildPartial and so
    /// stops changing it.
    /// </summary>
    private int memoizedSerializedSize = -1;
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasWriteWithStatusParams) {
          // The message size includes the tag and the length prefix along with the nested
          // payload's own bytes.
          size += pb::CodedOutputStream.ComputeMessageSize(1, WriteWithStatusParams);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          // A uint64 field is varint-encoded, so its size ranges from one byte for small channels
          // up to ten bytes for values of 2^63 or more.
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    /// <summary>
    /// Every ParseFrom and ParseDelimitedFrom overload follows the same path: create a fresh
    /// builder, merge the input into it, then finish with BuildParsed. The delimited variants read
    /// a length prefix before the message body.
    /// </summary>
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static WriteWithStatusParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Copies the fields that are set on the prototype into a new builder, so changes to the
    /// builder never reach the prototype.
    /// </summary>
    public static Builder CreateBuilder(WriteWithStatusParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("ProtoGen", "2.4.1.563")]
    public sealed class Builder : pb::GeneratedBuilder<WriteWithStatusParams_ChannelOptimizations, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      public Builder() {
        result = new WriteWithStatusParams_ChannelOptimizations();
      }

      /// <summary>
      /// The builder holds this instance until BuildPartial hands it out and sets it to null. After
      /// that, setters and getters have no instance to work on until Clear creates a new one.
      /// </summary>
      private WriteWithStatusParams_ChannelOptimizations result;

      protected override WriteWithStatusParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }

      public override Builder Clear() {
        result = new WriteWithStatusParams_ChannelOptimizations();
        return this;
      }

      public override Builder Clone() {
        // Merges the current state into a new builder instead of sharing the instance, so the
        // clone and the original can change independently.
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations.Descriptor; }
      }

      public override WriteWithStatusParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations.DefaultInstance; }
      }

      /// <summary>
      /// Hands the instance over without checking required fields, and makes the builder unusable
      /// until Clear. A second call reaches the null check and throws InvalidOperationException.
      /// </summary>
      public override WriteWithStatusParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteWithStatusParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }

      public override Builder MergeFrom(pb::IMessage other) {
        if (other is WriteWithStatusParams_ChannelOptimizations) {
          return MergeFrom((WriteWithStatusParams_ChannelOptimizations) other);
        } else {
          // Input messages of any other type go to the base class's general merge, which works
          // from descriptors instead of the typed fields.
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Only fields that are set on the other message are copied. Scalars overwrite, while the
      /// nested payload is merged field by field through MergeWriteWithStatusParams.
      /// </summary>
      public override Builder MergeFrom(WriteWithStatusParams_ChannelOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasWriteWithStatusParams) {
          MergeWriteWithStatusParams(other.WriteWithStatusParams);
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

      /// <summary>
      /// Reads tags until ReadTag returns 0 at the end of input. For example, the bytes 0x10 0x05
      /// 0x18 0x07 decode as tag 16 with DeviceAddress 5, then tag 24 with Channel 7, then end.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while (true) {
          tag = input.ReadTag();
          if(tag == 0) {
            if(unknownFields != null) {
              // Unknown fields are copied into the message only if at least one was seen, so the
              // common case allocates nothing.
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          switch (tag) {
            case 10: {
              global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.CreateBuilder();
              // If a nested payload was already read, the new occurrence of tag 10 is merged into
              // it instead of replacing it, so split occurrences of the field combine.
              if (HasWriteWithStatusParams) {
                subBuilder.MergeFrom(WriteWithStatusParams);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              WriteWithStatusParams = subBuilder.BuildPartial();
              break;
            }
            case 16: {
              DeviceAddress = input.ReadInt32();
              break;
            }
            case 24: {
              Channel = input.ReadUInt64();
              break;
            }
            default: {
              // An end-group tag means this message was being read as a group inside an enclosing
              // message, so reading stops here and control returns to the caller.
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                if (unknownFields != null) {
                  this.UnknownFields = unknownFields.Build();
                }
                return this;
              }
              if (unknownFields == null) {
                // The unknown-field builder starts from the fields already present, so merging
                // into a builder that already holds unknown data adds to that data instead of
                // discarding it.
                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
              }
              ParseUnknownField(input, unknownFields, extensionRegistry, tag);
              break;
            }
          }
        }
      }


      public bool HasWriteWithStatusParams {
        get { return result.HasWriteWithStatusParams; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams WriteWithStatusParams {
        get { return result.WriteWithStatusParams; }
        set { SetWriteWithStatusParams(value); }
      }
      public Builder SetWriteWithStatusParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams value) {
        // Passing null throws at once instead of leaving the has-flag set with no value.
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasWriteWithStatusParams = true;
        result.writeWithStatusParams_ = value;
        return this;
      }
      public Builder SetWriteWithStatusParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasWriteWithStatusParams = true;
        result.writeWithStatusParams_ = builderForValue.Build();
        return this;
      }
      public Builder MergeWriteWithStatusParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        // If no real payload is present, the incoming value is used as it is. Otherwise its set
        // fields are layered over the existing payload through a builder seeded with that payload.
        if (result.HasWriteWithStatusParams &&
            result.writeWithStatusParams_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.DefaultInstance) {
            result.writeWithStatusParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.CreateBuilder(result.writeWithStatusParams_).MergeFrom(value).BuildPartial();
        } else {
          result.writeWithStatusParams_ = value;
        }
        result.hasWriteWithStatusParams = true;
        return this;
      }
      public Builder ClearWriteWithStatusParams() {
        result.hasWriteWithStatusParams = false;
        // Clearing restores the default instance as well as the flag, so the getter behaves as it
        // does on a new message.
        result.writeWithStatusParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithStatusParams.DefaultInstance;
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
      /// Every scalar setter sets its has-flag, so setting the value 0 still counts as present and
      /// is serialized.
      /// </summary>
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
        // Resetting the stored value to 0 along with the flag keeps a cleared builder matching a
        // new one.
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
        // As with the device address, clearing resets both the flag and the stored value.
        result.channel_ = 0UL;
        return this;
      }
    }
    /// <summary>
    /// Reading ProgrammingMessagesOptimized.Descriptor triggers that class's static initialization,
    /// so the descriptor and field-accessor tables this type returns exist before it is used. The
    /// comparison result itself is discarded.
    /// </summary>
    static WriteWithStatusParams_ChannelOptimizations() {
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    
  }
  #endregion
  
}
