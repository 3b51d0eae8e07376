/*
 * Supplies the auto-acclimatization feature for Tesla instruments as a thin subclass of
 * AutoAccFeatureProviderBase that MEF registers under the
 * IAudiologyInstrumentProvider<TeslaInstrument> contract; all behaviour comes from the base, which
 * receives the instrument and the sync-adjustments notification center.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Audiology.Feature.Providers.Lion
{
    [Export(typeof (IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class LionAutoAccFeatureProvider : AutoAccFeatureProviderBase<TeslaInstrument>,
                                                IAudiologyInstrumentProvider<TeslaInstrument>,
                                                IFeatureNotification<ISyncInstrumentAdjustmentsNotification>
    {
        #region Constructors and Destructors

        /// <summary>
        /// MEF fills every parameter from the container, so the part is created only when an
        /// AutoAcclimatizationFeatureSupportToken can be supplied; the token itself is not stored
        /// or forwarded.
        /// </summary>
        [ImportingConstructor]
        public LionAutoAccFeatureProvider(TeslaInstrument instrument,
                                          IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification>
                                              syncInstrumentAdjustmentNotificationCenter,
                                          AutoAcclimatizationFeatureSupportToken featureSupportToken)
            : base(instrument, syncInstrumentAdjustmentNotificationCenter)
        {
        }

        #endregion
    }
}
