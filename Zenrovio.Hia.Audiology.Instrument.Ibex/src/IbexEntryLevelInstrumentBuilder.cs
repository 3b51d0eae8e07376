using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Ibex
{
    /// <summary>
    /// IbexEntryLevelInstrumentBuilder does the Ibex EntryLevel specific List of Library Adjustment by overriding methods which are common for specific Adjustments' creation
    /// </summary>

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class IbexEntryLevelInstrumentBuilder : ImpalaEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1011: push button Mode (mixed) since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            // The same four adjustments are returned as null in every Ibex tier builder, so a
            // change here should be made in the other tiers too. Null is the whole result; nothing
            // from the Impala EntryLevel version of this method runs.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1012: override Ear To Ear since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            // The base implementation is never called, so Ibex EntryLevel gets none of what the
            // Impala EntryLevel builder would create for this adjustment.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1016: Audio Stream Override Enabled for all memories since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Null is returned whatever instrument is passed in. The ai argument is not read, so a
            // null instrument makes no difference here.
            return null;
        }

        /// <summary>
        /// This OverRide is to exclude the AdjustmentID, 1017: Audio Stream Microphone on Per Memory since this is not applicable for Ibex
        /// </summary>
        /// <param name="ai">Audiology instrument object</param>
        /// <returns>Returns null</returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // Returning null replaces the inherited creation for this adjustment. Restoring it for
            // Ibex means calling the base method instead.
            return null;
        }
    }   
}
