/*
 * Lion's high-end taper lookup over the Koala one. It uses the Turing lowest volume-control taper
 * value and gives four volume-control names a fixed taper; any other name is left to the base
 * lookup.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Lion
{
    public class LionHighEndTaperLookup : Koala.KoalaHighEndTaperLookup
    {
        protected override int LowestVCTaperValueIndB => InstrumentBase.Turing100.TuringTaperHelper.LowestVCTaperValueIndB;

        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Any of the four names, compared exactly and case-sensitively, gets a new taper of
            // eleven values from 10 to -10 in steps of 2, with 0 at index 5. Null goes to the
            // base.
            if (adjustmentName == "DTMFVolumeControlDigital" || 
                adjustmentName == "DigitalVolumeControl" ||
                adjustmentName == "DTMFVolumeControlCapSwitch" ||
                adjustmentName == "CapSwitchVolumeControl")
            {
                //digital volume control taper.
                return new Taper(new[]
                {
                    10.0, 8.0, 6.0, 4.0, 2.0, 
                    0.0, 
                    -2.0, -4.0, -6.0, -8.0, -10.0
                });
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
