/*
 * Holds an error reported over the RPC layer, made of an ErrorCode enum and two text fields, and
 * converts it to and from protobuf wire format. Writing enters through WriteTo, which lets the
 * output stream call back into InternalWriteTo. Parsing enters through Parser or
 * MergeFrom(CodedInputStream), which call back into InternalMergeFrom. A field at its default
 * value is skipped on write, so CalculateSize must apply the same checks as InternalWriteTo.
 * ToBLEError hands the code to RPCModelsConversionUtilities to get a BLEErrorType.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Telriria.Programmer.Core.RPC.Model {

  internal sealed class ErrorMessage : pb::IMessage<ErrorMessage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory creates a new empty instance for each parse, so parsed messages
    /// do not share field state.
    /// </summary>
    private static readonly pb::MessageParser<ErrorMessage> _parser = new pb::MessageParser<ErrorMessage>(() => new ErrorMessage());
    /// <summary>
    /// Keeps fields read from the wire under tags this type does not handle. It is null until one
    /// arrives, and each method below treats null as empty.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<ErrorMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Looks the descriptor up by position in the models' descriptor list, so this index must
      // match where this message sits in that list.
      get { return global::Telriria.Programmer.Core.RPC.Model.ModelsReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ErrorMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ErrorMessage(ErrorMessage other) : this() {
      errorCode_ = other.errorCode_;
      internalMessage_ = other.internalMessage_;
      internalCode_ = other.internalCode_;
      // The strings are immutable and can be shared, but the unknown-field set is cloned so the
      // copy can change without affecting the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ErrorMessage Clone() {
      return new ErrorMessage(this);
    }

    private BLEErrorCode errorCode_ = BLEErrorCode.NoError;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public BLEErrorCode ErrorCode {
      get { return errorCode_; }
      set {
        errorCode_ = value;
      }
    }

    public const int ErrorCodeFieldNumber = 1;

    private string internalMessage_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string InternalMessage {
      get { return internalMessage_; }
      set {
        // Null is rejected here, which keeps the Length checks elsewhere from throwing; an empty
        // string stands for no value.
        internalMessage_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int InternalMessageFieldNumber = 2;

    private string internalCode_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string InternalCode {
      get { return internalCode_; }
      set {
        internalCode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int InternalCodeFieldNumber = 3;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as ErrorMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(ErrorMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ErrorCode != other.ErrorCode) return false;
      if (InternalMessage != other.InternalMessage) return false;
      if (InternalCode != other.InternalCode) return false;
      // The static object.Equals treats two null unknown-field sets as equal, so messages with no
      // unknown fields compare on the three fields alone.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // A field at its default is left out of the hash, the same way it is left off the wire.
      if (ErrorCode != 0) hash ^= ErrorCode.GetHashCode();
      if (InternalMessage.Length != 0) hash ^= InternalMessage.GetHashCode();
      if (InternalCode.Length != 0) hash ^= InternalCode.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ErrorCode != 0) {
        // Tag 8 is field 1 with wire type 0 (varint): 1 << 3 | 0.
        output.WriteRawTag(8);
        output.WriteEnum((int) ErrorCode);
      }
      if (InternalMessage.Length != 0) {
        // Tag 18 is field 2 with wire type 2 (length-delimited): 2 << 3 | 2. The string is written
        // as a length prefix followed by its UTF-8 bytes.
        output.WriteRawTag(18);
        output.WriteString(InternalMessage);
      }
      if (InternalCode.Length != 0) {
        // Tag 26 is field 3, length-delimited: 3 << 3 | 2.
        output.WriteRawTag(26);
        output.WriteString(InternalCode);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after the known ones, so a message that is parsed and then
        // written again keeps the data it could not interpret.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (ErrorCode != 0) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ErrorCode);
      }
      if (InternalMessage.Length != 0) {
        // The leading 1 is the one-byte tag. For InternalMessage = "abc" the string costs 1 length
        // byte plus 3 bytes, so the field takes 5 bytes in all.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InternalMessage);
      }
      if (InternalCode.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(InternalCode);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(ErrorMessage other) {
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so merging a message whose strings are empty never
      // clears strings already set here.
      if (other.ErrorCode != 0) {
        ErrorCode = other.ErrorCode;
      }
      if (other.InternalMessage.Length != 0) {
        InternalMessage = other.InternalMessage;
      }
      if (other.InternalCode.Length != 0) {
        InternalCode = other.InternalCode;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the message, which ends the loop. If a field appears more
      // than once on the wire, the last value wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any tag not listed is stored rather than dropped. This includes a known field number
            // that arrives with a different wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The raw integer is cast without a range check, so a number with no named
            // BLEErrorCode member is kept as-is.
            ErrorCode = (global::Telriria.Programmer.Core.RPC.Model.BLEErrorCode) input.ReadEnum();
            break;
          }
          case 18: {
            InternalMessage = input.ReadString();
            break;
          }
          case 26: {
            InternalCode = input.ReadString();
            break;
          }
        }
      }
    }

    public BLEErrorType? ToBLEError() {
      // The nullable return type allows for codes that map to no BLEErrorType.
      return RPCModelsConversionUtilities.GetErrorTypeFromErrorCode(ErrorCode);
    }

  }
}

#endregion Designer generated code
