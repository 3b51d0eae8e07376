using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    public partial class CommunicationAgent : ICommunicationAgent
    {
        /// <summary>
        /// The handle of the agent's connected instrument: the left side's when it has one, else the
        /// right side's, else null. Callers that know the side read the side's Instrument instead.
        /// </summary>
        IAudiologyInstrumentHandle ICommunicationAgent.HiaAudiologyInstrumentHandle
        {
            get { return _instruments[Side.Left].HiaAudiologyInstrumentHandle ?? _instruments[Side.Right].HiaAudiologyInstrumentHandle; }
        }
    }
}
