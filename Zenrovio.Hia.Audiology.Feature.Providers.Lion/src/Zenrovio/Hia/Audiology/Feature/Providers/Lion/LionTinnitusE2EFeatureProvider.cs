/*
 * Supplies the end-to-end tinnitus feature for Tesla instruments as an MEF-exported subclass of
 * TinnitusE2EFeatureProviderBase, with all behaviour inherited from the base.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusE2E;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Lion
{
    [Export(typeof (IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class LionTinnitusE2EFeatureProvider : TinnitusE2EFeatureProviderBase<TeslaInstrument>,
                                                    IAudiologyInstrumentProvider<TeslaInstrument>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Only the instrument and the sync-adjustments notification center reach the base; MEF
        /// needs a TinnitusE2EFeatureSupportToken to build the part, but the token is not kept
        /// afterwards.
        /// </summary>
        [ImportingConstructor]
        public LionTinnitusE2EFeatureProvider(TeslaInstrument instrument,
                                              IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification>
                                                  syncInstrumentAdjustmentNotificationCenter,
                                              TinnitusE2EFeatureSupportToken featureSupportToken)
            : base(instrument, syncInstrumentAdjustmentNotificationCenter)
        {
        }

        #endregion
    }
}
