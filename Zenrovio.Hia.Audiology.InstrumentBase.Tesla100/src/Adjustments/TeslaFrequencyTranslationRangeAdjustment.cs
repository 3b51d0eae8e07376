/*
 * Supplies Tesla data to the inherited frequency translation range adjustment. It adds two
 * splitting-filter rows of nine values each, keyed 2500 and 3000, and gives index 4 as the column
 * the base class reads when finding the reflected splitting frequency.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaFrequencyTranslationRangeAdjustment : HIAFrequencyTranslationRangeAdjustment                                                                                                 
    {
        protected override void InitializeSplittingFilter()
        {
            _splittingFreqTranslation.Add(2500, new int[] { -60, -40, -40, -30, -3, 0, 0, 0, 0 });
            _splittingFreqTranslation.Add(3000, new int[] { -60, -40, -40, -40, -20, -3, 0, 0, 0 });
        }

        protected override int GetSplittingFreqValuesIndexToDetermineReflectSplittingFrequency()
        {
            return 4;
        }
    }
}
