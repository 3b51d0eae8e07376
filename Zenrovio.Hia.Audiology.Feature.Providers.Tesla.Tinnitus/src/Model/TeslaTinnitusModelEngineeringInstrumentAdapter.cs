using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Model;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Audiology.Feature.Providers.Tesla.Tinnitus.Model
{
    /// <summary>
    /// Tinnitus model adapter of the Tesla families. It takes the Tatra base's
    /// model input.
    /// </summary>
    public class TeslaTinnitusModelEngineeringInstrumentAdapter : TinnitusModelEngineeringInstrumentAdapter
    {
        public TeslaTinnitusModelEngineeringInstrumentAdapter(TeslaInstrument instrument, IFrequencySetProvider frequencySetProvider)
            : base(instrument, frequencySetProvider)
        {
        }
    }
}
