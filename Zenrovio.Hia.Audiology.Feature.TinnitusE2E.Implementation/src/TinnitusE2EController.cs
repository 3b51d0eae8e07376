/*
 * Adapts a tinnitus end-to-end feature provider into a controller. Both flags are read live from
 * the provider on each access, and the provider's volume control position event is re-raised as
 * the controller's stimulus level event.
 */
#region

using System;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

#endregion

namespace Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Implementation
{
    internal class TinnitusE2EController : ITinnitusE2EController
    {
        private readonly ITinnitusE2EFeatureProvider _featureProvider;

        public TinnitusE2EController(ITinnitusE2EFeatureProvider featureProvider)
        {
            _featureProvider = featureProvider;
            _featureProvider.E2ETinnitusVolumeControlPostionChanged += FeatureProviderE2ETinnitusVolumeControlPostionChanged;
        }

        private void FeatureProviderE2ETinnitusVolumeControlPostionChanged(object sender, EventArgs eventArgs)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler handler = E2EStimulusLevelControlChanged;
            // Listeners receive this controller as sender and empty args, not the provider's
            // originals.
            handler?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler E2EStimulusLevelControlChanged;

        public bool IsE2EStimulusLevelControlOn => _featureProvider.IsE2ETinnitusControlSet;

        public bool SidesLinkedViaTinnitusE2E => _featureProvider.SidesLinkedViaTinnitusE2E;
    }
}
