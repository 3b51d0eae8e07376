/*
 * Defines a protocol buffer message that carries a device address, an unsigned 64-bit channel
 * number and a nested SetOutputDataParams message, together with its Builder. Callers either use
 * Create, which fills all three fields from plain values, or set fields on a Builder and call
 * Build. The Builder writes straight into one private message instance and hands that same object
 * over when it builds, so a builder makes only one message until Clear gives it a fresh one.
 * Parsing runs the other way: each static ParseFrom overload creates a builder, lets MergeFrom
 * read tagged fields from the input, and finishes with BuildParsed.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  public sealed class SetOutputDataParams_ChannelOptimizations : pb::GeneratedMessage<SetOutputDataParams_ChannelOptimizations, SetOutputDataParams_ChannelOptimizations.Builder> {
    /// <summary>
    /// Uses BuildPartial because an empty message has none of its three required fields set, so a
    /// full Build would refuse it. Unset nested fields and the DefaultInstance reference checks
    /// both point at this shared empty instance.
    /// </summary>
    private static readonly SetOutputDataParams_ChannelOptimizations defaultInstance = new SetOutputDataParams_ChannelOptimizations.Builder().BuildPartial();

    /// <summary>
    /// Builds a complete message in one call. The nested parameters come from
    /// SetOutputDataParams.Create with the offset, length and data. Unlike BuildPartial, the final
    /// Build rejects the message if IsInitialized is false, for example when the nested message
    /// reports itself incomplete.
    /// </summary>
    public static SetOutputDataParams_ChannelOptimizations Create(int deviceAddress, global::System.UInt64 channel, int bufferOffset, int length, byte[] data) {
      SetOutputDataParams_ChannelOptimizations.Builder output = CreateBuilder();

      output.SetDeviceAddress(deviceAddress);
      output.SetChannel(channel);
      output.SetSetOutputDataParams(SetOutputDataParams.Create(bufferOffset, length, data));

      return output.Build();
    }

    public static SetOutputDataParams_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }

    public override SetOutputDataParams_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override SetOutputDataParams_ChannelOptimizations ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<SetOutputDataParams_ChannelOptimizations, SetOutputDataParams_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetOutputDataParams_ChannelOptimizations__FieldAccessorTable; }
    }
    
    /// <summary>
    /// These field numbers match the wire tags in the builder's MergeFrom. A tag is the field
    /// number shifted left by three bits, ORed with the wire type. Field 1 is a length-delimited
    /// message, so its tag is 1*8+2 = 10. Fields 2 and 3 are varints, so their tags are 16 and 24.
    /// </summary>
    public const int SetOutputDataParamsFieldNumber = 1;
    /// <summary>
    /// Each field keeps its own has flag, so an explicitly set zero can be told apart from a field
    /// that was never set. WriteTo and SerializedSize skip every field whose flag is false.
    /// </summary>
    private bool hasSetOutputDataParams;
    /// <summary>
    /// Starts as the shared empty nested instance rather than null, so the getter returns a usable
    /// object even when the field is absent.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams setOutputDataParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.DefaultInstance;
    public bool HasSetOutputDataParams {
      get { return hasSetOutputDataParams; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams SetOutputDataParams {
      get { return setOutputDataParams_; }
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
    /// ulong is not CLS-compliant, so the attribute marks the property accordingly for languages
    /// limited to the CLS.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    /// <summary>
    /// All three fields are required. The message counts as complete only when each has flag is set
    /// and the nested message is itself complete.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasSetOutputDataParams) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        if (!SetOutputDataParams.IsInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Writes fields in ascending field number, each only when its flag is set. It then appends the
    /// unknown fields kept from parsing, so fields this type does not recognise are written back
    /// out.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasSetOutputDataParams) {
        output.WriteMessage(1, SetOutputDataParams);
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
    /// The value -1 marks the size as not yet computed. After the first computation, every later
    /// read returns the stored value.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Worked sizes: DeviceAddress 5 costs one tag byte plus one varint byte, so 2. Channel 300
    /// costs one tag byte plus two varint bytes, so 3. A negative DeviceAddress is written as a
    /// ten-byte varint, so it costs 11.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (HasSetOutputDataParams) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, SetOutputDataParams);
        }
        if (HasDeviceAddress) {
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    /// <summary>
    /// Every overload goes through a fresh builder and finishes with BuildParsed, which checks
    /// completeness for parsed input instead of returning a half-filled message.
    /// </summary>
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    /// <summary>
    /// Reads a length prefix first, so several messages can follow one another on the same stream.
    /// </summary>
    public static SetOutputDataParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static SetOutputDataParams_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    /// <summary>
    /// Copies the prototype's fields into a new builder through MergeFrom. This is how ToBuilder
    /// lets a caller derive a changed message while leaving the original untouched.
    /// </summary>
    public static Builder CreateBuilder(SetOutputDataParams_ChannelOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    public sealed class Builder : pb::GeneratedBuilder<SetOutputDataParams_ChannelOptimizations, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }

      /// <summary>
      /// This message is the builder's only state. Setters write into its private fields directly,
      /// and BuildPartial hands this same object out and then sets the field to null.
      /// </summary>
      private SetOutputDataParams_ChannelOptimizations result = new SetOutputDataParams_ChannelOptimizations();

      public Builder() {
      }

      protected override SetOutputDataParams_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Replaces the message instead of resetting each field. This also makes the builder usable
      /// again after BuildPartial has nulled it.
      /// </summary>
      public override Builder Clear() {
        result = new SetOutputDataParams_ChannelOptimizations();
        return this;
      }
      
      /// <summary>
      /// Produces a separate builder from the current contents. The nested message is shared by
      /// reference, because merging into an empty builder just stores the given value.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations.Descriptor; }
      }
      
      public override SetOutputDataParams_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations.DefaultInstance; }
      }
      
      /// <summary>
      /// Hands the message out without any completeness check. A second call throws because result
      /// is then null. Setters called afterwards also fail on the null result until Clear is used.
      /// </summary>
      public override SetOutputDataParams_ChannelOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        SetOutputDataParams_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      /// <summary>
      /// A message of any other type goes to the base class's reflection-based merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is SetOutputDataParams_ChannelOptimizations) {
          return MergeFrom((SetOutputDataParams_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      public override Builder MergeFrom(SetOutputDataParams_ChannelOptimizations other) {
        // A reference check against the shared empty instance skips a merge that could not change
        // anything.
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams_ChannelOptimizations.DefaultInstance) return this;
        // Scalar fields from other overwrite this builder's values. The nested message is instead
        // merged field by field, so nested fields set only on this side are kept.
        if (other.HasSetOutputDataParams) {
          MergeSetOutputDataParams(other.SetOutputDataParams);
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
      /// Reads tags until ReadTag returns 0 at the end of input. The unknown-field builder is
      /// created only when the first unrecognised tag appears, seeded from the existing set. A
      /// message with only known fields therefore allocates nothing extra.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch (tag) {
            default: {
              // An end-group tag means this message was embedded as a group and its end has been
              // reached. Any unknown fields gathered so far are stored before returning.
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
              break;
            }
            // Tag 10 is field 1 with wire type 2. If the field already occurred, the new bytes are
            // merged into the earlier value rather than replacing it. A nested message split
            // across repeated occurrences is therefore combined.
            case 10: {
              global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.CreateBuilder();
              if (HasSetOutputDataParams) {
                subBuilder.MergeFrom(SetOutputDataParams);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              // BuildPartial leaves the nested message's completeness to the outer IsInitialized
              // check.
              SetOutputDataParams = subBuilder.BuildPartial();
              break;
            }
            // Tag 16 is field 2 read as a varint. A later occurrence overwrites an earlier one.
            case 16: {
              DeviceAddress = input.ReadInt32();
              break;
            }
            // Tag 24 is field 3 read as a varint. A later occurrence overwrites an earlier one.
            case 24: {
              Channel = input.ReadUInt64();
              break;
            }
          }
        }

        if (unknownFields != null) {
          this.UnknownFields = unknownFields.Build();
        }
        return this;
      }
      
      
      public bool HasSetOutputDataParams {
        get { return result.HasSetOutputDataParams; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams SetOutputDataParams {
        get { return result.SetOutputDataParams; }
        set { SetSetOutputDataParams(value); }
      }
      /// <summary>
      /// Null is rejected. An absent nested message is expressed by calling
      /// ClearSetOutputDataParams instead.
      /// </summary>
      public Builder SetSetOutputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasSetOutputDataParams = true;
        result.setOutputDataParams_ = value;
        return this;
      }
      /// <summary>
      /// Builds the given builder immediately, so later changes to that builder do not reach this
      /// message.
      /// </summary>
      public Builder SetSetOutputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasSetOutputDataParams = true;
        result.setOutputDataParams_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges only when a non-empty nested value is already present, and otherwise stores the
      /// given value as is. In a merge, fields set only on one side are kept, and the given value
      /// wins where both sides set a field.
      /// </summary>
      public Builder MergeSetOutputDataParams(global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasSetOutputDataParams &&
            result.setOutputDataParams_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.DefaultInstance) {
            result.setOutputDataParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.CreateBuilder(result.setOutputDataParams_).MergeFrom(value).BuildPartial();
        } else {
          result.setOutputDataParams_ = value;
        }
        result.hasSetOutputDataParams = true;
        return this;
      }
      /// <summary>
      /// Resets to the shared empty instance rather than null, so the getter still returns an
      /// object.
      /// </summary>
      public Builder ClearSetOutputDataParams() {
        result.hasSetOutputDataParams = false;
        result.setOutputDataParams_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetOutputDataParams.DefaultInstance;
        return this;
      }
      
      public bool HasDeviceAddress {
        get { return result.HasDeviceAddress; }
      }
      public int DeviceAddress {
        get { return result.DeviceAddress; }
        set { SetDeviceAddress(value); }
      }
      public Builder SetDeviceAddress(int value) {
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
      /// <summary>
      /// Clears both the flag and the value, so HasDeviceAddress becomes false and DeviceAddress
      /// reads 0.
      /// </summary>
      public Builder ClearDeviceAddress() {
        result.hasDeviceAddress = false;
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
      /// <summary>
      /// Clears both the flag and the value, so HasChannel becomes false and Channel reads 0.
      /// </summary>
      public Builder ClearChannel() {
        result.hasChannel = false;
        result.channel_ = 0UL;
        return this;
      }
    }
    /// <summary>
    /// Reading ProgrammingMessagesOptimized.Descriptor forces that class to initialize before
    /// Descriptor and InternalFieldAccessors read its static fields. The comparison result itself
    /// is discarded.
    /// </summary>
    static SetOutputDataParams_ChannelOptimizations() {
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
  }
  
}
