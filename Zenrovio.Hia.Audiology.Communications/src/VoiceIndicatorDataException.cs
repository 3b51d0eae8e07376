/*
 * Exception type derived from VoiceIndicatorException whose two constructors pass the message and
 * inner exception to the base.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class VoiceIndicatorDataException : VoiceIndicatorException
    {
        public VoiceIndicatorDataException(string message)
            : base(message)
        {
        }

        public VoiceIndicatorDataException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
