using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with invalid RF Profile
    /// </summary>
    [Serializable]
    public class InvalidRFProfileException : ProgrammerException
    {
        /// <summary>
        /// Default constructor of the InvalidRFProfile Exception
        /// </summary>
        public InvalidRFProfileException()
        { }

        /// <summary>
        /// Constructor of the InvalidRFProfile Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public InvalidRFProfileException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the InvalidRFProfile Exception that sets the inner exception.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public InvalidRFProfileException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// protected constructor of the InvalidRFProfile Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected InvalidRFProfileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
