/*
 * Exposes one memory's tinnitus fluctuation settings to bindings, holding no copies of them. Every
 * getter asks the provider on each read, keyed by the memory index. The constructor subscribes to
 * two event-bus observers, and each handler re-raises all three properties only for events whose
 * memory index matches. Writing the selection goes straight to the provider.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    /// <summary>
    /// Fluctuation (modulation) of the tinnitus stimulus of one memory. Values are read live from the
    /// provider; tinnitus and fluctuation state events for this memory re-announce them.
    /// </summary>
    internal class TinnitusFluctuationController : PropertyChangedHelper, ITinnitusFluctuationController,
        IFeatureEventHandler<TinnitusStateChange>, IFeatureEventHandler<FluctuationStateChange>
    {
        /// <summary>
        /// This index keys every provider call and filters incoming events, so one controller
        /// serves exactly one memory.
        /// </summary>
        private readonly int _memoryIndex;

        public TinnitusFluctuationController(int memoryIndex, IAudiologyProviderFactory audiologyServiceProvider,
            IFeatureEventBusObserver<TinnitusStateChange> tinnitusStateChangeEventObserver,
            IFeatureEventBusObserver<FluctuationStateChange> fluctuationStateChangeEventObserver)
        {
            _memoryIndex = memoryIndex;
            // The provider is resolved once. No values are cached, so a read after any provider
            // change already shows the new state.
            TinnitusProvider = audiologyServiceProvider.GetAudiologyProvider<IInstrumentTinnitusProvider>();
            tinnitusStateChangeEventObserver.Register(this);
            fluctuationStateChangeEventObserver.Register(this);
            // Runs after registration, so bindings made at construction see the initial values.
            Refresh();
        }

        private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

        private void Refresh()
        {
            RaisePropertyChanged(() => FluctuationOptions);
            RaisePropertyChanged(() => FluctuationEnabled);
            RaisePropertyChanged(() => SelectedFluctuationOption);
        }

        public bool FluctuationEnabled { get { return TinnitusProvider.IsFluctuationEnabled(_memoryIndex); } }

        public IEnumerable<AudiologyAdjustmentOption> FluctuationOptions { get { return TinnitusProvider.GetFluctuationOptions(_memoryIndex); } }

        public AudiologyAdjustmentOption SelectedFluctuationOption
        {
            get { return TinnitusProvider.GetSelectedFluctuationOption(_memoryIndex); }
            set
            {
                // Only the selection is re-announced here. FluctuationEnabled and the option list
                // are refreshed only when a state event for this memory arrives.
                TinnitusProvider.SetSelectedFluctuationOption(_memoryIndex, value);
                RaisePropertyChanged(() => SelectedFluctuationOption);
            }
        }

        public void HandleFeatureEvent(TinnitusStateChange featureEvent)
        {
            // Events for other memories are dropped; without this check every memory's controller
            // would refresh on any change.
            if (featureEvent.MemoryIndex == _memoryIndex)
            {
                Refresh();
            }
        }

        public void HandleFeatureEvent(FluctuationStateChange featureEvent)
        {
            if (featureEvent.MemoryIndex == _memoryIndex)
            {
                Refresh();
            }
        }
    }
}
