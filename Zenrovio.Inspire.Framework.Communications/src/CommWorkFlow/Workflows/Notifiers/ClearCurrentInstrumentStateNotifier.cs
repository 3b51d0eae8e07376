using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Clears the needs reset flag and the currently stored instrument state
    /// </summary>
    public class ClearCurrentInstrumentStateNotifier : IClearCurrentInstrumentStateNotifier
    {
        /// <summary>
        /// Occurs when [clear current instrument state event].
        /// </summary>
        public event EventHandler<ClearCurrentInstrumentStateEventArgs> ClearCurrentInstrumentStateEvent;

        /// <summary>
        /// Clears the current instrument state.
        /// </summary>
        /// <param name="instrumentSide">The instrument side.</param>
        /// <param name="agentAdapter">The agent adapter.</param>
        public void ClearCurrentInstrumentState(Side instrumentSide, ICommunicationAgentAdapter agentAdapter)
        {
            // With no subscribers the instrument state is not cleared, because clearing happens
            // only in the handlers.
            if (ClearCurrentInstrumentStateEvent != null)
            {
                // Handlers receive the same adapter reference the caller passed, and run
                // synchronously before this returns.
                ClearCurrentInstrumentStateEvent(this, new ClearCurrentInstrumentStateEventArgs(instrumentSide, agentAdapter));
            }
        }
    }
}
