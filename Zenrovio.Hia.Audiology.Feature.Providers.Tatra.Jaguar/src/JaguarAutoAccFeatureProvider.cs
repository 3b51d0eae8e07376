/*
 * Provides the auto-acclimatization feature for Tatra instruments through MEF, handing the
 * instrument and the sync-adjustments notification center to the shared base class.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Jaguar
{
    /// <summary>
    /// Exported under the generic provider interface, so imports of Tatra instrument providers can
    /// receive this part.
    /// </summary>
    [Export(typeof(IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class JaguarAutoAccFeatureProvider : AutoAccFeatureProviderBase<TatraInstrument>
    {
        /// <summary>
        /// MEF can build this part only when it can supply the support token, even though the
        /// constructor never uses or stores it.
        /// </summary>
        [ImportingConstructor]
        public JaguarAutoAccFeatureProvider(TatraInstrument instrument,
            IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter,
            AutoAcclimatizationFeatureSupportToken featureSupportToken) : base(instrument, syncInstrumentAdjustmentNotificationCenter)
        {
        }
    }
}
