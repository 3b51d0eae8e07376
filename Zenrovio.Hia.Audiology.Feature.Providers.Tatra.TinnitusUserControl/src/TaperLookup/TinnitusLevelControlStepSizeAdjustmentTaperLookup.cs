/*
 * Supplies the two-position taper for the tinnitus level control step size, with values 2 and 4,
 * translated labels for each position, and no named tapers. Every member is virtual, so a derived
 * lookup can change the taper or the labels. The feature provider base creates this lookup through
 * an overridable factory method.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStrings = InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup
{
    public class TinnitusLevelControlStepSizeAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>, ITaperLookup<TinnitusLevelControlStepSize> where I : IAudiologyInstrument
    {
        public TinnitusLevelControlStepSizeAdjustmentTaperLookup(I instrument) : base(instrument)
        {
        }

        public virtual Taper GetAdjustmentTaper(TinnitusLevelControlStepSize adjustment)
        {
            var tapering = new Taper(new List<double> { 2, 4 });

            return tapering;
        }

        public virtual string[] FillPerformanceStringList(TinnitusLevelControlStepSize adjustment, Taper taper)
        {
            // The array has one slot per taper position, so adding a taper value means adding a
            // label at the same index.
            string[] performanceStrings = new string[2];

            //"2dB" or "4dB"
            performanceStrings[0] = AudiologyTranslator.GetString(InspireStrings.DB2);
            performanceStrings[1] = AudiologyTranslator.GetString(InspireStrings.DB4);
            return performanceStrings;
        }

        public virtual Taper GetNamedAdjustmentTaper(TinnitusLevelControlStepSize adjustment, string name)
        {
            return null;
        }
    }
}
