/*
 * Exported through MEF as the tinnitus end-to-end feature, with the importing constructor taking
 * both providers from the factory. Initialize copies the user control provider's any-tinnitus flag
 * into the end-to-end provider, and subscribes so that later gesture adjustments keep the copy in
 * step. GetE2EController builds one controller over the end-to-end provider on first use and
 * returns that same instance afterwards.
 */
#region

using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

#endregion

namespace Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Implementation
{
    [Export(typeof (ITinnitusE2EFeature))]
    internal class TinnitusE2EFeature : ITinnitusE2EFeature, IFeature
    {
        [ImportingConstructor]
        private TinnitusE2EFeature(
            [Import] IAudiologyProviderFactory providerFactory)
        {
            TinnitusE2EFeatureProvider = providerFactory.GetAudiologyProvider<ITinnitusE2EFeatureProvider>();
            TinnitusUserControlProvider = providerFactory.GetAudiologyProvider<IUserControlTinnitusProvider>();
        }

        protected ITinnitusE2EFeatureProvider TinnitusE2EFeatureProvider { get; set; }

        protected IUserControlTinnitusProvider TinnitusUserControlProvider { get; set; }

        public void Initialize()
        {
            TinnitusUserControlProvider.GestureAdjustmentPositionSet += GestureAdjustmentPositionSet;
            TinnitusE2EFeatureProvider.IsUserControlSetToAnyTinnitus = TinnitusUserControlProvider.IsUserControlSetToAnyTinnitus;
        }

        private void GestureAdjustmentPositionSet(object sender, EventArgs e)
        {
            // The write happens only when the values differ, so an unchanged flag is not
            // reassigned on every gesture event.
            if (TinnitusE2EFeatureProvider.IsUserControlSetToAnyTinnitus != TinnitusUserControlProvider.IsUserControlSetToAnyTinnitus)
            {
                TinnitusE2EFeatureProvider.IsUserControlSetToAnyTinnitus = TinnitusUserControlProvider.IsUserControlSetToAnyTinnitus;
            }
        }

        public ITinnitusE2EController GetE2EController()
        {
            InitialzeE2EController();

            return E2EController;
        }

        protected ITinnitusE2EController E2EController { get; set; }

        private void InitialzeE2EController()
        {
            // Only the first call creates the controller, which subscribes to the provider in its
            // constructor. Later calls reuse it, so that subscription is made once.
            if (E2EController == null)
            {
                E2EController = new TinnitusE2EController(TinnitusE2EFeatureProvider);
            }
        }
    }
}
