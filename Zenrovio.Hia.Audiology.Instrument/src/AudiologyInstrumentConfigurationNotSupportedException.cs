namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The Instrument Configuration specified has not been implemented yet.
    /// </summary>
    [Serializable]
    public class AudiologyInstrumentConfigurationNotSupportedException : AudiologyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyInstrumentConfigurationNotSupportedException"/> class.
        /// </summary>
        public AudiologyInstrumentConfigurationNotSupportedException()
            : base("The Instrument Configuration you attempting to use is not valid.")
        {
        } // End Constructor AudiologyInstrumentConfigurationNotSupportedException()

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyInstrumentConfigurationNotSupportedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public AudiologyInstrumentConfigurationNotSupportedException(string message)
            : base(message)
        {
        } // End Constructor AudiologyInstrumentConfigurationNotSupportedException()

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyInstrumentConfigurationNotSupportedException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the source of this exception.</param>
        public AudiologyInstrumentConfigurationNotSupportedException(string message, Exception inner)
            : base(message, inner)
        {
        } // End Constructor AudiologyInstrumentConfigurationNotSupportedException()


        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyInstrumentConfigurationNotSupportedException"/> class.
        /// </summary>
        /// <param name="info">SerializationInfo for this instance.</param>
        /// <param name="context">The context for this instance.</param>
        public AudiologyInstrumentConfigurationNotSupportedException(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        } // End Constructor AudiologyInstrumentConfigurationNotSupportedException()
    } // End Class AudiologyInstrumentConfigurationNotSupportedException()
} // End Namespace Zenrovio.Hia.Audiology.Instrument
