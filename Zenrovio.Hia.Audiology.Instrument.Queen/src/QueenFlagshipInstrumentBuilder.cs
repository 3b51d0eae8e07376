using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <summary>
    /// This class is responsible for creating a ear level (instance of <see cref="AudiologyHearingAid"/>) for a Flagship Queen PA instrument
    /// based on the given instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QueenFlagshipInstrumentBuilder : PigFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Gets the queen flagship taper lookup.
        /// </summary>
        /// <returns>The queen flagship taper lookup.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Returns the five-step flagship taper, not the three-step high end one.
            return new QueenFlagshipTaperLookup();
        }

        /// <summary>
        /// Creates the adjustment for a display item's gesture rocker short press per the provided instrument.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The adjustment for gesture rocker short press or null.</returns>
        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            // Both the circuit feature and the near-field receiver are needed; losing either one
            // makes the method return null, so the rocker control is not offered.
            bool isGestureEventSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.GestureMsg);
            bool isNfmiMode = ai.IsNFMIReceiver();
            // The provider is built before the check and is dropped when the method returns null;
            // it maps the short press to the rocker up gesture.
            var txShortPressInformationProvider = new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress, ai.Has(AudiologyFeature.ContextualUI));

            if (isGestureEventSupported && isNfmiMode)
            {
                return new TeslaGestureRockerShortPress(txShortPressInformationProvider);
            }

            // Null means the short press adjustment is absent for this instrument, not that it is
            // disabled.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for a display item's gesture rocker extended press per the provided instrument.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The adjustment for gesture rocker extended press or null.</returns>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            // The extended press uses the same two conditions as the short press, so both gestures
            // appear or vanish together.
            bool isGestureEventSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.GestureMsg);
            bool isNfmiMode = ai.IsNFMIReceiver();

            if (isGestureEventSupported && isNfmiMode)
            {
                // The extended press maps to the rocker middle gesture, while the short press maps
                // to rocker up.
                var txExtendedPressInformationProvider = new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerTxExtendedPress, ai.Has(AudiologyFeature.ContextualUI));
                return new TeslaGestureRockerExtendedPress(txExtendedPressInformationProvider);
            }

            // Without gesture support or a near-field receiver, no extended press adjustment is
            // created.
            return null;
        }
        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeep ToneFrequency. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the inherited unlock beep frequency adjustment on the flagship as well.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepToneLevel. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep level adjustment, matching the frequency override.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepTone Enabled.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the enabled switch, so no part of the unlock beep is configurable here.
            return null;
        }
    }
}
