using System;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// This exception designates a logic failure in the comm code.
    /// It is meant to cover issues like null handles, or invalid state.
    /// </summary>
    public class ProgrammingLogicException : ApplicationException
    {
        /// <summary>
        /// Message becomes "General: " followed by the context.
        /// </summary>
        public ProgrammingLogicException(string context)
            : this(LogicError.General, context)
        {
        }

        internal ProgrammingLogicException(LogicError errorType, string context)
            : base(errorType.ToString() + ": " + context)
        {

        }

        /// <summary>
        /// The name of the value is used as the message prefix.
        /// </summary>
        internal enum LogicError
        {
            General,
            PreconditionAssertionFailure,
            PostConditionAssertionFailure
        }
    }
}
