/*
 * Defines the I2C failure types, which all derive from I2CException and so from the SDK base
 * exception. CommandResponseInfo.CreateException creates them for result codes 0x1 to 0x6 and
 * 0x10. A caller can catch I2CException to handle every I2C bus failure together, or catch a
 * subclass for one case. Only the base class is marked serializable and has a serialization
 * constructor; the subclasses offer just message and message-with-inner constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
  /// <summary>I2C generic exception.</summary>
  [Serializable]
  public class I2CException : SpeedPortProgrammerSDKException
  {
    /// <summary>
    /// Passes to the base default constructor, which sets the message
    /// "SpeedPortProgrammerSDKException".
    /// </summary>
    public I2CException()
    {
    }

    public I2CException(string message) : base(message)
    {
    }

    public I2CException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Used by runtime serialization to rebuild the exception from stored data.
    /// </summary>
    protected I2CException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  /// <summary>
  /// Created for result code 0x1, when a write to the device gets a NACK.
  /// </summary>
  public class I2CNoAckException : I2CException
  {
    public I2CNoAckException(string message) : base(message)
    {
    }

    public I2CNoAckException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  /// <summary>
  /// Created for result code 0x2, when another bus master contends for the bus.
  /// </summary>
  public class I2CBusErrorException : I2CException
  {
    public I2CBusErrorException(string message) : base(message)
    {
    }

    public I2CBusErrorException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  public class I2CNotDoneException : I2CException
  {
    public I2CNotDoneException(string message) : base(message)
    {
    }

    public I2CNotDoneException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  public class I2CPageErrorException : I2CException
  {
    public I2CPageErrorException(string message) : base(message)
    {
    }

    public I2CPageErrorException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  /// <summary>
  /// Created for result code 0x5, and the 0x6 read timeout has its own sibling type, so callers can
  /// tell write and read timeouts apart.
  /// </summary>
  public class I2CWriteTimeoutException : I2CException
  {
    public I2CWriteTimeoutException(string message) : base(message)
    {
    }

    public I2CWriteTimeoutException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  public class I2CReadTimeoutException : I2CException
  {
    public I2CReadTimeoutException(string message) : base(message)
    {
    }

    public I2CReadTimeoutException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  /// <summary>
  /// Created for result code 0x10, when the reply rejects the requested slave address.
  /// </summary>
  public class I2CInvalidSlaveAddressException : I2CException
  {
    public I2CInvalidSlaveAddressException(string message) : base(message)
    {
    }

    public I2CInvalidSlaveAddressException(string message, Exception inner) : base(message, inner)
    {
    }
  }
}
