using Zenrovio.Hia.Audiology.Instrument.Impala;

namespace Zenrovio.Hia.Audiology.Instrument.Ibex
{
    /// <summary>
    /// Taper lookup for the Ibex Flagship instrument
    /// </summary>
    public class IbexFlagshipTaperLookup : ImpalaFlagshipTaperLookup
    {
        /// <summary>
        /// Retrieves a particular taper based on the adjustmentName. 
        /// </summary>
        /// <param name="adjustmentName">Name of the Adjustment</param>
        /// <returns>taper value for the corresponding adjustment</returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names are matched exactly and case-sensitively. A null name matches no case and
            // falls through to the base lookup.
            switch (adjustmentName)
            {
                case "AHLPerLevelMandarin":
                    // This is a five-point taper, and a new array and Taper are built on every
                    // call.
                    return new Taper(
                        new[]
                        {
                            0.0, -0.1875, -0.242, -0.3125, -0.625
                        });

                // This is the non-Mandarin variant and also has five points. Its values differ
                // from the Mandarin row.
                case "AHLPerLevel":
                    return new Taper(
new[]
                        {
                            -1, -.17, -.22, -.28, -.57
                        });

            }

            // Every other adjustment name keeps the Impala Flagship taper.
            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
