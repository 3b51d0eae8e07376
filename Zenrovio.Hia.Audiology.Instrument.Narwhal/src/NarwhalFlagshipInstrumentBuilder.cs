/*
 * Configures the flagship Narwhal builder on top of the Koala flagship one. It returns the Narwhal
 * flagship taper lookup and creates its own quiet gain reduction adjustment. It also overrides
 * three directional adjustment factories: two always return null, and one returns an adjustment
 * only when the instrument's definition reports a particular audiology feature.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NarwhalFlagshipInstrumentBuilder : KoalaFlagshipInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new NarwhalFlagshipTaperLookup();
        }

        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADynDirSwitchingThresholds CreateDirectionalSwitchingAdjustment(IAudiologyInstrument ai)
        {
            // The check reads each instrument's definition, so one builder yields the switching
            // adjustment for some instruments and null for others.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux))
            {
                return new TeslaGen2DirectionalSwitching();
            }
            return null;
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new TeslaGen224QuietGainReductionAdjustment();
        }


    }
}
