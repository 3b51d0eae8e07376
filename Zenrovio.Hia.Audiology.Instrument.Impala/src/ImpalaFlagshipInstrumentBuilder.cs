/*
 * Configures flagship Impala instruments on top of the OpalTwo16 builder. It swaps in the flagship
 * taper lookup, the Impala switching-thresholds and transition-step adjustments, Tatra
 * directionality and a plain FBC sensitivity adjustment, and returns null for the AAD-available
 * adjustment.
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
    public class ImpalaFlagshipInstrumentBuilder : OpalTwo16InstrumentBuilder
    {
        /// <summary>
        /// The returned lookup overrides the DynDirSwitchingThresholds and DynDirTransitionStep
        /// tapers and falls back to the OpalTwo16 lookup for every other name.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new ImpalaFlagshipTaperLookup();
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

        /// <summary>
        /// Only the flagship builder overrides the transition step; the high-end and mid-level
        /// builders keep their base versions.
        /// </summary>
        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return new ImpalaDirectionalTimeConstants();
        }
    }
}
