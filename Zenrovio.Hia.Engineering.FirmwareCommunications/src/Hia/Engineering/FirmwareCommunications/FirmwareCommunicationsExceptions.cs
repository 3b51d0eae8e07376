/*
 * Defines the exception hierarchy of the firmware communications layer. Everything derives from
 * EngineeringException through five family bases: communications, instrument, memory, real-time
 * data and measurement. C# does not inherit constructors, so each class repeats the same four
 * itself: default, message, message with inner exception, and the protected serialization one. A
 * new subclass must declare them too to be built the same way. A few classes add a constructor
 * that builds the message from a value and may keep that value in a nullable property, which stays
 * null for every other constructor. Because the families nest, a catch for a base also takes every
 * type below it, so handlers must list derived types first or the compiler rejects the later
 * clause.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    // The exceptions of the firmware communications layer. The audiology layer maps each of them
    // onto its own exception of the same name (ExceptionMapper), the specific ones before their bases.

    [Serializable]
    public class CommunicationsException : EngineeringException
    {
        /// <summary>
        /// Base of the link-level failures. The FBC initialization family, the protocol driver and
        /// programmer handle exceptions, the REM family and the HAFFU family of the other file all
        /// derive from it, so catching it takes all of them.
        /// </summary>
        public CommunicationsException() : base() { }
        public CommunicationsException(string message) : base(message) { }
        public CommunicationsException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Runtime serialization calls this constructor to rebuild the exception from
        /// SerializationInfo. It is protected, so only serialization and subclasses reach it, and
        /// each subclass chains its own copy up to EngineeringException.
        /// </summary>
        protected CommunicationsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Base of the failures about one instrument: not responding, I/O integrity, busy, null or
    /// unknown handle, invalid status bit, unsupported command and unknown hybrid id. The
    /// slave-reported refusal in its own file derives from it as well.
    /// </summary>
    [Serializable]
    public class InstrumentException : EngineeringException
    {
        public InstrumentException() : base() { }
        public InstrumentException(string message) : base(message) { }
        public InstrumentException(string message, Exception inner) : base(message, inner) { }
        protected InstrumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Base of the memory addressing failures: null block definition, invalid index, group id, copy
    /// request and memory type id.
    /// </summary>
    [Serializable]
    public class MemoryException : EngineeringException
    {
        public MemoryException() : base() { }
        public MemoryException(string message) : base(message) { }
        public MemoryException(string message, Exception inner) : base(message, inner) { }
        protected MemoryException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Base of the two real-time data failures, an invalid array reference and a failed retrieval.
    /// </summary>
    [Serializable]
    public class RealTimeDataException : EngineeringException
    {
        public RealTimeDataException() : base() { }
        public RealTimeDataException(string message) : base(message) { }
        public RealTimeDataException(string message, Exception inner) : base(message, inner) { }
        protected RealTimeDataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Base of the measurement family; in this file DataCalculationException is its only subclass.
    /// </summary>
    [Serializable]
    public class MeasurementException : EngineeringException
    {
        public MeasurementException() : base() { }
        public MeasurementException(string message) : base(message) { }
        public MeasurementException(string message, Exception inner) : base(message, inner) { }
        protected MeasurementException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Middle level of the FBC initialization family. It sits under CommunicationsException, and
    /// its five subclasses (cancel, firmware config, firmware version, error and invalid input) sit
    /// under it, so one catch for it handles any of them.
    /// </summary>
    [Serializable]
    public class FBCInitializationException : CommunicationsException
    {
        public FBCInitializationException() : base() { }
        public FBCInitializationException(string message) : base(message) { }
        public FBCInitializationException(string message, Exception inner) : base(message, inner) { }
        protected FBCInitializationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Like its siblings below, it only forwards to InstrumentException and adds no state, so the
    /// type itself is all a handler can tell apart.
    /// </summary>
    [Serializable]
    public class InstrumentNotRespondingException : InstrumentException
    {
        public InstrumentNotRespondingException() : base() { }
        public InstrumentNotRespondingException(string message) : base(message) { }
        public InstrumentNotRespondingException(string message, Exception inner) : base(message, inner) { }
        protected InstrumentNotRespondingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class IOIntegrityException : InstrumentException
    {
        public IOIntegrityException() : base() { }
        public IOIntegrityException(string message) : base(message) { }
        public IOIntegrityException(string message, Exception inner) : base(message, inner) { }
        protected IOIntegrityException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class InstrumentBusyException : InstrumentException
    {
        public InstrumentBusyException() : base() { }
        public InstrumentBusyException(string message) : base(message) { }
        public InstrumentBusyException(string message, Exception inner) : base(message, inner) { }
        protected InstrumentBusyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Both this and InstrumentHandleNotFoundException are plain InstrumentException subclasses, so
    /// a handler that must treat a null handle differently from an unknown one has to catch each by
    /// name.
    /// </summary>
    [Serializable]
    public class InstrumentHandleNullException : InstrumentException
    {
        public InstrumentHandleNullException() : base() { }
        public InstrumentHandleNullException(string message) : base(message) { }
        public InstrumentHandleNullException(string message, Exception inner) : base(message, inner) { }
        protected InstrumentHandleNullException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class InstrumentHandleNotFoundException : InstrumentException
    {
        public InstrumentHandleNotFoundException() : base() { }
        public InstrumentHandleNotFoundException(string message) : base(message) { }
        public InstrumentHandleNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected InstrumentHandleNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class StatusBitInvalidException : InstrumentException
    {
        public StatusBitInvalidException() : base() { }
        public StatusBitInvalidException(string message) : base(message) { }
        public StatusBitInvalidException(string message, Exception inner) : base(message, inner) { }
        protected StatusBitInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The memory family adds no state either; only the memory type exception further down has an
    /// extra constructor.
    /// </summary>
    [Serializable]
    public class MemoryBlockDefinitionNullException : MemoryException
    {
        public MemoryBlockDefinitionNullException() : base() { }
        public MemoryBlockDefinitionNullException(string message) : base(message) { }
        public MemoryBlockDefinitionNullException(string message, Exception inner) : base(message, inner) { }
        protected MemoryBlockDefinitionNullException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MemoryIndexInvalidException : MemoryException
    {
        public MemoryIndexInvalidException() : base() { }
        public MemoryIndexInvalidException(string message) : base(message) { }
        public MemoryIndexInvalidException(string message, Exception inner) : base(message, inner) { }
        protected MemoryIndexInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MemoryGroupIDInvalidException : MemoryException
    {
        public MemoryGroupIDInvalidException() : base() { }
        public MemoryGroupIDInvalidException(string message) : base(message) { }
        public MemoryGroupIDInvalidException(string message, Exception inner) : base(message, inner) { }
        protected MemoryGroupIDInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MemoryCopyRequestInvalidException : MemoryException
    {
        public MemoryCopyRequestInvalidException() : base() { }
        public MemoryCopyRequestInvalidException(string message) : base(message) { }
        public MemoryCopyRequestInvalidException(string message, Exception inner) : base(message, inner) { }
        protected MemoryCopyRequestInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class RealTimeDataInvalidArrayRefException : RealTimeDataException
    {
        public RealTimeDataInvalidArrayRefException() : base() { }
        public RealTimeDataInvalidArrayRefException(string message) : base(message) { }
        public RealTimeDataInvalidArrayRefException(string message, Exception inner) : base(message, inner) { }
        protected RealTimeDataInvalidArrayRefException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class RealTimeDataRetrievalException : RealTimeDataException
    {
        public RealTimeDataRetrievalException() : base() { }
        public RealTimeDataRetrievalException(string message) : base(message) { }
        public RealTimeDataRetrievalException(string message, Exception inner) : base(message, inner) { }
        protected RealTimeDataRetrievalException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DataCalculationException : MeasurementException
    {
        public DataCalculationException() : base() { }
        public DataCalculationException(string message) : base(message) { }
        public DataCalculationException(string message, Exception inner) : base(message, inner) { }
        protected DataCalculationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Failures of the protocol driver handle and of the programmer handle are communications
    /// failures, not instrument ones, so a catch for InstrumentException does not take them.
    /// </summary>
    [Serializable]
    public class ProtocolDriverHandleException : CommunicationsException
    {
        public ProtocolDriverHandleException() : base() { }
        public ProtocolDriverHandleException(string message) : base(message) { }
        public ProtocolDriverHandleException(string message, Exception inner) : base(message, inner) { }
        protected ProtocolDriverHandleException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class ProgrammerHandleException : CommunicationsException
    {
        public ProgrammerHandleException() : base() { }
        public ProgrammerHandleException(string message) : base(message) { }
        public ProgrammerHandleException(string message, Exception inner) : base(message, inner) { }
        protected ProgrammerHandleException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A cancelled FBC initialization is an FBCInitializationException, so code that catches the
    /// family base to report an error also catches a cancel unless it catches this type first.
    /// </summary>
    [Serializable]
    public class FBCInitCancelException : FBCInitializationException
    {
        public FBCInitCancelException() : base() { }
        public FBCInitCancelException(string message) : base(message) { }
        public FBCInitCancelException(string message, Exception inner) : base(message, inner) { }
        protected FBCInitCancelException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FBCInitFirmConfigInvalidException : FBCInitializationException
    {
        public FBCInitFirmConfigInvalidException() : base() { }
        public FBCInitFirmConfigInvalidException(string message) : base(message) { }
        public FBCInitFirmConfigInvalidException(string message, Exception inner) : base(message, inner) { }
        protected FBCInitFirmConfigInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FBCInitFirmVersionInvalidException : FBCInitializationException
    {
        public FBCInitFirmVersionInvalidException() : base() { }
        public FBCInitFirmVersionInvalidException(string message) : base(message) { }
        public FBCInitFirmVersionInvalidException(string message, Exception inner) : base(message, inner) { }
        protected FBCInitFirmVersionInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FBCInitErrorException : FBCInitializationException
    {
        public FBCInitErrorException() : base() { }
        public FBCInitErrorException(string message) : base(message) { }
        public FBCInitErrorException(string message, Exception inner) : base(message, inner) { }
        protected FBCInitErrorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FBCInitInputInvalidException : FBCInitializationException
    {
        public FBCInitInputInvalidException() : base() { }
        public FBCInitInputInvalidException(string message) : base(message) { }
        public FBCInitInputInvalidException(string message, Exception inner) : base(message, inner) { }
        protected FBCInitInputInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The firmware protocol does not support the command.
    /// </summary>
    [Serializable]
    public class CommandNotSupportedException : InstrumentException
    {
        /// <summary>
        /// These constructors leave Command null, since only the constructor taking a
        /// FirmwareCommand assigns it.
        /// </summary>
        public CommandNotSupportedException() : base() { }
        public CommandNotSupportedException(string message) : base(message) { }
        public CommandNotSupportedException(string message, Exception inner) : base(message, inner) { }
        protected CommandNotSupportedException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Builds the message by concatenating the command's string form: for a command whose text
        /// is X the message reads "Firmware command not supported: X". The command itself is kept
        /// in Command.
        /// </summary>
        public CommandNotSupportedException(FirmwareCommand command)
            : base("Firmware command not supported: " + command)
        {
            Command = command;
        }

        /// <summary>
        /// The command, when the exception was made for one.
        /// </summary>
        public FirmwareCommand? Command { get; private set; }
    }

    /// <summary>
    /// No memory block of the memory type (or of the named type) exists.
    /// </summary>
    [Serializable]
    public class MemoryTypeIDInvalidException : MemoryException
    {
        /// <summary>
        /// These pass the caller's message through unchanged.
        /// </summary>
        public MemoryTypeIDInvalidException() : base() { }
        public MemoryTypeIDInvalidException(string message) : base(message) { }
        public MemoryTypeIDInvalidException(string message, Exception inner) : base(message, inner) { }
        protected MemoryTypeIDInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The memory type id goes only into the message, as "Invalid memory type: " followed by
        /// its string form. Unlike Command or ApplicationId, no property keeps it, so a handler can
        /// only read it from Message.
        /// </summary>
        public MemoryTypeIDInvalidException(Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memoryTypeID)
            : base("Invalid memory type: " + memoryTypeID)
        {
        }
    }

    /// <summary>
    /// No firmware protocol is known for the application (hybrid) id of the instrument.
    /// </summary>
    [Serializable]
    public class HybridIdNotFoundException : InstrumentException
    {
        /// <summary>
        /// These constructors leave ApplicationId null; only the constructor taking an int sets it.
        /// </summary>
        public HybridIdNotFoundException() : base() { }
        public HybridIdNotFoundException(string message) : base(message) { }
        public HybridIdNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected HybridIdNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Unlike REMException, this constructor does not append the id to the message. The
        /// caller's text is used as it stands and the id is kept only in ApplicationId, where 0
        /// still counts as a known value, distinct from null.
        /// </summary>
        public HybridIdNotFoundException(string message, int applicationId)
            : base(message)
        {
            ApplicationId = applicationId;
        }

        /// <summary>
        /// The application id that was not found, when known.
        /// </summary>
        public int? ApplicationId { get; private set; }
    }

    /// <summary>
    /// A real-ear measurement failed; ProgrammerChannel tells on which instrument, when known.
    /// </summary>
    [Serializable]
    public class REMException : CommunicationsException
    {
        /// <summary>
        /// These four constructors leave ProgrammerChannel null and the message unchanged.
        /// </summary>
        public REMException() : base() { }
        public REMException(string message) : base(message) { }
        public REMException(string message, Exception inner) : base(message, inner) { }
        protected REMException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Chains to the three-argument constructor with a null inner exception, so the message
        /// suffix and the property are set in one place.
        /// </summary>
        public REMException(string message, ulong programmerChannel)
            : this(message, programmerChannel, null)
        {
        }

        /// <summary>
        /// Appends the channel, formatted with the invariant culture, before passing the text to
        /// the base. With message "Timed out" and channel 3, Message becomes "Timed out (programmer
        /// channel 3)".
        /// </summary>
        public REMException(string message, ulong programmerChannel, Exception inner)
            : base(message + " (programmer channel " + programmerChannel.ToString(CultureInfo.InvariantCulture) + ")", inner)
        {
            ProgrammerChannel = programmerChannel;
        }

        /// <summary>
        /// Nullable, so a handler can tell a missing channel from channel 0, which is a valid ulong
        /// value.
        /// </summary>
        public ulong? ProgrammerChannel { get; private set; }
    }

    /// <summary>
    /// Each REM subclass forwards all five message constructors to REMException. The channel forms
    /// therefore append the suffix and set ProgrammerChannel just as the base does.
    /// </summary>
    [Serializable]
    public class REMInputInvalidException : REMException
    {
        public REMInputInvalidException() : base() { }
        public REMInputInvalidException(string message) : base(message) { }
        public REMInputInvalidException(string message, Exception inner) : base(message, inner) { }
        public REMInputInvalidException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REMInputInvalidException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REMInputInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class REMFirmConfigInvalidException : REMException
    {
        public REMFirmConfigInvalidException() : base() { }
        public REMFirmConfigInvalidException(string message) : base(message) { }
        public REMFirmConfigInvalidException(string message, Exception inner) : base(message, inner) { }
        public REMFirmConfigInvalidException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REMFirmConfigInvalidException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REMFirmConfigInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class REMFirmVersionInvalidException : REMException
    {
        public REMFirmVersionInvalidException() : base() { }
        public REMFirmVersionInvalidException(string message) : base(message) { }
        public REMFirmVersionInvalidException(string message, Exception inner) : base(message, inner) { }
        public REMFirmVersionInvalidException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REMFirmVersionInvalidException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REMFirmVersionInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class REMErrorException : REMException
    {
        public REMErrorException() : base() { }
        public REMErrorException(string message) : base(message) { }
        public REMErrorException(string message, Exception inner) : base(message, inner) { }
        public REMErrorException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REMErrorException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REMErrorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class REMFailedException : REMException
    {
        public REMFailedException() : base() { }
        public REMFailedException(string message) : base(message) { }
        public REMFailedException(string message, Exception inner) : base(message, inner) { }
        public REMFailedException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REMFailedException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REMFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class REM2ccReferenceDataInvalidException : REMException
    {
        public REM2ccReferenceDataInvalidException() : base() { }
        public REM2ccReferenceDataInvalidException(string message) : base(message) { }
        public REM2ccReferenceDataInvalidException(string message, Exception inner) : base(message, inner) { }
        public REM2ccReferenceDataInvalidException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REM2ccReferenceDataInvalidException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REM2ccReferenceDataInvalidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// A cancelled REM run is an REMException too, so a catch for REMException or
    /// CommunicationsException also takes a cancel unless this type is caught first.
    /// </summary>
    [Serializable]
    public class REMCancelException : REMException
    {
        public REMCancelException() : base() { }
        public REMCancelException(string message) : base(message) { }
        public REMCancelException(string message, Exception inner) : base(message, inner) { }
        public REMCancelException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public REMCancelException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected REMCancelException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
