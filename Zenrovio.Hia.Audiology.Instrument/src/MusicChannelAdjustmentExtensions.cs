/*
 * Sets a music channel's gain target to its average gain minus its gain limit. For example, an
 * average gain of 20 and a limit of 5 give a target of 15.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;

namespace Zenrovio.Hia.Audiology.Instrument {

    public static class MusicChannelAdjustmentExtensions {
        public static void SetLowestGainTargetFromCurrentAverageGain(this IMusicChannelAdjustment adjustment) {
            if (adjustment == null) {
                throw new ArgumentNullException("adjustment");
            }

            adjustment.GainTarget = adjustment.AverageGain - adjustment.MusicGainLimitFromGainTarget;
        }
    }

}
