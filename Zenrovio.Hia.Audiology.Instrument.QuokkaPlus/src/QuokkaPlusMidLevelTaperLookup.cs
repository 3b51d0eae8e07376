/*
 * Maps adjustment names to taper ranges for this device's mid-level fitting, overriding four
 * channel-1 names and deferring all others to the base lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{
    public class QuokkaPlusMidLevelTaperLookup : PythonMidLevelTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Each MNR name shares its taper with the matching BNR name; for example, both max
            // attenuation names get 0.0 to -4.0.
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                {
                    return new Taper(new[] { 0.0, -4.0 });
                }
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                {
                    return new Taper(new[] { 0.0, 0.8 });
                }
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
