/*
 * Supplies the Tatra SoundPoint interpolator, which adds nothing to SoundPointInterpolatorBase and
 * only forwards the instrument, provider factory and owning provider to it.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    public class TatraSoundPointInterpolator : SoundPointInterpolatorBase
    {
        public TatraSoundPointInterpolator(HIAInstrument inHIAInstrument, IAudiologyProviderFactory providerFactory, ISoundPointProvider soundPointProvider) : base(inHIAInstrument, providerFactory, soundPointProvider)
        {
        }
    }
}
