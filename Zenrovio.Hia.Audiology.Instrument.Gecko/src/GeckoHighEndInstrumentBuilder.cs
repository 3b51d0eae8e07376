using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.Instrument.Gecko
{
    /// <summary>
    /// The GeckoHighEndInstrumentBuilder class to create Gecko HighEnd Instrument items directly or incrementally. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GeckoHighEndInstrumentBuilder : TopazThree12InstrumentBuilder
    {
        /// <summary>
        /// This method is for Create the SelfDiag Enable Adjustment For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag EndabEnable Adjustment.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // Null replaces the self-diagnostic enable adjustment inherited from
            // TopazThree12InstrumentBuilder. Code calling this hook must handle a null result.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Frequency Adjustment For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone Frequency Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            // The fail beep frequency has no adjustment, consistent with the enable hook.
            return null;
        }

        /// <summary>
        /// This method is for CreateSelfDiag PassBeepTone Frequency for Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone FrequencyAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            // The pass beep frequency is omitted in the same way.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag FailBeepTone Enabled For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag Beep FailToneEnabled Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            // No on/off adjustment is produced for the fail beep, nor for the pass beep below.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag PassBeepTone Enabled For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeep ToneEnabled Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeepToneAlert For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag BeepToneAlertAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            // The alert and level hooks that follow also return null, leaving all nine
            // self-diagnostic hooks empty for this tier.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Level For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone LevelAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneLevel For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepToneLevel Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneAlert For Gecko HighEnd Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone Alert Adjustment.</returns>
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
            // nameof(Gecko) is evaluated at compile time from the last part of this namespace,
            // giving the tag "Gecko". Renaming the namespace renames the tag. A non-Tatra100
            // instrument makes the as cast yield null, which is passed to the feature builder
            // without an exception at this point.
            return new TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Gecko));
        }
    }   
}
