using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    // The communications layer's forms of engineering and programmer exceptions; the HIA
    // programming service's ExceptionMapper maps each engineering exception to one of them.

    /// <summary>
    /// The instrument's firmware does not support the command sent.
    /// </summary>
    public class CommandNotSupportedException : InstrumentException
    {
        public CommandNotSupportedException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// Data measured on the instrument could not be calculated.
    /// </summary>
    public class DataCalculationException : MeasurementException
    {
        public DataCalculationException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The firmware configuration does not allow feedback canceller initialization.
    /// </summary>
    public class FBCInitFirmConfigInvalidException : FBCInitializationException
    {
        public FBCInitFirmConfigInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The firmware version does not allow feedback canceller initialization.
    /// </summary>
    public class FBCInitFirmVersionInvalidException : FBCInitializationException
    {
        public FBCInitFirmVersionInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The firmware definition of the instrument is missing or invalid.
    /// </summary>
    public class FirmwareDefinitionException : CommunicationsException
    {
        public FirmwareDefinitionException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// Data read back from the instrument does not match what was written.
    /// </summary>
    public class IOIntegrityException : InstrumentException
    {
        public IOIntegrityException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The instrument is busy and did not take the command.
    /// </summary>
    public class InstrumentBusyException : InstrumentException
    {
        public InstrumentBusyException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// No instrument is known for the given handle.
    /// </summary>
    public class InstrumentHandleNotFoundException : InstrumentException
    {
        public InstrumentHandleNotFoundException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The programmer's radio profile is invalid.
    /// </summary>
    public class InvalidRFProfileException : ProgrammerException
    {
        public InvalidRFProfileException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A memory block has no definition.
    /// </summary>
    public class MemoryBlockDefinitionNullException : MemoryException
    {
        public MemoryBlockDefinitionNullException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A memory copy request is invalid.
    /// </summary>
    public class MemoryCopyRequestInvalidException : MemoryException
    {
        public MemoryCopyRequestInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A memory group id is invalid.
    /// </summary>
    public class MemoryGroupIDInvalidException : MemoryException
    {
        public MemoryGroupIDInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A memory index is invalid.
    /// </summary>
    public class MemoryIndexInvalidException : MemoryException
    {
        public MemoryIndexInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A memory type id is invalid.
    /// </summary>
    public class MemoryTypeIDInvalidException : MemoryException
    {
        public MemoryTypeIDInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The programmer is not installed.
    /// </summary>
    public class ProgrammerNotInstalledException : ProgrammerException
    {
        public ProgrammerNotInstalledException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The programmer does not respond.
    /// </summary>
    public class ProgrammerNotRespondingException : ProgrammerException
    {
        public ProgrammerNotRespondingException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A real ear measurement failed.
    /// </summary>
    public partial class RealEarMeasurementException : MeasurementException
    {
        public RealEarMeasurementException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A real ear measurement failed in the firmware (invalid input, configuration or version, or a firmware error).
    /// </summary>
    public class REMLowLevelException : RealEarMeasurementException
    {
        public REMLowLevelException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The 2cc reference data of a real ear measurement is invalid.
    /// </summary>
    public class REM2ccReferenceDataInvalidException : RealEarMeasurementException
    {
        public REM2ccReferenceDataInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// A real ear measurement was cancelled.
    /// </summary>
    public class REMCancelException : RealEarMeasurementException
    {
        public REMCancelException( string message )
            : base( message, null )
        {
        }

        public REMCancelException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// Real-time data was asked for with an invalid array.
    /// </summary>
    public class RealTimeDataInvalidArrayRefException : RealTimeDataException
    {
        public RealTimeDataInvalidArrayRefException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// Real-time data could not be retrieved from the instrument.
    /// </summary>
    public class RealTimeDataRetrievalException : RealTimeDataException
    {
        public RealTimeDataRetrievalException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The instrument reported an invalid status bit.
    /// </summary>
    public class StatusBitInvalidException : InstrumentException
    {
        public StatusBitInvalidException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// The programmer's radio profile is not supported.
    /// </summary>
    public class UnsupportedRFProfileException : ProgrammerException
    {
        public UnsupportedRFProfileException( string message, Exception inner )
            : base( message, inner )
        {
        }
    }
}
