/*
 * Provides the auto-acclimatization feature for Tesla instruments through MEF, handing the
 * instrument and the sync-adjustment notification center to the shared base class.
 */
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Audiology.Feature.Providers.Koala
{
    /// <summary>
    /// Exported under the provider interface so composition offers it among the Tesla instrument
    /// providers.
    /// </summary>
    [Export(typeof(IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class KoalaAutoAccFeatureProvider : AutoAccFeatureProviderBase<TeslaInstrument>, IAudiologyInstrumentProvider<TeslaInstrument>, IFeatureNotification<ISyncInstrumentAdjustmentsNotification>
    {
        /// <summary>
        /// MEF can call this constructor only when an AutoAcclimatizationFeatureSupportToken export
        /// can be supplied.
        /// </summary>
        [ImportingConstructor]
        public KoalaAutoAccFeatureProvider(TeslaInstrument instrument,
            IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter,
            AutoAcclimatizationFeatureSupportToken featureSupportToken)
            : base(instrument, syncInstrumentAdjustmentNotificationCenter)
        
        {
        }
    }
}
