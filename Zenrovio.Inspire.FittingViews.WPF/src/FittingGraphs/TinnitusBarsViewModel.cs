/*
 * Feeds the tinnitus graph with one TinnitusBar per tinnitus band of the instrument on the
 * imported side, reading each band's low and high stimulus frequency, level and enabled flag from
 * the band controllers of the current memory. Bars are built once when imports are satisfied;
 * afterwards they are only updated in place, so the bar count stays as created. While active, the
 * view model listens to memory index and memory environment changes, memory and stimulus enable
 * changes, band controller property changes, fitting data changes and the shared cue mediator's
 * hover and selection events, and each of these ends in refreshing bars or their flags. SetActive
 * subscribes and SetInactive unsubscribes the same handlers, and both return early when the
 * instrument lacks the tinnitus feature.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// A new instance is created for each import (NonShared), so each graph gets its own bars and
    /// its own subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusBarsViewModel : BinauralFittingViewModel, IPartImportsSatisfiedNotification
    {
        private ITinnitusMemoryController _memoryController;
        private ObservableCollection<TinnitusBar> _bars;

        public FittingGraphViewModel FittingGraphViewModel { get; set; }

        /// <summary>
        /// MEF calls this constructor before it sets the imported Side property, so nothing here
        /// may touch FittingInstrument.
        /// </summary>
        [ImportingConstructor]
        public TinnitusBarsViewModel(IFittingViewModelContext vmContext, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryEnvironmentProvider memoryEnvironmentChangedProvider)
            : base(vmContext)
        {
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentChangedProvider = memoryEnvironmentChangedProvider;
        }

        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Re-subscribes band controller events for the current memory and refills the existing
        /// bars; the bars are not recreated, so their count stays as built.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);

            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            UpdateAllBars();
        }

        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider { get; set; }

        private IMemoryEnvironmentProvider _memoryEnvironmentChangedProvider { get; set; }

        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider
        {
            get { return _currentMemoryIndexProvider; }
            set { _currentMemoryIndexProvider = value; }
        }

        /// <summary>
        /// Resolved on every read from the imported Side, so it follows whatever Side is currently
        /// set to.
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            get { return GetInstrument(this.Side); }
        }

        #region convenience functions

        /// <summary>
        /// Any exception from the feature or band lookup yields null, which UpdateSingleBar(int)
        /// treats as leaving the bar unchanged and the reference match in
        /// UpdateSingleBar(controller) treats as no match.
        /// </summary>
        private ITinnitusBandController GetBandController(int idxMemory, int idxBand)
        {
            try
            {
                return this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetBandController(idxMemory, idxBand);
            }
            catch
            {
                return null;
            }
        }
        #endregion convenience functions

        #region creation

        /// <summary>
        /// Builds a fresh collection and assigns it in one step so the view rebinds once. For a
        /// band from 1000 to 2000 at level -3, the bar gets FreqMin 1000, Width 1000 and level 0,
        /// since negative levels are clamped to zero before the bar rounds them.
        /// </summary>
        private void CreateBars()
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            var feature = this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            var bars = new ObservableCollection<TinnitusBar>();

            for (int i = 0; i < feature.BandCount; i++)
            {
                var bandController = feature.GetBandController(this.CurrentMemoryIndexProvider.CurrentMemoryIndex, i);
                double freqMin = bandController.StimulusLowFrequency;
                double width = bandController.StimulusHighFrequency - bandController.StimulusLowFrequency;
                double stimLevel = Math.Max(0, bandController.StimulusLevel);

                bars.Add(new TinnitusBar(freqMin, width, stimLevel, bandController.Enabled));
            }

            this.Bars = bars;
        }

        #endregion creation

        #region public properties

        /// <summary>
        /// Controller of the current memory, replaced by UpdateMemoryController on import and on
        /// memory index or environment changes; the setter notifies so bindings follow the switch.
        /// </summary>
        public ITinnitusMemoryController MemoryController
        {
            get
            {
                return _memoryController;
            }
            set
            {
                _memoryController = value;
                RaisePropertyChanged(() => this.MemoryController);
            }
        }

        public ObservableCollection<TinnitusBar> Bars
        {
            get
            {
                return _bars;
            }
            set
            {
                _bars = value;
                RaisePropertyChanged(() => this.Bars);
            }
        }

        #endregion public properties

        /// <summary>
        /// Fires the mediator's selection change tagged with the Graph source; this view model's
        /// own selection handler skips Graph-sourced events, so only other listeners react.
        /// </summary>
        public void ClearAllSelections()
        {
            TinnitusCuesMediator.Instance.FireSelectedIndexesChanged(TinnitusSelectionChangedSource.Graph);
        }

        private void UpdateMemoryController()
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }
            this.MemoryController = this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetMemoryController(this.CurrentMemoryIndexProvider.CurrentMemoryIndex);
        }

        /// <summary>
        /// Detaches first from every memory's band controllers, so calling this repeatedly or after
        /// a memory switch leaves at most one handler per band of memory memIndex. Returns without
        /// subscribing when the instrument or the feature is null.
        /// </summary>
        private void AttachToStimulusUpdatedEvents(int memIndex)
        {
            DetachFromStimulusUpdatedEvents();

            IAudiologyInstrument instrument = this.FittingInstrument.Instrument;
            if (instrument == null)
            {
                return;
            }

            ITinnitusFeature feature = instrument.GetFeature<ITinnitusFeature>();
            if (feature == null)
            {
                return;
            }

            for (int i = 0; i < feature.BandCount; i++)
            {
                ITinnitusBandController bandController = feature.GetBandController(memIndex, i);
                if (bandController != null)
                {
                    bandController.PropertyChanged += TinnitusBandController_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Walks every band of every memory, not only the current one, so handlers added while
        /// another memory was current are removed as well.
        /// </summary>
        private void DetachFromStimulusUpdatedEvents()
        {
            IAudiologyInstrument instrument = this.FittingInstrument.Instrument;
            if (instrument == null)
            {
                return;
            }
            ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
            if (tinnitusFeature == null)
            {
                return;
            }

            for (int i = 0; i < tinnitusFeature.BandCount; i++)
            {
                instrument.Memories.ForEach(mem =>
                {
                    ITinnitusBandController bandController = tinnitusFeature.GetBandController(mem.MemoryIndex, i);
                    if (bandController != null)
                    {
                        bandController.PropertyChanged -= TinnitusBandController_PropertyChanged;
                    }
                });
            }
        }

        /// <summary>
        /// Derived from the first bar only: false with no bars, otherwise the IsVisible of bar 0,
        /// which holds band 0's enabled flag. UpdateAllBars raises its change.
        /// </summary>
        public bool IsLegendVisible
        {
            get
            {
                if (_bars == null || _bars.Count == 0)
                {
                    return false;
                }

                return _bars[0].IsVisible;
            }
        }

        /// <summary>
        /// True as soon as any memory's tinnitus controller has its stimulus enabled; false when
        /// the feature is missing or no memory has it enabled.
        /// </summary>
        public bool IsLegendVisibleInAnyMemory
        {
            get
            {
                foreach (var memory in this.FittingInstrument.Instrument.Memories)
                {
                    ITinnitusFeature feature = this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
                    if (feature != null)
                    {
                        ITinnitusMemoryController tmc = feature.GetMemoryController(memory.MemoryIndex);
                        if (tmc != null && tmc.StimulusEnabled)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The sender is cast to a band controller; the overload below maps it to a bar index.
        /// </summary>
        private void TinnitusBandController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSingleBar((ITinnitusBandController)sender);
        }

        /// <summary>
        /// Unbinds first so repeated binding does not add handlers twice. Subscription goes to the
        /// shared TinnitusCuesMediator.Instance, but only when FittingGraphViewModel and its
        /// mediator are non-null, since the handlers read their indexes from that mediator.
        /// </summary>
        public void BindToTinnitusCuesMediator()
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            this.UnbindFromTinnitusCuesMediator();

            if (this.FittingGraphViewModel != null && this.FittingGraphViewModel.TinnitusCuesMediator != null)
            {
                TinnitusCuesMediator.Instance.HoveredIndexesChanged += TinnitusCuesMediator_HoveredIndexesChanged;
                TinnitusCuesMediator.Instance.SelectedIndexesChanged += TinnitusCuesMediator_SelectedIndexesChanged;
                TinnitusCuesMediator.Instance.SelectionCleared += TinnitusCuesMediator_SelectionCleared;
            }
        }

        public void UnbindFromTinnitusCuesMediator()
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            if (this.FittingGraphViewModel != null && this.FittingGraphViewModel.TinnitusCuesMediator != null)
            {
                TinnitusCuesMediator.Instance.HoveredIndexesChanged -= TinnitusCuesMediator_HoveredIndexesChanged;
                TinnitusCuesMediator.Instance.SelectedIndexesChanged -= TinnitusCuesMediator_SelectedIndexesChanged;
                TinnitusCuesMediator.Instance.SelectionCleared -= TinnitusCuesMediator_SelectionCleared;
            }
        }

        /// <summary>
        /// Matches the sender by reference against each current-memory band controller, so events
        /// from controllers of other memories find no match and change nothing; only the first
        /// match is updated.
        /// </summary>
        private void UpdateSingleBar(ITinnitusBandController bandController)
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            if (this.Bars == null) return;

            for (int i = 0; i < this.Bars.Count; i++)
            {
                if (GetBandController(_currentMemoryIndexProvider.CurrentMemoryIndex, i) == bandController)
                {
                    UpdateSingleBar(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the band's low frequency, width (high minus low), level clamped at zero and
        /// enabled flag into bar idx, and each setter raises its own notification. idx must be a
        /// valid index into Bars.
        /// </summary>
        private void UpdateSingleBar(int idx)
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            if (this.Bars == null) return;

            var bandController = GetBandController(_currentMemoryIndexProvider.CurrentMemoryIndex, idx);
            if (bandController != null)
            {
                this.Bars[idx].FreqMin = bandController.StimulusLowFrequency;
                this.Bars[idx].Width = bandController.StimulusHighFrequency - bandController.StimulusLowFrequency;
                this.Bars[idx].StimulusLevel = Math.Max(0, bandController.StimulusLevel);
                this.Bars[idx].IsVisible = bandController.Enabled;
            }
        }

        /// <summary>
        /// Refreshes every bar in place, then notifies IsLegendVisible, whose value depends on the
        /// visibility of bar 0.
        /// </summary>
        private void UpdateAllBars()
        {
            if (this.Bars == null) return;
            for (int i = 0; i < this.Bars.Count; i++)
            {
                UpdateSingleBar(i);
            }

            this.RaisePropertyChanged(() => this.IsLegendVisible);
        }

        /// <summary>
        /// base.SetActive runs before the feature check, so it happens even for instruments without
        /// tinnitus. The steps below subscribe to memory, enable and mediator events, then attach
        /// to the current memory's band controllers and refresh the bars so values changed while
        /// inactive are shown.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            _memoryEnvironmentChangedProvider.CurrentMemoryEnvironmentChanged += TinnitusBarsViewModel_MemoryEnvironmentChanged;
            AttachMemoryEnabledChanged();
            AttachToStimulusEnabledChanged();

            BindToTinnitusCuesMediator();
            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            UpdateAllBars();

            // FittingDataChanged from either instrument field refreshes all bars, whichever side
            // changed.
            if (_LeftFI != null)
                _LeftFI.FittingDataChanged += OnFittingDataChanged;
            if (_RightFI != null)
                _RightFI.FittingDataChanged += OnFittingDataChanged;
        }

        /// <summary>
        /// Removes the same handlers SetActive added and returns early under the same feature
        /// check, so the two stay paired.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            _currentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            _memoryEnvironmentChangedProvider.CurrentMemoryEnvironmentChanged -= TinnitusBarsViewModel_MemoryEnvironmentChanged;
            DetachMemoryEnabledChanged();
            DetachFromStimulusEnabledChanged();
            UnbindFromTinnitusCuesMediator();
            DetachFromStimulusUpdatedEvents();

            if (_LeftFI != null)
                _LeftFI.FittingDataChanged -= OnFittingDataChanged;
            if (_RightFI != null)
                _RightFI.FittingDataChanged -= OnFittingDataChanged;

        }

        void OnFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            UpdateAllBars();
        }

        #region stimulus index changed

        /// <summary>
        /// Removes the handler from the controllers of all memories, since it may have been added
        /// while a different memory was current.
        /// </summary>
        private void DetachFromStimulusEnabledChanged()
        {
            var feature = this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            if (feature != null)
            {
                foreach (var memory in this.FittingInstrument.Instrument.Memories)
                {
                    var tmc = feature.GetMemoryController(memory.MemoryIndex);
                    if (tmc != null)
                    {
                        tmc.StimulusEnabledChanged -= TinnitusBarsViewModel_StimulusEnabledChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Only the current memory's controller is subscribed, after the handler has been cleared
        /// from all memories.
        /// </summary>
        private void AttachToStimulusEnabledChanged()
        {
            DetachFromStimulusEnabledChanged();

            var feature = this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            if (feature != null)
            {
                var tinnitusMemoryController = feature.GetMemoryController(_currentMemoryIndexProvider.CurrentMemoryIndex);
                if (tinnitusMemoryController != null)
                {
                    tinnitusMemoryController.StimulusEnabledChanged += TinnitusBarsViewModel_StimulusEnabledChanged;
                }
            }
        }

        /// <summary>
        /// Events raised with the Graph source are skipped. Otherwise bar i is selected when the
        /// graph's mediator has a non-null SelectedIndexes whose entry i is true; that array must
        /// hold at least as many entries as there are bars.
        /// </summary>
        private void TinnitusCuesMediator_SelectedIndexesChanged(object sender, TinnitusSelectionChangedEventArgs e)
        {
            if (e.Source == TinnitusSelectionChangedSource.Graph)
            {
                return;
            }

            if (this.Bars == null) return;

            for (int i = 0; i < this.Bars.Count; i++)
            {
                this.Bars[i].Selected = this.FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes != null && this.FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes[i];
            }
        }

        /// <summary>
        /// Same mapping for hover, without a source filter; a null HoveredIndexes clears every
        /// bar's hover flag.
        /// </summary>
        private void TinnitusCuesMediator_HoveredIndexesChanged(object sender, EventArgs e)
        {
            if (this.Bars == null) return;

            for (int i = 0; i < this.Bars.Count; i++)
            {
                this.Bars[i].Hovered = this.FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes != null && this.FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes[i];
            }
        }

        /// <summary>
        /// Clears Selected on every bar without consulting the mediator's indexes.
        /// </summary>
        private void TinnitusCuesMediator_SelectionCleared(object sender, EventArgs e)
        {
            for (int i = 0; i < this.Bars.Count; i++)
            {
                this.Bars[i].Selected = false;
            }
        }

        private void TinnitusBarsViewModel_StimulusEnabledChanged(object sender, EventArgs e)
        {
            UpdateAllBars();
        }

        /// <summary>
        /// Re-reads the memory controller and re-attaches to the current memory's band controllers
        /// before refilling the bars; because attaching detaches first, the repeated attach leaves
        /// one handler per band.
        /// </summary>
        private void TinnitusBarsViewModel_MemoryEnvironmentChanged(object sender, EventArgs e)
        {
            UpdateMemoryController();

            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);

            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            UpdateAllBars();
        }

        /// <summary>
        /// On a memory switch, the memory controller, the band controller handlers, the
        /// stimulus-enabled handler and the memory-enabled handler all move to the new memory
        /// before the bars are refilled from it.
        /// </summary>
        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            UpdateMemoryController();

            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            AttachToStimulusEnabledChanged();
            AttachMemoryEnabledChanged();

            UpdateAllBars();
        }

        /// <summary>
        /// Clears the handler from all memories, then adds it to the current memory only when
        /// GetMemory finds it.
        /// </summary>
        private void AttachMemoryEnabledChanged()
        {
            DetachMemoryEnabledChanged();
            var memory = this.FittingInstrument.Instrument.GetMemory(_currentMemoryIndexProvider.CurrentMemoryIndex);
            if (memory != null)
            {
                memory.EnabledChanged += OnMemoryEnabledChanged;
            }
        }

        private void DetachMemoryEnabledChanged()
        {
            foreach (var mem in this.FittingInstrument.Instrument.Memories)
                mem.EnabledChanged -= OnMemoryEnabledChanged;
        }

        private void OnMemoryEnabledChanged(object sender, EventArgs e)
        {
            UpdateAllBars();
        }

        #endregion stimulus index changed

        /// <summary>
        /// MEF calls this once all imports, including Side, are set, so this is the first point
        /// where FittingInstrument can be resolved. The memory controller and the bars are created
        /// here; without tinnitus support Bars stays null, which the update methods check for.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            UpdateMemoryController();
            CreateBars();
        }
    }

}
