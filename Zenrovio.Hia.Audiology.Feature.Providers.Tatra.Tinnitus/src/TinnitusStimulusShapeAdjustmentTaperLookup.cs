using System.Text;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    /// <summary>
    /// Maps the tinnitus sound shape adjustment to four steps and their display labels.
    /// </summary>
    internal class TinnitusStimulusShapeAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>, ITaperLookup<HIATinnitusStimulusShapeAdjustment> where I : IAudiologyInstrument
    {
        /// <summary>
        /// Constructor for a TinnitusStimulusShapeAdjustmentTaperLookup
        /// </summary>
        /// <param name="instrument">Instrument used for the TinnitusStimulusShapeAdjustmentTaperLookup</param>
        public TinnitusStimulusShapeAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Function to fill the performance string list for the provided adjustment and taper
        /// </summary>
        /// <param name="adjustment">Adjustment to get performance string list for</param>
        /// <param name="taper">Taper for the provided adjustment</param>
        /// <returns>Performance string list for the provided adjustment and taper</returns>
        public string[] FillPerformanceStringList(HIATinnitusStimulusShapeAdjustment adjustment, Taper taper)
        {
            string[] performanceStrings = new string[4];
            // The labels are not in key order: step 1 shows ShapeType2 and step 2 shows
            // ShapeType1. Each label must stay at the same index as the taper value it names.
            performanceStrings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusShapeType0);
            performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusShapeType2);
            performanceStrings[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusShapeType1);
            performanceStrings[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusShapeType3);
            return performanceStrings;
        }

        /// <summary>
        /// Function to get the taper for the provided adjustment
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <returns>The taper for the provided adjustment</returns>
        public Taper GetAdjustmentTaper(HIATinnitusStimulusShapeAdjustment adjustment)
        {
            // Four steps with values 0 to 3, one for each label above; the two arrays must keep
            // the same length.
            return new Taper(new double[] { 0, 1, 2, 3 });
        }

        /// <summary>
        /// Function to get a named taper scaling curve
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <param name="name">Name of taper scaling curve</param>
        /// <returns>Taper scaling factor for the provided adjustment and name</returns>
        public Taper GetNamedAdjustmentTaper(HIATinnitusStimulusShapeAdjustment adjustment, string name)
        {
            // No named curves exist for sound shape, so every name gives null.
            return null;
        }
    }
}
