using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Class that defines the Exceptions associated with programmer not responding exception
    /// </summary>
    [Serializable]
    public class ProgrammerNotRespondingException : ProgrammerCommunicationException
    {
        /// <summary>
        /// Default constructor of the ProgrammerInitializationException Exception
        /// </summary>
        public ProgrammerNotRespondingException()
        {
            // This sets the same code 3 explicitly. The base default is already 3, so the value is
            // kept even if that default changes.
            ProgrammerCommunicationError = 3;
        }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the inner exception.
        /// </summary>
        /// <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public ProgrammerNotRespondingException(string message, Exception inner)
            : base(message, inner)
        {
            ProgrammerCommunicationError = 3;
        }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the message.
        /// </summary>
        /// <param name="message">message reporting the exception</param>
        public ProgrammerNotRespondingException(string message)
            : base(message)
        {
            ProgrammerCommunicationError = 3;
        }

        /// <summary>
        /// Constructor of the ProgrammerInitializationException Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected ProgrammerNotRespondingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
