using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with NAK protocol
    /// </summary>
    [Serializable]
    public class NoAcknowledgementException : ProtocolException
    {
        /// <summary>
        /// Default constructor of the NoAcknowledgement Exception
        /// </summary>
        public NoAcknowledgementException()
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 4;
        }

        /// <summary>
        /// Constructor of the NoAcknowledgement Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public NoAcknowledgementException(String message)
            : base(message)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 4;
        }

        /// <summary>
        /// Constructor of the NoAcknowledgement Exception that sets the inner exception.
        /// </summary>
	///  <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public NoAcknowledgementException(String message, Exception inner)
            : base(message, inner)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 4;
        }

        /// <summary>
        /// Constructor of the NoAcknowledgement Exception that sets the message.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        public NoAcknowledgementException(UInt64 activeChannel, String message)
            : base(activeChannel, message)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 4;
        }

        /// <summary>
        /// Constructor of the NoAcknowledgement Exception that sets the inner exception.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public NoAcknowledgementException(UInt64 activeChannel, String message, Exception inner)
            : base(activeChannel, message, inner)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 4;
        }
        /// <summary>
        /// Constructor of the NoAcknowledgement Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected NoAcknowledgementException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
