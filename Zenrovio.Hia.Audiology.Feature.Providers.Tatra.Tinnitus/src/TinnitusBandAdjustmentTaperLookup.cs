using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    /// <summary>
    /// Maps a tinnitus band level adjustment to its value scale; no display labels or named curves
    /// are supplied for it.
    /// </summary>
    internal class TinnitusBandAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>, ITaperLookup<HIATinnitusBandAdjustment> where I : IAudiologyInstrument
    {
        /// <summary>
        /// Constructor for a TinnitusBandAdjustmentTaperLookup
        /// </summary>
        /// <param name="instrument">Instrument used for the TinnitusBandAdjustmentTaperLookup</param>
        public TinnitusBandAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Function to get the taper for the provided adjustment
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <returns>The taper for the provided adjustment</returns>
        public Taper GetAdjustmentTaper(HIATinnitusBandAdjustment adjustment)
        {
            // Eighty-one steps going down by one from 0 to -80, so step n holds the value -n; for
            // example step 12 gives -12 and the last step, 80, gives -80.
            return new Taper(new double[] { 0, -1, -2, -3, -4, -5, -6, -7, -8, -9, -10, -11, -12, -13, -14, -15, -16, -17, -18, -19, -20, -21, -22, -23, -24, -25, -26, -27, -28, -29, -30, -31, -32, -33, -34, -35, -36, -37, -38, -39, -40, -41, -42, -43, -44, -45, -46, -47, -48, -49, -50, -51, -52, -53, -54, -55, -56, -57, -58, -59, -60, -61, -62, -63, -64, -65, -66, -67, -68, -69, -70, -71, -72, -73, -74, -75, -76, -77, -78, -79, -80 });
        }

        /// <summary>
        /// Function to fill the performance string list for the provided adjustment and taper
        /// </summary>
        /// <param name="adjustment">Adjustment to get performance string list for</param>
        /// <param name="taper">Taper for the provided adjustment</param>
        /// <returns>Performance string list for the provided adjustment and taper</returns>
        public string[] FillPerformanceStringList(HIATinnitusBandAdjustment adjustment, Taper taper)
        {
            // An empty label list rather than null, so the steps carry no text of their own.
            return new string[0];
        }

        /// <summary>
        /// Function to get a named taper scaling curve
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <param name="name">Name of taper scaling curve</param>
        /// <returns>Taper scaling factor for the provided adjustment and name</returns>
        public Taper GetNamedAdjustmentTaper(HIATinnitusBandAdjustment adjustment, string name)
        {
            // No named curves exist for band level, so every name gives null.
            return null;
        }
    }
}
