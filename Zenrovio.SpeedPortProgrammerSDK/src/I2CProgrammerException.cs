/*
 * Defines programmer-side failures under ProgrammerException, which derives from the SDK base
 * exception, so one catch of ProgrammerException covers detection, EEPROM, firmware-commit,
 * rollback, CRC and power failures. ProgrammerNotRespondingException sits in a separate branch
 * under ProgrammerCommunicationException and passes an int error code through its extra
 * constructors. CommandResponseInfo.CreateException creates the EEPROM types for codes 0x7–0x9,
 * FirmwareLoadPreserveException for 0xA and NoValidRollbackException for 0xC. Only the first three
 * classes are marked serializable and have a serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
  /// <summary>I2C generic programmer exception.</summary>
  [Serializable]
  public class ProgrammerException : SpeedPortProgrammerSDKException
  {
    public ProgrammerException()
    {
    }

    public ProgrammerException(string message) : base(message)
    {
    }

    public ProgrammerException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Lets runtime serialization rebuild the exception and its base state.
    /// </summary>
    protected ProgrammerException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  /// <summary>
  /// Derives from ProgrammerException, so catch blocks for programmer failures also catch detection
  /// failures.
  /// </summary>
  [Serializable]
  public class ProgrammerDetectionException : ProgrammerException
  {
    public ProgrammerDetectionException()
    {
    }

    public ProgrammerDetectionException(string message) : base(message)
    {
    }

    public ProgrammerDetectionException(string message, Exception inner) : base(message, inner)
    {
    }

    protected ProgrammerDetectionException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  /// <summary>
  /// Derives from ProgrammerCommunicationException, not from ProgrammerException, so it is caught
  /// with communication failures.
  /// </summary>
  [Serializable]
  public class ProgrammerNotRespondingException : ProgrammerCommunicationException
  {
    public ProgrammerNotRespondingException()
    {
    }

    public ProgrammerNotRespondingException(string message) : base(message)
    {
    }

    public ProgrammerNotRespondingException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Forwards the numeric error to the base class, the same way CreateException's default case
    /// stores an unknown result code.
    /// </summary>
    public ProgrammerNotRespondingException(string message, int error) : base(message, error)
    {
    }

    public ProgrammerNotRespondingException(string message, int error, Exception inner) : base(message, error, inner)
    {
    }

    protected ProgrammerNotRespondingException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }

  /// <summary>
  /// Created for result code 0x7, when not every byte reached the EEPROM.
  /// </summary>
  public class EEPROMWriteException : ProgrammerException
  {
    public EEPROMWriteException(string message) : base(message)
    {
    }

    public EEPROMWriteException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  public class EEPROMReadException : ProgrammerException
  {
    public EEPROMReadException(string message) : base(message)
    {
    }

    public EEPROMReadException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  /// <summary>
  /// Created for result code 0x9, when EEPROM read-back differs from the written data.
  /// </summary>
  public class EEPROMCompareException : ProgrammerException
  {
    public EEPROMCompareException(string message) : base(message)
    {
    }

    public EEPROMCompareException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  /// <summary>
  /// Created for result code 0xA, when backing up the current firmware during commit fails.
  /// </summary>
  public class FirmwareLoadPreserveException : ProgrammerException
  {
    public FirmwareLoadPreserveException(string message) : base(message)
    {
    }

    public FirmwareLoadPreserveException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  /// <summary>
  /// Created for result code 0xC.
  /// </summary>
  public class NoValidRollbackException : ProgrammerException
  {
    public NoValidRollbackException(string message) : base(message)
    {
    }

    public NoValidRollbackException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  public class CRCFailException : ProgrammerException
  {
    public CRCFailException(string message) : base(message)
    {
    }

    public CRCFailException(string message, Exception inner) : base(message, inner)
    {
    }
  }

  public class PowerEventException : ProgrammerException
  {
    public PowerEventException(string message) : base(message)
    {
    }

    public PowerEventException(string message, Exception inner) : base(message, inner)
    {
    }
  }

}
