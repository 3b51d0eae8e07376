using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;

namespace Zenrovio.Hia.Audiology.Instrument.Gecko
{
    /// <summary>
    /// The GeckoMidLevelInstrumentBuilder class to create Gecko MidLevel Instrument items directly or incrementally. 
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GeckoMidLevelInstrumentBuilder : TopazThree8InstrumentBuilder
    {
        /// <summary>
        /// This method is for Create the SelfDiag Enable Adjustment For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag EndabEnable Adjustment.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            // This override returns null in place of the self-diagnostic enable adjustment from
            // TopazThree8InstrumentBuilder. Anything calling this hook must handle null.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Frequency Adjustment For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone Frequency Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            // The fail beep frequency is given no adjustment, in line with the enable hook.
            return null;
        }

        /// <summary>
        /// This method is for CreateSelfDiag PassBeepTone Frequency for Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepTone FrequencyAdjustment.</returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            // The pass beep frequency is left out in the same manner.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag FailBeepTone Enabled For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag Beep FailToneEnabled Adjustment.</returns>
        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            // Neither the fail beep nor, below, the pass beep gets an on/off adjustment.
            return null;
        }

        /// <summary>
        /// This method is for Create SelfDiag PassBeepTone Enabled For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeep ToneEnabled Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag FailBeepToneAlert For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag BeepToneAlertAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            // The alert and level hooks from here on also return null, so all nine self-diagnostic
            // hooks are empty for this tier.
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag Fail BeepTone Level For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag FailBeepTone LevelAdjustment.</returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneLevel For Gecko MidLevel Instrument.
        /// </summary>
        /// <returns>SelfDiag PassBeepToneLevel Adjustment.</returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// This method is for Create the SelfDiag PassBeepToneAlert For Gecko MidLevel Instrument.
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
            // nameof(Gecko) is fixed at compile time from the last segment of this namespace and
            // yields "Gecko". A namespace rename changes the tag. If the instrument is not a
            // Tatra100 TatraInstrument, the as cast gives null, which reaches the feature builder
            // with no exception here.
            return new TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Gecko));
        }
    }
}
