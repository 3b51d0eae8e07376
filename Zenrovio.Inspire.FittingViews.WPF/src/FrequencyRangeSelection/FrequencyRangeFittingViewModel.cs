/*
 * Abstract base view model that links a grid of selectable frequency bands to the visual cues
 * mediator and to per-side up/down adjustments. The constructor groups the current memory's bands
 * by their channels. It then subscribes to selection and preview changes on the mapping, to
 * property changes on the grid, and to updates from the mediator. Grid selections flow out to the
 * mediator as stored ranges and highlight spans, and curve selections reported by the mediator
 * flow back in as grid selections. The three flag fields stop that round trip from re-entering
 * itself. Derived classes supply the adjustment contexts and modeling data factories, and
 * per-range modeling data is rebuilt when the grid expands, the side changes, the view activates
 * or an instrument's model changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.ComponentModel;


namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    /// <summary>
    /// This Model encapsulates the functionality for all fitting views that utilize
    /// the FrequencyRangeSelectionGridView.
    /// </summary>
    /// <remarks>
    /// The purpose of this model is to manage side specific UpDownAdjustment models
    /// to apply adjustment functionality for the selected bands on each side.
    /// </remarks>
    public abstract class FrequencyRangeFittingViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Supplies one column of modeling data: IsActive decides inclusion by default,
        /// TextAndToolTip becomes the column label, and CreateModelingData yields the value for one
        /// instrument and band. Labels and data are both built by walking the same factory sequence
        /// through the same filter, so their positions line up.
        /// </summary>
        protected interface IModelingDataFactory
        {
            bool IsActive { get; }
            FrequencyRangeSelectionGridViewModel.TextAndToolTip TextAndToolTip { get; }
            ModelingData CreateModelingData(FittingInstrument fi, FrequencyRange range);
        }

        /// <summary>
        /// When the MPO window toggles between advanced view and simple view,
        /// it may clear the VCM curve type.
        /// This function forces the VCM curve back to the advanced view type.
        /// </summary>
        public virtual void ForceSelectedAdvancedView(CurveInputLevel cil) { }

        /// <summary>
        /// As a MEF property import it is filled after construction, so the constructor does not
        /// read it and the side-change binding helpers check it for null.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        protected ICurrentSideProvider CurrentSideProvider { get; set; }

        /// <summary>
        /// Receives stored selections and highlight spans, and raises VisualCuesMediatorUpdated
        /// when curves are selected; assigned once in the constructor.
        /// </summary>
        protected IVisualCuesMediatorService _VisualCuesServiceProvider;
        /// <summary>
        /// Set when a mediator update has been turned into a grid selection; the next preview or
        /// selection handler clears it and skips its refresh, so the selection does not echo back
        /// to the mediator.
        /// </summary>
        protected bool _ignoreFrequencyUpdatedEvent;
        /// <summary>
        /// True only while ForceSelectedAdvancedView runs, so mediator updates raised by that call
        /// are ignored.
        /// </summary>
        private bool _in_progress_ForceSelectedAdvancedView;
        /// <summary>
        /// True while highlights are being pushed to the mediator; mediator and mapping events
        /// arriving meanwhile are dropped, and a nested refresh returns at once.
        /// </summary>
        private bool _in_progress_RefreshVCMHighlightRanges;


        /// <summary>
        /// Determines what adjustment and gain curve to highlight
        /// based on the selected range.
        /// </summary>
        protected abstract void RefreshFrequencyRangeDependentAdjustmentContexts();

        protected abstract Dictionary<string, UpDownBinauralAdjustmentViewModel> UpDownContextDictionary { get; }

        /// <summary>
        /// Factories that get queried to determine what modeling data to display in the grid.
        /// </summary>
        protected abstract IEnumerable<IModelingDataFactory> ModelingDataFactories { get; }

        /// <summary>
        /// Constructor for FrequencyRangeFittingViewModel.
        /// </summary>
        public FrequencyRangeFittingViewModel(IVisualCuesMediatorService visualCuesMediatorService,
                                              IFittingViewModelContext context)
            : base(context)
        {
            // Whether selective band compression is supported is read from the current side's
            // instrument definition and passed to the grid.
            var isFeatureSupported = GetInstrument(CurrentSide)
                                        .Instrument
                                        .Definition
                                        .SupportsAudiologyFeature(AudiologyFeature.SelectiveBandCompression);

            // FrequencyRangeMapping is read through the grid view model, so the grid must be
            // created here before any of the subscriptions below use the mapping.
            var mapping = CreateFrequencyRangeMapping(GetACurrentFittingInstrument().CurrentMemory);
            FrequencyRangeSelectionGridViewModel = new FrequencyRangeSelectionGridViewModel(mapping,
                                                                                            this,
                                                                                            isFeatureSupported);

            // The stored expanded state is assigned before the PropertyChanged subscription, so
            // restoring it does not trigger a modeling refresh.
            FrequencyRangeSelectionGridViewModel.IsModelingGridExpanded = new GeneralAccessUserPreferencesFacade().ShowModelingGrid;
            FrequencyRangeSelectionGridViewModel.PropertyChanged += FrequencySelectionGridContext_PropertyChanged;

            FrequencyRangeMapping.SelectedFrequencyRangesChanged += FRM_OnSelectedRangesChanged;
            FrequencyRangeMapping.SelectionPreviewedFrequencyRangesChanged += FRM_OnPreviewedRangesChanged;

            _VisualCuesServiceProvider = visualCuesMediatorService;
            _VisualCuesServiceProvider.VisualCuesMediatorUpdated += VCM_OnSelectedAdjustmentsChanged;

            // Only the column labels are built now; per-range modeling data waits until the view
            // becomes active or the grid is expanded.
            RefreshModelingLabels();
        }

        /// <summary>
        /// Merges runs of consecutive selected or previewed bands into spans from the first band's
        /// Min to the last band's Max. Example: bands 0–500, 500–1000, 1000–2000 and 2000–4000 with
        /// the first two and the last one marked give (0, 1000), closed when the third band is
        /// reached, and then (2000, ProductBandwidth), because the last run reaches the end. No
        /// marked band gives an empty list.
        /// </summary>
        protected override List<FrequencyHighlightRange> GetFrequencyRangesToHighlight()
        {
            var frequenciesToHighlight = new List<FrequencyHighlightRange>();
            // -1 marks that no span is open; end is only read while a span is open.
            var start = -1;
            var end = -1;
            foreach (var fr in FrequencyRangeMapping.FrequencyRanges)
            {
                if (fr.IsSelected || fr.IsSelectionPreviewed)
                {
                    if (start < 0)
                    { start = fr.Min; }
                    end = fr.Max;

                    continue;
                }

                // An unmarked band closes the open span at the Max of the band before it, so bands
                // are merged only when they are adjacent in mapping order.
                if (start >= 0)
                {
                    frequenciesToHighlight.Add(new FrequencyHighlightRange(start, end));
                    start = -1;
                }
            }
            // A span still open after the last band is stretched to the product bandwidth instead
            // of the last band's Max. A span starting at frequency 0 is closed here as well.
            if (start >= 0)
            {
                // The bandwidth comes from the instrument of the provider's current side, not from
                // the view model's CurrentSide.
                var maxPossibleFreq = GetInstrument(CurrentSideProvider.CurrentSide).ProductBandwidth;
                frequenciesToHighlight.Add(new FrequencyHighlightRange(start, maxPossibleFreq));
                start = -1;
            }
            return frequenciesToHighlight;
        }


        /// <summary>
        /// Sends only the selected ranges, not the previewed ones, to the mediator for storage. It
        /// runs on each selection change that did not come from the mediator, and when the view
        /// goes inactive.
        /// </summary>
        private void UpdateSelectedFrequenciesToFittingController()
        {
            var selectedFrequencyRanges = FrequencyRangeMapping.FrequencyRanges.Where(r => r.IsSelected).ToList();
            _VisualCuesServiceProvider.StoreSelectedFrequencyRangesToController(selectedFrequencyRanges);
        }


        /// <summary>
        /// Handles when user has changed any adjustment or selected curve on either side.
        /// </summary>
        private void VCM_OnSelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
        {
            // Updates raised while highlights are being pushed are dropped; otherwise highlight
            // changes would be turned back into selections.
            if (_in_progress_RefreshVCMHighlightRanges)
            { return; }

            // Updates raised while the advanced view type is being forced back are dropped as
            // well.
            if (_in_progress_ForceSelectedAdvancedView)
            { return; }

            var selectedCurveIndicesLeftRight = e.SelectedIndices;

            // In binaural mode the right side's curve indices drive the selection; otherwise those
            // of the current side are used. Each index is a position in
            // FrequencyRangeMapping.FrequencyRanges.
            List<int> selectedIndicesLeftRight = (CurrentSide == Side.Binaural) ? selectedCurveIndicesLeftRight[Side.Right] : selectedCurveIndicesLeftRight[CurrentSide];
            var selectedIndices = selectedIndicesLeftRight;
            if (selectedIndices.Count > 0)
            {
                // With the advanced view open, an update for a level other than Channel that was
                // not set from both sides first restores the advanced curve type. It then selects
                // a band only when exactly one index was reported; two or more indices leave the
                // grid unchanged.
                if (FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded
                    && (e.CurveInputLevel != CurveInputLevel.Channel)
                    && (e.SetFromSide != Side.Both))
                {
                    // The flag covers only this call, so any mediator update the override raises
                    // is ignored rather than re-handled.
                    _in_progress_ForceSelectedAdvancedView = true;
                    ForceSelectedAdvancedView(e.CurveInputLevel);
                    _in_progress_ForceSelectedAdvancedView = false;

                    if (selectedIndices.Count == 1)
                    {
                        var idx = selectedIndices[0];
                        if (FrequencyRangeMapping.FrequencyRanges.Count() > idx)
                        {
                            // _ignoreFrequencyUpdatedEvent is not set in this branch, so mapping
                            // events raised by this selection run their full refresh.
                            FrequencyRangeMapping.SelectFrequencyRanges(new List<FrequencyRange>() { FrequencyRangeMapping.FrequencyRanges.ElementAt(idx) });
                        }
                    }
                }
                else
                {
                    // Tells the next previewed or selected-ranges handler to skip the full
                    // refresh, because the selection came from the curves. The flag is set only
                    // when a range matches below.
                    var freqRanges = selectedIndices.Where(selectedIndex => selectedIndex < FrequencyRangeMapping.FrequencyRanges.Count()).Select(selectedIndex => FrequencyRangeMapping.FrequencyRanges.ElementAt(selectedIndex));

                    // Out-of-range indices were filtered out above. Example: indices [1, 7] with
                    // five ranges select only range 1, while [7] alone selects nothing and leaves
                    // the flag clear.
                    if (freqRanges.Count() > 0)
                    {
                        _ignoreFrequencyUpdatedEvent = true;
                        FrequencyRangeMapping.SelectFrequencyRanges(freqRanges);
                    }
                }
            }
        }

        /// <summary>
        /// Handles hover previews. Unless suppressed, and only when the current memory is enabled,
        /// it refreshes the derived contexts in an active view, resets multicurve highlighting to
        /// channel level and pushes the new spans.
        /// </summary>
        private void FRM_OnPreviewedRangesChanged(object sender, EventArgs e)
        {
            if (_in_progress_RefreshVCMHighlightRanges)
            { return; }

            // A preview change that follows a mediator-driven selection consumes the flag. It only
            // notifies derived classes and skips contexts and highlighting.
            if (_ignoreFrequencyUpdatedEvent)
            {
                _ignoreFrequencyUpdatedEvent = false;
                OnHoveredFrequencyRangesChanged();
                return;
            }

            // A disabled memory gets no refresh at all from hovering.
            if (GetACurrentFittingInstrument().CurrentMemory.Enabled)
            {
                if (IsActive)
                {
                    RefreshFrequencyRangeDependentAdjustmentContexts();
                    OnHoveredFrequencyRangesChanged();
                }
                if (_VisualCuesServiceProvider.ShowingMulticurve)
                {
                    _VisualCuesServiceProvider.SetFullyHighlightedCurves(CurveInputLevel.Channel);
                }
                // Highlight spans combine selected and previewed bands, so hovering alone changes
                // them.
                RefreshVCMHighlightRanges();
            }
        }

        /// <summary>
        /// Unlike the preview handler, this stores the selection and refreshes highlights even for
        /// a disabled memory or an inactive view; only the contexts and the multicurve level depend
        /// on those conditions.
        /// </summary>
        private void FRM_OnSelectedRangesChanged(object sender, EventArgs e)
        {
            if (_in_progress_RefreshVCMHighlightRanges)
            { return; }

            // A flag left by a mediator update is consumed here with no refresh at all, not even
            // OnSelectedFrequencyRangesChanged.
            if (_ignoreFrequencyUpdatedEvent)
            {
                _ignoreFrequencyUpdatedEvent = false;
                return;
            }

            UpdateSelectedFrequenciesToFittingController(); 
            RefreshVCMHighlightRanges();
            if (GetACurrentFittingInstrument().CurrentMemory.Enabled)
            {
                if (IsActive)
                {
                    RefreshFrequencyRangeDependentAdjustmentContexts();
                    OnSelectedFrequencyRangesChanged();
                }
                if (_VisualCuesServiceProvider.ShowingMulticurve)
                {
                    _VisualCuesServiceProvider.SetFullyHighlightedCurves(CurveInputLevel.Channel);
                }
            }
        }

        /// <summary>
        /// Hook for derived classes, called after the contexts are refreshed, and only for an
        /// active view whose memory is enabled.
        /// </summary>
        protected virtual void OnSelectedFrequencyRangesChanged() { }

        /// <summary>
        /// Hook for derived classes, called after hover refreshes and also, with no enabled or
        /// active check, after a mediator-driven selection.
        /// </summary>
        protected virtual void OnHoveredFrequencyRangesChanged() { }


        #region Forming Selectable Ranges

        #region FrequencyRangeRetrieval

        /// <summary>
        /// Sorts the bands of <paramref name="memory"/> into the low, mid, high and ultra
        /// frequency range groups of their channels.
        /// </summary>
        /// <param name="memory">An active memory.</param>
        private FrequencyRangeMapping CreateFrequencyRangeMapping(IMemory memory)
        {
            // The None group collects bands whose channel has no range group type; it is filled
            // but not passed to the mapping.
            var groups = new Dictionary<FrequencyRangeGroupType, List<FrequencyRange>>()
            {
                { FrequencyRangeGroupType.None, new List<FrequencyRange>() },
                { FrequencyRangeGroupType.LowFrequency, new List<FrequencyRange>() },
                { FrequencyRangeGroupType.MidFrequency, new List<FrequencyRange>() },
                { FrequencyRangeGroupType.HighFrequency, new List<FrequencyRange>() },
                { FrequencyRangeGroupType.UltraHighFrequency, new List<FrequencyRange>() }
            };

            // A band's index also serves as its channel index; the band's low, display and high
            // frequencies become Min, Center and Max.
            foreach (var band in memory.Bands)
            {
                var range = new FrequencyRange(band.BandIndex, band.LowFrequency, band.DisplayFrequency, band.HighFrequency);
                // A band whose index has no matching channel is left out of every group.
                if (memory.Channels.Count <= band.BandIndex)
                {
                    if (!Instruments.Either((instrument, side) => instrument.Instrument != null && instrument.Instrument.IsRoxo()))
                    {
                        continue;
                    }
                }
                else
                {
                    // Indexing the dictionary throws KeyNotFoundException if a channel's group
                    // type is not one of the five keys above.
                    groups[memory.Channels[band.BandIndex].FrequencyRangeGroupType].Add(range);
                }
            }

            // Groups come in low, mid, high, ultra order with translated headers, and within a
            // group bands keep the order of memory.Bands.
            return new FrequencyRangeMapping
            (
                new FrequencyRangeGroup[]
                {
                    new FrequencyRangeGroup(UITranslator.GetString(InspireStringKeys.FrequencyRangeGroupHeaderLow), groups[FrequencyRangeGroupType.LowFrequency]),
                    new FrequencyRangeGroup(UITranslator.GetString(InspireStringKeys.FrequencyRangeGroupHeaderMid), groups[FrequencyRangeGroupType.MidFrequency]),
                    new FrequencyRangeGroup(UITranslator.GetString(InspireStringKeys.FrequencyRangeGroupHeaderHigh), groups[FrequencyRangeGroupType.HighFrequency]),
                    new FrequencyRangeGroup(UITranslator.GetString(InspireStringKeys.FrequencyRangeGroupHeaderUltra), groups[FrequencyRangeGroupType.UltraHighFrequency])
                }
            );
        }
        #endregion
        #endregion

        #region Selectable Properties and Methods

        /// <summary>
        /// Lazily evaluated, so each enumeration reflects the selection at that moment.
        /// </summary>
        public IEnumerable<int> GetSelectedFrequencyRangeIndices()
        {
            return FrequencyRangeMapping.FrequencyRanges.Where(r => r.IsSelected).Select(r => r.Index);
        }

        public FrequencyRangeSelectionGridViewModel FrequencyRangeSelectionGridViewModel { get; private set; }

        /// <summary>
        /// Owned by the grid view model; this class keeps no reference of its own.
        /// </summary>
        public FrequencyRangeMapping FrequencyRangeMapping
        {
            get { return FrequencyRangeSelectionGridViewModel.FrequencyRangeMapping; }
        }

        /// <summary>
        /// Unlike GetSelectedFrequencyRangeIndices, these return a list snapshot taken when the
        /// property is read.
        /// </summary>
        protected List<int> SelectedFrequencies
        {
            get { return FrequencyRangeMapping.FrequencyRanges.Where(range => range.IsSelected).Select(range => range.Index).ToList(); }
        }

        protected List<int> PreviewedFrequencies
        {
            get { return FrequencyRangeMapping.FrequencyRanges.Where(range => range.IsSelectionPreviewed).Select(range => range.Index).ToList(); }
        }
        #endregion Selectable Properties and Methods

        #region AudioViewModel

        /// <summary>
        /// The base handler runs first, and modeling is rebuilt only when the event reports a model
        /// change; the right-side handler mirrors this.
        /// </summary>
        protected override void leftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.leftFI_FittingDataChanged(sender, e);

            if (e.modelChanged)
            {
                RefreshLeftModeling();
            }
        }

        protected override void rightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            base.rightFI_FittingDataChanged(sender, e);

            if (e.modelChanged)
            {
                RefreshRightModeling();
            }
        }
        #endregion AudioViewModel

        #region Modeling Grid Specific Code
        /// <summary>
        /// Property names are matched as strings. Toggling the advanced view rebuilds both sides
        /// and, in multicurve mode, sets full highlighting at listening-program level. Collapsing
        /// the modeling grid does nothing, because the side refreshes return early while it is
        /// collapsed.
        /// </summary>
        private void FrequencySelectionGridContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsAdvancedViewExpanded":
                    RefreshAllModeling();
                    if (_VisualCuesServiceProvider.ShowingMulticurve)
                    {
                        _VisualCuesServiceProvider.SetFullyHighlightedCurves(CurveInputLevel.ListeningProgram);
                    }
                    break;

                case "IsModelingGridExpanded":
                    if (FrequencyRangeSelectionGridViewModel.IsModelingGridExpanded)
                    {
                        RefreshAllModeling();
                    }
                    break;
            }
        }

        /// <summary>
        /// Left runs before right, and each side's refresh also rebuilds the labels.
        /// </summary>
        protected void RefreshAllModeling()
        {
            RefreshLeftModeling();
            RefreshRightModeling();
        }

        /// <summary>
        /// While the grid is collapsed, the data from the last refresh stays in place until the
        /// grid is expanded again.
        /// </summary>
        protected virtual void RefreshLeftModeling()
        {
            if (!FrequencyRangeSelectionGridViewModel.IsModelingGridExpanded)
            {
                return;
            }

            // Data is built only if the current side includes the left side and the view is
            // active; otherwise each range's LeftModeling is set to null.
            var leftExists = new SideHelper(CurrentSide).IsSideIncluded(Side.Left) && IsActive;
            foreach (var range in FrequencyRangeMapping.FrequencyRanges)
            {
                range.LeftModeling = leftExists ? CreateModelingData(_LeftFI, range) : null;
            }
            RefreshModelingLabels();
        }

        protected virtual void RefreshRightModeling()
        {
            if (!FrequencyRangeSelectionGridViewModel.IsModelingGridExpanded)
            {
                return;
            }

            // Same rule as the left side: without the right side or an active view, RightModeling
            // is set to null.
            var rightExists = new SideHelper(CurrentSide).IsSideIncluded(Side.Right) && IsActive;
            foreach (var range in FrequencyRangeMapping.FrequencyRanges)
            {
                range.RightModeling = rightExists ? CreateModelingData(_RightFI, range) : null;
            }

            RefreshModelingLabels();
        }

        /// <summary>
        /// Spans go to the multicurve or the standard highlight call according to the mediator's
        /// current mode. The guard stays set for the whole push, so events it causes do not trigger
        /// another refresh.
        /// </summary>
        protected void RefreshVCMHighlightRanges()
        {
            if (_in_progress_RefreshVCMHighlightRanges)
            { return; }

            _in_progress_RefreshVCMHighlightRanges = true;
            var frequencyRangesToHighlight = GetFrequencyRangesToHighlight();

            if (_VisualCuesServiceProvider.ShowingMulticurve)
            {
                _VisualCuesServiceProvider.HighlightMulticurveFrequencyRanges(frequencyRangesToHighlight);
            }
            else
            {
                _VisualCuesServiceProvider.HighlightStandardCurveFrequencyRanges(frequencyRangesToHighlight);
            }
            _in_progress_RefreshVCMHighlightRanges = false;
        }

        /// <summary>
        /// Uses the same filter as CreateModelingData, so label i describes item i of each range's
        /// modeling data. An override of OverrideModelingDataInclusion must give the same answers
        /// for both calls.
        /// </summary>
        protected void RefreshModelingLabels()
        {
            var labels = new List<FrequencyRangeSelectionGridViewModel.TextAndToolTip>();
            foreach (var factory in ModelingDataFactories)
            {
                if (OverrideModelingDataInclusion(factory))
                {
                    labels.Add(factory.TextAndToolTip);
                }
            }
            FrequencyRangeSelectionGridViewModel.ModelingLabels = labels;
        }

        /// <summary>
        /// Returns null when the side has no instrument; otherwise it returns one entry per
        /// included factory, in factory order.
        /// </summary>
        private IEnumerable<ModelingData> CreateModelingData(FittingInstrument fi, FrequencyRange range)
        {
            if (fi.Instrument == null)
            {
                return null;
            }
            var mData = new List<ModelingData>();
            foreach (var factory in ModelingDataFactories)
            {
                if (OverrideModelingDataInclusion(factory))
                {
                    var result = factory.CreateModelingData(fi, range);

                    mData.Add(result);
                }
            }

            return mData;
        }
        #endregion Modeling Grid Specific Code

        /// <summary>
        /// Called on each activation, and SetInactive removes the handler, so alternating
        /// activation and deactivation keeps a single handler.
        /// </summary>
        private void BindToCurrentSideChanged()
        {
            var sided = this.CurrentSideProvider;
            if (sided != null)
            { sided.CurrentSideChanged += this.CurrentSideProvider_CurrentSideChanged; }
        }

        private void UnBindFromCurrentSideChanged()
        {
            var sided = this.CurrentSideProvider;
            if (sided != null)
            { sided.CurrentSideChanged -= this.CurrentSideProvider_CurrentSideChanged; }
        }

        /// <summary>
        /// Turns provider side changes into OnPropertyChanged, which refreshes highlights and
        /// modeling.
        /// </summary>
        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("CurrentSide");
        }

        /// <summary>
        /// Default inclusion rule, which derived classes can override to include or drop factories
        /// regardless of IsActive.
        /// </summary>
        protected virtual bool OverrideModelingDataInclusion(IModelingDataFactory factory)
        {
            return factory.IsActive;
        }

        /// <summary>
        /// The previous view model is disposed in every case; for an inactive view null is
        /// returned, so the caller must not keep using the disposed instance.
        /// </summary>
        protected UpDownBinauralAdjustmentViewModel RefreshAdjustmentViewModel(string adjustmentNameForToolTip,
                                                                               UpDownBinauralAdjustmentViewModel binauralAdjustmentVM,
                                                                               GetUpDownAdjustmentByIndex getAdjustment,
                                                                               IEnumerable<int> selectedIndices)
        {
            if (binauralAdjustmentVM != null)
            {
                binauralAdjustmentVM.Dispose();
            }

            if (!IsActive)
            {
                return null;
            }

            return CreateBinauralAdjustmentViewModel(adjustmentNameForToolTip, getAdjustment, selectedIndices);

        }

        /// <summary>
        /// Builds a per-side adjustment for each side the current side includes and adds a binaural
        /// combiner only when both exist. Example: a left-only side with adjustments gives just
        /// LeftAdjustment and no BinauralAdjustment; if neither side yields adjustments, the result
        /// is null.
        /// </summary>
        protected UpDownBinauralAdjustmentViewModel CreateBinauralAdjustmentViewModel(string adjustmentNameForToolTip,
                                                                                      GetUpDownAdjustmentByIndex getAdjustment,
                                                                                      IEnumerable<int> selectedIndices)
        {
            var sideHelper = new SideHelper(CurrentSide);
            UpDownAdjustmentViewModel leftAdj = null;
            if (sideHelper.IsSideIncluded(Side.Left))
            {
                leftAdj = CreateUpDownAdjustmentViewModel(_LeftFI, adjustmentNameForToolTip, getAdjustment, selectedIndices);
            }

            UpDownAdjustmentViewModel rightAdj = null;
            if (sideHelper.IsSideIncluded(Side.Right))
            {
                rightAdj = CreateUpDownAdjustmentViewModel(_RightFI, adjustmentNameForToolTip, getAdjustment, selectedIndices);
            }

            if (rightAdj == null && leftAdj == null)
            {
                return null;
            }

            var result = new UpDownBinauralAdjustmentViewModel();
            result.LeftAdjustment = leftAdj;
            result.RightAdjustment = rightAdj;
            if ((rightAdj != null) && (leftAdj != null))
            {
                // The combined adjustment runs through BinauralTransactionManager, and its
                // commands report to the same handler as the per-side commands.
                result.BinauralAdjustment = new LeftRightCombinedUpDownAdjustmentViewModel(BinauralTransactionManager, new[] { leftAdj, rightAdj });

                result.BinauralAdjustment.IncrementCommand.PropertyChanged += AdjustmentCommand_PropertyChanged;
                result.BinauralAdjustment.DecrementCommand.PropertyChanged += AdjustmentCommand_PropertyChanged;
            }

            return result;
        }

        internal UpDownAdjustmentViewModel CreateUpDownAdjustmentViewModel(FittingInstrument fi,
                                                                            string adjustmentNameForToolTip,
                                                                            GetUpDownAdjustmentByIndex getAdjustment,
                                                                            IEnumerable<int> selectedIndices)
        {
            var mem = fi.CurrentMemory;

            // The sequence is lazy, so getAdjustment runs again against the current memory each
            // time it is enumerated.
            var adjustments = selectedIndices.Select(i => getAdjustment(mem, i));
            // A view model is created if at least one selected index yields an adjustment, and
            // null entries are passed along with the rest.
            if (adjustments.Any(adj => adj != null))
            {
                var result = new UpDownAdjustmentViewModel(fi, adjustmentNameForToolTip, mem, adjustments);

                result.IncrementCommand.PropertyChanged += AdjustmentCommand_PropertyChanged;
                result.DecrementCommand.PropertyChanged += AdjustmentCommand_PropertyChanged;
                return result;
            }

            return null;
        }

        /// <summary>
        /// Empty hook for derived classes, attached to every increment and decrement command
        /// created here.
        /// </summary>
        protected virtual void AdjustmentCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        /// <summary>
        /// Rebuilds modeling and starts listening for side changes before the base activation runs.
        /// </summary>
        protected override void SetActive()
        {
            RefreshAllModeling();

            BindToCurrentSideChanged();

            base.SetActive();
        }

        /// <summary>
        /// Stores the current selection in the mediator and stops listening for side changes before
        /// the base deactivation runs.
        /// </summary>
        protected override void SetInactive()
        {
            UpdateSelectedFrequenciesToFittingController();

            UnBindFromCurrentSideChanged();

            base.SetInactive();
        }

        #region IPropertyChanged

        /// <summary>
        /// On a side change, highlights are recomputed only while the advanced view is closed, and
        /// modeling is rebuilt for both sides. The null check lets this run before the constructor
        /// has created the grid view model.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case "CurrentSide":
                    if (this.FrequencyRangeSelectionGridViewModel != null)
                    {
                        if (!FrequencyRangeSelectionGridViewModel.IsAdvancedViewExpanded)
                        {
                            RefreshVCMHighlightRanges();
                        }
                    }
                    RefreshAllModeling();
                    break;
            }

        }
        #endregion IPropertyChanged


    }
}
