/*
 * Abstract contract for an instrument's remote control pairing: address, pairing state, enabled
 * flag and unpairing, implemented by subclasses such as IncapableInstrumentRemoteControlBehavior.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument {
    public abstract class InstrumentRemoteControlBehavior {

        #region Properties

        public abstract Int32 RemoteControlAddress { get; set; }

        public abstract Boolean IsPairedWithRemoteControl { get; }

        public abstract Boolean IsEnabled { get; set; }

        #endregion

        public abstract void UnpairFromRemoteControl();
    }
}
