namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// The CopyMoveMemoryException class.
    /// </summary>
    [Serializable]
    public class CopyMoveMemoryException : AudiologyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyMoveMemoryException"/> class.
        /// </summary>
        public CopyMoveMemoryException()
            : base("The Memory action you are trying to do is invalid.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyMoveMemoryException"/> class.
        /// </summary>
        /// <param name="message">Message describing the issue.</param>
        public CopyMoveMemoryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyMoveMemoryException"/> class.
        /// </summary>
        /// <param name="message">Message describing the issue.</param>
        /// <param name="inner">Inner exception causing this exception.</param>
        public CopyMoveMemoryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyMoveMemoryException"/> class.
        /// The required serialisation constructor.
        /// </summary>
        /// <param name="info">Serialisation information.</param>
        /// <param name="context">Streaming Context.</param>
        public CopyMoveMemoryException(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
