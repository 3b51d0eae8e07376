using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Exception that is thrown in the situation where a parameter value could not be translated.
    /// </summary>
    [Serializable]
    public class TranslationErrorException : EngineeringException
    {
        /// <summary>
        /// Value reads 0 unless the (message, alternateValue) constructor was used.
        /// </summary>
        private double _alternateValueToUse;        
        private string _parameterName = "Unknown";
        private string _translatorName = "Unknown";

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        public TranslationErrorException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public TranslationErrorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public TranslationErrorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }        

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="paramId">The param id.</param>
        /// <param name="translatorId">The translator id.</param>
        public TranslationErrorException(string message, ParamIdentifier paramId, TranslatorTypeID translatorId)
            : base(message)
        {
            // This writes the fields directly, so neither name is added to AdditionalInformation.
            _parameterName = ParamDefinition.GetParameterTypeName(paramId);
            _translatorName = ParamTranslator.GetTranslatorTypeName(translatorId);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="translatorId">The translator id.</param>
        public TranslationErrorException(string message, string paramName, string translatorId)
            : base(message)
        {
            // The parameter name goes through the setter and is recorded in AdditionalInformation.
            // The translator name is written to the field and is not recorded.
            ParameterIdentifier = paramName;
            _translatorName = translatorId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="alternateValue">The alternate value.</param>
        public TranslationErrorException(string message, double alternateValue)
            : base(message)
        {
            // Only the alternate value is set here. The parameter and translator names stay
            // "Unknown".
            _alternateValueToUse = alternateValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationErrorException"/> class.
        /// </summary>
        /// <param name="info">The Serialization Information</param>
        /// <param name="context">The Streaming context</param>
        protected TranslationErrorException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets  the parameter name associated with this exception
        /// </summary>
        public string ParameterIdentifier
        {
            get { return _parameterName; }
            set
            {
                _parameterName = value;
                AdditionalInformation.Add("ParameterIdentifier", _parameterName);
            }
        }

        /// <summary>
        /// Gets the translator id associated with this exception
        /// </summary>
        public string TranslatorId
        {
            get
            {
                return _translatorName;
            }
            set
            {
                _translatorName = value;
                // Records the name in AdditionalInformation as well as in the field.
                AdditionalInformation.Add("TranslatorId", _translatorName);
            }
        }

        /// <summary>
        /// Gets the alternate value
        /// </summary>
        public double Value
        {
            get { return _alternateValueToUse; }
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String version of the Exception</returns>
        public override string ToString()
        {
            // Whichever constructor was used, the text always begins with the "Not Found" line,
            // followed by base.ToString with the message and stack trace.
            return string.Format(CultureInfo.InvariantCulture, "Translator ID: {0} for {1} Not Found.\r\n{2}",
                                          _translatorName, _parameterName, base.ToString());
        }
    }
}
