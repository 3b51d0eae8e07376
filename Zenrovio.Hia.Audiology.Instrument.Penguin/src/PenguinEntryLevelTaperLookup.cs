/*
 * Supplies entry-level tapers and display strings for named adjustments on this platform. It
 * overrides a fixed set of names and passes every other name to the inherited Narwhal lookup.
 * GetAdjustmentTaper returns two-value scalar tapers, and GetAdjustmentIndexedValueTaper returns
 * two-row tapers with one value per index. FillPerformanceStringList builds the On/Off labels for
 * MonauralNoiseReduction and caches them in the inherited performanceStringTable, which it shares
 * with the base class.
 */
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    /// <summary>
    /// Provides an Entry level gain adjustment taper lookup.
    /// </summary>
    public class PenguinEntryLevelTaperLookup : NarwhalEntryLevelTaperLookup
    {
        /// <summary>
        /// Matching is on the exact, case-sensitive name. Each case builds a new two-value Taper,
        /// and any unlisted name, including null, falls through to the base lookup.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnAboveTk":
                    return new Taper(new double[] { 0, -6 });
                case "MNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] { -.09, -0.17188 });
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] { .02169, .02169 });
                case "LTASSOffsets":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom":
                    return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_Custom":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_SlopeBelowTk_Ch1_Custom":
                    return new Taper(new double[] { 0, 0.29688 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                    return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil":
                    return new Taper(new double[] { 0, 0.29688 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_SlopeBelowTk_Ch1_music":
                    return new Taper(new double[] { 0, 0 });
                // This is the only case here where both values are the same nonzero number, so the
                // taper stays flat at -3.
                case "NR_TVCC_MinAttn":
                    return new Taper(new double[] { -3, -3 });
            }
            return base.GetAdjustmentTaper(adjustmentName);
        }

        /// <summary>
        /// If the name was filled before, the cached array is returned. Otherwise only
        /// MonauralNoiseReduction is built here, and every other name is handed to the base class.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array is sized from the taper's count. The MonauralNoiseReduction branch writes
            // slots 0 and 1, so it needs a taper with at least two values or the write throws.
            var strings = new string[taperForThisAdjustment.Count];

            if (adjustmentName == "MonauralNoiseReduction")
            {
                strings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AudiologyMonauralNoiseReductionOff);
                strings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AudiologyMonauralNoiseReductionOn);
                // Storing the labels in the shared table means the next call for this name returns
                // at the cache check above. That check also keeps Add from meeting a duplicate
                // key.
                performanceStringTable.Add(adjustmentName, strings);
                return performanceStringTable[adjustmentName];
            }

            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        /// <summary>
        /// Each case returns a new IndexedValueTaper made of two rows of per-index values. Unlisted
        /// names go to the inherited lookup.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                 // Both rows hold 24 entries: every entry is 1.0 in the first row and 0.7 in the
                 // second.
                 case "ExpansionRatio":
                     return new IndexedValueTaper(new double[][] {
                         Enumerable.Repeat(1.0, 24).ToArray(),
                         Enumerable.Repeat(0.7, 24).ToArray() });
                // The first row is flat at 1.00. The second row falls by frequency band, from 0.3
                // at 125 to 0.15 from 1250 up through 14000, giving 24 entries in step with the
                // labels.
                case "TelecoilExpansionRatio":
                    return new IndexedValueTaper(new double[][] {
                        Enumerable.Repeat(1.00, 24).ToArray(),
                        new double[] {
                            0.3, // 125
                            0.3, // 160
                            0.275, // 200
                            0.25, // 250
                            0.225, // 315
                            0.2, // 400
                            0.2, // 500
                            0.2, // 630
                            0.2, // 800
                            0.2, // 1000
                            
                            0.15, // 1250
                            0.15, // 1600
                            0.15, // 2000
                            0.15, // 2500
                            0.15, // 3150
                            0.15, // 4000
                            0.15, // 5000
                            0.15, // 6300
                            0.15, // 8000
                            0.15, // 9000
                            0.15, // 10000
                            0.15, // 11200
                            0.15, //12500
                            0.15, //14000
                        } }
                        );
                // These two MNR tapers use 16 entries per row rather than 24. Their two rows are
                // identical, so the value does not change across the taper.
                case "MNR_SNROffsetdB":
                    return new IndexedValueTaper(new double[][] {
                        Enumerable.Repeat(-2.78, 16).ToArray(),
                        Enumerable.Repeat(-2.78, 16).ToArray() });
                case "MNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new double[][] {
                        Enumerable.Repeat(-10.02, 16).ToArray(),
                        Enumerable.Repeat(-10.02, 16).ToArray() });
            }
            return base.GetAdjustmentIndexedValueTaper(adjustmentName);
        }
    }
}
