using System;
using System.Runtime.Serialization;

namespace Zenrovio.Hia
{
    #region HiaException

    [Serializable]
    public class HiaException : ApplicationException
    {
        public HiaException() : base() { }

        public HiaException(string message) : base(message) { }

        public HiaException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// One stop for standardizing the format of a message that has optional
        /// appended information.
        /// </summary>
        /// <param name="baseMessage">The mandatory base of the constructed message.</param>
        /// <param name="optionalMessage">Optional text to append.  Null or empty string to skip
        /// optional text appends.</param>
        /// <returns>Standard composite message string.</returns>
        public static string MessageAppend(string baseMessage, string optionalMessage)
        {
            // Two spaces separate the parts, e.g. "Load failed" and "bad file" give "Load failed
            // bad file"; null or empty optional text adds nothing.
            return baseMessage + ((optionalMessage == null || optionalMessage.Length == 0) ? "" : ("  " + optionalMessage));
        }

        /// <summary>
        /// Required, but not used, this constructor is used by computers to
        /// serialize and de-serialize objects.
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected HiaException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion HiaException

    #region MdaAccessViolationException

    [Serializable]
    public class MdaAccessViolationException : HiaException
    {
        public MdaAccessViolationException() : base() { }

        public MdaAccessViolationException(string message) : base(message) { }

        public MdaAccessViolationException(string message, Exception inner) : base(message, inner) { }

        protected MdaAccessViolationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion MdaAccessViolationException

    #region MdaFormatException

    /// <summary>
    /// Identifies errors in MDA (Manufacturers Data Area) format.
    /// </summary>
    [Serializable]
    public class MdaFormatException : HiaException
    {
        public MdaFormatException() : base() { }

        public MdaFormatException(string message) : base(message) { }

        public MdaFormatException(string message, Exception inner) : base(message, inner) { }

        protected MdaFormatException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    #endregion MdaFormatException
}
