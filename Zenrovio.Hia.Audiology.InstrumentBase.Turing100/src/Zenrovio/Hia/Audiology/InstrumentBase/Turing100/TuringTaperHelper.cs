/*
 * Gives Turing taper code a fixed lowest volume control taper value of 10, in dB as the property
 * name states.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100
{
    public static class TuringTaperHelper
    {
        public static int LowestVCTaperValueIndB
        {
            get
            {
                return 10;
            }
        }
    }
}
