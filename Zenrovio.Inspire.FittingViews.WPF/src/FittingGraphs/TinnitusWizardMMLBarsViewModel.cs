/*
 * Builds a collection of tinnitus bars for the instrument on this view's side, one bar per band of
 * its tinnitus feature. Each bar holds the band's low frequency, its frequency width, its minimum
 * masking level clamped at zero, and its enabled state. Bars are created once, when imports are
 * satisfied, and later updates change the existing items. Activation subscribes to the feature's
 * masking-level event, the cues mediator and both fitting instruments' data-changed events, and
 * deactivation removes these subscriptions. Bar hover and selection flags follow the mediator's
 * index arrays. Each entry point except the event handlers first checks tinnitus support and
 * returns early if it is missing.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// NonShared gives every importer its own instance, so each view owns its bars and event
    /// subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusWizardMMLBarsViewModel : BinauralFittingViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Must be set before BindToTinnitusCuesMediator, or binding does nothing. The hover and
        /// selection handlers read the index arrays from this mediator, while the subscriptions go
        /// to TinnitusCuesMediator.Instance.
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; set; }

        [ImportingConstructor]
        public TinnitusWizardMMLBarsViewModel(IFittingViewModelContext vmContext,
             ICurrentMemoryIndexProvider currentMemoryIndexProvider,
                IMemoryEnvironmentProvider memoryEnvironmentChangedProvider)
            : base(vmContext)
        {
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentChangedProvider = memoryEnvironmentChangedProvider;
        }

        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// A side change switches FittingInstrument to the other instrument. The masking-level
        /// handler is re-attached there and the existing bars are refreshed, but they are not
        /// rebuilt.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);

            AttachToWizardLevelUpdatedEvents();
            UpdateAllBars();
        }

        /// <summary>
        /// Any exception during the lookup yields null, which callers treat as a band with no
        /// controller.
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
        /// Reads the bands from the current memory and expects GetMinimumMaskingLevels to return at
        /// least BandCount values. For example, a band from 500 to 1000 with a masking level of -3
        /// gives start 500, width 500 and level 0.
        /// </summary>
        private void CreateBars()
        {
            if (IsTinnitusWizardUnsupported())
                return;
            ITinnitusFeature tinnitusFeature = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            List<double> minMaskingLevels = tinnitusFeature.GetMinimumMaskingLevels().ToList();
            var bars = new System.Collections.ObjectModel.ObservableCollection<TinnitusBar>();
            for (int i = 0; i < tinnitusFeature.BandCount; i++)
            {
                ITinnitusBandController bandController = tinnitusFeature.GetBandController(CurrentMemoryIndexProvider.CurrentMemoryIndex, i);
                double start = bandController.StimulusLowFrequency;
                double width = bandController.StimulusHighFrequency - bandController.StimulusLowFrequency;
                double stimLevel = Math.Max(0, minMaskingLevels[i]);
                bars.Add(new TinnitusBar(start, width, stimLevel, bandController.Enabled));
            }
            // Setting the property replaces the whole collection and raises change notification.
            // Later refreshes only change the properties of the existing bars.
            Bars = bars;
        }

        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider { get; set; }
        private IMemoryEnvironmentProvider _memoryEnvironmentChangedProvider { get; set; }

        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider
        {
            get
            {
                return _currentMemoryIndexProvider;
            }
            set
            {
                _currentMemoryIndexProvider = value;
            }
        }

        /// <summary>
        /// Resolved from Side on every access, so every call follows the current side.
        /// </summary>
        public Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument FittingInstrument
        {
            get
            {
                return GetInstrument(Side);
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<TinnitusBar> _bars;
        public System.Collections.ObjectModel.ObservableCollection<TinnitusBar> Bars
        {
            get { return _bars; }
            set
            {
                _bars = value;
                RaisePropertyChanged(() => Bars);
            }
        }

        /// <summary>
        /// Detaching first keeps repeated calls from SetActive and OnSideChanged from adding the
        /// handler twice. If there is no instrument or no feature, the method returns without
        /// subscribing.
        /// </summary>
        private void AttachToWizardLevelUpdatedEvents()
        {
            DetachFromWizardLevelUpdatedEvents();
            var tinnitus = FittingInstrument.Instrument?.GetFeature<ITinnitusFeature>();
            if (tinnitus == null)
                return;
            tinnitus.MinimumMaskingLevelChanged += TinnitusFeature_MinimumMaskingLevelChanged;
        }

        private void TinnitusFeature_MinimumMaskingLevelChanged(object sender, TinnitusWizardLevelChangedArgs e)
        {
            UpdateSingleBar(e.BandIndex);
        }

        private void DetachFromWizardLevelUpdatedEvents()
        {
            var tinnitus = FittingInstrument.Instrument?.GetFeature<ITinnitusFeature>();
            if (tinnitus == null)
                return;
            tinnitus.MinimumMaskingLevelChanged -= TinnitusFeature_MinimumMaskingLevelChanged;
        }

        /// <summary>
        /// Taken from the first bar only. The result is false when there are no bars, and change
        /// notice is raised only by UpdateAllBars.
        /// </summary>
        public bool IsLegendVisible
        {
            get
            {
                if (_bars == null || _bars.Count == 0)
                    return false;
                return _bars[0].IsVisible;
            }
        }

        /// <summary>
        /// Returns true as soon as any memory's controller has its stimulus enabled. It returns
        /// false when there are no memories or no feature.
        /// </summary>
        public bool IsLegendVisibleInAnyMemory
        {
            get
            {
                foreach (Zenrovio.Hia.Audiology.Instrument.IMemory memory in FittingInstrument.Instrument.Memories)
                {
                    var tinnitus = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
                    if (tinnitus != null)
                    {
                        var memController = tinnitus.GetMemoryController(memory.MemoryIndex);
                        if (memController != null && memController.StimulusEnabled)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Finds the sender's bar through the controller overload of UpdateSingleBar.
        /// </summary>
        private void TinnitusBandController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSingleBar((ITinnitusBandController)sender);
        }

        /// <summary>
        /// Unbinding first prevents duplicate subscriptions on the shared singleton when this is
        /// called more than once.
        /// </summary>
        public void BindToTinnitusCuesMediator()
        {
            if (IsTinnitusWizardUnsupported())
                return;
            UnbindFromTinnitusCuesMediator();
            if (FittingGraphViewModel != null && FittingGraphViewModel.TinnitusCuesMediator != null)
            {
                TinnitusCuesMediator.Instance.HoveredIndexesChanged += new EventHandler(TinnitusCuesMediator_HoveredIndexesChanged);
                TinnitusCuesMediator.Instance.SelectedIndexesChanged += new SelectionChangedHandler(TinnitusCuesMediator_SelectedIndexesChanged);
                TinnitusCuesMediator.Instance.SelectionCleared += new EventHandler(TinnitusCuesMediator_SelectionCleared);
            }
        }

        public void UnbindFromTinnitusCuesMediator()
        {
            if (IsTinnitusWizardUnsupported())
                return;
            if (FittingGraphViewModel != null && FittingGraphViewModel.TinnitusCuesMediator != null)
            {
                // Removal works with new delegate instances because delegates compare equal when
                // their target and method match.
                TinnitusCuesMediator.Instance.HoveredIndexesChanged -= new EventHandler(TinnitusCuesMediator_HoveredIndexesChanged);
                TinnitusCuesMediator.Instance.SelectedIndexesChanged -= new SelectionChangedHandler(TinnitusCuesMediator_SelectedIndexesChanged);
                TinnitusCuesMediator.Instance.SelectionCleared -= new EventHandler(TinnitusCuesMediator_SelectionCleared);
            }
        }

        /// <summary>
        /// Compares each band controller of the current memory with the given one by reference and
        /// refreshes the first match. If nothing matches, no bar changes.
        /// </summary>
        private void UpdateSingleBar(ITinnitusBandController bandController)
        {
            if (IsTinnitusWizardUnsupported())
                return;
            if (Bars == null)
                return;
            for (int i = 0; i < Bars.Count; i++)
            {
                bool isSameController = GetBandController(_currentMemoryIndexProvider.CurrentMemoryIndex, i) == bandController;
                if (isSameController)
                {
                    UpdateSingleBar(i);
                    return;
                }
            }
        }

        /// <summary>
        /// The index must be valid for both Bars and the masking-level list. A null controller
        /// leaves the bar unchanged.
        /// </summary>
        private void UpdateSingleBar(int idx)
        {
            if (IsTinnitusWizardUnsupported())
                return;
            if (Bars == null)
                return;
            List<double> minMaskingLevels = FittingInstrument.Instrument.GetFeature<ITinnitusFeature>().GetMinimumMaskingLevels().ToList();
            ITinnitusBandController bandController = GetBandController(_currentMemoryIndexProvider.CurrentMemoryIndex, idx);
            if (bandController != null)
            {
                Bars[idx].FreqMin = bandController.StimulusLowFrequency;
                Bars[idx].Width = bandController.StimulusHighFrequency - bandController.StimulusLowFrequency;
                Bars[idx].StimulusLevel = Math.Max(0, minMaskingLevels[idx]);
                Bars[idx].IsVisible = bandController.Enabled;
            }
        }

        /// <summary>
        /// The support check happens inside each UpdateSingleBar call, not here.
        /// </summary>
        private void UpdateAllBars()
        {
            if (Bars == null)
                return;
            for (int i = 0; i < Bars.Count; i++)
            {
                UpdateSingleBar(i);
            }
            RaisePropertyChanged(() => IsLegendVisible);
        }

        /// <summary>
        /// Subscribes before refreshing, so changes that arrive after the refresh are also shown.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            if (IsTinnitusWizardUnsupported())
                return;

            BindToTinnitusCuesMediator();
            AttachToWizardLevelUpdatedEvents();
            UpdateAllBars();
            // Data changes on either ear trigger a full refresh, even though the bars show one
            // side.
            if (_LeftFI != null)
                _LeftFI.FittingDataChanged += OnFittingDataChanged;
            if (_RightFI != null)
                _RightFI.FittingDataChanged += OnFittingDataChanged;
        }

        /// <summary>
        /// Removes exactly the subscriptions that SetActive added, and skips the same unsupported
        /// case.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            if (IsTinnitusWizardUnsupported())
                return;

            UnbindFromTinnitusCuesMediator();
            DetachFromWizardLevelUpdatedEvents();
            if (_LeftFI != null)
                _LeftFI.FittingDataChanged -= OnFittingDataChanged;
            if (_RightFI != null)
                _RightFI.FittingDataChanged -= OnFittingDataChanged;
        }

        private void OnFittingDataChanged(object sender, Zenrovio.Inspire.Framework.FittingLogicCore.FittingInstrument.FittingDataChangedEventArgs e)
        {
            UpdateAllBars();
        }

        /// <summary>
        /// Selection changes whose source is the graph are ignored here; changes from any other
        /// source update the bars. A null index array clears every bar's selection, and a non-null
        /// array must have at least Bars.Count entries.
        /// </summary>
        private void TinnitusCuesMediator_SelectedIndexesChanged(object sender, TinnitusSelectionChangedEventArgs e)
        {
            if (e.Source == TinnitusSelectionChangedSource.Graph)
                return;
            if (Bars == null)
                return;
            for (int i = 0; i < Bars.Count; i++)
            {
                Bars[i].Selected = ((FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes != null) && FittingGraphViewModel.TinnitusCuesMediator.SelectedIndexes[i]);
            }
        }

        /// <summary>
        /// Applies on every hover change regardless of source, using the same array-length rule as
        /// selection.
        /// </summary>
        private void TinnitusCuesMediator_HoveredIndexesChanged(object sender, EventArgs e)
        {
            if (Bars == null)
                return;
            for (int i = 0; i < Bars.Count; i++)
            {
                Bars[i].Hovered = ((FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes != null) && FittingGraphViewModel.TinnitusCuesMediator.HoveredIndexes[i]);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one has no null check on Bars before the loop.
        /// </summary>
        private void TinnitusCuesMediator_SelectionCleared(object sender, EventArgs e)
        {
            for (int i = 0; i < Bars.Count; i++)
			{
                Bars[i].Selected = false;
            }
        }

        /// <summary>
        /// MEF calls this once Side and the other imports are set, so the instrument can be
        /// resolved and the bars built.
        /// </summary>
        public void OnImportsSatisfied()
        {
            if (IsTinnitusWizardUnsupported())
                return;
            CreateBars();
        }

        /// <summary>
        /// Returns true if either the tinnitus feature or the tinnitus user control is missing.
        /// </summary>
        private bool IsTinnitusWizardUnsupported()
        {
            return !FittingInstrument.Instrument.SupportsTinnitusFeature() ||
                   !FittingInstrument.Instrument.Has(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.TinnitusUserControl);
        }
    }
}
