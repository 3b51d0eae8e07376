/*
 * Supplies a Walleye low-end instrument builder that reuses the Unicorn low-end builder and
 * differs only in the taper lookup it hands out. That lookup returns its own tapers for a fixed
 * set of adjustment names and defers every other name to the Unicorn lookup.
 */
using System.Linq;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Unicorn;

namespace Zenrovio.Hia.Audiology.Instrument.Walleye
{
    /// <summary>
    /// This is the top-level class for the Walleye Low End Instrument Builder DLL.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class WalleyeLowEndInstrumentBuilder : UnicornLowEndInstrumentBuilder
    {
        /// <summary>
        /// Builds a fresh lookup on each call, so no lookup state is shared between callers through
        /// the builder.
        /// </summary>
        public override Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
        {
            return new WalleyeLowEndTaperLookup();
        }

        /// <summary>
        /// Adds nothing to the base behaviour; it only forwards both arguments.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            Definition.AudiologyInstrumentConfig audiologyInstrumentConfig, InstrumentBase.Hia.HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
        }
    }

    public class WalleyeLowEndTaperLookup : UnicornLowEndTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names match exactly and case-sensitively; any unlisted name, null included, falls to
            // the default branch. MNR and BNR names for the same channel share one taper, and the
            // Ch1 values are smaller in magnitude than Ch0 (−4 against −6, 0.8 against 1.2).
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch0":
                case "BNR_AHL_MaxAttnBelowTk_Ch0":
                    // Each call builds a new Taper from a new array rather than returning a shared
                    // instance.
                    return new Taper(new double[] { 0, -6 });


                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    return new Taper(new double[] { 0, -4 });

                case "MNR_AHL_SlopeBelowTk_Ch0":
                case "BNR_AHL_SlopeBelowTk_Ch0":
                    return new Taper(new double[] { 0, 1.2 });

                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new double[] { 0, 0.8 });

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            if (adjustmentName == "ExpansionRatio")
            {
                // Two rows of 24 entries each: the first is all 1.0 and the second is all 0.6.
                return new IndexedValueTaper(new double[][] { Enumerable.Repeat(1.0, 24).ToArray(), Enumerable.Repeat(0.6, 24).ToArray() });
            }
            // Every other name, null included, is answered by the Unicorn lookup.
            return base.GetAdjustmentIndexedValueTaper(adjustmentName);
        } 

        /// <summary>
        /// Returns the base result unchanged.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
