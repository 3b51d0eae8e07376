/*
 * Presents one memory's tinnitus stimulus shape settings by passing each read and write to the
 * instrument tinnitus provider, keyed by its memory index. Nothing is cached locally, so every
 * getter returns the provider's current state. At construction the controller registers with two
 * event bus observers. When a tinnitus state event or a stimulus shape state event arrives for the
 * same memory index, it raises property-changed notices for its three properties, and bound views
 * then re-read them from the provider.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zenrovio.Hia.Audiology.Feature.Common;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Providers.Common;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation
{
    internal class TinnitusStimulusShapeController : PropertyChangedHelper, ITinnitusStimulusShapeController,
        INotifyPropertyChanged, IFeatureEventHandler<TinnitusStateChange>, IFeatureEventHandler<TinnitusStimulusShapeStateChange>
    {
        /// <summary>
        /// Identifies the memory this controller serves and is compared with each incoming event's
        /// MemoryIndex.
        /// </summary>
        int _memoryIndex;

        #region Constructor

        public TinnitusStimulusShapeController(int memoryIndex, IAudiologyProviderFactory audiologyServiceProvider, IFeatureEventBusObserver<TinnitusStateChange> tinnitusStateChangeEventObserver, IFeatureEventBusObserver<TinnitusStimulusShapeStateChange> stimulusShapeStateChangeEventObserver
            )
        {
            _memoryIndex = memoryIndex;
            // The provider is resolved once per controller, and every property access goes through
            // it.
            TinnitusProvider = audiologyServiceProvider.GetAudiologyProvider<IInstrumentTinnitusProvider>();
            tinnitusStateChangeEventObserver.Register(this);
            stimulusShapeStateChangeEventObserver.Register(this);
            Refresh();
        }

        #endregion

        /// <summary>
        /// Notifies options, enabled state and selection together, because a state change may
        /// affect any of them.
        /// </summary>
        private void Refresh()
        {
            RaisePropertyChanged(() => StimulusShapeOptions);
            RaisePropertyChanged(() => IsStimulusShapeEnabled);
            RaisePropertyChanged(() => SelectedStimulusShapeOption);
        }

        private IInstrumentTinnitusProvider TinnitusProvider { get; set; }

        public bool IsStimulusShapeEnabled { get { return TinnitusProvider.IsStimulusShapeEnabled(_memoryIndex); } }

        public IEnumerable<AudiologyAdjustmentOption> StimulusShapeOptions { get { return TinnitusProvider.GetStimulusShapeOptions(_memoryIndex); } }

        public AudiologyAdjustmentOption SelectedStimulusShapeOption
        {
            get { return TinnitusProvider.GetSelectedStimulusShapeOption(_memoryIndex); }
            set
            {
                // The value is written to the provider before the notice is raised, so listeners
                // that re-read the getter see the new selection.
                TinnitusProvider.SetSelectedStimulusShapeOption(_memoryIndex,value);
                RaisePropertyChanged(() => SelectedStimulusShapeOption);
            }
        }

        public void HandleFeatureEvent(TinnitusStateChange featureEvent)
        {
            // Events for other memories are ignored; for example, an event with MemoryIndex 2
            // reaches the controller for memory 0 but causes no refresh.
            if (featureEvent.MemoryIndex == _memoryIndex)
            {
                Refresh();
            }
        }

        public void HandleFeatureEvent(TinnitusStimulusShapeStateChange featureEvent)
        {
            if (featureEvent.MemoryIndex == _memoryIndex)
            {
                Refresh();
            }
        }
    }
}
