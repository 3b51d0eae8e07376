/*
 * Audiology exception raised when the given aids do not support the binaural expert assistant;
 * only the parameterless constructor supplies a fixed message.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    [Serializable]
    public class AidsDoNotSupportBinauralExpertAssistantException : AudiologyException
    {
        public AidsDoNotSupportBinauralExpertAssistantException()
            : base("Given aids do not support binaural Expert Assistant.")
        { }

        public AidsDoNotSupportBinauralExpertAssistantException(string message)
            : base(message)
        { }

        public AidsDoNotSupportBinauralExpertAssistantException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
