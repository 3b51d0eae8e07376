/*
 * Answers taper and performance-string queries like the Narwhal high-end lookup, except that
 * adjustments listed in performanceStringTable get their stored strings.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Otter
{
    public class OtterHighEndTaperLookup : Narwhal.NarwhalHighEndTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            return base.GetAdjustmentTaper(adjustmentName);
        }
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // Table entries override the base list; the taper argument matters only on the
            // fallback path.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
