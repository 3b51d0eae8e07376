/*
 * Derives the Newt flagship builder from the Kudu flagship builder and changes only two protected
 * creation overrides, which return null rather than a DynDir switching-thresholds or
 * transition-step adjustment.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Newt
{
    using System.Reflection;
    using Kudu;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NewtFlagshipInstrumentBuilder : KuduFlagshipInstrumentBuilder
    {
        #region Protected Methods
        protected override HIADynDirSwitchingThresholds
            CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            // Returns null for every instrument, since ai is never read.
            return null;
        }

        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return null;
        }
        #endregion

        #region Constructors
        public NewtFlagshipInstrumentBuilder()
        {
        }
        #endregion
    }
}
