/*
 * Publishes an instrument's connection status for one side. UpdateInstrumentConnectionStatus takes
 * the status and side, stores them in UpdateInstrumentConnectionStatusEventArgs and raises the
 * event; the notifier keeps no copy of the last status.
 */
using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class UpdateInstrumentConnectionStatusEventArgs : EventArgs
    {
        #region Properties

        public InstrumentConnectionStatus InstrumentConnectionStatus { get; private set; }
        public Side InstrumentSide { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Takes the status first and the side second, the reverse of the side-first order used by
        /// the CommSideEventArgs-based types.
        /// </summary>
        public UpdateInstrumentConnectionStatusEventArgs(InstrumentConnectionStatus instrumentConnectionStatus, Side instrumentSide)
        {
            this.InstrumentConnectionStatus = instrumentConnectionStatus;
            this.InstrumentSide = instrumentSide;
        }

        #endregion Constructors
    }

    public class UpdateInstrumentConnectionStatusNotifier : IUpdateInstrumentConnectionStatusNotifier
    {
        #region IUpdateInstrumentConnectionStatusNotifier Members

        public event EventHandler<UpdateInstrumentConnectionStatusEventArgs> UpdateInstrumentConnectionStatusEvent;
        /// <summary>
        /// Raised on every call that has a subscriber, even if the status has not changed since the
        /// previous call.
        /// </summary>
        public void UpdateInstrumentConnectionStatus(InstrumentConnectionStatus instrumentConnectionStatus, Side instrumentSide)
        {
            //Notifier: Update Instrument Connection Status
            if (this.UpdateInstrumentConnectionStatusEvent != null)
                this.UpdateInstrumentConnectionStatusEvent(this, new UpdateInstrumentConnectionStatusEventArgs(instrumentConnectionStatus, instrumentSide));
        }

        #endregion IUpdateInstrumentConnectionStatusNotifier Members
    }
}
