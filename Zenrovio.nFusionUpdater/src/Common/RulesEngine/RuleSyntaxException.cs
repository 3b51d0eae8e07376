/*
 * Exception for a rule expression that fails to parse, carrying the parser's error number and the
 * character position of the error. Parser raises it in place of the framework's own syntax
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    [Serializable]
    public class RuleSyntaxException : Exception
    {
        public RuleSyntaxException()
        {
        }

        public RuleSyntaxException(int errorNumber, string message, int position) : base(message)
        {
            ErrorNumber = errorNumber;
            Position = position;
        }

        protected RuleSyntaxException(SerializationInfo serializeInfo, StreamingContext context) : base(serializeInfo,
            context)
        {
        }

        public int ErrorNumber { get; private set; }

        public int Position { get; private set; }
    }
}
