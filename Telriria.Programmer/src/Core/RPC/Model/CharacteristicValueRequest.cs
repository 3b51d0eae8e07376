/*
 * Holds a message made of three UUID sub-messages (peripheral, service and characteristic), a
 * with-response flag, a byte payload and an optional ErrorMessage, and converts it to and from the
 * protobuf wire format with Google.Protobuf. The library entry points WriteTo and
 * MergeFrom(CodedInputStream) call back into InternalWriteTo and InternalMergeFrom. CalculateSize
 * must agree byte for byte with what InternalWriteTo emits. A field left at its default (null
 * sub-message, false, empty bytes) is not written, not hashed and not merged from another message,
 * so it reads back as its default. Tags met while parsing that match no case here are kept and
 * written back out.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Telriria.Programmer.Core.RPC.Model
{
  internal sealed class CharacteristicValueRequest : IMessage<CharacteristicValueRequest>, IMessage, IEquatable<CharacteristicValueRequest>, IDeepCloneable<CharacteristicValueRequest>, IBufferMessage
  {
    /// <summary>
    /// Stays null until parsing meets an unrecognized tag. From then on it holds those raw fields,
    /// and InternalWriteTo appends them after the known fields so they survive a parse-then-write
    /// round trip.
    /// </summary>
    private UnknownFieldSet _unknownFields;
    public const int PeripheralUUIDFieldNumber = 1;
    private UUID peripheralUUID_;
    public const int ServiceUUIDFieldNumber = 2;
    private UUID serviceUUID_;
    public const int CharacteristicUUIDFieldNumber = 3;
    private UUID characteristicUUID_;
    public const int WithResponseFieldNumber = 4;
    private bool withResponse_;
    public const int ValueFieldNumber = 5;
    /// <summary>
    /// Starts as ByteString.Empty rather than null, and the Value setter rejects null, so
    /// Value.Length is read below without any null check.
    /// </summary>
    private ByteString value_ = ByteString.Empty;
    public const int ErrorFieldNumber = 6;
    private ErrorMessage error_;

    [DebuggerNonUserCode]
    public static MessageParser<CharacteristicValueRequest> Parser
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
        return ModelsReflection.Descriptor.MessageTypes[17];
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
    public CharacteristicValueRequest()
    {
    }

    /// <summary>
    /// Deep copy: each UUID and the ErrorMessage are cloned, so edits to the copy do not reach the
    /// original, and a null sub-message stays null. value_ is shared because a ByteString cannot
    /// change after creation.
    /// </summary>
    [DebuggerNonUserCode]
    public CharacteristicValueRequest(CharacteristicValueRequest other)
      : this()
    {
      peripheralUUID_ = other.peripheralUUID_ != null ? other.peripheralUUID_.Clone() : null;
      serviceUUID_ = other.serviceUUID_ != null ? other.serviceUUID_.Clone() : null;
      characteristicUUID_ = other.characteristicUUID_ != null ? other.characteristicUUID_.Clone() : null;
      withResponse_ = other.withResponse_;
      value_ = other.value_;
      error_ = other.error_ != null ? other.error_.Clone() : null;
      _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public CharacteristicValueRequest Clone()
    {
      return new CharacteristicValueRequest(this);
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
    public bool WithResponse
    {
      get
      {
        return withResponse_;
      }
      set
      {
        withResponse_ = value;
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
        // CheckNotNull throws ArgumentNullException on null, which keeps value_ non-null. To clear
        // the payload, assign ByteString.Empty.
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
      return Equals(other as CharacteristicValueRequest);
    }

    [DebuggerNonUserCode]
    public bool Equals(CharacteristicValueRequest other)
    {
      if (other == null)
        return false;
      // The same instance is equal without comparing any fields.
      if ((object) other == (object) this)
        return true;
      // object.Equals treats two nulls as equal and null against non-null as unequal, so an absent
      // UUID differs from a present but empty one.
      if (!object.Equals((object) PeripheralUUID, (object) other.PeripheralUUID)) return false;
      if (!object.Equals((object) ServiceUUID, (object) other.ServiceUUID)) return false;
      if (!object.Equals((object) CharacteristicUUID, (object) other.CharacteristicUUID)) return false;
      if (WithResponse != other.WithResponse)
        return false;
      // ByteString overloads != to compare contents, so two payloads holding the same bytes count
      // as equal.
      if (Value != other.Value)
        return false;
      if (!object.Equals((object) Error, (object) other.Error)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public override int GetHashCode()
    {
      // XORs the hashes of non-default fields, starting from 1. For example, a message whose only
      // set field is WithResponse = true gives 1 ^ true.GetHashCode() = 1 ^ 1 = 0.
      int hash = 1;
      if (peripheralUUID_ != null)
        hash ^= PeripheralUUID.GetHashCode();
      if (serviceUUID_ != null)
        hash ^= ServiceUUID.GetHashCode();
      if (characteristicUUID_ != null)
        hash ^= CharacteristicUUID.GetHashCode();
      if (WithResponse)
        hash ^= WithResponse.GetHashCode();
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
      if (peripheralUUID_ != null)
      {
        // A raw tag is (field number << 3) | wire type. Here 10 = 1<<3|2 marks field 1 as
        // length-delimited, so the UUID goes out as a length prefix followed by its bytes; tags 18
        // and 26 follow the same pattern for fields 2 and 3.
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
      if (WithResponse)
      {
        // 32 = 4<<3|0, a varint. A false flag writes nothing, and the reader then falls back to
        // its default of false.
        output.WriteRawTag(32);
        output.WriteBool(WithResponse);
      }
      if (Value.Length != 0)
      {
        // 42 = 5<<3|2, a length-prefixed byte run. An empty payload is skipped entirely.
        output.WriteRawTag(42);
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
      // Each present field costs one tag byte, which is enough because every field number here is
      // below 16, plus its encoded body. A true WithResponse therefore adds exactly 2: the tag
      // plus a one-byte varint. The total must match InternalWriteTo's output, or any length
      // prefix computed from it will not fit the bytes written.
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
      if (WithResponse)
      {
        size += 2;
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
    public void MergeFrom(CharacteristicValueRequest other)
    {
      // A null source is a no-op rather than an error.
      if (other == null)
        return;
      // A present sub-message merges field by field into this side's instance rather than
      // replacing it. An empty instance is created first when this side has none.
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
      // Scalars copy only when the source holds a non-default value. Merging a source whose
      // WithResponse is false never clears a true here, and an empty Value never clears a payload.
      if (other.WithResponse)
      {
        WithResponse = other.WithResponse;
      }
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
      // ReadTag returns 0 at the end of this message's input, which ends the loop. A field seen
      // twice behaves as in MergeFrom: a repeated sub-message merges into the one already read,
      // while a repeated WithResponse or Value keeps the last occurrence.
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
          case 32:
            WithResponse = input.ReadBool();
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
            // Any other tag goes to UnknownFieldSet.MergeFieldFrom, which stores it in
            // _unknownFields instead of failing. This includes a known field number that arrives
            // with a different wire type, such as 8 for field 1 as a varint.
            _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }

    /// <summary>
    /// The shared parser starts every parse from a fresh empty instance made by this factory.
    /// </summary>
    private static readonly MessageParser<CharacteristicValueRequest> _parser = new MessageParser<CharacteristicValueRequest>(() => new CharacteristicValueRequest());
  }
}
