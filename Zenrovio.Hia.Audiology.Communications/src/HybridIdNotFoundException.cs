using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// No firmware is known for the instrument's application (hybrid) id; the communications
    /// layer's form of the engineering HybridIdNotFoundException, which ExceptionMapper maps to it.
    /// </summary>
    public class HybridIdNotFoundException : InstrumentException
    {
        public HybridIdNotFoundException(string message, int? applicationId, Exception inner)
            : base(message, inner)
        {
            ApplicationId = applicationId;
        }

        /// <summary>
        /// The application id that was not found, when known.
        /// </summary>
        public int? ApplicationId { get; private set; }
    }
}
