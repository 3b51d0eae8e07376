using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Class that defines the Exceptions associated with device not plugged in exception
    /// </summary>
    [Serializable]
    public class ProgrammerInitializationException : ProgrammerException
    {
        /// <summary>
        /// Default constructor of the ProgrammerInitializationException Exception
        /// </summary>
        public ProgrammerInitializationException()
            : base()
        { }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the message.
        /// </summary>
        /// <param name="message">message reporting the exception</param>
        public ProgrammerInitializationException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the inner exception.
        /// </summary>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProgrammerInitializationException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the message.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        public ProgrammerInitializationException(UInt64 activeChannel, String message)
            : base(activeChannel, message)
        { }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the inner exception.
        /// </summary>
        /// <param name="activeChannel">Active Channel</param>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProgrammerInitializationException(UInt64 activeChannel, String message, Exception inner)
            : base(activeChannel, message, inner)
        { }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected ProgrammerInitializationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
