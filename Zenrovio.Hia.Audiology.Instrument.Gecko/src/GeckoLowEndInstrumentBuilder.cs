using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.Instrument.Gecko
{
    /// <summary>
    /// The GeckoLowEndInstrumentBuilder class to create Gecko LowEnd Instrument items directly or incrementally. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GeckoLowEndInstrumentBuilder : TopazThree6InstrumentBuilder
    {
        /// <summary>
        /// This method is for Create the SelfDiag Enable Adjustment For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag Enable Adjustment.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // Returning null means TopazThree6InstrumentBuilder's self-diagnostic enable
            // adjustment is not created for this tier. Callers of the hook must tolerate null.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Frequency Adjustment For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone Frequency Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            // No fail beep frequency adjustment is created, matching the enable hook.
            return null;
        }

        /// <summary>
        /// This method is for CreateSelfDiag PassBeepTone Frequency for LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone FrequencyAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            // The pass beep frequency is skipped likewise.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag FailBeepTone Enabled For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone EnabledAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            // The fail beep on/off switch has no adjustment, and the pass one below has none
            // either.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag PassBeepTone Enabled For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone EnabledAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeep ToneAlert For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepToneAlertAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            // The remaining alert and level hooks return null as well, so no self-diagnostic
            // setting is built for this tier.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeep ToneLevel For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepToneLevel.</returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneLevel For LowEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepToneLevel Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneAlert For LowEnd Instrument.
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
            // The tag "Gecko" is produced at compile time by nameof on this namespace's last
            // segment, so renaming the namespace changes it. When the instrument is not a Tatra100
            // TatraInstrument, the as cast passes null to the feature builder rather than
            // throwing.
            return new TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Gecko));
        }
    }
}
