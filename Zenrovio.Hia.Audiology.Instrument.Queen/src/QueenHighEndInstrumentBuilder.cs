using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <summary>
    /// This class is responsible for creating a ear level (instance of <see cref="AudiologyHearingAid"/>) for a High End Queen PA instrument
    /// based on the given instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QueenHighEndInstrumentBuilder : PigHighEndInstrumentBuilder
    {
        /// <summary>
        /// Gets the queen highend taper lookup.
        /// </summary>
        /// <returns>The queen highend taper lookup.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Returns the three-step high end taper.
            return new QueenHighEndTaperLookup();
        }

        /// <summary>
        /// Creates the adjustment for a display item's gesture rocker short press per the provided instrument.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The adjustment for gesture rocker short press or null.</returns>
        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            // Gestures are enabled only when the circuit supports gesture messages and the device
            // uses a near-field receiver.
            bool isGestureEventSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.GestureMsg);
            bool isNfmiMode = ai.IsNFMIReceiver();
            // The single ear style tuning flag is read even when the result is discarded by the
            // null return.
            var txShortPressInformationProvider = new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress, ai.Has(AudiologyFeature.ContextualUI));

            if (isGestureEventSupported && isNfmiMode)
            {
                // Short press maps to the rocker up gesture.
                return new TeslaGestureRockerShortPress(txShortPressInformationProvider);
            }

            // Null leaves the short press adjustment out for devices lacking either condition.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for a display item's gesture rocker extended press per the provided instrument.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The adjustment for gesture rocker extended press or null.</returns>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            // Same two-condition check as the short press, so the pair stays consistent.
            bool isGestureEventSupported = ai.Definition.SupportsCircuitFeature(CircuitFeatures.GestureMsg);
            bool isNfmiMode = ai.IsNFMIReceiver();

            if (isGestureEventSupported && isNfmiMode)
            {
                // Extended press maps to the rocker middle gesture.
                var txExtendedPressInformationProvider = new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerTxExtendedPress, ai.Has(AudiologyFeature.ContextualUI));
                return new TeslaGestureRockerExtendedPress(txExtendedPressInformationProvider);
            }

            // Null when gesture messages or the near-field receiver are unavailable.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeep ToneFrequency. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the inherited unlock beep frequency.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepToneLevel. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the inherited unlock beep level.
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
