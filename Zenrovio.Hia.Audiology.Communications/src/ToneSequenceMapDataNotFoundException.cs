/*
 * Exception type derived from CommunicationsException for data missing from the tone sequence map.
 * Overloads without a Side keep the fixed base message and add any caller text with
 * AudiologyException.MessageAppend.
 */
using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    public class ToneSequenceMapDataNotFoundException : CommunicationsException 
    {
        private const string _baseMessage = "Unable to locate data in the Tone Sequence Map.";

        public ToneSequenceMapDataNotFoundException()
            : base(_baseMessage)
        {
        }

        public ToneSequenceMapDataNotFoundException(string message)
            : base(AudiologyException.MessageAppend(_baseMessage, message))
        {
        }

        public ToneSequenceMapDataNotFoundException(string message, Exception inner)
            : base(AudiologyException.MessageAppend(_baseMessage, message),inner)
        {
        }

        public ToneSequenceMapDataNotFoundException(Side side)
            : base(side, _baseMessage)
        {
        }

        /// <summary>
        /// Side overloads use the caller's message alone, and the base message is left out.
        /// </summary>
        public ToneSequenceMapDataNotFoundException(Side side, string message)
            : base(side, message)
        {
        }

        public ToneSequenceMapDataNotFoundException(Side side, string message, Exception inner)
            : base(side, message, inner)
        {
        }
    }
}
