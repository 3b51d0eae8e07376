using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Stops the Wireless Instrument Connection Event.
    /// </summary>
    public class StopWirelessInstrumentConnectionNotifier : IStopWirelessInstrumentConnectionNotifier
    {
        /// <summary>
        /// Occurs when [stop wireless instrument connection].
        /// </summary>
        public event EventHandler<StopWirelessInstrumentConnectionEventArgs> StopWirelessInstrumentConnectionEvent;

        /// <summary>
        /// Stops the wireless instrument connection.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void StopWirelessInstrumentConnection(string bookmarkName, Side fittingSide)
        {
            // With no subscribers the wireless connection is not stopped, because stopping happens
            // only in the handlers.
            if (StopWirelessInstrumentConnectionEvent != null)
            {
                // Handlers complete before this returns, and an exception from one propagates to
                // the caller.
                StopWirelessInstrumentConnectionEvent(this, new StopWirelessInstrumentConnectionEventArgs(bookmarkName, fittingSide));
            }
        }
    }
}
