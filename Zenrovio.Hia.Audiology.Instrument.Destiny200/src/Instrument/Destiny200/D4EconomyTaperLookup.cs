/*
 * Adds two-step tapers for ThresholdSpectrumType (0 and 15) and FeedbackCancellation (0 and 1),
 * each with two translated labels, and hands every other adjustment name to Destiny200TaperLookup.
 * Labels are made once per name and then read from the inherited performanceStringTable.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Reg = InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    ///     D4 Economy custom taper info
    /// </summary>
    internal class D4EconomyTaperLookup : Destiny200TaperLookup
    {
        #region Methods

        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            double[] taper = null;
            // Names are matched exactly, and every call builds a fresh Taper.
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
            // A cached array is returned without looking at the taper argument.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The length comes from the taper's Count. Both handled cases write indexes 0 and 1,
            // so Count must be at least 2 for them.
            var performanceStringValues = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                case "ThresholdSpectrumType":
                    performanceStringValues[0] = AudiologyTranslator.GetString(Reg.CFch);
                    performanceStringValues[1] = AudiologyTranslator.GetString(Reg.CFdg);

                    // The array is stored under the name, so the next call for that name takes the
                    // cache branch above.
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
