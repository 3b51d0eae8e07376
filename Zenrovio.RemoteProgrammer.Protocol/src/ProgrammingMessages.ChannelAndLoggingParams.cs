/*
 * Defines two protocol buffer messages for a remote programmer. One carries a 64-bit channel
 * number and an address string; the other carries a logging on/off flag and a numeric firmware
 * logging level. Callers cannot change a message; its nested Builder writes straight into the
 * private fields of one instance it owns, and BuildPartial hands that instance out, so each
 * builder yields one message. Parsing runs a fresh builder over tags read from a coded stream, and
 * writing emits only fields whose presence flag is set, followed by any unknown fields kept from
 * parsing.
 */
using pb = global::Google.ProtocolBuffers;
using pbd = global::Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages {

    // Message Definitions
    #region Messages
    public sealed class SetProgrammerChannelParams : pb::GeneratedMessage<SetProgrammerChannelParams, SetProgrammerChannelParams.Builder> {
        /// <summary>
        /// The shared empty instance comes from BuildPartial, which does not check IsInitialized.
        /// It therefore has neither field set and reports IsInitialized as false.
        /// </summary>
        private static readonly SetProgrammerChannelParams defaultInstance = new Builder().BuildPartial();
        public static SetProgrammerChannelParams DefaultInstance {
            get { return defaultInstance; }
        }

        public override SetProgrammerChannelParams DefaultInstanceForType {
            get { return defaultInstance; }
        }

        protected override SetProgrammerChannelParams ThisMessage {
            get { return this; }
        }

        /// <summary>
        /// The descriptor and the accessor table below live as statics on ProgrammingMessages. The
        /// static constructor of this class makes sure that class is initialized before either is
        /// read.
        /// </summary>
        public static pbd::MessageDescriptor Descriptor {
            get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__Descriptor; }
        }

        protected override pb::FieldAccess.FieldAccessorTable<SetProgrammerChannelParams, SetProgrammerChannelParams.Builder> InternalFieldAccessors {
            get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_SetProgrammerChannelParams__FieldAccessorTable; }
        }
        
        public const int ChannelFieldNumber = 1;
        /// <summary>
        /// The presence flag is set only by the builder's SetChannel and cleared by ClearChannel.
        /// Presence, not the value, decides whether field 1 is serialized.
        /// </summary>
        private bool hasChannel;
        private ulong channel_;
        public bool HasChannel {
          get { return hasChannel; }
        }
        [global::System.CLSCompliant(false)]
        public ulong Channel {
          get { return channel_; }
        }
        
        public const int AddressFieldNumber = 2;
        private bool hasAddress;
        /// <summary>
        /// Starts as an empty string rather than null, so Address never returns null, even when the
        /// field is absent.
        /// </summary>
        private string address_ = "";
        public bool HasAddress {
          get { return hasAddress; }
        }
        public string Address {
          get { return address_; }
        }
        
        /// <summary>
        /// Both fields are required. A message whose address is the empty string still counts as
        /// initialized, because only the presence flags are checked.
        /// </summary>
        public override bool IsInitialized {
          get {
            if (!hasChannel) return false;
            if (!hasAddress) return false;
            return true;
          }
        }
        
        public override void WriteTo(pb::CodedOutputStream output) {
          // Reading SerializedSize here computes and caches the size before any bytes are written.
          int size = SerializedSize;
          if (HasChannel) {
            output.WriteUInt64(1, Channel);
          }
          if (HasAddress) {
            output.WriteString(2, Address);
          }
          // Unknown fields kept from parsing are written after the known fields, so a
          // parse-then-write round trip carries them along.
          UnknownFields.WriteTo(output);
        }
        
        /// <summary>
        /// A value of -1 marks the size as not yet computed. Caching is sound because a built
        /// message's fields no longer change.
        /// </summary>
        private int memoizedSerializedSize = -1;
        /// <summary>
        /// Example: channel 300 costs one tag byte plus two varint bytes (0xAC 0x02), which is 3.
        /// Address "ab" costs a tag byte, a length byte and 2 data bytes, which is 4. That gives 7
        /// in total, plus any unknown fields.
        /// </summary>
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (HasChannel) {
              size += pb::CodedOutputStream.ComputeUInt64Size(1, Channel);
            }
            if (HasAddress) {
              size += pb::CodedOutputStream.ComputeStringSize(2, Address);
            }
            size += UnknownFields.SerializedSize;
            memoizedSerializedSize = size;
            return size;
          }
        }
        
        /// <summary>
        /// Each ParseFrom overload merges the input into a new builder and finishes with
        /// BuildParsed. The overloads differ only in the input type and in whether an extension
        /// registry is passed.
        /// </summary>
        public static SetProgrammerChannelParams ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(global::System.IO.Stream input) {
          return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        /// <summary>
        /// The delimited form expects a varint length prefix before the message bytes. This lets
        /// several messages share one stream.
        /// </summary>
        public static SetProgrammerChannelParams ParseDelimitedFrom(global::System.IO.Stream input) {
          return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(pb::CodedInputStream input) {
          return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static SetProgrammerChannelParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static Builder CreateBuilder() { return new Builder(); }
        /// <summary>
        /// ToBuilder copies this message's set fields into a new builder, so edits go to a copy and
        /// the original stays unchanged.
        /// </summary>
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(SetProgrammerChannelParams prototype) {
          return new Builder().MergeFrom(prototype);
        }
        
        /// <summary>
        /// The reference comparison is done only to touch ProgrammingMessages.Descriptor and force
        /// its static initialization; the result is discarded.
        /// </summary>
        static SetProgrammerChannelParams() {
          object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
        }
        
        /// <summary>
        /// Sets the Programmer Channel and the device Remote Programming Address.
        /// </summary>
        public static SetProgrammerChannelParams Create(ulong channel, string address) {
            // The new builder starts with both fields absent, and the two setters below mark them
            // present.
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.Builder builder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.CreateBuilder();

            builder.SetChannel(channel);
            // SetAddress throws on a null address; an empty string is accepted and counts as
            // present.
            builder.SetAddress(address);

            // Build finishes the builder; once this returns, the builder can no longer be used.
            return builder.Build();
        }

        public sealed class Builder : pb::GeneratedBuilder<SetProgrammerChannelParams, Builder> {
            /// <summary>
            /// The builder mutates this instance directly through the message's private fields,
            /// which a nested class may access. The instance becomes null once it has been handed
            /// out.
            /// </summary>
            private SetProgrammerChannelParams result = new SetProgrammerChannelParams();
            
            protected override Builder ThisBuilder {
                get { return this; }
            }

            protected override SetProgrammerChannelParams MessageBeingBuilt {
                get { return result; }
            }

            /// <summary>
            /// Clear replaces the instance instead of resetting its fields. This also drops any
            /// unknown fields merged in earlier.
            /// </summary>
            public override Builder Clear() {
              result = new SetProgrammerChannelParams();
              return this;
            }
            
            /// <summary>
            /// Clone copies the current field values and unknown fields into a separate builder, so
            /// later changes to either builder do not affect the other.
            /// </summary>
            public override Builder Clone() {
              return new Builder().MergeFrom(result);
            }
            
            public override pbd::MessageDescriptor DescriptorForType {
              get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.Descriptor; }
            }
            
            public override SetProgrammerChannelParams DefaultInstanceForType {
              get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.DefaultInstance; }
            }
            
            /// <summary>
            /// Ownership of the instance passes to the caller: result is set to null. A second
            /// build call therefore throws, and any later setter call fails on the null result.
            /// </summary>
            public override SetProgrammerChannelParams BuildPartial() {
              if (result == null) {
                throw new global::System.InvalidOperationException("build() has already been called on this Builder");
              }
              SetProgrammerChannelParams returnMe = result;
              result = null;
              return returnMe;
            }
            
            /// <summary>
            /// Messages of this exact type take the typed merge path below. Any other message is
            /// handed to the base class's generic merge.
            /// </summary>
            public override Builder MergeFrom(pb::IMessage other) {
              if (other is SetProgrammerChannelParams) {
                return MergeFrom((SetProgrammerChannelParams) other);
              } else {
                base.MergeFrom(other);
                return this;
              }
            }
            
            public override Builder MergeFrom(SetProgrammerChannelParams other) {
              // Merging the default instance would add nothing, because none of its fields are
              // present.
              if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.SetProgrammerChannelParams.DefaultInstance) return this;
              // Only fields present in other are copied, and they overwrite this builder's values.
              // Fields absent in other leave the builder's values unchanged.
              if (other.HasChannel) {
                Channel = other.Channel;
              }
              if (other.HasAddress) {
                Address = other.Address;
              }
              // Unknown fields from other are added to those already held, not substituted for
              // them.
              this.MergeUnknownFields(other.UnknownFields);
              return this;
            }
            
            public override Builder MergeFrom(pb::CodedInputStream input) {
              return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }
            
            /// <summary>
            /// Reads tags until the input ends or an end-group tag appears. Each tag combines a
            /// field number and a wire type as (field &lt;&lt; 3) | type.
            /// </summary>
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
              // The unknown-field builder is created only when the first unrecognized tag is met,
              // so parsing input with only known fields allocates nothing extra.
              pb::UnknownFieldSet.Builder unknownFields = null;
              while (true) {
                uint tag = input.ReadTag();
                switch (tag) {
                  // A tag of 0 means the input is exhausted. Any collected unknown fields are
                  // stored before returning.
                  case 0: {
                    if(unknownFields != null) {
                      this.UnknownFields = unknownFields.Build();
                    }
                    return this;
                  }
                  default: {
                    // An end-group tag means this message was embedded as a group, so parsing
                    // stops here and leaves the rest of the stream to the caller.
                    if (pb::WireFormat.IsEndGroupTag(tag)) {
                      if (unknownFields != null) {
                        this.UnknownFields = unknownFields.Build();
                      }
                      return this;
                    }
                    // The builder is seeded with the unknown fields already held, so earlier
                    // merges are kept when new unknown fields are added.
                    if (unknownFields == null) {
                      unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                    }
                    ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                    break;
                  }
                  // Tag 8 is (1 << 3) | 0, which is field 1 encoded as a varint, the channel. A
                  // repeated field 1 leaves the last value read.
                  case 8: {
                    Channel = input.ReadUInt64();
                    break;
                  }
                  // Tag 18 is (2 << 3) | 2, which is field 2 encoded as a length-delimited value,
                  // the address.
                  case 18: {
                    Address = input.ReadString();
                    break;
                  }
                }
              }
            }
            

            public bool HasChannel {
              get { return result.HasChannel; }
            }
            /// <summary>
            /// CLSCompliant(false) is required because ulong is not a CLS-compliant type.
            /// </summary>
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
              result.channel_ = 0UL;
              return this;
            }
            
            public bool HasAddress {
               get { return result.HasAddress; }
            }
            public string Address {
              get { return result.Address; }
              set { SetAddress(value); }
            }
            public Builder SetAddress(string value) {
              // Rejects null before touching the instance, so a failed call leaves the presence
              // flag and the old value unchanged.
              pb::ThrowHelper.ThrowIfNull(value, "value");
              result.hasAddress = true;
              result.address_ = value;
              return this;
            }
            /// <summary>
            /// Restores the absent state, with an empty string to match the field's initializer.
            /// </summary>
            public Builder ClearAddress() {
              result.hasAddress = false;
              result.address_ = "";
              return this;
            }
          }
    }
    
    /// <summary>
    /// Message with two required fields: enableLogging, a bool with field number 1, and
    /// firmwareLoggingLevel, a uint32 with field number 2. It follows the same builder, parse and
    /// presence pattern as the channel message above.
    /// </summary>
    public sealed class EnableLoggingParams : pb::GeneratedMessage<EnableLoggingParams, EnableLoggingParams.Builder> {
        /// <summary>
        /// As with the channel message, the default instance is built without the required-field
        /// check, so neither field is set.
        /// </summary>
        private static readonly EnableLoggingParams defaultInstance = new Builder().BuildPartial();
        public static EnableLoggingParams DefaultInstance {
            get { return defaultInstance; }
        }
        
        public override EnableLoggingParams DefaultInstanceForType {
            get { return defaultInstance; }
        }
        
        protected override EnableLoggingParams ThisMessage {
            get { return this; }
        }
        
        public static pbd::MessageDescriptor Descriptor {
            get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__Descriptor; }
        }
        
        protected override pb::FieldAccess.FieldAccessorTable<EnableLoggingParams, EnableLoggingParams.Builder> InternalFieldAccessors {
            get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_EnableLoggingParams__FieldAccessorTable; }
        }
        
        public const int EnableLoggingFieldNumber = 1;
        private bool hasEnableLogging;
        /// <summary>
        /// A value of false with the presence flag set is a real value; it is still written out,
        /// unlike an absent field.
        /// </summary>
        private bool enableLogging_;
        public bool HasEnableLogging {
          get { return hasEnableLogging; }
        }
        public bool EnableLogging {
          get { return enableLogging_; }
        }
        
        public const int FirmwareLoggingLevelFieldNumber = 2;
        private bool hasFirmwareLoggingLevel;
        /// <summary>
        /// The wire field is a full uint32, so parsed messages can carry levels above what Create
        /// accepts.
        /// </summary>
        private uint firmwareLoggingLevel_;
        public bool HasFirmwareLoggingLevel {
          get { return hasFirmwareLoggingLevel; }
        }
        [global::System.CLSCompliant(false)]
        public uint FirmwareLoggingLevel {
          get { return firmwareLoggingLevel_; }
        }
        
        /// <summary>
        /// Both the flag and the level must be present. An explicit false or 0 satisfies this,
        /// because only presence is checked.
        /// </summary>
        public override bool IsInitialized {
          get {
            if (!hasEnableLogging) return false;
            if (!hasFirmwareLoggingLevel) return false;
            return true;
          }
        }
        
        /// <summary>
        /// Example: EnableLogging true and level 3 produce the bytes 08 01 10 03, that is tag 8
        /// with value 1, then tag 16 with value 3.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
          int size = SerializedSize;
          if (HasEnableLogging) {
            output.WriteBool(1, EnableLogging);
          }
          if (HasFirmwareLoggingLevel) {
            output.WriteUInt32(2, FirmwareLoggingLevel);
          }
          UnknownFields.WriteTo(output);
        }
        
        private int memoizedSerializedSize = -1;
        /// <summary>
        /// For that example, the bool field costs a tag byte plus one value byte, which is 2. The
        /// level 3 costs a tag byte plus one varint byte, which is 2. The total is 4, plus any
        /// unknown fields.
        /// </summary>
        public override int SerializedSize {
          get {
            int size = memoizedSerializedSize;
            if (size != -1) return size;

            size = 0;
            if (HasEnableLogging) {
              size += pb::CodedOutputStream.ComputeBoolSize(1, EnableLogging);
            }
            if (HasFirmwareLoggingLevel) {
              size += pb::CodedOutputStream.ComputeUInt32Size(2, FirmwareLoggingLevel);
            }
            size += UnknownFields.SerializedSize;
            memoizedSerializedSize = size;
            return size;
          }
        }
        
        public static EnableLoggingParams ParseFrom(pb::ByteString data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(byte[] data) {
          return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(global::System.IO.Stream input) {
          return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static EnableLoggingParams ParseDelimitedFrom(global::System.IO.Stream input) {
          return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static EnableLoggingParams ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(pb::CodedInputStream input) {
          return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static EnableLoggingParams ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
          return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static Builder CreateBuilder() { return new Builder(); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }
        public static Builder CreateBuilder(EnableLoggingParams prototype) {
          return new Builder().MergeFrom(prototype);
        }
        
        /// <summary>
        /// As above, this only forces the static initialization of ProgrammingMessages before this
        /// class's descriptor is read.
        /// </summary>
        static EnableLoggingParams() {
          object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessages.Descriptor, null);
        }
        
        /// <summary>
        /// Used to enable logging in the hub application. 
        /// firmwareLoggingLevel defines the level of detail that is logged from the hub firmware
        /// </summary>
        public static EnableLoggingParams Create(bool enableLogging, ushort firmwareLoggingLevel) {
            // The level parameter is a ushort, widened to uint on the setter call below. Levels
            // built this way therefore stay within 0 to 65535, although the field can hold larger
            // values.
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.Builder builder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.CreateBuilder();

            builder.SetEnableLogging(enableLogging);
            builder.SetFirmwareLoggingLevel(firmwareLoggingLevel);

            return builder.Build();
        }

        /// <summary>
        /// The builder mutates the message's private fields directly and is good for one build, as
        /// with the channel builder.
        /// </summary>
        public sealed class Builder : pb::GeneratedBuilder<EnableLoggingParams, Builder> {
            private EnableLoggingParams result = new EnableLoggingParams();
            
            protected override Builder ThisBuilder {
                get { return this; }
            }
            
            protected override EnableLoggingParams MessageBeingBuilt {
                get { return result; }
            }

            public override Builder Clear() {
              result = new EnableLoggingParams();
              return this;
            }
            
            public override Builder Clone() {
              return new Builder().MergeFrom(result);
            }
            
            public override pbd::MessageDescriptor DescriptorForType {
              get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.Descriptor; }
            }
            
            public override EnableLoggingParams DefaultInstanceForType {
              get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.DefaultInstance; }
            }
            
            /// <summary>
            /// Hands out the instance and nulls result, so a builder cannot build twice or be
            /// changed afterwards.
            /// </summary>
            public override EnableLoggingParams BuildPartial() {
              if (result == null) {
                throw new global::System.InvalidOperationException("build() has already been called on this Builder");
              }
              EnableLoggingParams returnMe = result;
              result = null;
              return returnMe;
            }
            
            public override Builder MergeFrom(pb::IMessage other) {
              if (other is EnableLoggingParams) {
                return MergeFrom((EnableLoggingParams) other);
              } else {
                base.MergeFrom(other);
                return this;
              }
            }
            
            /// <summary>
            /// Only fields present in other are copied, so an explicit false in other overwrites
            /// this builder's true, while an absent field leaves the builder's value unchanged.
            /// </summary>
            public override Builder MergeFrom(EnableLoggingParams other) {
              if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.EnableLoggingParams.DefaultInstance) return this;
              if (other.HasEnableLogging) {
                EnableLogging = other.EnableLogging;
              }
              if (other.HasFirmwareLoggingLevel) {
                FirmwareLoggingLevel = other.FirmwareLoggingLevel;
              }
              this.MergeUnknownFields(other.UnknownFields);
              return this;
            }
            
            public override Builder MergeFrom(pb::CodedInputStream input) {
              return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }
            
            /// <summary>
            /// The tag loop matches the channel builder's. Unrecognized tags are kept as unknown
            /// fields, and tag 0 or an end-group tag ends the read.
            /// </summary>
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
              pb::UnknownFieldSet.Builder unknownFields = null;
              while (true) {
                uint tag = input.ReadTag();
                switch (tag) {
                  case 0: {
                    if(unknownFields != null) {
                      this.UnknownFields = unknownFields.Build();
                    }
                    return this;
                  }
                  default: {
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
                  // Tag 8 is (1 << 3) | 0, which is field 1 encoded as a varint, read as the bool
                  // flag.
                  case 8: {
                    EnableLogging = input.ReadBool();
                    break;
                  }
                  // Tag 16 is (2 << 3) | 0, which is field 2 encoded as a varint, the logging
                  // level.
                  case 16: {
                    FirmwareLoggingLevel = input.ReadUInt32();
                    break;
                  }
                }
              }
            }
            

            public bool HasEnableLogging {
              get { return result.HasEnableLogging; }
            }
            public bool EnableLogging {
              get { return result.EnableLogging; }
              set { SetEnableLogging(value); }
            }
            /// <summary>
            /// Setting false still marks the field present, which is what IsInitialized requires.
            /// </summary>
            public Builder SetEnableLogging(bool value) {
              result.hasEnableLogging = true;
              result.enableLogging_ = value;
              return this;
            }
            public Builder ClearEnableLogging() {
              result.hasEnableLogging = false;
              result.enableLogging_ = false;
              return this;
            }
            
            public bool HasFirmwareLoggingLevel {
              get { return result.HasFirmwareLoggingLevel; }
            }
            [global::System.CLSCompliant(false)]
            public uint FirmwareLoggingLevel {
              get { return result.FirmwareLoggingLevel; }
              set { SetFirmwareLoggingLevel(value); }
            }
            [global::System.CLSCompliant(false)]
            public Builder SetFirmwareLoggingLevel(uint value) {
              result.hasFirmwareLoggingLevel = true;
              result.firmwareLoggingLevel_ = value;
              return this;
            }
            /// <summary>
            /// Resets the level to 0 and marks it absent, so IsInitialized fails until the level is
            /// set again.
            /// </summary>
            public Builder ClearFirmwareLoggingLevel() {
              result.hasFirmwareLoggingLevel = false;
              result.firmwareLoggingLevel_ = 0;
              return this;
            }
          }
    }
    #endregion
    
}
