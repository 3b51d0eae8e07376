/*
 * Finds and clears frequency translation settings left non-zero on disabled memories of
 * IsOpalOneProductFamily instruments. ErrorExists scans each disabled memory for a non-zero gain,
 * enabled or range position. FixProblem sets all three to 0 internally on every disabled memory,
 * whether or not they were non-zero.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForFrequencyTranslationParameters : IFeatureFixService
    {
        readonly IAudiologyInstrument _instrument;

        public FeatureFixForFrequencyTranslationParameters(IAudiologyInstrument instrument)
        {
            _instrument = instrument;
        }

        public bool ErrorExists
        {
            get
            {
                // Other product families always report no error here, but FixProblem itself
                // repeats no family check.
                if (!_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalOneProductFamily())
                    return false;

                var disabledMemories = _instrument.Memories.Where(m => !m.Enabled);

                foreach (var mem in disabledMemories)
                {
                    var ftGainAdj = mem.Adjustments[HIAAdjustmentType.FrequencyTranslationGain];
                    var ftEnabledAdj = mem.Adjustments[HIAAdjustmentType.FrequencyTranslationEnabled];
                    var ftRangeAdj = mem.Adjustments[HIAAdjustmentType.FrequencyTranslationRange];

                    // && binds tighter than ||, so each adjustment is tested only when it is
                    // present, and a missing one counts as zero. One non-zero position in any
                    // disabled memory ends the scan with true.
                    if (ftGainAdj != null && ftGainAdj.Position != 0 ||
                        ftEnabledAdj != null && ftEnabledAdj.Position != 0 ||
                        ftRangeAdj != null && ftRangeAdj.Position != 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public void FixProblem()
        {
            var disabledMemories = _instrument.Memories.Where(m => !m.Enabled);

            foreach (var mem in disabledMemories)
            {
                // Adjustments missing from a memory are skipped. Present ones are cast to
                // HIAAdjustmentBase to reach SetPositionInternally, which writes the position
                // without going through the public setter.
                if (mem.Adjustments[HIAAdjustmentType.FrequencyTranslationEnabled] != null)
                    ((HIAAdjustmentBase)mem.Adjustments[HIAAdjustmentType.FrequencyTranslationEnabled]).SetPositionInternally(0);

                if (mem.Adjustments[HIAAdjustmentType.FrequencyTranslationGain] != null)
                    ((HIAAdjustmentBase)mem.Adjustments[HIAAdjustmentType.FrequencyTranslationGain]).SetPositionInternally(0);

                if (mem.Adjustments[HIAAdjustmentType.FrequencyTranslationRange] != null)
                    ((HIAAdjustmentBase)mem.Adjustments[HIAAdjustmentType.FrequencyTranslationRange]).SetPositionInternally(0);
            }
        }
    }
}
