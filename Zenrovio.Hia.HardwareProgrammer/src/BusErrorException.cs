using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with device BusError protocol
    /// </summary>
    [Serializable]
    public class BusErrorException : ProtocolException
    {
        /// <summary>
        /// Default constructor of the BusError Exception
        /// </summary>
        public BusErrorException()
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 3;
        }

        /// <summary>
        /// Constructor of the BusError Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public BusErrorException(String message)
            : base(message)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 3;
        }

        /// <summary>
        /// Constructor of the BusError Exception that sets the inner exception.
        /// </summary>
	///  <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public BusErrorException(String message, Exception inner)
            : base(message, inner)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 3;
        }

        /// <summary>
        /// Constructor of the BusError Exception that sets the message.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        public BusErrorException(UInt64 activeChannel, String message)
            : base(activeChannel, message)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 3;
        }

        /// <summary>
        /// Constructor of the BusError Exception that sets the inner exception.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public BusErrorException(UInt64 activeChannel, String message, Exception inner)
            : base(activeChannel, message, inner)
        {
            // The numeric value is defined by a enum in ClsProtocol::ProtocolError
            this.ProtocolError = 3;
        }

        /// <summary>
        /// Constructor of the BusError Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected BusErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
