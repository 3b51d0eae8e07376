using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.Instrument.Gecko
{
    /// <summary>
    /// The GeckoFlagshipInstrumentBuilder class to create Gecko Flagship Instrument items directly or incrementally. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GeckoFlagshipInstrumentBuilder : TopazThree16InstrumentBuilder
    {
        /// <summary>
        /// This method is for Create the SelfDiag Enable Adjustment For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag Enable Adjustment.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // Overriding with null drops the self-diagnostic enable adjustment that
            // TopazThree16InstrumentBuilder would otherwise supply. Callers of this hook must
            // accept null.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Frequency Adjustment For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone Frequency Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            // The fail beep frequency gets no adjustment, matching the enable hook.
            return null;
        }

        /// <summary>
        /// This method is for CreateSelfDiag PassBeepTone Frequency for Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone FrequencyAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            // The pass beep frequency is dropped the same way.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag FailBeepTone Enabled For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag Beep Tone Enabled Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            // Both beep on/off switches are left without adjustments, this one and the pass one
            // below.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag PassBeepTone Enabled For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag Beep Tone Enabled Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeep ToneAlert For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepToneAlertAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            // Alert and level hooks for fail and pass also return null, so every self-diagnostic
            // setting in this builder is absent.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeepToneLevel For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepToneLevel.</returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneLevel For Flagship Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepToneLevel Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneAlert For Flagship Instrument.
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
            // The tag "Gecko" comes from nameof on this namespace's last segment and is fixed at
            // compile time, so a namespace rename changes it. If the instrument is not a Tatra100
            // TatraInstrument, the as cast hands null to the feature builder instead of throwing
            // here.
            return new TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Gecko));
        }
    }
}
