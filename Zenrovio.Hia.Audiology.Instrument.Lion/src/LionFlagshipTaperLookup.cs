/*
 * Lion's flagship taper lookup, built on the Koala one. It takes the lowest volume-control taper
 * value from TuringTaperHelper.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Lion
{
    public class LionFlagshipTaperLookup : Koala.KoalaFlagshipTaperLookup
    {
        protected override int LowestVCTaperValueIndB => InstrumentBase.Turing100.TuringTaperHelper.LowestVCTaperValueIndB;

        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Only DTMFVolumeControlDigital gets the eleven-value taper from 10 to -10 in steps of
            // 2 here. The other three names matched by the sibling Lion lookups fall through to
            // the flagship base.
            if (adjustmentName == "DTMFVolumeControlDigital")
            {
                //lion digital volume control taper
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
