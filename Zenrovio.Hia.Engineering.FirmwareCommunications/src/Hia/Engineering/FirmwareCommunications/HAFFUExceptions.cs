/*
 * Defines the HAFFU exception family under CommunicationsException, with an optional programmer
 * channel on the base. The channel constructors write the channel into both the message and
 * ProgrammerChannel; the other constructors touch neither. The five subclasses add no state and
 * forward every constructor, so only the concrete type separates a generic error, a failed
 * upgrade, a communication failure, a failed SSI verification and a development version.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    // The exceptions of a hearing-aid field firmware upgrade (HAFFU) at the firmware communications
    // level, built like the REM family: ProgrammerChannel tells on which instrument, when known.

    [Serializable]
    public class HAFFUException : CommunicationsException
    {
        /// <summary>
        /// These constructors keep the caller's message as it is and leave ProgrammerChannel null.
        /// </summary>
        public HAFFUException() : base() { }
        public HAFFUException(string message) : base(message) { }
        public HAFFUException(string message, Exception inner) : base(message, inner) { }
        protected HAFFUException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Passes a null inner exception to the three-argument constructor, which alone builds the
        /// suffix and sets the property.
        /// </summary>
        public HAFFUException(string message, ulong programmerChannel)
            : this(message, programmerChannel, null)
        {
        }

        /// <summary>
        /// With message "Upload stopped" and channel 1, the message becomes "Upload stopped
        /// (programmer channel 1)". The channel is formatted with the invariant culture, so the
        /// text does not depend on the current culture.
        /// </summary>
        public HAFFUException(string message, ulong programmerChannel, Exception inner)
            : base(message + " (programmer channel " + programmerChannel.ToString(CultureInfo.InvariantCulture) + ")", inner)
        {
            ProgrammerChannel = programmerChannel;
        }

        /// <summary>
        /// Null means no channel was given; 0 is a real channel value, not the same as absent.
        /// </summary>
        public ulong? ProgrammerChannel { get; private set; }
    }

    [Serializable]
    public class HAFFUErrorException : HAFFUException
    {
        public HAFFUErrorException() : base() { }
        public HAFFUErrorException(string message) : base(message) { }
        public HAFFUErrorException(string message, Exception inner) : base(message, inner) { }
        public HAFFUErrorException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public HAFFUErrorException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected HAFFUErrorException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class HAFFUFailedException : HAFFUException
    {
        public HAFFUFailedException() : base() { }
        public HAFFUFailedException(string message) : base(message) { }
        public HAFFUFailedException(string message, Exception inner) : base(message, inner) { }
        public HAFFUFailedException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public HAFFUFailedException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected HAFFUFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Communication failures during an upgrade are HAFFUException subclasses, so a catch for
    /// HAFFUException takes them as well as the other four HAFFU types.
    /// </summary>
    [Serializable]
    public class HAFFUCommException : HAFFUException
    {
        public HAFFUCommException() : base() { }
        public HAFFUCommException(string message) : base(message) { }
        public HAFFUCommException(string message, Exception inner) : base(message, inner) { }
        public HAFFUCommException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public HAFFUCommException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected HAFFUCommException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class HAFFUFailedSSIVerificationException : HAFFUException
    {
        public HAFFUFailedSSIVerificationException() : base() { }
        public HAFFUFailedSSIVerificationException(string message) : base(message) { }
        public HAFFUFailedSSIVerificationException(string message, Exception inner) : base(message, inner) { }
        public HAFFUFailedSSIVerificationException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public HAFFUFailedSSIVerificationException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected HAFFUFailedSSIVerificationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class HAFFUDevelopmentVersionException : HAFFUException
    {
        public HAFFUDevelopmentVersionException() : base() { }
        public HAFFUDevelopmentVersionException(string message) : base(message) { }
        public HAFFUDevelopmentVersionException(string message, Exception inner) : base(message, inner) { }
        public HAFFUDevelopmentVersionException(string message, ulong programmerChannel) : base(message, programmerChannel) { }
        public HAFFUDevelopmentVersionException(string message, ulong programmerChannel, Exception inner) : base(message, programmerChannel, inner) { }
        protected HAFFUDevelopmentVersionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
