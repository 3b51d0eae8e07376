/*
 * Keeps a collection of frequency bars in step with the tinnitus stimulus bands of one hearing
 * instrument, chosen by the imported Side, for the current memory. OnImportsSatisfied builds the
 * bars once. After that, handlers update each bar's position, level and visibility in place
 * whenever the band controllers, memory, memory environment, fitting data or side change.
 * SetActive attaches all of these handlers and SetInactive detaches them. Each attach first
 * detaches across every memory, so at most one subscription is held. Hover and selection state
 * comes from the shared TinnitusCuesMediator, and the bars are bound to it only while a
 * FittingGraphViewModel with a mediator is set.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusWizardBarsViewModel : BinauralFittingViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Memory controller for the current memory, replaced by UpdateMemoryController and
        /// published through MemoryController with change notification; it stays null when the
        /// instrument lacks the tinnitus feature.
        /// </summary>
        private ITinnitusMemoryController _memoryController = null;
        /// <summary>
        /// Created once by CreateBars with one bar per band; later changes mutate these bars by
        /// index instead of replacing the collection.
        /// </summary>
        private ObservableCollection<TinnitusBar> _bars = null;

        /// <summary>
        /// Must be set before SetActive, because BindToTinnitusCuesMediator subscribes to the
        /// mediator only when this and its TinnitusCuesMediator are non-null.
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; set; }

        [ImportingConstructor]
        public TinnitusWizardBarsViewModel(IFittingViewModelContext vmContext, 
            ICurrentMemoryIndexProvider currentMemoryIndexProvider, 
            IMemoryEnvironmentProvider memoryEnvironmentChangedProvider)
            : base(vmContext)
        {
            // The providers are stored for later. Their change events are subscribed only in
            // SetActive, not here.
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentChangedProvider = memoryEnvironmentChangedProvider;
        }

        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// A side change points FittingInstrument at the other instrument, so band subscriptions
        /// are rebuilt and the existing bars are refreshed from that instrument's controllers.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            UpdateAllBars();
        }

        /// <summary>
        /// Returns null instead of throwing when the feature lookup or the index fails. This lets
        /// callers probe band indexes up to Bars.Count and skip missing controllers.
        /// </summary>
        private ITinnitusBandController GetBandController(int idxMemory, int idxBand)
        {
            try
            {
                return FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetBandController(idxMemory, idxBand);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs once from OnImportsSatisfied and gives each bar the same index as its band. For a
        /// band from 500 to 1500 with level -5, the bar gets FreqMin 500, Width 1000 and level 0,
        /// because negative levels are clamped. Unlike GetBandController, the direct controller
        /// call here is not guarded against exceptions or null.
        /// </summary>
        private void CreateBars()
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return;
            }
            ITinnitusFeature tinnitusFeature = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            ObservableCollection<TinnitusBar> newBars = new ObservableCollection<TinnitusBar>();

            for (int i = 0; i < tinnitusFeature.BandCount; i++)
            {
                ITinnitusBandController controller = tinnitusFeature.GetBandController(CurrentMemoryIndexProvider.CurrentMemoryIndex, i);
                double freqMin = controller.StimulusLowFrequency;
                double width = controller.StimulusHighFrequency - controller.StimulusLowFrequency;
                double level = Math.Max(0, controller.StimulusLevelFromAdjustment);

                newBars.Add(new TinnitusBar(freqMin, width, level, controller.Enabled));
            }

            // Assigning through the property rather than the field raises PropertyChanged, so a
            // bound view picks up the new collection.
            Bars = newBars;
        }

        /// <summary>
        /// Private auto-properties used as backing storage for the injected providers;
        /// CurrentMemoryIndexProvider exposes the first one.
        /// </summary>
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider { get; set; }
        private IMemoryEnvironmentProvider _memoryEnvironmentChangedProvider { get; set; }

        /// <summary>
        /// SetActive and SetInactive subscribe to and unsubscribe from whichever provider is held
        /// at that moment. A replacement assigned while active therefore does not carry over the
        /// existing subscription.
        /// </summary>
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider
        {
            get { return _currentMemoryIndexProvider; }
            set { _currentMemoryIndexProvider = value; }
        }

        /// <summary>
        /// Recomputed on every access from Side, so it is only usable after MEF has set the
        /// imported Side.
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            get { return GetInstrument(Side); }
        }

        public ITinnitusMemoryController MemoryController
        {
            get { return _memoryController; }
            set
            {
                _memoryController = value;
                RaisePropertyChanged(() => MemoryController);
            }
        }

        public ObservableCollection<TinnitusBar> Bars
        {
            get { return _bars; }
            set
            {
                _bars = value;
                RaisePropertyChanged(() => Bars);
            }
        }

        /// <summary>
        /// Sets the source to Graph, so this class's own SelectedIndexesChanged handler ignores the
        /// event, while other listeners on the mediator receive it.
        /// </summary>
        public void ClearAllSelections()
        {
            TinnitusCuesMediator.Instance.FireSelectedIndexesChanged(TinnitusSelectionChangedSource.Graph);
        }

        private void UpdateMemoryController()
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return;
            }
            MemoryController = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetMemoryController(CurrentMemoryIndexProvider.CurrentMemoryIndex);
        }

        /// <summary>
        /// Detaches from the band controllers of every memory first, then attaches only to those of
        /// memIndex. This keeps each band handler subscribed once even when the method runs
        /// repeatedly or after the memory index has changed.
        /// </summary>
        private void AttachToStimulusUpdatedEvents(int memIndex)
        {
            DetachFromStimulusUpdatedEvents();

            IAudiologyInstrument instrument = FittingInstrument.Instrument;
            if (instrument != null)
            {
                ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
                if (tinnitusFeature == null)
                {
                    return;
                }

                for (int i = 0; i < tinnitusFeature.BandCount; i++)
                {
                    ITinnitusBandController controller = tinnitusFeature.GetBandController(memIndex, i);
                    if (controller != null)
                    {
                        controller.PropertyChanged += TinnitusBandController_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Loops over every memory, not just the current one, so handlers attached under an earlier
        /// memory index are removed as well.
        /// </summary>
        private void DetachFromStimulusUpdatedEvents()
        {
            IAudiologyInstrument instrument = FittingInstrument.Instrument;
            if (instrument != null)
            {
                ITinnitusFeature tinnitusFeature = instrument.GetFeature<ITinnitusFeature>();
                if (tinnitusFeature == null)
                {
                    return;
                }

                for (int i = 0; i < tinnitusFeature.BandCount; i++)
                {
                    int bandIndex = i;
                    // The captured loop variable is copied to bandIndex so the lambda reads this
                    // band's index rather than a shared one.
                    instrument.Memories.ForEach(mem =>
                    {
                        ITinnitusBandController controller = tinnitusFeature.GetBandController(mem.MemoryIndex, bandIndex);
                        if (controller != null)
                        {
                            controller.PropertyChanged -= this.TinnitusBandController_PropertyChanged;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Reports the visibility of the first bar only, which UpdateSingleBar takes from that
        /// band's Enabled flag. It is false when there are no bars.
        /// </summary>
        public bool IsLegendVisible
        {
            get
            {
                if (_bars == null || _bars.Count == 0)
                {
                    return false;
                }
                else
                {
                    return _bars[0].IsVisible;
                }
            }
        }

        /// <summary>
        /// True as soon as any memory's controller reports StimulusEnabled. It is false if the
        /// feature is absent or no memory has the stimulus enabled. UpdateAllBars does not raise a
        /// change notification for this property.
        /// </summary>
        public bool IsLegendVisibleInAnyMemory
        {
            get
            {
                foreach (IMemory memory in this.FittingInstrument.Instrument.Memories)
                {
                    ITinnitusFeature tinnitusFeature = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
                    if (tinnitusFeature != null)
                    {
                        ITinnitusMemoryController controller = tinnitusFeature.GetMemoryController(memory.MemoryIndex);
                        if (controller != null)
                        {
                            if (controller.StimulusEnabled)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The sender is cast to a band controller, so this handler must only be attached to
        /// ITinnitusBandController instances.
        /// </summary>
        private void TinnitusBandController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSingleBar((ITinnitusBandController)sender);
        }

        /// <summary>
        /// Unbinding first keeps repeated calls from stacking duplicate mediator handlers. The
        /// handlers themselves read the indexes through FittingGraphViewModel.TinnitusCuesMediator.
        /// </summary>
        public void BindToTinnitusCuesMediator()
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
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

        /// <summary>
        /// Mirrors the binding conditions, so it only removes handlers when FittingGraphViewModel
        /// and its mediator are still set.
        /// </summary>
        public void UnbindFromTinnitusCuesMediator()
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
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
        /// Finds the bar index by comparing references against the current memory's controllers. A
        /// controller that matches none of them, for example one from another memory, updates
        /// nothing.
        /// </summary>
        private void UpdateSingleBar(ITinnitusBandController bandController)
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return;
            }
            if (Bars == null)
            {
                return;
            }
            for (int i = 0; i < Bars.Count; i++)
            {
                // GetBandController returns null for a failing lookup, which never equals a real
                // sender, so the search continues past it.
                ITinnitusBandController controller = GetBandController(_currentMemoryIndexProvider.CurrentMemoryIndex, i);
                if (controller == bandController)
                {
                    UpdateSingleBar(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Updates the existing bar object in place and applies the same math as CreateBars. A null
        /// controller leaves the bar unchanged. idx must be below Bars.Count.
        /// </summary>
        private void UpdateSingleBar(int idx)
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return;
            }
            if (Bars == null)
            {
                return;
            }
            ITinnitusBandController bandController = GetBandController(_currentMemoryIndexProvider.CurrentMemoryIndex, idx);
            if (bandController != null)
            {
                Bars[idx].FreqMin = bandController.StimulusLowFrequency;
                Bars[idx].Width = bandController.StimulusHighFrequency - bandController.StimulusLowFrequency;
                Bars[idx].StimulusLevel = Math.Max(0, bandController.StimulusLevelFromAdjustment);
                Bars[idx].IsVisible = bandController.Enabled;
            }
        }

        private void UpdateAllBars()
        {
            if (Bars == null)
            {
                return;
            }
            // After refreshing, only IsLegendVisible is re-announced, since it depends on the
            // first bar's visibility.
            for (int i = 0; i < Bars.Count; i++)
            {
                UpdateSingleBar(i);
            }
            RaisePropertyChanged(() => IsLegendVisible);
        }

        /// <summary>
        /// Every subscription below is skipped when the feature is missing. SetInactive applies the
        /// same check, so attaches and detaches stay paired.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return;
            }

            // Memory index and memory environment changes both lead to new controllers and a bar
            // refresh.
            _currentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentChangedProvider.CurrentMemoryEnvironmentChanged += TinnitusBarsViewModel_MemoryEnvironmentChanged;

            AttachMemoryEnabledChanged();
            AttachToStimulusEnabledChanged();
            BindToTinnitusCuesMediator();
            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);

            // Refreshes once on activation, because changes that arrived while inactive were not
            // observed.
            UpdateAllBars();

            // _LeftFI and _RightFI come from the base class; either may be null when only one side
            // is fitted.
            if (_LeftFI != null)
            {
                _LeftFI.FittingDataChanged += OnFittingDataChanged;
            }
            if (_RightFI != null)
            {
                _RightFI.FittingDataChanged += OnFittingDataChanged;
            }
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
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
            {
                _LeftFI.FittingDataChanged -= OnFittingDataChanged;
            }
            if (_RightFI != null)
            {
                _RightFI.FittingDataChanged -= OnFittingDataChanged;
            }
        }

        /// <summary>
        /// Any fitting data change on either side refreshes all bars for the instrument on this
        /// Side.
        /// </summary>
        private void OnFittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            UpdateAllBars();
        }

        /// <summary>
        /// Removes the handler from every memory's controller, not just the current one.
        /// </summary>
        private void DetachFromStimulusEnabledChanged()
        {
            ITinnitusFeature tinnitusFeature = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            if (tinnitusFeature != null)
            {
                foreach (IMemory memory in this.FittingInstrument.Instrument.Memories)
                {
                    ITinnitusMemoryController memController = tinnitusFeature.GetMemoryController(memory.MemoryIndex);
                    if (memController != null)
                    {
                        memController.StimulusEnabledChanged -= TinnitusBarsViewModel_StimulusEnabledChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Only the current memory's controller is watched, after clearing the handlers from all
        /// memories.
        /// </summary>
        private void AttachToStimulusEnabledChanged()
        {
            DetachFromStimulusEnabledChanged();
            ITinnitusFeature tinnitusFeature = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            if (tinnitusFeature != null)
            {
                ITinnitusMemoryController memController = tinnitusFeature.GetMemoryController(_currentMemoryIndexProvider.CurrentMemoryIndex);
                if (memController != null)
                {
                    memController.StimulusEnabledChanged += TinnitusBarsViewModel_StimulusEnabledChanged;
                }
            }
        }

        /// <summary>
        /// Sets each bar's Selected flag from the mediator. When SelectedIndexes is null, every bar
        /// is deselected. Otherwise SelectedIndexes must be at least as long as Bars.
        /// </summary>
        private void TinnitusCuesMediator_SelectedIndexesChanged(object sender, TinnitusSelectionChangedEventArgs e)
        {
            // avoid redundant processing if the graph source determined the selection in the first place
            if (e.Source == TinnitusSelectionChangedSource.Graph)
            {
                return;
            }

            if (Bars == null)
            {
                return;
            }

            for (int i = 0; i < Bars.Count; i++)
            {
                Bars[i].Selected = this.FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes != null && 
                    this.FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes[i];
            }
        }

        /// <summary>
        /// Same pattern as selection but with no source check: a null HoveredIndexes clears every
        /// bar's hover state.
        /// </summary>
        private void TinnitusCuesMediator_HoveredIndexesChanged(object sender, EventArgs e)
        {
            if (Bars == null)
            {
                return;
            }

            for (int i = 0; i < Bars.Count; i++)
            {
                Bars[i].Hovered = this.FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes != null &&
                    this.FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes[i];
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one does not check Bars for null.
        /// </summary>
        private void TinnitusCuesMediator_SelectionCleared(object sender, EventArgs e)
        {
            for (int i = 0; i < Bars.Count; i++)
            {
                Bars[i].Selected = false;
            }
        }

        private void TinnitusBarsViewModel_StimulusEnabledChanged(object sender, EventArgs e)
        {
            UpdateAllBars();
        }

        /// <summary>
        /// A new memory environment can supply new controllers, so the memory controller and the
        /// band subscriptions are refreshed before the bars are redrawn.
        /// </summary>
        private void TinnitusBarsViewModel_MemoryEnvironmentChanged(object sender, EventArgs e)
        {
            UpdateMemoryController();
            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            AttachToStimulusUpdatedEvents(_currentMemoryIndexProvider.CurrentMemoryIndex);
            UpdateAllBars();
        }

        /// <summary>
        /// A memory switch moves every per-memory subscription to the new index: bands,
        /// stimulus-enabled and memory-enabled. UpdateMemoryController comes first so
        /// MemoryController reflects the new memory.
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
        /// Only the current memory's EnabledChanged is observed, after the handler is removed from
        /// all memories.
        /// </summary>
        private void AttachMemoryEnabledChanged()
        {
            DetachMemoryEnabledChanged();
            IMemory mem = FittingInstrument.Instrument.GetMemory(_currentMemoryIndexProvider.CurrentMemoryIndex);
            if (mem != null)
            {
                mem.EnabledChanged += OnMemoryEnabledChanged;
            }
        }

        /// <summary>
        /// Unlike the other detach methods, this one does not check whether the feature is
        /// supported, and it removes the handler from every memory.
        /// </summary>
        private void DetachMemoryEnabledChanged()
        {
            foreach (IMemory mem in FittingInstrument.Instrument.Memories)
            {
                mem.EnabledChanged -= OnMemoryEnabledChanged;
            }
        }

        private void OnMemoryEnabledChanged(object sender, EventArgs e)
        {
            UpdateAllBars();
        }

        /// <summary>
        /// MEF calls this after the Side import is set, which FittingInstrument needs. Bars are
        /// created here and never recreated, so the band count is fixed from this point on.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (!FittingInstrument.Instrument.SupportsTinnitusFeature())
            {
                return;
            }
            UpdateMemoryController();
            CreateBars();
        }
    }
}
