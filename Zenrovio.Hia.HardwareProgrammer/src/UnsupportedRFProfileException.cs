using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Exceptions associated with unsupported RF Profile
    /// </summary>
    [Serializable]
    public class UnsupportedRFProfileException : ProgrammerException
    {
        /// <summary>
        /// Default constructor of the UnsupportedRFProfile Exception
        /// </summary>
        public UnsupportedRFProfileException()
        { }

        /// <summary>
        /// Constructor of the UnsupportedRFProfile Exception that sets the message.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        public UnsupportedRFProfileException(String message)
            : base(message)
        { }

        /// <summary>
        /// Constructor of the UnsupportedRFProfile Exception that sets the inner exception.
        /// </summary>
        ///  <param name="message">message reporting the exception</param>
        /// <param name="inner">inner exception</param>
        public UnsupportedRFProfileException(String message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// protected constructor of the UnsupportedRFProfile Exception that sets the serialization.
        /// </summary>
        /// <param name="info">Sets the SerializationInfo object with the file name.</param>
        /// <param name="context">streaming context</param>
        protected UnsupportedRFProfileException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
