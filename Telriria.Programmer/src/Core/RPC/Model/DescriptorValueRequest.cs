/*
 * Carries a message of four UUID sub-messages (peripheral, service, characteristic and
 * descriptor), a byte payload and an optional ErrorMessage, and moves it to and from the protobuf
 * wire format with Google.Protobuf. The library entry points WriteTo and
 * MergeFrom(CodedInputStream) call back into InternalWriteTo and InternalMergeFrom. CalculateSize
 * must predict exactly the bytes InternalWriteTo emits. A field at its default (null or empty) is
 * skipped when writing, when hashing and when merging from another message. Tags that no case
 * recognizes are stored while parsing and emitted again when writing.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Telriria.Programmer.Core.RPC.Model
{
  internal sealed class DescriptorValueRequest : IMessage<DescriptorValueRequest>, IMessage, IEquatable<DescriptorValueRequest>, IDeepCloneable<DescriptorValueRequest>, IBufferMessage
  {
    /// <summary>
    /// Null until parsing meets an unrecognized tag. Afterwards it carries those raw fields, which
    /// are re-emitted at the end of InternalWriteTo.
    /// </summary>
    private UnknownFieldSet _unknownFields;
    public const int PeripheralUUIDFieldNumber = 1;
    private UUID peripheralUUID_;
    public const int ServiceUUIDFieldNumber = 2;
    private UUID serviceUUID_;
    public const int CharacteristicUUIDFieldNumber = 3;
    private UUID characteristicUUID_;
    public const int DescriptorUUIDFieldNumber = 4;
    private UUID descriptorUUID_;
    public const int ValueFieldNumber = 5;
    /// <summary>
    /// Initialized to ByteString.Empty and guarded by the Value setter, so value_ is never null and
    /// the Length checks below need no null test.
    /// </summary>
    private ByteString value_ = ByteString.Empty;
    public const int ErrorFieldNumber = 6;
    private ErrorMessage error_;

    [DebuggerNonUserCode]
    public static MessageParser<DescriptorValueRequest> Parser
    {
      get
      {
        return _parser;
      }
    }

    [DebuggerNonUserCode]
    public static Google.Protobuf.Reflection.MessageDescriptor Descriptor
    {
      get
      {
        // Fetches the schema by its position in ModelsReflection's list of message types.
        return ModelsReflection.Descriptor.MessageTypes[18];
      }
    }

    [DebuggerNonUserCode]
    Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor
    {
      get
      {
        return Descriptor;
      }
    }

    [DebuggerNonUserCode]
    public DescriptorValueRequest()
    {
    }

    /// <summary>
    /// Clones each UUID and the ErrorMessage, so the new message shares no mutable sub-message with
    /// other. value_ is shared because a ByteString is immutable, and unknown fields are copied
    /// through UnknownFieldSet.Clone.
    /// </summary>
    [DebuggerNonUserCode]
    public DescriptorValueRequest(DescriptorValueRequest other)
      : this()
    {
      peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
      serviceUUID_ = other.serviceUUID_ != null ? other.serviceUUID_.Clone() : null;
      characteristicUUID_ = other.characteristicUUID_ != null ? other.characteristicUUID_.Clone() : null;
      descriptorUUID_ = other.descriptorUUID_ != null ? other.descriptorUUID_.Clone() : null;
      value_ = other.value_;
      error_ = other.error_ != null ? other.error_.Clone() : null;
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public DescriptorValueRequest Clone()
    {
      return new DescriptorValueRequest(this);
    }

    [DebuggerNonUserCode]
    public UUID PeripheralUUID
    {
      get
      {
        return peripheralUUID_;
      }
      set
      {
        peripheralUUID_ = value;
      }
    }

    [DebuggerNonUserCode]
    public UUID ServiceUUID
    {
      get
      {
        return serviceUUID_;
      }
      set
      {
        serviceUUID_ = value;
      }
    }

    [DebuggerNonUserCode]
    public UUID CharacteristicUUID
    {
      get
      {
        return characteristicUUID_;
      }
      set
      {
        characteristicUUID_ = value;
      }
    }

    [DebuggerNonUserCode]
    public UUID DescriptorUUID
    {
      get
      {
        return descriptorUUID_;
      }
      set
      {
        descriptorUUID_ = value;
      }
    }

    [DebuggerNonUserCode]
    public ByteString Value
    {
      get
      {
        return value_;
      }
      set
      {
        // Assigning null throws ArgumentNullException. An absent payload is expressed as
        // ByteString.Empty, which is also the value that is neither written nor hashed.
        value_ = ProtoPreconditions.CheckNotNull<ByteString>(value, "value");
      }
    }

    [DebuggerNonUserCode]
    public ErrorMessage Error
    {
      get
      {
        return error_;
      }
      set
      {
        error_ = value;
      }
    }

    [DebuggerNonUserCode]
    public override bool Equals(object other)
    {
      return Equals(other as DescriptorValueRequest);
    }

    [DebuggerNonUserCode]
    public bool Equals(DescriptorValueRequest other)
    {
      if (other == null)
        return false;
      // The same instance is trivially equal, so the field checks are skipped.
      if ((object) other == (object) this)
        return true;
      // object.Equals handles nulls on both sides, so a missing UUID equals only another missing
      // one, never an empty UUID.
      if (!object.Equals((object) PeripheralUUID, (object) other.PeripheralUUID)) return false;
      if (!object.Equals((object) ServiceUUID, (object) other.ServiceUUID)) return false;
      if (!object.Equals((object) CharacteristicUUID, (object) other.CharacteristicUUID)) return false;
      if (!object.Equals((object) DescriptorUUID, (object) other.DescriptorUUID)) return false;
      // ByteString's != compares contents, so payloads with the same bytes are equal even when
      // they are different objects.
      if (Value != other.Value)
        return false;
      if (!object.Equals((object) Error, (object) other.Error)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public override int GetHashCode()
    {
      // XORs the hashes of non-default fields, seeded with 1. With every field at its default and
      // no unknown fields, the result is 1. Equal messages hash alike because the same fields feed
      // both Equals and this method.
      int hash = 1;
      if (peripheralUUID_ != null)
        hash ^= PeripheralUUID.GetHashCode();
      if (serviceUUID_ != null)
        hash ^= ServiceUUID.GetHashCode();
      if (characteristicUUID_ != null)
        hash ^= CharacteristicUUID.GetHashCode();
      if (descriptorUUID_ != null)
        hash ^= DescriptorUUID.GetHashCode();
      if (Value.Length != 0)
        hash ^= Value.GetHashCode();
      if (error_ != null)
        hash ^= Error.GetHashCode();
      if (_unknownFields != null)
      {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [DebuggerNonUserCode]
    public override string ToString()
    {
      return JsonFormatter.ToDiagnosticString((IMessage) this);
    }

    [DebuggerNonUserCode]
    public void WriteTo(CodedOutputStream output)
    {
      output.WriteRawMessage((IMessage) this);
    }

    [DebuggerNonUserCode]
    void IBufferMessage.InternalWriteTo(ref WriteContext output)
    {
      // Tags are (field number << 3) | wire type. Tags 10, 18, 26 and 34 are fields 1 to 4 with
      // wire type 2, each a length-prefixed UUID.
      if (peripheralUUID_ != null)
      {
        output.WriteRawTag(10);
        output.WriteMessage((IMessage) PeripheralUUID);
      }
      if (serviceUUID_ != null)
      {
        output.WriteRawTag(18);
        output.WriteMessage((IMessage) ServiceUUID);
      }
      if (characteristicUUID_ != null)
      {
        output.WriteRawTag(26);
        output.WriteMessage((IMessage) CharacteristicUUID);
      }
      if (descriptorUUID_ != null)
      {
        // Field 4 here is a UUID sub-message with tag 34. In CharacteristicValueRequest, field 4
        // is instead a bool with tag 32, so the two messages cannot be parsed as each other for
        // that field.
        output.WriteRawTag(34);
        output.WriteMessage((IMessage) DescriptorUUID);
      }
      if (Value.Length != 0)
      {
        output.WriteRawTag(42);
        // 42 is field 5 with wire type 2. An empty payload writes nothing, so a reader gets
        // ByteString.Empty back.
        output.WriteBytes(Value);
      }
      if (error_ != null)
      {
        output.WriteRawTag(50);
        output.WriteMessage((IMessage) Error);
      }
      if (_unknownFields == null)
        return;
      _unknownFields.WriteTo(ref output);
    }

    [DebuggerNonUserCode]
    public int CalculateSize()
    {
      // Each present field adds one tag byte, which is enough because all field numbers are below
      // 16, plus its body size from CodedOutputStream including its length prefix. For example, a
      // message whose only field is a 3-byte Value costs 1 + (1 + 3) = 5 bytes.
      int size = 0;
      if (peripheralUUID_ != null)
      {
        size += 1 + CodedOutputStream.ComputeMessageSize((IMessage) PeripheralUUID);
      }
      if (serviceUUID_ != null)
      {
        size += 1 + CodedOutputStream.ComputeMessageSize((IMessage) ServiceUUID);
      }
      if (characteristicUUID_ != null)
      {
        size += 1 + CodedOutputStream.ComputeMessageSize((IMessage) CharacteristicUUID);
      }
      if (descriptorUUID_ != null)
      {
        size += 1 + CodedOutputStream.ComputeMessageSize((IMessage) DescriptorUUID);
      }
      if (Value.Length != 0)
      {
        size += 1 + CodedOutputStream.ComputeBytesSize(Value);
      }
      if (error_ != null)
      {
        size += 1 + CodedOutputStream.ComputeMessageSize((IMessage) Error);
      }
      if (_unknownFields != null)
      {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [DebuggerNonUserCode]
    public void MergeFrom(DescriptorValueRequest other)
    {
      // A null source leaves this message unchanged.
      if (other == null)
        return;
      // Present sub-messages on the source merge into this side's instance, which is created empty
      // if missing, so their fields combine instead of being replaced wholesale.
      if (other.peripheralUUID_ != null)
      {
        if (peripheralUUID_ == null)
        {
          PeripheralUUID = new UUID();
        }
        PeripheralUUID.MergeFrom(other.PeripheralUUID);
      }
      if (other.serviceUUID_ != null)
      {
        if (serviceUUID_ == null)
        {
          ServiceUUID = new UUID();
        }
        ServiceUUID.MergeFrom(other.ServiceUUID);
      }
      if (other.characteristicUUID_ != null)
      {
        if (characteristicUUID_ == null)
        {
          CharacteristicUUID = new UUID();
        }
        CharacteristicUUID.MergeFrom(other.CharacteristicUUID);
      }
      if (other.descriptorUUID_ != null)
      {
        if (descriptorUUID_ == null)
        {
          DescriptorUUID = new UUID();
        }
        DescriptorUUID.MergeFrom(other.DescriptorUUID);
      }
      // Value copies only when the source payload is non-empty. Merging a message with an empty
      // payload leaves the current one in place.
      if (other.Value.Length != 0)
      {
        Value = other.Value;
      }
      if (other.error_ != null)
      {
        if (error_ == null)
        {
          Error = new ErrorMessage();
        }
        Error.MergeFrom(other.Error);
      }
      // Unknown fields from both messages are combined rather than overwritten.
      _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public void MergeFrom(CodedInputStream input)
    {
      input.ReadRawMessage((IMessage) this);
    }

    [DebuggerNonUserCode]
    void IBufferMessage.InternalMergeFrom(ref ParseContext input)
    {
      uint tag;
      // Reads tag after tag until ReadTag returns 0 at the end of input. A repeated sub-message
      // tag merges into the instance already read, while a repeated Value tag overwrites the
      // earlier payload.
      while ((tag = input.ReadTag()) != 0U)
      {
        switch (tag)
        {
          case 10:
            if (peripheralUUID_ == null)
            {
              PeripheralUUID = new UUID();
            }
            input.ReadMessage((IMessage) PeripheralUUID);
            break;
          case 18:
            if (serviceUUID_ == null)
            {
              ServiceUUID = new UUID();
            }
            input.ReadMessage((IMessage) ServiceUUID);
            break;
          case 26:
            if (characteristicUUID_ == null)
            {
              CharacteristicUUID = new UUID();
            }
            input.ReadMessage((IMessage) CharacteristicUUID);
            break;
          case 34:
            if (descriptorUUID_ == null)
            {
              DescriptorUUID = new UUID();
            }
            input.ReadMessage((IMessage) DescriptorUUID);
            break;
          case 42:
            Value = input.ReadBytes();
            break;
          case 50:
            if (error_ == null)
            {
              Error = new ErrorMessage();
            }
            input.ReadMessage((IMessage) Error);
            break;
          default:
            // Any tag not listed goes to UnknownFieldSet.MergeFieldFrom and is kept rather than
            // rejected. This includes a known field number with a different wire type.
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }

    /// <summary>
    /// The static parser's factory supplies a fresh empty message for each parse, so parses never
    /// share state.
    /// </summary>
    private static readonly MessageParser<DescriptorValueRequest> _parser = new MessageParser<DescriptorValueRequest>(() => new DescriptorValueRequest());
  }
}
