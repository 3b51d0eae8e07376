using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Ibex
{
    /// <summary>
    /// IbexMidLevelInstrumentBuilder does the Ibex MidLevel specific List of Library Adjustment by overriding methods which are specific and common for other instruments
    /// </summary>

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IbexMidLevelInstrumentBuilder : ImpalaMidLevelInstrumentBuilder
    {
        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1011: push button Mode (mixed) since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            // MidLevel drops the same four adjustments as the other Ibex tiers. Keep these
            // overrides matching across tiers.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1012: override Ear To Ear since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            // The result is null for every instrument because ai is not read and the base Impala
            // MidLevel method is skipped.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1016: Audio Stream Override Enabled for all memories since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // This overrides the inherited creation of this adjustment. Delegate to the base
            // method to bring it back.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1017: Audio Stream Microphone on Per Memory since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // Nothing from the base implementation runs for this adjustment in this tier.
            return null;
        }
    }
}
