/*
 * Exception type derived from InstrumentException for an MDA that cannot be deserialized or
 * constructed. Overloads without a Side always carry the fixed base message, adding any caller
 * text through AudiologyException.MessageAppend.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class MdaFormatException : InstrumentException
    {
        private const string _baseMessage = "Unable to deserialize or construct the MDA because it was not in the expected format.";

        public MdaFormatException()
            : base(_baseMessage)
        {
        }
        
        public MdaFormatException(string message)
            : base(AudiologyException.MessageAppend(_baseMessage, message))
        {
        }

        public MdaFormatException(string message, Exception inner)
            : base(AudiologyException.MessageAppend(_baseMessage, message), inner)
        {
        }

        public MdaFormatException(Side side)
            : base(side, _baseMessage)
        {
        }

        /// <summary>
        /// With a Side given, the caller's message replaces the base message instead of being
        /// appended to it.
        /// </summary>
        public MdaFormatException(Side side, string message)
            : base(side, message)
        {
        }

        public MdaFormatException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }
    }
}
