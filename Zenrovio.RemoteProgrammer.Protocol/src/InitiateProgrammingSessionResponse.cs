/*
 * Defines a protocol-buffer message that carries a required response enum (field 1) and an
 * optional channel-name string (field 2), plus a mutable Builder that produces it. Every parse
 * path creates a fresh Builder, runs its tag-reading MergeFrom loop over the input, and then calls
 * BuildParsed. Serialization writes only the fields whose has-flag is set, followed by any unknown
 * fields kept from parsing. The Builder fills a single message instance and hands it over on
 * BuildPartial, after which it needs Clear before reuse. The Create helper stores the channel name
 * only for an Approved response.
 */
using pb = Google.ProtocolBuffers;
using System;
using System.IO;
using pbc = Google.ProtocolBuffers.Collections;
using pbd = Google.ProtocolBuffers.Descriptors;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages
{
    public sealed class InitiateProgrammingSessionResponse : pb::GeneratedMessage<InitiateProgrammingSessionResponse, InitiateProgrammingSessionResponse.Builder>
    {
        /// <summary>
        /// Built in the static constructor from an empty builder, so none of its has-flags are set.
        /// </summary>
        private static readonly InitiateProgrammingSessionResponse defaultInstance;

        public static InitiateProgrammingSessionResponse DefaultInstance => defaultInstance;
        public override InitiateProgrammingSessionResponse DefaultInstanceForType => defaultInstance;
        protected override InitiateProgrammingSessionResponse ThisMessage => this;
        public static pbd::MessageDescriptor Descriptor => AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__Descriptor;

        protected override pb::FieldAccess.FieldAccessorTable<InitiateProgrammingSessionResponse, InitiateProgrammingSessionResponse.Builder> InternalFieldAccessors => AdminMessages.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_InitiateProgrammingSessionResponse__FieldAccessorTable;

        public const int ResponseFieldNumber = 1;
        private bool hasResponse;
        /// <summary>
        /// Response returns Approved even when field 1 is absent, so read HasResponse to tell
        /// "absent" apart from an explicit Approved.
        /// </summary>
        private ResponseType response_ = ResponseType.Approved;
        public bool HasResponse => hasResponse;
        public ResponseType Response => response_;

        public const int ProgrammingSessionChannelNameFieldNumber = 2;
        private bool hasProgrammingSessionChannelName;
        private string programmingSessionChannelName_ = "";
        public bool HasProgrammingSessionChannelName => hasProgrammingSessionChannelName;
        public string ProgrammingSessionChannelName => programmingSessionChannelName_;
        /// <summary>
        /// Only field 1 is required; a message with no channel name still counts as initialized.
        /// </summary>
        public override bool IsInitialized
        {
            get
            {
                if (!hasResponse)
                {
                    return false;
                }
                return true;
            }
        }

        public override void WriteTo(pb::CodedOutputStream output)
        {
            int sid = SerializedSize;
            // Absent fields are skipped entirely, and the enum is written as its integer value
            // under field number 1.
            if (HasResponse)
            {
                output.WriteEnum(1, (int)Response);
            }
            if (HasProgrammingSessionChannelName)
            {
                output.WriteString(2, ProgrammingSessionChannelName);
            }
            // Writing back the unknown fields kept from parsing means a parse-then-write round
            // trip does not drop data this type does not recognize.
            UnknownFields.WriteTo(output);
        }

        /// <summary>
        /// A value of -1 means the size has not been computed yet; the first call to SerializedSize
        /// stores its result here.
        /// </summary>
        private int memoizedSerializedSize = -1;
        public override int SerializedSize
        {
            get
            {
                int size = memoizedSerializedSize;
                if (size != -1)
                {
                    return size;
                }
                size = 0;
                if (HasResponse)
                {
                    // The size is the tag byte plus the varint of the value; for example, an enum
                    // value of 1 takes 1 + 1 = 2 bytes.
                    size += pb::CodedOutputStream.ComputeEnumSize(1, (int)Response);
                }
                if (HasProgrammingSessionChannelName)
                {
                    // The size is the tag, plus a varint length, plus the UTF-8 bytes; for
                    // example, "abc" takes 1 + 1 + 3 = 5 bytes.
                    size += pb::CodedOutputStream.ComputeStringSize(2, ProgrammingSessionChannelName);
                }
                size += UnknownFields.SerializedSize;
                memoizedSerializedSize = size;
                return size;
            }
        }

        /// <summary>
        /// BuildParsed rejects input that lacks the required response field.
        /// </summary>
        public static InitiateProgrammingSessionResponse ParseFrom(pb::ByteString data)
        {
            return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry)
        {
            return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(byte[] data)
        {
            return CreateBuilder().MergeFrom(data).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry)
        {
            return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(Stream input)
        {
            return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(Stream input, pb::ExtensionRegistry extensionRegistry)
        {
            return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        /// <summary>
        /// Reads a varint length prefix first, so several messages can follow one another in a
        /// single stream.
        /// </summary>
        public static InitiateProgrammingSessionResponse ParseDelimitedFrom(Stream input)
        {
            return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseDelimitedFrom(Stream input, pb::ExtensionRegistry extensionRegistry)
        {
            return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(pb::CodedInputStream input)
        {
            return CreateBuilder().MergeFrom(input).BuildParsed();
        }
        public static InitiateProgrammingSessionResponse ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
        {
            return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
        }
        public static Builder CreateBuilder() => new Builder();
        /// <summary>
        /// Returns a new builder holding copies of this message's present fields, so the message
        /// itself stays unchanged.
        /// </summary>
        public override Builder ToBuilder() => CreateBuilder(this);
        public override Builder CreateBuilderForType() => new Builder();
        public static Builder CreateBuilder(InitiateProgrammingSessionResponse prototype)
        {
            return new Builder().MergeFrom(prototype);
        }

        static InitiateProgrammingSessionResponse()
        {
            defaultInstance = new Builder().BuildPartial();
            // The value is discarded; reading the property only makes sure the static setup of
            // AdminMessages has run.
            _ = AdminMessages.Descriptor;
        }

        /// <summary>
        /// For any response other than Approved, the name argument is ignored and may be null. For
        /// Approved, a null name throws in SetProgrammingSessionChannelName. Because the response
        /// is always set, Build passes the required-field check.
        /// </summary>
        public static InitiateProgrammingSessionResponse Create(ResponseType response, string programmingSessionChannelName)
        {
            Builder builder = CreateBuilder();
            builder.SetResponse(response);

            if (response == ResponseType.Approved)
            {
                builder.SetProgrammingSessionChannelName(programmingSessionChannelName);
            }

            return builder.Build();
        }

        public sealed class Builder : pb::GeneratedBuilder<InitiateProgrammingSessionResponse, Builder>
        {
            protected override Builder ThisBuilder => this;
            /// <summary>
            /// The message under construction. Setters change its private fields directly, which is
            /// possible because Builder is nested inside the message class.
            /// </summary>
            private InitiateProgrammingSessionResponse result = new InitiateProgrammingSessionResponse();

            public Builder()
            {
            }

            protected override InitiateProgrammingSessionResponse MessageBeingBuilt => result;

            /// <summary>
            /// Installing a fresh instance also makes the builder usable again after BuildPartial
            /// has set result to null.
            /// </summary>
            public override Builder Clear()
            {
                result = new InitiateProgrammingSessionResponse();
                return this;
            }
            public override Builder Clone()
            {
                return new Builder().MergeFrom(result);
            }
            public override pbd::MessageDescriptor DescriptorForType => InitiateProgrammingSessionResponse.Descriptor;

            public override InitiateProgrammingSessionResponse DefaultInstanceForType => InitiateProgrammingSessionResponse.DefaultInstance;
            /// <summary>
            /// Hands the instance over and sets result to null, so later builder changes cannot
            /// alter the returned message. A second call throws, and other setters would
            /// dereference null until Clear runs.
            /// </summary>
            public override InitiateProgrammingSessionResponse BuildPartial()
            {
                if (result == null)
                {
                    throw new InvalidOperationException("build() has already been called on this Builder");
                }
                InitiateProgrammingSessionResponse returnMe = result;
                result = null;
                return returnMe;
            }

            public override Builder MergeFrom(pb::IMessage other)
            {
                // Messages of any other type fall back to the base class merge.
                if (other is InitiateProgrammingSessionResponse)
                {
                    return MergeFrom((InitiateProgrammingSessionResponse)other);
                }
                base.MergeFrom(other);
                return this;
            }
            public override Builder MergeFrom(InitiateProgrammingSessionResponse other)
            {
                // This is a reference comparison; the default instance has no fields set, so
                // merging it would change nothing.
                if (other == InitiateProgrammingSessionResponse.DefaultInstance)
                {
                    return this;
                }
                // Fields present in other overwrite this builder's values, while absent ones leave
                // the current values untouched.
                if (other.HasResponse)
                {
                    Response = other.Response;
                }
                if (other.HasProgrammingSessionChannelName)
                {
                    ProgrammingSessionChannelName = other.ProgrammingSessionChannelName;
                }
                this.MergeUnknownFields(other.UnknownFields);
                return this;
            }
            public override Builder MergeFrom(pb::CodedInputStream input)
            {
                return MergeFrom(input, pb::ExtensionRegistry.Empty);
            }
            public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry)
            {
                pb::UnknownFieldSet.Builder unknownFields = null;
                uint tag;
                // ReadTag returns 0 at the end of input. A tag is (field << 3) | wire type: field
                // 1 as a varint gives 8, and field 2 as length-delimited gives 18.
                while ((tag = input.ReadTag()) != 0)
                {
                    if (tag == 8)
                    {
                        int unknown = input.ReadEnum();
                        // An enum number with no matching ResponseType member is kept as unknown
                        // varint field 1 instead of being discarded, and Response keeps its
                        // previous value.
                        if (!Enum.IsDefined(typeof(ResponseType), unknown))
                        {
                            if (unknownFields == null)
                            {
                                // The unknown-field builder is created lazily, starting from the
                                // unknown fields already held, so earlier ones are kept.
                                unknownFields = pb::UnknownFieldSet.CreateBuilder(this.UnknownFields);
                            }
                            unknownFields.MergeVarintField(1, (ulong)unknown);
                        }
                        else
                        {
                            Response = (ResponseType)unknown;
                        }
                        continue;
                    }
                    if (tag == 18)
                    {
                        ProgrammingSessionChannelName = input.ReadString();
                        continue;
                    }
                    // An end-group tag ends this message when it is nested as a group; the method
                    // returns without reading further.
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
                    // Every other tag goes here, including a known field number with an unexpected
                    // wire type; for example, field 1 sent length-delimited has tag 10, not 8.
                    ParseUnknownField(input, unknownFields, extensionRegistry, tag);
                }
                // Commits the unknown fields gathered during the loop once the input is exhausted.
                if (unknownFields != null)
                {
                    this.UnknownFields = unknownFields.Build();
                }
                return this;
            }

            public bool HasResponse => result.HasResponse;
            public ResponseType Response
            {
                get => result.Response; set => SetResponse(value);
            }
            /// <summary>
            /// Each setter writes into result and returns the builder so calls can be chained.
            /// </summary>
            public Builder SetResponse(ResponseType value)
            {
                result.hasResponse = true;
                result.response_ = value;
                return this;
            }
            /// <summary>
            /// After this call, Response reads Approved again, but HasResponse is false.
            /// </summary>
            public Builder ClearResponse()
            {
                result.hasResponse = false;
                result.response_ = ResponseType.Approved;
                return this;
            }

            public bool HasProgrammingSessionChannelName => result.HasProgrammingSessionChannelName;
            public string ProgrammingSessionChannelName
            {
                get => result.ProgrammingSessionChannelName; set => SetProgrammingSessionChannelName(value);
            }
            public Builder SetProgrammingSessionChannelName(string value)
            {
                // A null value is rejected; the enum setter needs no such check because a value
                // type cannot be null.
                pb::ThrowHelper.ThrowIfNull(value, "value");
                result.hasProgrammingSessionChannelName = true;
                result.programmingSessionChannelName_ = value;
                return this;
            }
            /// <summary>
            /// Clearing this field resets its value to the empty string and its has-flag to false,
            /// so WriteTo omits the field.
            /// </summary>
            public Builder ClearProgrammingSessionChannelName()
            {
                result.hasProgrammingSessionChannelName = false;
                result.programmingSessionChannelName_ = "";
                return this;
            }
        }
    }
}
