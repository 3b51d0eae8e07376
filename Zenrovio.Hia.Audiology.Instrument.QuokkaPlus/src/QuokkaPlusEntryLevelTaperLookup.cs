/*
 * Replaces the Python entry-level taper for four adjustments, in MNR/BNR pairs that share one
 * taper. Every other name, including null (a C# string switch matches no case for null), goes to
 * the base lookup.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{
    public class QuokkaPlusEntryLevelTaperLookup : PythonEntryLevelTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                //moderate reduction of attenuation by 2 dB
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    {
                        // Two points, 0.0 then -2.0. A new list and Taper are built on every call,
                        // so no two callers share an instance.
                        return new Taper(
                            new List<double>
                            {
                                0.0, -2.0
                            });
                    }
                //moderate reduction of attenuation by 0.4 dB/oct
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    {
                        // Two points, 0.0 then 0.4. Each point is -0.2 times the matching
                        // attenuation point (-2.0 gives 0.4).
                        return new Taper(
                            new List<double>
                            {
                                0.0, 0.4
                            });
                    }
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
