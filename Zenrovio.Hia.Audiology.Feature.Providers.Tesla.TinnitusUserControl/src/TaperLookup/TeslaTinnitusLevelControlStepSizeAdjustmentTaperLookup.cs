using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.TaperLookup
{
    /// <summary>
    /// Step size taper lookup of the Tesla families. It takes the Tatra base's
    /// 2 dB / 4 dB steps.
    /// </summary>
    public class TeslaTinnitusLevelControlStepSizeAdjustmentTaperLookup<I> : TinnitusLevelControlStepSizeAdjustmentTaperLookup<I> where I : IAudiologyInstrument
    {
        public TeslaTinnitusLevelControlStepSizeAdjustmentTaperLookup(I instrument) : base(instrument)
        {
        }
    }
}
