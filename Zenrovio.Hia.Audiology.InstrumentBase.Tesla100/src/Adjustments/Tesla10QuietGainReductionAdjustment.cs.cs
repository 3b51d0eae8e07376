using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>Fitting Parameter class for selecting GR2 of the QGR adjustment</summary>
    public class Tesla10QuietGainReductionAdjustment : TeslaQuietGainReductionAdjustmentBase
    {
        /// <summary>Gets the LTASS offsets by position</summary>
        protected override double[] LTASSOffsets
        {
            get
            {
                // Two zero offsets, one per position, so neither position shifts the LTASS
                // reference.
                return new double[2];
            }
        }

        /// <summary>Gets the expansion ratios by position and band</summary>
        protected override double[][] ExpansionRatioByPosition
        {
            get
            {
                // The outer length comes from the product's position count, but only indices 0 and
                // 1 are filled. A count above 2 leaves null rows, and a count below 2 throws.
                var expansionRatioByBand = new double[this.NumberOfPositionsForThisProduct()][];
                // Position 0 uses a ratio of 1.0 in all 10 bands.
                expansionRatioByBand[0] = Enumerable.Repeat(1.0, 10).ToArray();
                // Position 1 uses 0.7 in every band of this 10-channel device.
                expansionRatioByBand[1] = Enumerable.Repeat(0.7, 10).ToArray();
                return expansionRatioByBand;
            }
        }

        /// <summary>Gets the expansion ratios by position and band for telecoil</summary>
        protected override double[][] TelecoilExpansionRatioByPosition
        {
            get
            {
                // The position count must be at least 2 here as well, or the index-1 assignment
                // throws.
                var expansionRatioByBand = new double[this.NumberOfPositionsForThisProduct()][];
                expansionRatioByBand[0] = Enumerable.Repeat(1.0, 10).ToArray();
                // Telecoil position 1 uses 0.4 in every band, compared with 0.7 for normal input.
                expansionRatioByBand[1] = Enumerable.Repeat(0.4, 10).ToArray();
                return expansionRatioByBand;
            }
        }
    }
}
