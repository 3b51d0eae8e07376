using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusE2E;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Koala
{
    /// <summary>
    /// The Koala Tinnitus E2E feature provider
    /// </summary>
    /// <seealso cref="TinnitusE2EFeatureProviderBase{TeslaInstrument}" />
    /// <seealso cref="IAudiologyInstrumentProvider{TeslaInstrument}" />
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class KoalaTinnitusE2EFeatureProvider : TinnitusE2EFeatureProviderBase<TeslaInstrument>, IAudiologyInstrumentProvider<TeslaInstrument>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KoalaTinnitusE2EFeatureProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument associated with this feature Provider.</param>
        /// <param name="syncInstrumentAdjustmentNotificationCenter">The sync instrument adjustment notification center.</param>
        /// <param name="featureSupportToken">The feature support token which proves this audiology product family supports this feature.</param>
        [ImportingConstructor]
        public KoalaTinnitusE2EFeatureProvider(TeslaInstrument instrument,
            IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter,
            TinnitusE2EFeatureSupportToken featureSupportToken) : 
            base(instrument, syncInstrumentAdjustmentNotificationCenter)
        {

        }
    }
}
