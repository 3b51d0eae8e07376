/*
 * Flagship counterpart of the entry-level QuokkaPlus lookup: the same four adjustment names in the
 * same two pairs, but with five-point tapers, and every other name passed on to the Python
 * flagship lookup.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{
    public class QuokkaPlusFlagshipTaperLookup : PythonFlagshipTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                //moderate reduction of attenuation by 4 dB
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    {
                        // Five points: the first two match the entry-level taper's 0.0 and -2.0,
                        // the third and fourth both hold -4.0, and the last is -6.0.
                        return new Taper(
                            new List<double>
                            {
                                0.0, -2.0, -4.0, -4.0, -6.0
                            });
                    }
                //moderate reduction of attenuation by 1.2 dB/oct
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    {
                        // Five points that track the attenuation taper, each being -0.2 times its
                        // counterpart: -2.0 gives 0.4, -4.0 gives 0.8 (held for two points) and
                        // -6.0 gives 1.2.
                        return new Taper(
                            new List<double>
                            {
                                0.0, 0.4, 0.8, 0.8, 1.2
                            });
                    }
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
