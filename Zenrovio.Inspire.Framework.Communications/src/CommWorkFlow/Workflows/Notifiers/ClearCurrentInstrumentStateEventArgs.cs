using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for clearing the current instrument state.
    /// </summary>
    public class ClearCurrentInstrumentStateEventArgs : CommSideEventArgs
    {
        /// <summary>
        /// Gets the agent adapter.
        /// </summary>
        public ICommunicationAgentAdapter AgentAdapter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearCurrentInstrumentStateEventArgs"/> class.
        /// </summary>
        /// <param name="instrumentSide">The instrument side.</param>
        /// <param name="agentAdapter">The agent adapter.</param>
        public ClearCurrentInstrumentStateEventArgs(Side instrumentSide, ICommunicationAgentAdapter agentAdapter)
            : base(instrumentSide)
        {
            // The adapter reference is stored as passed, and null is accepted; the side is kept by
            // the base class constructor.
            AgentAdapter = agentAdapter;
        }
    }
}
