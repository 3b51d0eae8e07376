/*
 * Exports a feature variant through MEF that reuses all construction of the base tinnitus user
 * control feature and substitutes its own level controller and binaural step-size controller. The
 * base class decides when the two overrides below are called.
 */
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces;
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// Tinnitus User Control Feature implementation
    /// </summary>
    [Export(typeof(TeslaTinnitusUserControlFeature))]
    class TeslaTinnitusUserControlFeature : TinnitusUserControlFeature
    {
        #region constructor
        /// <summary>
        /// MEF builds the feature through this private constructor and passes the three imported
        /// services straight to the base class.
        /// </summary>
        [ImportingConstructor]
        private TeslaTinnitusUserControlFeature([Import] IAudiologyProviderFactory providerFactory,
           [Import] ITinnitusUserControlReserveOutputCalculator reserveOutputCalculator,
           [Import] IFeatureNotificationCenter<IDTMFChangeNotification> dtmfChangeNotificationCenter
           ) : base(providerFactory, reserveOutputCalculator, dtmfChangeNotificationCenter)
        {
        }
        #endregion constructor

        #region protected methods

        protected override void InitializeLevelController()
        {
            // The null check makes initialization idempotent, so repeated calls keep the
            // controller already assigned.
            if (LevelController == null)
            {
                // The controller gets this feature as well as the shared provider factory and
                // reserve output calculator.
                TeslaTinnitusLevelController levelController = new TeslaTinnitusLevelController(this._providerFactory, this, this.ReserveOutputCalculator);
                LevelController = levelController;
            }
        }

        /// <summary>
        /// Each call returns a fresh controller, with nothing cached here.
        /// </summary>
        public override IReserveOutputStepSizeBinauralController CreateNewReserveOutputStepSizeBinauralController() =>
            new TeslaTinnitusLevelBinauralController();

        #endregion protected methods
    }
}
