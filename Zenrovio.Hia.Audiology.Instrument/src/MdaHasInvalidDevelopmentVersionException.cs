namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The exception that is thrown in the MdaFile does not have a valid development environment 
    /// </summary>
    [Serializable]
    public class MdaHasInvalidDevelopmentVersionException : ApplicationUpgradeNeededException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MdaHasInvalidDevelopmentVersionException"/> class.
        /// </summary>
        public MdaHasInvalidDevelopmentVersionException()
            : base("The development version specified is greater than that supported by this version of the Audiology SDK.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MdaHasInvalidDevelopmentVersionException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public MdaHasInvalidDevelopmentVersionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MdaHasInvalidDevelopmentVersionException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the source of this exception.</param>
        public MdaHasInvalidDevelopmentVersionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MdaHasInvalidDevelopmentVersionException"/> class.
        /// </summary>
        /// <param name="info">SerializationInfo for this instance.</param>
        /// <param name="context">The context for this instance.</param>
        public MdaHasInvalidDevelopmentVersionException(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
