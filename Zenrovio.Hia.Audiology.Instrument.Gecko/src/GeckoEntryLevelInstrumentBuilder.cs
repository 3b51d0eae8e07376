using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.Instrument.Gecko
{
    /// <summary>
    /// The GeckoEntryLevelInstrumentBuilder class to create Gecko Entry Level Instrument items directly or incrementally. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GeckoEntryLevelInstrumentBuilder : TopazThree4InstrumentBuilder
    {
        /// <summary>
        /// This method is for Create the SelfDiag Enable Adjustment For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag Enable Adjustment.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // Returning null instead of the inherited adjustment means this tier gets no
            // self-diagnostic enable adjustment. Any caller of this hook has to cope with a null
            // result.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Frequency Adjustment For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone Frequency Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            // No fail beep frequency adjustment is made either, in keeping with the enable hook
            // above.
            return null;
        }

        /// <summary>
        /// This method is for CreateSelfDiag PassBeepTone Frequency for Entry Level Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone FrequencyAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            // The pass beep frequency is left out the same way.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag FailBeepTone Enabled For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone EnabledAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            // Neither the fail beep nor the pass beep gets its own on/off adjustment.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag PassBeepTone Enabled For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone EnabledAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeep ToneAlert For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepToneAlertAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            // This alert hook and the level and alert hooks below follow the same rule: all nine
            // self-diagnostic hooks in this class return null.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeep ToneLevel For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepToneLevel.</returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneLevel For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepToneLevel Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneAlert For EntryLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepToneAlertAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
        {
            return null;
        }

        /// <summary>
        /// Creates the feature builder
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns>The Tatra instrument Feature builder.</returns>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // nameof(Gecko) resolves at compile time to the last segment of this namespace, so the
            // tag is "Gecko". Renaming the namespace renames the tag. The as cast gives null
            // rather than throwing when the instrument is not a Tatra100 TatraInstrument, and that
            // null is passed on to the feature builder.
            return new TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Gecko));
        }
    }
}
