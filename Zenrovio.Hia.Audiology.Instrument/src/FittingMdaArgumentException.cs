namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Used when the Fitting MDA property setter receives an argument.
    /// </summary>
    [Serializable]
    public class FittingMdaArgumentException : AudiologyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FittingMdaArgumentException"/> class.
        /// </summary>
        public FittingMdaArgumentException()
            : base("The argument to the Fitting MDA property setter is not valid.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingMdaArgumentException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public FittingMdaArgumentException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingMdaArgumentException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the source of this exception.</param>
        public FittingMdaArgumentException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FittingMdaArgumentException"/> class.
        /// </summary>
        /// <param name="info">SerializationInfo for this instance.</param>
        /// <param name="context">The context for this instance.</param>
        public FittingMdaArgumentException(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
