using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Ibex
{
    /// <summary>
    /// IbexHighEndInstrumentBuilder does the Ibex HighEnd specific List of Library Adjustment by overriding methods which are specific and common for other instruments
    /// </summary>

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IbexHighEndInstrumentBuilder : ImpalaHighEndInstrumentBuilder
    {
        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1011: push button Mode (mixed) since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            // HighEnd returns null for the same four adjustments as the other Ibex tiers. Keep
            // these overrides matching across tiers.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1012: override Ear To Ear since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            // The base Impala HighEnd method is not called, and ai is ignored, so the result is
            // null for every instrument.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1016: Audio Stream Override Enabled for all memories since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Null replaces the inherited adjustment. Delegate to the base method to bring it back
            // for this tier.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1017: Audio Stream Microphone on Per Memory since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // As with the other three overrides, nothing from the base implementation runs for
            // this adjustment.
            return null;
        }
    }
}
