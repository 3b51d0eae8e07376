/*
 * Holds a connection-status reply: field 1 says whether the programmer is connected, and field 2
 * is a list of per-channel instrument entries. Each entry can carry either a boolean or an error.
 * The message's own setters change these fields directly and reset memoizedSerializedSize so the
 * next SerializedSize call recomputes it. The query methods turn a stored error back into a thrown
 * exception through ProgrammerException.UnwrapException. Parsing and merging run through the
 * nested Builder, which fills one private result instance; BuildPartial makes the instrument list
 * read-only and hands that instance out.
 */
using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace Zenrovio.RemoteProgrammer.Protocol.Messages {
  #region Messages
  public sealed class GetConnectionStatusResponse_ConnectionOptimizations : pb::GeneratedMessage<GetConnectionStatusResponse_ConnectionOptimizations, GetConnectionStatusResponse_ConnectionOptimizations.Builder> {
    /// <summary>
    /// Built from an empty builder, so field 1 is unset and the instrument list is empty and
    /// read-only. DefaultInstance returns this object, and the typed MergeFrom compares against it
    /// by reference to skip merging.
    /// </summary>
    private static readonly GetConnectionStatusResponse_ConnectionOptimizations defaultInstance = new Builder().BuildPartial();

    #region Constructors
    static GetConnectionStatusResponse_ConnectionOptimizations() {
      // The result is discarded. Reading the Descriptor property makes the runtime initialize
      // ProgrammingMessagesOptimized, so the descriptor and accessor-table fields read below are
      // set up before this type is used.
      object.ReferenceEquals(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.Descriptor, null);
    }
    public GetConnectionStatusResponse_ConnectionOptimizations() { }
    #endregion

    #region Fields

    #region ProgrammerConnected

    /// <summary>
    /// On the wire this is tag 10, which is (1 &lt;&lt; 3) | 2, a length-delimited field; the
    /// Builder's parse loop matches that value.
    /// </summary>
    public const int ProgrammerConnectedFieldNumber = 1;
    private bool hasProgrammerConnected;
    /// <summary>
    /// Starts at the shared default response rather than null, so reading ProgrammerConnected
    /// before any set returns an object; presence is tracked only by hasProgrammerConnected.
    /// </summary>
    private global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse programmerConnected_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance;

    /// <summary>
    /// Replaces the whole field with a new success response; nothing is merged. Clearing the
    /// memoized size forces SerializedSize and WriteTo to account for the new value.
    /// </summary>
    public void SetProgrammerConnected(bool response)
    {
      programmerConnected_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Create(response);
      hasProgrammerConnected = true;
      memoizedSerializedSize = -1;
    }

    /// <summary>
    /// Same as the boolean overload, but the stored response carries the exception; C# picks the
    /// overload from the argument type.
    /// </summary>
    public void SetProgrammerConnected(System.Exception error)
    {
      programmerConnected_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Create(error);
      hasProgrammerConnected = true;
      memoizedSerializedSize = -1;
    }

    /// <summary>
    /// If the stored response has an error, it is rethrown after unwrapping instead of being
    /// returned as false. Callers must be ready for an exception as well as a boolean.
    /// </summary>
    public bool IsProgrammerConnected()
    {
      if (ProgrammerConnected.HasError)
      {
        throw global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.UnwrapException(ProgrammerConnected.Error);
      }
      return ProgrammerConnected.Response;
    }

    #endregion

    #region ConnectedInstruments

    public const int ConnectedInstrumentsFieldNumber = 2;
    /// <summary>
    /// Entries are added by SetInstrumentConnected, by parsing tag 18 and by the Builder's Add
    /// methods. Lookups take the first entry whose Channel matches, so if a channel appears twice
    /// only the first entry is read or updated.
    /// </summary>
    private pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument> connectedInstruments_ = new pbc::PopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument>();

    /// <summary>
    /// Works as an upsert keyed on channel: a linear scan finds the first matching entry and
    /// updates it in place, and otherwise a new entry is appended. For example, calling this with
    /// (3, true) and then (3, false) leaves a single entry for channel 3, holding false.
    /// </summary>
    public void SetInstrumentConnected(ulong channel, bool response)
    {
      // The reset comes before the branch so that both the in-place update and the append
      // invalidate the cached size.
      memoizedSerializedSize = -1;
      global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument instrument = null;
      for (int i = 0; i < connectedInstruments_.Count; i++)
      {
        if (connectedInstruments_[i].Channel == channel)
        {
          instrument = connectedInstruments_[i];
          break;
        }
      }
      if (instrument != null)
      {
        instrument.SetResponse(response);
        return;
      }
      connectedInstruments_.Add(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Create(channel, response));
    }

    /// <summary>
    /// The same channel upsert as the boolean overload, storing the error instead; a later boolean
    /// call for the same channel replaces it through SetResponse.
    /// </summary>
    public void SetInstrumentConnected(ulong channel, System.Exception error)
    {
      memoizedSerializedSize = -1;
      global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument instrument = null;
      for (int i = 0; i < connectedInstruments_.Count; i++)
      {
        if (connectedInstruments_[i].Channel == channel)
        {
          instrument = connectedInstruments_[i];
          break;
        }
      }
      if (instrument != null)
      {
        instrument.SetResponse(error);
        return;
      }
      connectedInstruments_.Add(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Create(channel, error));
    }

    /// <summary>
    /// Uses the throwing form, so an error stored for the channel surfaces as an exception.
    /// </summary>
    public bool IsInstrumentConnected(ulong channel)
    {
      return IsInstrumentConnected(channel, true);
    }

    /// <summary>
    /// Has three outcomes. A channel with no entry returns false, even when throwOnError is true;
    /// an entry holding an error either throws or returns false; otherwise the stored boolean is
    /// returned. For example, channel 7 with no entry gives false rather than an exception.
    /// </summary>
    public bool IsInstrumentConnected(ulong channel, bool throwOnError)
    {
      global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument instrument = null;
      for (int i = 0; i < connectedInstruments_.Count; i++)
      {
        if (connectedInstruments_[i].Channel == channel)
        {
          instrument = connectedInstruments_[i];
          break;
        }
      }
      if (instrument == null)
      {
        return false;
      }
      if (instrument.Response.HasError)
      {
        if (throwOnError)
        {
          throw global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammerException.UnwrapException(instrument.Response.Error);
        }
        return false;
      }
      return instrument.Response.Response;
    }

    #endregion

    #endregion

    #region Required fields

    public static GetConnectionStatusResponse_ConnectionOptimizations DefaultInstance {
      get { return defaultInstance; }
    }

    public override GetConnectionStatusResponse_ConnectionOptimizations DefaultInstanceForType {
      get { return defaultInstance; }
    }

    protected override GetConnectionStatusResponse_ConnectionOptimizations ThisMessage {
      get { return this; }
    }

    /// <summary>
    /// The descriptor is kept in ProgrammingMessagesOptimized's static fields, which the static
    /// constructor makes sure are initialized.
    /// </summary>
    public static pbd::MessageDescriptor Descriptor {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__Descriptor; }
    }

    protected override pb::FieldAccess.FieldAccessorTable<GetConnectionStatusResponse_ConnectionOptimizations, GetConnectionStatusResponse_ConnectionOptimizations.Builder> InternalFieldAccessors {
      get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.ProgrammingMessagesOptimized.internal__static_Zenrovio_RemoteProgrammer_Protocol_Messages_GetConnectionStatusResponse_ConnectionOptimizations__FieldAccessorTable; }
    }

    public bool HasProgrammerConnected {
      get { return hasProgrammerConnected; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse ProgrammerConnected {
      get { return programmerConnected_; }
    }

    /// <summary>
    /// Returns the backing list itself, not a copy. On a built message the list has been made
    /// read-only by BuildPartial.
    /// </summary>
    public scg::IList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument> ConnectedInstrumentsList {
      get { return connectedInstruments_; }
    }
    public int ConnectedInstrumentsCount {
      get { return connectedInstruments_.Count; }
    }
    public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument GetConnectedInstruments(int index) {
      return connectedInstruments_[index];
    }

    /// <summary>
    /// Field 1 is required: the message is incomplete until it has been set, and the nested
    /// response must itself be initialized. An empty instrument list passes, but every entry
    /// present must be initialized.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!hasProgrammerConnected) return false;
        if (!ProgrammerConnected.IsInitialized) return false;
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument element in ConnectedInstrumentsList) {
          if (!element.IsInitialized) return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Writes field 1 only when present, then each instrument as a separate field-2 record in list
    /// order, then any unknown fields kept from parsing, so they round-trip.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output) {
      int size = SerializedSize;
      if (HasProgrammerConnected) {
        output.WriteMessage(1, ProgrammerConnected);
      }
      foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument element in ConnectedInstrumentsList) {
        output.WriteMessage(2, element);
      }
      UnknownFields.WriteTo(output);
    }

    /// <summary>
    /// -1 means "not computed"; a real size is never negative. The message's setters put it back to
    /// -1.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// Computed once and then served from the cache. For example, if only field 1 is set and its
    /// response encodes to 2 bytes, ComputeMessageSize gives 1 tag byte, 1 length byte and 2
    /// payload bytes, so 4; an empty instrument list adds nothing.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;

        size = 0;
        if (HasProgrammerConnected) {
          size += pb::CodedOutputStream.ComputeMessageSize(1, ProgrammerConnected);
        }
        foreach (global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument element in ConnectedInstrumentsList) {
          size += pb::CodedOutputStream.ComputeMessageSize(2, element);
        }
        size += UnknownFields.SerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }

    #endregion

    #region Static Methods
    /// <summary>
    /// Every ParseFrom overload creates a fresh builder, merges the input through the tag loop
    /// below and finishes with BuildParsed; only the input source and the extension registry
    /// differ.
    /// </summary>
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(pb::ByteString data) {
      return ((Builder) CreateBuilder()).MergeFrom(data).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder()).MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(byte[] data) {
      return ((Builder) CreateBuilder()).MergeFrom(data).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder()).MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(global::System.IO.Stream input) {
      return ((Builder) CreateBuilder()).MergeFrom(input).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder()).MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// The delimited forms read a varint length prefix first and then that many bytes, so several
    /// messages can be read one after another from a single stream.
    /// </summary>
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(pb::CodedInputStream input) {
      return ((Builder) CreateBuilder()).MergeFrom(input).BuildParsed();
    }
    public static GetConnectionStatusResponse_ConnectionOptimizations ParseFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return ((Builder) CreateBuilder()).MergeFrom(input, extensionRegistry).BuildParsed();
    }
    #endregion
    #region Builder
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// Copies this message's fields into a new builder through MergeFrom. The instruments are added
    /// to the builder's own list, so adding to the builder does not touch this message's list.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    public static Builder CreateBuilder(GetConnectionStatusResponse_ConnectionOptimizations prototype) {
      return (Builder) new Builder().MergeFrom(prototype);
    }

    /// <summary>
    /// Changes its private result object directly rather than copying on each call. After
    /// BuildPartial, result is null until Clear creates a new one.
    /// </summary>
    public sealed class Builder : pb::GeneratedBuilder<GetConnectionStatusResponse_ConnectionOptimizations, Builder> {
      protected override Builder ThisBuilder {
        get { return this; }
      }
      #region Constructors
      public Builder() {
      }

      #endregion

      private GetConnectionStatusResponse_ConnectionOptimizations result = new GetConnectionStatusResponse_ConnectionOptimizations();

      protected override GetConnectionStatusResponse_ConnectionOptimizations MessageBeingBuilt {
        get { return result; }
      }

      /// <summary>
      /// Replacing the instance, rather than resetting fields, also makes the builder usable again
      /// after a build has nulled result.
      /// </summary>
      public override Builder Clear() {
        result = new GetConnectionStatusResponse_ConnectionOptimizations();
        return this;
      }

      /// <summary>
      /// The copy is made by merging the current result into a fresh builder, so the rules of the
      /// typed MergeFrom apply, including the early return when result is the default instance.
      /// </summary>
      public override Builder Clone() {
        return new Builder().MergeFrom(result);
      }

      public override pbd::MessageDescriptor DescriptorForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.Descriptor; }
      }

      public override GetConnectionStatusResponse_ConnectionOptimizations DefaultInstanceForType {
        get { return global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.DefaultInstance; }
      }

      /// <summary>
      /// Making the list read-only freezes the repeated field of the message being handed out.
      /// Nulling result transfers ownership, so a second build call hits the check above and throws
      /// InvalidOperationException.
      /// </summary>
      public override GetConnectionStatusResponse_ConnectionOptimizations BuildPartial() {
        if (result == null) {
          throw new global::System.InvalidOperationException("build() has already been called on this Builder");
        }
        result.connectedInstruments_.MakeReadOnly();
        GetConnectionStatusResponse_ConnectionOptimizations returnMe = result;
        result = null;
        return returnMe;
      }

      /// <summary>
      /// A message of this exact type takes the typed path below; any other message goes to the
      /// base class's general merge.
      /// </summary>
      public override Builder MergeFrom(pb::IMessage other) {
        if (other is GetConnectionStatusResponse_ConnectionOptimizations) {
          return MergeFrom((GetConnectionStatusResponse_ConnectionOptimizations) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }

      /// <summary>
      /// Field 1 is merged through MergeProgrammerConnected rather than replaced. Instruments are
      /// appended without matching channels, so merging two messages that both hold channel 5 gives
      /// two channel-5 entries, and lookups then see only the first. Unknown fields are combined as
      /// well.
      /// </summary>
      public override Builder MergeFrom(GetConnectionStatusResponse_ConnectionOptimizations other) {
        if (other == global::Zenrovio.RemoteProgrammer.Protocol.Messages.GetConnectionStatusResponse_ConnectionOptimizations.DefaultInstance) return this;
        if (other.HasProgrammerConnected) {
          MergeProgrammerConnected(other.ProgrammerConnected);
        }
        if (other.connectedInstruments_.Count != 0) {
          base.AddRange(other.connectedInstruments_, result.connectedInstruments_);
        }
        this.MergeUnknownFields(other.UnknownFields);
        return this;
      }

      public override Builder MergeFrom(pb::CodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      /// <summary>
      /// Reads tags until ReadTag returns 0 at end of input, or until an end-group tag is read.
      /// Field 1 arrives as tag 10, and each occurrence is merged into any value already present.
      /// Each tag 18 appends one instrument. Any other tag is kept in a lazily created
      /// unknown-field set, which is stored on exit.
      /// </summary>
      public override Builder MergeFrom(pb::CodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        pb::UnknownFieldSet.Builder unknownFields = null;
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          if (tag == 10) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.CreateBuilder();
            if (HasProgrammerConnected) {
              subBuilder.MergeFrom(ProgrammerConnected);
            }
            input.ReadMessage(subBuilder, extensionRegistry);
            // Assigning through the property goes to SetProgrammerConnected, which also marks the
            // field present.
            ProgrammerConnected = subBuilder.BuildPartial();
            continue;
          }
          if (tag == 18) {
            global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Builder subBuilder = global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.CreateBuilder();
            input.ReadMessage(subBuilder, extensionRegistry);
            AddConnectedInstruments(subBuilder.BuildPartial());
            continue;
          }
          // An end-group tag ends this message when it is read as a group inside another one;
          // unknown fields collected so far are still stored before returning.
          if (pb::WireFormat.IsEndGroupTag(tag)) {
            if (unknownFields != null) {
              this.UnknownFields = unknownFields.Build();
            }
            return this;
          }
          // Seeded with the unknown fields already held, so fields from earlier merges are kept
          // rather than overwritten.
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
      #region Programmer Connected
      public bool HasProgrammerConnected {
        get { return result.HasProgrammerConnected; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse ProgrammerConnected {
        get { return result.ProgrammerConnected; }
        set { SetProgrammerConnected(value); }
      }
      /// <summary>
      /// Replaces the field outright and marks it present; a null value throws before anything
      /// changes.
      /// </summary>
      public Builder SetProgrammerConnected(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.hasProgrammerConnected = true;
        result.programmerConnected_ = value;
        return this;
      }
      public Builder SetProgrammerConnected(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.hasProgrammerConnected = true;
        result.programmerConnected_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// If a non-default value is already present, the two responses are combined field by field
      /// through a BoolErrorResponse builder; otherwise the incoming value is taken as it is. In
      /// both cases the field ends up marked present.
      /// </summary>
      public Builder MergeProgrammerConnected(global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        if (result.HasProgrammerConnected &&
            result.programmerConnected_ != global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance) {
            result.programmerConnected_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.CreateBuilder(result.programmerConnected_).MergeFrom(value).BuildPartial();
        } else {
          result.programmerConnected_ = value;
        }
        result.hasProgrammerConnected = true;
        return this;
      }
      /// <summary>
      /// Resets to the default instance rather than null, keeping the getter non-null and clearing
      /// presence, so IsInitialized becomes false again.
      /// </summary>
      public Builder ClearProgrammerConnected() {
        result.hasProgrammerConnected = false;
        result.programmerConnected_ = global::Zenrovio.RemoteProgrammer.Protocol.Messages.BoolErrorResponse.DefaultInstance;
        return this;
      }
      #endregion
      #region Connected Instruments
      /// <summary>
      /// Returns the live list, so edits made through it change the message being built.
      /// </summary>
      public pbc::IPopsicleList<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument> ConnectedInstrumentsList {
        get { return result.connectedInstruments_; }
      }
      public int ConnectedInstrumentsCount {
        get { return result.ConnectedInstrumentsCount; }
      }
      public global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument GetConnectedInstruments(int index) {
        return result.GetConnectedInstruments(index);
      }
      /// <summary>
      /// The index must refer to an existing entry; this replaces that entry and does not append.
      /// </summary>
      public Builder SetConnectedInstruments(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.connectedInstruments_[index] = value;
        return this;
      }
      public Builder SetConnectedInstruments(int index, global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.connectedInstruments_[index] = builderForValue.Build();
        return this;
      }
      public Builder AddConnectedInstruments(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        result.connectedInstruments_.Add(value);
        return this;
      }
      public Builder AddConnectedInstruments(global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        result.connectedInstruments_.Add(builderForValue.Build());
        return this;
      }
      /// <summary>
      /// Appends every value through the base class helper; nothing is matched by channel or
      /// removed, so repeated channels remain.
      /// </summary>
      public Builder AddRangeConnectedInstruments(scg::IEnumerable<global::Zenrovio.RemoteProgrammer.Protocol.Messages.ConnectedInstrument> values) {
        base.AddRange(values, result.connectedInstruments_);
        return this;
      }
      public Builder ClearConnectedInstruments() {
        result.connectedInstruments_.Clear();
        return this;
      }
      #endregion
    }
    #endregion
  }
  #endregion
}
