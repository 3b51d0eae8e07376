/*
 * Exception type derived from AudiologyException whose constructors forward the message and inner
 * exception unchanged.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class VoiceIndicatorException : AudiologyException
    {
        public VoiceIndicatorException(string message)
            : base(message)
        {
        }

        public VoiceIndicatorException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
