/*
 * Builds the mid-level Gorilla instrument on the OpalTwo8 builder. The feedback-sensitivity and
 * fail-beep adjustments are plain new instances, and the AAD factory returns null. The
 * directionality-plus adjustment depends on BFIC, and dynamic directionality uses the Gorilla
 * switching-threshold adjustment. Tapers come from the mid-level taper lookup.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Gorilla
{
    [Obfuscation(ApplyToMembers = false, Exclude = true)]
    public class GorillaMidLevelInstrumentBuilder : OpalTwo8InstrumentBuilder
    {
        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        protected override HIAGenericFailBeepToneFrequency CreateHIAGenericFailBeepToneFrequency()
        {
            return new HIAGenericFailBeepToneFrequency();
        }

        protected override HIAGenericFailBeepToneLevel CreateHIAGenericFailBeepToneLevel()
        {
            return new HIAGenericFailBeepToneLevel();
        }

        protected override HIAGenericFailBeepToneEnabled CreateHIAGenericFailBeepToneEnabled()
        {
            return new HIAGenericFailBeepToneEnabled();
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            // Only definitions that declare HIAFeatureForBFIC get the NewParam variant; others get
            // null.
            if (definition.SupportsAudiologyFeature(AudiologyFeature.HIAFeatureForBFIC))
            {
                return new HIADirectionalityPlusAdjustmentNewParam();
            }
            return null;
        }

        /// <summary>
        /// Always returns the Gorilla subclass, whatever ai holds; that subclass ties the
        /// adjustment's position to DIRCTLDYN_MAIN_ATTACK_POWER_43.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return new Adjustments.GorillaDynDirSwitchingThresholds();
        }

        /// <summary>
        /// The mid-level lookup gives DynDirSwitchingThresholds three steps: -3, 1 and 5.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new GorillaMidLevelTaperLookup();
        }
    }
}
