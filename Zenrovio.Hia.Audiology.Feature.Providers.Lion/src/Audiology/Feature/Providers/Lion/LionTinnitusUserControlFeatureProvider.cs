/*
 * Provides user-controlled tinnitus level handling for Tesla instruments on top of
 * KoalaTinnitusUserControlFeatureProvider, changing only which concrete adjustment objects are
 * built. The three factory overrides swap in the Turing types for step size, reserve output and
 * attenuation limit. The step size is built from a taper lookup, while the other two each take a
 * step size object, so a step size must exist before either of them can be created.
 */
using System.ComponentModel.Composition;
using Audiology.Feature.Providers.Koala;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup;
using Zenrovio.Hia.Audiology.Feature.Providers.Turing.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.FeatureNotification;

namespace Audiology.Feature.Providers.Lion
{
    [Export(typeof (IAudiologyInstrumentProvider<TeslaInstrument>))]
    internal class LionTinnitusUserControlFeatureProvider : KoalaTinnitusUserControlFeatureProvider,
                                                            ITeslaUserControlTinnitusProvider,
                                                            IUserControlTinnitusProvider,
                                                            IAudiologyProvider
    {
        #region Constructors and Destructors

        /// <summary>
        /// Every argument comes from the MEF container and passes straight to the base.
        /// </summary>
        [ImportingConstructor]
        public LionTinnitusUserControlFeatureProvider(TeslaInstrument instrument, IFeatureNotificationCenter<ISyncInstrumentAdjustmentsNotification> syncInstrumentAdjustmentNotificationCenter, TinnitusFeatureSupportToken featureSupportToken)
            : base(instrument, syncInstrumentAdjustmentNotificationCenter, featureSupportToken)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Wraps the Tesla taper lookup in the Turing step-size type; its return type is the
        /// parameter type of the two factories below.
        /// </summary>
        protected override TinnitusLevelControlStepSize CreateTinnitusLevelControlStepSize(
            TinnitusLevelControlStepSizeAdjustmentTaperLookup<TeslaInstrument> taperLookup)
        {
            return new TuringTinnitusLevelControlStepSize(taperLookup);
        }

        protected override TinnitusLevelControlReserveOutput CreateTinnitusLevelControlReserveOutput(
            TinnitusLevelControlStepSize stepSize)
        {
            // Reserve output is derived only from the step size passed in, not from the taper
            // lookup directly.
            return new TuringTinnitusLevelControlReserveOutput(stepSize);
        }

        protected override TinnitusLevelControlAttenuationLimit CreateTinnitusLevelControlAttenuationLimit(
            TinnitusLevelControlStepSize stepSize)
        {
            // Like reserve output, the attenuation limit takes the step size as its only input.
            return new TuringTinnitusLevelControlAttenuationLimit(stepSize);
        }

        #endregion
    }
}
