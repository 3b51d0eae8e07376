/*
 * Supplies per-position, per-channel expansion ratios for a 24-channel quiet gain reduction: one
 * table for normal input, one for telecoil, and zero LTASS offsets. Each getter builds fresh
 * arrays on every read, so a caller that edits a returned table does not change what the next read
 * returns.
 */
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class Tesla24QuietGainReductionAdjustment : TeslaQuietGainReductionAdjustmentBase
    {
        protected override double[] LTASSOffsets => new[] { 0.0, 0, 0, 0, 0 };

        protected override double[][] ExpansionRatioByPosition
        {
            get
            {
                // Rows 0 to 4 are assigned, so NumberOfPositionsForThisProduct must return at
                // least five. Any rows past index 4 stay null.
                var ratios = new double[NumberOfPositionsForThisProduct()][];
                // Each row holds 24 values, one per channel. Across positions the ratio steps down
                // from 1.0 at position 0 to 0.40 at position 4.
                ratios[0] = Enumerable.Repeat(1.0, 24).ToArray();
                ratios[1] = Enumerable.Repeat(0.85, 24).ToArray();
                ratios[2] = Enumerable.Repeat(0.70, 24).ToArray();
                ratios[3] = Enumerable.Repeat(0.60, 24).ToArray();
                ratios[4] = Enumerable.Repeat(0.40, 24).ToArray();
                return ratios;
            }
        }

        protected override double[][] TelecoilExpansionRatioByPosition
        {
            get
            {
                // The telecoil rows fall faster than the normal rows: 0.70 versus 0.85 at position
                // 1, and 0.30 versus 0.60 at position 3.
                var ratios = new double[NumberOfPositionsForThisProduct()][];
                ratios[0] = Enumerable.Repeat(1.0, 24).ToArray();
                ratios[1] = Enumerable.Repeat(0.70, 24).ToArray();
                ratios[2] = Enumerable.Repeat(0.40, 24).ToArray();
                ratios[3] = Enumerable.Repeat(0.30, 24).ToArray();
                // Only this row varies by channel. It is 0.3 for channels 1 and 2, drops by 0.025
                // per channel to 0.2 at channel 6, holds 0.2 through channel 10, and is 0.15 from
                // channel 11 to 24.
                ratios[4] = new[]
                {
                    0.3, 0.3, 0.275, 0.25, 0.225, 0.2, 0.2, 0.2, 0.2, 0.2, /* ch 1-10 */
                    0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, /* ch 11-20 */
                    0.15, 0.15, 0.15, 0.15                                      /* ch 21-24 */
                };
                return ratios;
            }
        }
    }
}
