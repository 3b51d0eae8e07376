using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <summary>
    /// This class is responsible for creating a ear level (instance of <see cref="AudiologyHearingAid"/>) for a Mid Level Queen PA instrument
    /// based on the given instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QueenMidLevelInstrumentBuilder : PigMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Gets the queen midlevel taper lookup.
        /// </summary>
        /// <returns>The queen midlevel taper lookup.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Returns the mid level taper, whose single step is deeper than the entry and low end
            // steps.
            return new QueenMidLevelTaperLookup();
        }

        /// <summary>
        /// Creates the adjustment for a display item's gesture rocker short press per the provided instrument.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The adjustment for gesture rocker short press or null.</returns>
        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            // Mid level gets gestures under the same receiver and feature conditions as the high
            // end and flagship tiers.
            bool isGestureEventSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.GestureMsg);
            bool isNfmiMode = ai.IsNFMIReceiver();
            // Short press maps to rocker up; this provider is discarded when null is returned.
            var txShortPressInformationProvider = new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress, ai.Has(AudiologyFeature.ContextualUI));

            if (isGestureEventSupported && isNfmiMode)
            {
                // Created only when both conditions hold.
                return new TeslaGestureRockerShortPress(txShortPressInformationProvider);
            }

            // Null leaves the short press adjustment out.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for a display item's gesture rocker extended press per the provided instrument.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The adjustment for gesture rocker extended press or null.</returns>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            // Same two conditions as the short press keep both gestures in step.
            bool isGestureEventSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.GestureMsg);
            bool isNfmiMode = ai.IsNFMIReceiver();

            if (isGestureEventSupported && isNfmiMode)
            {
                // Extended press maps to rocker middle.
                var txExtendedPressInformationProvider = new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerTxExtendedPress, ai.Has(AudiologyFeature.ContextualUI));
                return new TeslaGestureRockerExtendedPress(txExtendedPressInformationProvider);
            }

            // Null leaves the extended press adjustment out.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeep ToneFrequency. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep frequency.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepToneLevel. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep level.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepTone Enabled.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep enabled switch.
            return null;
        }
    }
}
