namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception that is thrown when the error is with the vent modeling.
    /// </summary>
    [Serializable]
    public class VentModelingException : AudiologyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VentModelingException"/> class.
        /// </summary>
        public VentModelingException()
            : base("There is a problem with the Vent Modeling.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VentModelingException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public VentModelingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VentModelingException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the source of this exception.</param>
        public VentModelingException(string message, Exception inner)
            : base(message, inner)
        {
        }
     
        /// <summary>
        /// Initializes a new instance of the <see cref="VentModelingException"/> class.
        /// </summary>
        /// <param name="info">SerializationInfo for this instance.</param>
        /// <param name="context">The context for this instance.</param>
        public VentModelingException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
