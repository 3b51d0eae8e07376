/*
 * Supplies a three-level quiet gain reduction setting to the shared base class: zero offsets, and
 * one expansion ratio per level, with telecoil ratios falling faster than normal ones.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments {
    public class Tesla20QuietGainReductionAdjustment : TeslaQuietGainReductionAdjustmentBase {
        protected override double[] LTASSOffsets {
            get { return new double[] { 0, 0, 0 }; }
        }

        protected override double[][] ExpansionRatioByPosition {
            get {
                // The outer length comes from NumberOfPositionsForThisProduct(), but only indexes
                // 0 to 2 are filled, so the product needs at least three positions.
                double[][] ratios = new double[this.NumberOfPositionsForThisProduct()][];
                ratios[0] = Enumerable.Repeat(1.0, 20).ToArray(); //level 1
                ratios[1] = Enumerable.Repeat(0.85, 20).ToArray(); //level 2
                ratios[2] = Enumerable.Repeat(0.7, 20).ToArray(); //level 3
                return ratios;
            }

        }

        /// <summary>
        /// Telecoil drops to 0.4 at level 3, compared with 0.7 on the normal path.
        /// </summary>
        protected override double[][] TelecoilExpansionRatioByPosition {
            get {
                double[][] ratios = new double[this.NumberOfPositionsForThisProduct()][];
                ratios[0] = Enumerable.Repeat(1.0, 20).ToArray(); //level 1
                ratios[1] = Enumerable.Repeat(0.7, 20).ToArray(); //level 2
                ratios[2] = Enumerable.Repeat(0.4, 20).ToArray(); //level 3
                return ratios;
            }
        }
    }
}
