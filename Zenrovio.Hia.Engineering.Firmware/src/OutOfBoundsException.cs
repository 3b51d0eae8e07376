using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Exception that is thrown in the situation where data is out of bounds.
    /// </summary>
    [Serializable]
    public class OutOfBoundsException : EngineeringException
    {
        /// <summary>
        /// These hold their defaults ("Unknown", false, 0) unless a constructor with parameter
        /// details sets them.
        /// </summary>
        private bool _overflow;
        private double _exceededLimit;
        private string _paramId = "Unknown";

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        public OutOfBoundsException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public OutOfBoundsException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public OutOfBoundsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="paramid">The paramid.</param>
        /// <param name="overflow">if set to <c>true</c> [overflow].</param>
        /// <param name="limit">The limit.</param>
        public OutOfBoundsException(string message, ParamIdentifier paramid, bool overflow, double limit)
            : base(message)
        {
            // Assigning through the properties rather than the fields also records each value in
            // AdditionalInformation.
            ParameterIdentifier = ParamDefinition.GetParameterTypeName(paramid);
            Overflow = overflow;
            ExceededLimit = limit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="paramid">The param id.</param>
        /// <param name="overflow">if set to <c>true</c> [overflow].</param>
        /// <param name="limit">The limit.</param>
        public OutOfBoundsException(string message, int paramid, bool overflow, double limit)
            : base(message)
        {
            // The int is cast without a range check, so a number outside ParamIdentifier reaches
            // GetParameterTypeName as is.
            ParameterIdentifier = ParamDefinition.GetParameterTypeName((ParamIdentifier)paramid);
            Overflow = overflow;
            ExceededLimit = limit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="paramName">Name of the param.</param>
        /// <param name="overflow">if set to <c>true</c> [overflow].</param>
        /// <param name="limit">The limit.</param>
        public OutOfBoundsException(string message, string paramName, bool overflow, double limit)
            : base(message)
        {
            ParameterIdentifier = paramName;
            Overflow = overflow;
            ExceededLimit = limit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfBoundsException"/> class.
        /// </summary>
        /// <param name="info">The Serialization Information</param>
        /// <param name="context">The Streaming context</param>
        protected OutOfBoundsException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String version of the Exception</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The text starts with the parameter name and leaves out Message and the stack trace.
            // Overflow is false by default, so an instance built from a message alone reads
            // "Unknown: Value is less than the minimum limit of 0".
            sb.Append(ParameterIdentifier);

            if (Overflow)
                sb.AppendFormat(CultureInfo.InvariantCulture, ": Value is greater than the maximum limit of {0}", ExceededLimit.ToString(CultureInfo.InvariantCulture));
            else
                sb.AppendFormat(CultureInfo.InvariantCulture, ": Value is less than the minimum limit of {0}", ExceededLimit.ToString(CultureInfo.InvariantCulture));

            if (InnerException != null)
                sb.AppendFormat(CultureInfo.InvariantCulture, "\n{0}", InnerException.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Gets or sets the parameter identifier that has the issue.
        /// </summary>
        /// <value>The name of the parameter.</value>
        public string ParameterIdentifier
        {
            get { return _paramId; }
            set
            {
                _paramId = value;
                // Only values assigned through this setter reach AdditionalInformation. The
                // "Unknown" default is never recorded there.
                AdditionalInformation.Add("ParameterIdentifier", _paramId);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="OutOfBoundsException"/> is overflow.
        /// </summary>
        /// <value>
        /// <c>true</c> if overflow; otherwise, <c>false</c>.
        /// </value>
        public bool Overflow
        {
            get { return _overflow; }
            set
            {
                _overflow = value;
                AdditionalInformation.Add("Overflow", _overflow.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the exceeded limit.
        /// </summary>
        /// <value>The exceeded limit.</value>
        public double ExceededLimit
        {
            get { return _exceededLimit; }
            set
            {
                _exceededLimit = value;
                // Stored as invariant-culture text to match ToString.
                AdditionalInformation.Add("ExceededLimit", _exceededLimit.ToString(CultureInfo.InvariantCulture));
            }
        }        
    }
}
