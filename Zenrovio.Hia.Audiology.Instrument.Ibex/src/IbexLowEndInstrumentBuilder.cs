using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Ibex
{
    /// <summary>
    /// IbexLowEndInstrumentBuilder does the Ibex LowEnd specific List of Library Adjustment by overriding methods which are common for specific Adjustments' creation
    /// </summary>

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IbexLowEndInstrumentBuilder : ImpalaLowEndInstrumentBuilder
    {
        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1011: push button Mode (mixed) since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            // LowEnd returns null for the same four adjustments as every other Ibex tier. A change
            // here should be repeated in those builders.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1012: override Ear To Ear since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            // ai is not read and the base Impala LowEnd method is skipped, so the result is null
            // for every instrument.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1016: Audio Stream Override Enabled for all memories since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Null replaces the inherited adjustment. Calling the base method would bring it back.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1017: Audio Stream Microphone on Per Memory since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // The base implementation and any side effects it has do not run for this adjustment.
            return null;
        }
    }
}
