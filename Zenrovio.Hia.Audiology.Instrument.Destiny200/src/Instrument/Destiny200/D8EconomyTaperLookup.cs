/*
 * Adds two-position tapers for ThresholdSpectrumType (0 and 15) and FeedbackCancellation (0 and
 * 1), each with two translated labels, and sends every other adjustment name to
 * Destiny200TaperLookup. Each label array is built once and then returned from the inherited
 * performanceStringTable.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Reg = InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    ///     D8 Economy custom taper info
    /// </summary>
    internal class D8EconomyTaperLookup : Destiny200TaperLookup
    {
        #region Methods

        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            double[] taper = null;
            // The switch matches names exactly and builds a new Taper on each call.
            switch (adjustmentName)
            {
                case "ThresholdSpectrumType":
                    taper = new double[] { 0, 15 };
                    return new Taper(taper);

                case "FeedbackCancellation":
                    taper = new double[] { 0, 1 };
                    return new Taper(taper);

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A stored array is returned as is, and the taper argument is then unused.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array is sized by the taper's Count. Both handled names write indexes 0 and 1,
            // so their tapers need a Count of at least 2.
            var performanceStringValues = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                case "ThresholdSpectrumType":
                    performanceStringValues[0] = AudiologyTranslator.GetString(Reg.CFch);
                    performanceStringValues[1] = AudiologyTranslator.GetString(Reg.CFdg);

                    // Adding the array under the name makes later calls for it return early from
                    // the cache check.
                    performanceStringTable.Add(adjustmentName, performanceStringValues);
                    return performanceStringTable[adjustmentName];

                case "FeedbackCancellation":
                    performanceStringValues[0] = AudiologyTranslator.GetString(Reg.ReductionSlightlyLessAggressive);
                    performanceStringValues[1] = AudiologyTranslator.GetString(Reg.ReductionGreater);

                    performanceStringTable.Add(adjustmentName, performanceStringValues);
                    return performanceStringTable[adjustmentName];

                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        #endregion
    }
}
