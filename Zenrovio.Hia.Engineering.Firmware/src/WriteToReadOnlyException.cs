using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Security;
using System.Globalization;
namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Exception that is thrown in the situation where an attempt has been made to write a parameter value that is read only.
    /// </summary>
    [Serializable]
    public class WriteToReadOnlyException : EngineeringException
    {
        /// <summary>
        /// "InvalidType" remains when no parameter was given.
        /// </summary>
        private string m_ParameterIdentifier = "InvalidType";

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        public WriteToReadOnlyException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public WriteToReadOnlyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public WriteToReadOnlyException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="id">The id.</param>
        public WriteToReadOnlyException(string message, ParamIdentifier id)
            : base(message)
        {
            // The name is resolved once, at construction.
            m_ParameterIdentifier = ParamDefinition.GetParameterTypeName(id);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="id">The param id.</param>
        public WriteToReadOnlyException(string message, int id)
            : base(message)
        {
            // The int is cast without a range check before lookup.
            m_ParameterIdentifier = ParamDefinition.GetParameterTypeName((ParamIdentifier)id);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="parameterName">Name of the parameter.</param>
        public WriteToReadOnlyException(string message, string parameterName)
            : base(message)
        {
            m_ParameterIdentifier = parameterName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteToReadOnlyException"/> class.
        /// </summary>
        /// <param name="info">The Serialization Information</param>
        /// <param name="context">The streaming context</param>
        protected WriteToReadOnlyException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Gets or sets the parameter identifier assosiated with this exception.
        /// </summary>
        /// <value>The name of the parameter.</value>
        public string ParameterIdentifier
        {
            get { return m_ParameterIdentifier; }
            // Unlike the other exceptions here, this setter does not add anything to
            // AdditionalInformation.
            set { m_ParameterIdentifier = value; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a message that describes the current exception.
        /// </summary>
        /// <returns>The error message that explains the reason for the exception, or an empty string("").</returns>
        public override string Message
        {
            // Every reader of Message, ToString included, sees the caller's message followed by
            // the read-only parameter name.
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0} Attempt to Write to ReadOnly parameter {1}", base.Message, ParameterIdentifier);
                return (sb.ToString());
            }
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String version of the exception</returns>
        public override string ToString()
        {
            // The stack trace is omitted. An inner exception is appended after a newline.
            StringBuilder sb = new StringBuilder();
            sb.Append(Message);

            if (InnerException != null)
                sb.AppendFormat(CultureInfo.InvariantCulture, "\n{0}", InnerException.ToString());

            return sb.ToString();
        }
    }
}
