/*
 * Configures high-end Impala instruments on top of the OpalTwo12 builder, using the Impala
 * switching-thresholds adjustment, Tatra directionality, a plain FBC sensitivity adjustment and
 * the high-end taper lookup, and returning null for the AAD-available adjustment.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Impala.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Impala
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ImpalaHighEndInstrumentBuilder : OpalTwo12InstrumentBuilder
    {
        /// <summary>
        /// Unlike the flagship builder, the transition step adjustment and its taper are left to
        /// the OpalTwo12 base classes.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new ImpalaHighEndTaperLookup();
        }

        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return new ImpalaDynDirSwitchingThresholds();
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new TatraDirectionalityAdjustment();
        }

        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }
    }
}
