using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// AudiologyDataAccessException used when circuit is not recognized.
    /// </summary>
    [Serializable]
    public class UnrecognizedCircuitException : AudiologyDataAccessException
    {
        /// <summary>
        /// Constructor.  Creates a new UnrecognizedCircuitException initialized with the specified exception message.
        /// </summary>
        /// <param name="message">this exception's message.</param>
        public UnrecognizedCircuitException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor.  Creates a new UnrecognizedCircuitException initialized with the specified message and inner exception.
        /// </summary>
        /// <param name="message">this exception's message.</param>
        /// <param name="inner">the exception that caused this exception to be thrown.</param>
        public UnrecognizedCircuitException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// <para>constructor for deserialization support</para>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public UnrecognizedCircuitException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
