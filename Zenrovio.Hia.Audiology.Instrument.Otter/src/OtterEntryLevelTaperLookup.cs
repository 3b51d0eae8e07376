/*
 * Answers taper and performance-string queries like the Narwhal entry-level lookup, except that
 * adjustments listed in performanceStringTable get their stored strings.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Otter
{
    public class OtterEntryLevelTaperLookup: Narwhal.NarwhalEntryLevelTaperLookup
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
