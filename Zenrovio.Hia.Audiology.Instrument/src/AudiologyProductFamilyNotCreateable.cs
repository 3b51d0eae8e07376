namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when a Product Family is selected which cannot be instantiated
    /// by the InstrumentBuilder
    /// </summary>
    [Serializable]
    public class AudiologyProductFamilyNotCreateable : AudiologyException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyProductFamilyNotCreateable" /> class.
        /// </summary>
        public AudiologyProductFamilyNotCreateable()
            : base("This Product Family selection is not able to be created by the InstrumentBuilder.")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyProductFamilyNotCreateable" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public AudiologyProductFamilyNotCreateable(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyProductFamilyNotCreateable" /> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="inner">The exception that is the source of this exception.</param>
        public AudiologyProductFamilyNotCreateable(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AudiologyProductFamilyNotCreateable" /> class.
        /// </summary>
        /// <param name="info">SerializationInfo for this instance.</param>
        /// <param name="context">The context for this instance.</param>
        public AudiologyProductFamilyNotCreateable(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        } // End Constructor AudiologyProductFamilyNotCreateable()
    } // End Class AudiologyProductFamilyNotCreateable()
}
