/*
 * Gives FeedbackCancellation a two-step taper of 0 and 1 with its own two translated labels, and
 * passes every other adjustment name to Destiny200TaperLookup. Label arrays are built on the first
 * request for a name and then served from the inherited performanceStringTable.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Reg = InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    ///     D200 Economy custom taper info
    /// </summary>
    internal class D200EconomyTaperLookup : Destiny200TaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            double[] taper = null;
            // This is an exact, case-sensitive string match, and any other name gets the base
            // taper.
            if (adjustmentName == "FeedbackCancellation")
            {
                taper = new double[] { 0, 1 };
                return new Taper(taper);
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // On a cache hit the stored array comes back and the taper argument is not read.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The length comes from the taper's Count, which must be at least 2 here because
            // indexes 0 and 1 are written.
            var performanceStringValues = new string[taperForThisAdjustment.Count];

            if (adjustmentName == "FeedbackCancellation")
            {
                performanceStringValues[0] = AudiologyTranslator.GetString(Reg.ReductionSlightlyLessAggressive);
                performanceStringValues[1] = AudiologyTranslator.GetString(Reg.ReductionGreater);
                performanceStringTable.Add(adjustmentName, performanceStringValues);
                return performanceStringTable[adjustmentName];
            }

            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
