using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Exception type for all exceptions thrown by the audiology server data access layer.
    /// </summary>
    [Serializable]
    public class AudiologyDataAccessException : AudiologyException
    {
        /// <summary>
        /// Constructor.  Creates a new AudiologyDataAccessException initialized with the specified exception message.
        /// </summary>
        /// <param name="message">this exception's message.</param>
        public AudiologyDataAccessException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor.  Creates a new AudiologyDataAccessException initialized with the specified message and inner exception.
        /// </summary>
        /// <param name="message">this exception's message.</param>
        /// <param name="inner">the exception that caused this exception to be thrown.</param>
        public AudiologyDataAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// <para>constructor for deserialization support</para>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public AudiologyDataAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
