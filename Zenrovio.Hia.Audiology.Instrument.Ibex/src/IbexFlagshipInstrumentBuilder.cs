using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Ibex
{
    /// <summary>
    /// IbexFlagshipInstrumentBuilder does the Ibex Flagship List of Library Adjustment by overriding methods which are specific and common for other instruments
    /// </summary>

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IbexFlagshipInstrumentBuilder : ImpalaFlagshipInstrumentBuilder
    {
        /// <summary>
        /// This OverRide is to instantiate IbexFlagshipTaperLookup class to list the tapers which are specific to Ibex
        /// </summary>
        /// <returns>Returns IbexFlagshipTaperLookup instance</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup is built on each call, so callers do not share one instance. Only this
            // tier swaps the lookup; the other Ibex tiers keep the one from their Impala parent.
            return new IbexFlagshipTaperLookup();
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1011: push button Mode (mixed) since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            // Flagship drops the same four adjustments as the other Ibex tiers by returning null.
            // The base Impala Flagship method is not called.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1012: override Ear To Ear since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            // Null is returned for any instrument and the ai argument is not read. Re-enabling
            // this adjustment for Ibex Flagship means delegating to the base method.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1016: Audio Stream Override Enabled for all memories since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // This overrides the inherited creation of this adjustment. Keep it in step with the
            // matching override in the other Ibex tier builders.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1017: Audio Stream Microphone on Per Memory since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // The base method is skipped completely here, so Ibex Flagship gets none of its side
            // effects for this adjustment.
            return null;
        }
    }
}
