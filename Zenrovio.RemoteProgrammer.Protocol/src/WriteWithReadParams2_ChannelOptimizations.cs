/*
 * Defines a protocol buffer message that pairs a nested WriteWithReadParams2 message (field 1)
 * with a device address (int32, field 2) and a channel (uint64, field 3). The nested Builder fills
 * one private result instance through setters or by merging, and hands that instance out on
 * BuildPartial, after which the builder stops writing to it. Create is the shortcut that sets all
 * three fields from plain arguments and passes the request and response arguments on to
 * WriteWithReadParams2.Create. Parsing goes from ParseFrom through
 * Builder.MergeFrom(CodedInputStream), which dispatches on wire tags, and serializing writes the
 * fields that are present in field-number order, then any unknown fields. IsInitialized needs all
 * three fields and an initialized nested message.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages

  public sealed class WriteWithReadParams2_ChannelOptimizations : pb::GeneratedMessage<WriteWithReadParams2_ChannelOptimizations, WriteWithReadParams2_ChannelOptimizations.Builder> {
    /// <summary>
    /// Built with BuildPartial, so no required-field check runs and all three has-flags stay false;
    /// MergeFrom compares against this instance by reference to skip empty merges.
    /// </summary>
    private static readonly WriteWithReadParams2_ChannelOptimizations defaultInstance = new Builder().BuildPartial();
    public const int WriteWithReadParams2FieldNumber = 1;
    /// <summary>
    /// Presence is tracked apart from the value because an unset nested field still holds
    /// WriteWithReadParams2.DefaultInstance, not null.
    /// </summary>
    private bool hasWriteWithReadParams2;
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2 writeWithReadParams2_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.DefaultInstance;
    public const int DeviceAddressFieldNumber = 2;
    private bool hasDeviceAddress;
    private int deviceAddress_;
    public const int ChannelFieldNumber = 3;
    private bool hasChannel;
    private ulong channel_;
    /// <summary>
    /// -1 means not yet computed; SerializedSize fills it on first read and returns the cached
    /// value after that.
    /// </summary>
    private int memoizedSerializedSize = -1;

    static WriteWithReadParams2_ChannelOptimizations() {
      // Reading ProgrammingMessagesOptimized.Descriptor runs that class's static setup, so the
      // descriptor and accessor table exist before Descriptor or InternalFieldAccessors hands them
      // out.
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }

    /// <summary>
    /// Ends with Build rather than BuildPartial, so the required-field check runs; the three outer
    /// fields are always set here, so the check can only fail in the nested message that
    /// WriteWithReadParams2.Create returns.
    /// </summary>
    public static WriteWithReadParams2_ChannelOptimizations Create(int deviceAddress, ulong channel, int writeAddress, int reqLength, int reqDataOffset, byte[] reqData, int readAddress, int respLength, int respDataOffset, int outputBufferSize) {
      WriteWithReadParams2_ChannelOptimizations.Builder builder = WriteWithReadParams2_ChannelOptimizations.CreateBuilder();
      builder.SetDeviceAddress(deviceAddress);
      builder.SetChannel(channel);
      builder.SetWriteWithReadParams2(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.Create(writeAddress, reqLength, reqDataOffset, reqData, readAddress, respLength, respDataOffset, outputBufferSize));

      return builder.Build();
    }
    
    public static WriteWithReadParams2_ChannelOptimizations DefaultInstance {
      get { return defaultInstance; }
    }

    public override WriteWithReadParams2_ChannelOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override WriteWithReadParams2_ChannelOptimizations ThisMessage {
      get { return this; }
    }

    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__Descriptor; }
    }
    
    protected override pb::FieldAccess.FieldAccessorTable<WriteWithReadParams2_ChannelOptimizations, WriteWithReadParams2_ChannelOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_WriteWithReadParams2_ChannelOptimizations__FieldAccessorTable; }
    }
    
    public bool HasWriteWithReadParams2 {
      get { return hasWriteWithReadParams2; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2 WriteWithReadParams2 {
      get { return writeWithReadParams2_; }
    }
    
    public bool HasDeviceAddress {
      get { return hasDeviceAddress; }
    }
    public int DeviceAddress {
      get { return deviceAddress_; }
    }
    
    public bool HasChannel {
      get { return hasChannel; }
    }
    [global::System.CLSCompliant(false)]
    public ulong Channel {
      get { return channel_; }
    }
    
    public override bool IsInitialized {
      get {
        if (!hasWriteWithReadParams2) return false;
        if (!hasDeviceAddress) return false;
        if (!hasChannel) return false;
        // The nested check comes last; its getter never returns null because an unset field holds
        // the nested default instance.
        if (!WriteWithReadParams2.IsInitialized) return false;
        return true;
      }
    }
    
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasWriteWithReadParams2) {
        // WriteMessage writes the tag, then a length prefix, then the nested bytes, so the nested
        // size has to be known first.
        output.WriteMessage(1, WriteWithReadParams2);
      }
      if (HasDeviceAddress) {
        output.WriteInt32(2, DeviceAddress);
      }
      if (HasChannel) {
        output.WriteUInt64(3, Channel);
      }
      UnknownFields.WriteTo(output);
    }
    
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        // Once a size has been computed, later reads return it without walking the fields again.
        if (size != -1) return size;
        
        size = 0;
        if (HasWriteWithReadParams2) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, WriteWithReadParams2);
        }
        if (HasDeviceAddress) {
          // Negative int32 values take ten varint bytes, so a device address of -1 costs 11 bytes
          // with its tag, while 5 costs 2.
          size += pb::CodedOutputStream.ComputeInt32Size(2, DeviceAddress);
        }
        if (HasChannel) {
          // Example: a channel of 300 takes one tag byte (24) plus a two-byte varint, adding 3 to
          // the size.
          size += pb::CodedOutputStream.ComputeUInt64Size(3, Channel);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(pb::ByteString data) {
      // BuildParsed applies the required-field check, so input that lacks any of the three fields
      // makes the parse fail instead of returning a partial message.
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder().MergeFrom(data)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(data, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      // The delimited form first reads a varint length and then parses exactly that many bytes, so
      // several messages can follow one another on one stream.
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeDelimitedFrom(input, extensionRegistry)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder().MergeFrom(input)).BuildParsed();
    }
    public static WriteWithReadParams2_ChannelOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder().MergeFrom(input, extensionRegistry)).BuildParsed();
    }
    
    public static Builder CreateBuilder() { return new Builder(); }
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(WriteWithReadParams2_ChannelOptimizations prototype) {
      // Copies only the fields the prototype has set; the nested message goes through
      // MergeWriteWithReadParams2.
      return new Builder().MergeFrom(prototype);
    }
    
    public sealed class Builder : pb::GeneratedBuilder<WriteWithReadParams2_ChannelOptimizations, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }

      public Builder() {}
      
      /// <summary>
      /// The instance being filled; BuildPartial sets it to null, and Clear replaces it with a
      /// fresh instance.
      /// </summary>
      WriteWithReadParams2_ChannelOptimizations result = new WriteWithReadParams2_ChannelOptimizations();
      
      protected override WriteWithReadParams2_ChannelOptimizations MessageBeingBuilt {
        get { return result; }
      }
      
      public override Builder Clear() {
        result = new WriteWithReadParams2_ChannelOptimizations();
        return this;
      }
      
      public override Builder Clone() {
        // The new builder's nested field starts unset, so the merge stores the same nested message
        // object by reference and does not copy it.
        return new Builder().MergeFrom(result);
      }
      
      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations.Descriptor; }
      }
      
      public override WriteWithReadParams2_ChannelOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations.DefaultInstance; }
      }
      
      public override WriteWithReadParams2_ChannelOptimizations BuildPartial() {
        // A builder can hand out its message once; a second build throws until Clear gives it a
        // new instance.
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        WriteWithReadParams2_ChannelOptimizations returnMe = result;
        result = null;
        return returnMe;
      }
      
      public override Builder MergeFrom(pb::IMessage other) {
        // A message of this exact type takes the typed merge below; any other message goes to the
        // library's general, descriptor-driven merge.
        if (other is WriteWithReadParams2_ChannelOptimizations) {
          return MergeFrom((WriteWithReadParams2_ChannelOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      public override Builder MergeFrom(WriteWithReadParams2_ChannelOptimizations other) {
        // Reference comparison with the default instance: merging it changes nothing, so the
        // method returns at once.
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2_ChannelOptimizations.DefaultInstance) return this;
        if (other.HasWriteWithReadParams2) {
          // Field 1 is merged into any value already present, while the two scalar fields below
          // are overwritten.
          MergeWriteWithReadParams2(other.WriteWithReadParams2);
        }
        if (other.HasDeviceAddress) {
          DeviceAddress = other.DeviceAddress;
        }
        if (other.HasChannel) {
          Channel = other.Channel;
        }
        // Unknown fields from the other message are added to this builder's own, so both sets are
        // kept.
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }
      
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        while (true) {
          // A tag is the field number shifted left three bits, ORed with the wire type: 10 is
          // field 1 length-delimited, 16 is field 2 varint, 24 is field 3 varint, and 0 means the
          // input has ended.
          uint tag = input.ReadTag();
          switch (tag) {
            case 0: {
              if (unknownFields != null) {
                this.UnknownFields = unknownFields.Build();
              }
              return this;
            }
            default: {
              // An end-group tag ends this message's parse so that an enclosing group reader can
              // consume it; the unknown fields gathered so far are still saved.
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                // Abort on any end group tag.
                if (unknownFields != null) {
                  this.UnknownFields = unknownFields.Build();
                }
                return this;
              }
              if (unknownFields == null) {
                // Created only when an unknown tag first appears and seeded with the existing
                // unknown fields, so earlier ones are kept; a known field number that arrives with
                // another wire type also ends up here.
                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
              }
              ParseUnknownField(input, unknownFields, extensionRegistry, tag);
              continue;
            }
            case 10: {
              global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.CreateBuilder();
              // If field 1 appears more than once, each occurrence is merged into the earlier
              // value rather than replacing it.
              if (HasWriteWithReadParams2) {
                subBuilder.MergeFrom(WriteWithReadParams2);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              WriteWithReadParams2 = subBuilder.BuildPartial();
              continue;
            }
            case 16: {
              // For the scalar fields a repeated occurrence overwrites the earlier one, so the
              // last value read wins.
              DeviceAddress = input.ReadInt32();
              continue;
            }
            case 24: {
              Channel = input.ReadUInt64();
              continue;
            }
          }
        }
      }
      
      
      public bool HasWriteWithReadParams2 {
        get { return result.HasWriteWithReadParams2; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2 WriteWithReadParams2 {
        get { return result.WriteWithReadParams2; }
        set { SetWriteWithReadParams2(value); }
      }
      public Builder SetWriteWithReadParams2(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2 value) {
        // Null is rejected; to unset the field, use ClearWriteWithReadParams2.
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasWriteWithReadParams2 = true;
        result.writeWithReadParams2_ = value;
        return this;
      }
      public Builder SetWriteWithReadParams2(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasWriteWithReadParams2 = true;
        // The nested builder is built with Build, so its required-field check runs at this point.
        result.writeWithReadParams2_ = builderForValue.Build();
        return this;
      }
      public Builder MergeWriteWithReadParams2(global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2 value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        // Field-by-field merging happens only when a real value is already present; if the field
        // is unset or still holds the default instance, the incoming message is stored as it is.
        if (result.HasWriteWithReadParams2 &&
            result.writeWithReadParams2_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.DefaultInstance) {
          result.writeWithReadParams2_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.CreateBuilder(result.writeWithReadParams2_).MergeFrom(value).BuildPartial();
        } else {
          result.writeWithReadParams2_ = value;
        }
        result.hasWriteWithReadParams2 = true;
        return this;
      }
      public Builder ClearWriteWithReadParams2() {
        result.hasWriteWithReadParams2 = false;
        // The field goes back to the default instance rather than null, which keeps the getter and
        // IsInitialized free of null checks.
        result.writeWithReadParams2_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.WriteWithReadParams2.DefaultInstance;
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
        // No range check is made; any int, including a negative one, is stored and later written
        // as a varint.
        result.hasDeviceAddress = true;
        result.deviceAddress_ = value;
        return this;
      }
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
      public Builder ClearChannel() {
        result.hasChannel = false;
        // Clearing zeroes the value as well as the flag, so the getter reports 0 for an absent
        // channel.
        result.channel_ = 0UL;
        return this;
      }
    }
  }
  
  #endregion
  
}

#endregion Designer generated code
