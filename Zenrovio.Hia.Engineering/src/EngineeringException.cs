using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia.Engineering
{
    [Serializable]
    public class EngineeringException : HiaException
    {
        /// <summary>
        /// Every instance gets its own empty collection that callers fill through
        /// AdditionalInformation.
        /// </summary>
        private ExceptionInfoNameValueCollection m_additionalInformation = new ExceptionInfoNameValueCollection();

        public EngineeringException() : base() { }
        public EngineeringException(string message) : base(message) { }
        public EngineeringException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// The serialization constructor does not restore AdditionalInformation, so its contents
        /// are lost when the exception is serialized.
        /// </summary>
        protected EngineeringException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Get-only, but the collection it returns can be changed, so callers add entries directly.
        /// </summary>
        public ExceptionInfoNameValueCollection AdditionalInformation
        {
            get
            {
                return m_additionalInformation;
            }
        }
    }

    /// <summary>
    /// Engineering SDK throws this exception when the product catalog doesn't contain the instrument that you've passed to the engineering SDK.
    /// </summary>
    [Serializable]
    public class UnableToFindInstrumentInProductCatalogException : EngineeringException
    {
        /// <summary>
        /// These constructors only pass through to the base; the exception type alone carries the
        /// meaning.
        /// </summary>
        public UnableToFindInstrumentInProductCatalogException() : base() { }
        public UnableToFindInstrumentInProductCatalogException(string message) : base(message) { }
        public UnableToFindInstrumentInProductCatalogException(string message, Exception inner) : base(message, inner) { }
        protected UnableToFindInstrumentInProductCatalogException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The Engineering SDK requires database tables in order to run certain features.  When these tables are missing or aren't populated correctly 
    /// this exception is thrown.
    /// </summary>
    [Serializable]
    public class EngineeringDatabaseDataNotFoundException : EngineeringException
    {
        /// <summary>
        /// Like the sibling types, this adds no data of its own beyond the base class.
        /// </summary>
        public EngineeringDatabaseDataNotFoundException() : base() { }
        public EngineeringDatabaseDataNotFoundException(string message) : base(message) { }
        public EngineeringDatabaseDataNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected EngineeringDatabaseDataNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// The sound library tones are contained in a ToneSequenceMapData XML file that is contained as part of the Engineering SDK.
    /// When the xml file that is configured to be used, cannot be found or does not contain the tone sequence map data that is being
    /// requested this exception will be thrown.
    /// </summary>
    [Serializable]
    public class ToneSequenceMapDataNotFoundException : EngineeringException
    {
        /// <summary>
        /// Callers can catch this type separately from other EngineeringException errors.
        /// </summary>
        public ToneSequenceMapDataNotFoundException() : base() { }
        public ToneSequenceMapDataNotFoundException(string message) : base(message) { }
        public ToneSequenceMapDataNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected ToneSequenceMapDataNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
