/*
 * These classes switch a pair of left and right fitting graph view models into a mode where
 * response curves are adjusted graphically. Visual-cue mediators drive that mode, each tied to one
 * curve input level. The base class keeps the two graph view models keyed by side. Decorate
 * subscribes it to every mediator's selection events and UnDecorate detaches it again; those
 * events are forwarded to virtual hooks that do nothing by default. The response-curve subclass
 * registers itself with the curves as their graphical-adjustments service and turns mediator
 * selection state into per-side curve display, filtering by included side, binaural compatibility
 * and band range. Further subclasses adapt this for fine-tuning tables and frequency fitting, so
 * Decorate and UnDecorate must be called in pairs for their saved state and overrides to be
 * undone.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using SW = System.Windows;
using SWM = System.Windows.Media;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Base decorator that holds the shared graph, controller and mediator references and answers
    /// the graphs' selection and hover callbacks by routing them to the mediator of the matching
    /// curve input level.
    /// </summary>
    public class WpfPanelAdjustmentDecoratorBase : IDecorator, IWpfGraphicalAdjustmentsMediatorService
    {
        /// <summary>
        /// Holds exactly two entries, Side.Left and Side.Right, and either value may be null; every
        /// loop in this file skips null values, so a one-sided fitting can still be decorated.
        /// </summary>
        protected Dictionary<Side, FittingGraphViewModel> BothSidesClients;

        protected InspireFittingController Controller { get; set; }
        protected WPFMainGraphDecorator WPFMainGraphDecorator { get; set; }

        /// <summary>
        /// Each lookup by curve input level searches this manager's mediators and takes the first
        /// one whose level matches.
        /// </summary>
        protected VisualCuesMediatorManager VisualCuesMediatorManager { get; set;}

        /// <summary>
        /// The constructor only stores references and builds the side map; nothing is subscribed or
        /// changed on the graphs until Decorate is called.
        /// </summary>
        public WpfPanelAdjustmentDecoratorBase(FittingGraphViewModel leftVM, FittingGraphViewModel rightVM, InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
        {
            Controller = controller;
            WPFMainGraphDecorator = mainGraphDecorator;
            VisualCuesMediatorManager = visualCuesMediatorManager;
			BothSidesClients = new Dictionary<Side,FittingGraphViewModel>();
			BothSidesClients.Add(Side.Left, leftVM);
			BothSidesClients.Add(Side.Right, rightVM);
        }

        /// <summary>
        /// Swaps the graph view models while keeping the decoration state: if decorated, UnDecorate
        /// runs first so clearing and unsubscription act on the old view models, then Decorate
        /// reapplies every setting to the new ones. If not decorated, only the map is replaced.
        /// </summary>
        public virtual void UpdateViewModels(FittingGraphViewModel LeftGraphViewModel, FittingGraphViewModel RightGraphViewModel)
        {
            bool isDecorated = IsDecorated;

            if (isDecorated)
            {
                UnDecorate(); 
            }

            // A new dictionary replaces the old one, so subclasses reading BothSidesClients
            // afterwards see only the new view models.
            BothSidesClients = new Dictionary<Side, FittingGraphViewModel>();
            BothSidesClients.Add(Side.Left, LeftGraphViewModel);
            BothSidesClients.Add(Side.Right, RightGraphViewModel);
            

            if (isDecorated)
            {
                Decorate();
            }
        }

        #region Decorator methods
        public bool IsDecorated { get; protected set; }

        /// <summary>
        /// Subscribes the private handlers on every mediator, then resets the stroke, opacity and
        /// hover cursor on each non-null graph. There is no IsDecorated guard, so calling it twice
        /// without UnDecorate adds a second subscription and each hook then runs twice per event.
        /// </summary>
        public virtual void Decorate()
        {
            foreach (VisualCuesMediator vcm in VisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                vcm.SelectedAdjustmentsChanged += new EventHandler<VisualCuesUpdatedEventArgs>(OnVcmSelectedAdjustmentsChanged);
                vcm.IsAdjustmentSelectedChanged += new EventHandler(OnVcmIsAdjustmentSelectedChanged);
                vcm.AllowInactiveAdjustments = true;
            }
            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {		
				if (graphModel == null)
				{
					continue;
				}
                graphModel.UseThickerHighlightedCurveStroke = false;
                graphModel.NonHighlightedCurveSegmentOpacity = 1.0;
                graphModel.ResponseCurves.ForEachCurveViewModel((curveVM) =>
				{
					curveVM.HoverCursor = Cursors.ScrollNS;
				});

                // A side whose fitting instrument has no attached instrument counts as not
                // dual-CR.
                FittingInstrument fittingInstrument = graphModel.ResponseCurves.FittingInstrument;
                bool isDualCr = fittingInstrument.Instrument != null ? fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionReceivers) : false;
                // Both graph legends are updated once per non-null side, so with two sides present
                // the value from the side processed last is the one that remains.
                if (this.WPFMainGraphDecorator.RightGraph != null)
                {
                    this.WPFMainGraphDecorator.RightGraph.UpdateGraphLegendForDualCRInstruments(isDualCr);
                }

                if (this.WPFMainGraphDecorator.LeftGraph != null)
                {
                    this.WPFMainGraphDecorator.LeftGraph.UpdateGraphLegendForDualCRInstruments(isDualCr);
                }
            }
            // Subclasses that override Decorate call this first, so this flag is already true
            // while their extra setup runs.
            IsDecorated = true;
        }

        public virtual void UnDecorate()
        {
            foreach (VisualCuesMediator vcm in VisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                // Removing with a fresh delegate works because C# delegates compare equal by
                // target and method, so this detaches the handlers that Decorate added.
                vcm.SelectedAdjustmentsChanged -= new EventHandler<VisualCuesUpdatedEventArgs>(OnVcmSelectedAdjustmentsChanged);
                vcm.IsAdjustmentSelectedChanged -= new EventHandler(OnVcmIsAdjustmentSelectedChanged);
            }
            IsDecorated = false;
        }
        /// <summary>
        /// Hook for subclasses; the base version ignores the event.
        /// </summary>
        public virtual void OnVcmIsAdjustmentSelectedChanged_Override(object sender, EventArgs e) { }
        /// <summary>
        /// The subscription points at this fixed private method, while the virtual call lets the
        /// most derived override decide what the event does.
        /// </summary>
        private void OnVcmIsAdjustmentSelectedChanged(object sender, EventArgs e)
        {
            OnVcmIsAdjustmentSelectedChanged_Override(sender, e);
        }
        public virtual void OnVcmSelectedAdjustmentsChanged_Override(object sender, VisualCuesUpdatedEventArgs e) { }
        private void OnVcmSelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
        {
            OnVcmSelectedAdjustmentsChanged_Override(sender, e);
        }

        /// <summary>
        /// Uses the frequency ranges carried by the event args; the overload below uses the
        /// mediator's current highlighted segments instead. Both end in the same virtual update.
        /// </summary>
        public void OnHighlightMulticurveFrequencies(VisualCuesUpdatedEventArgs e)
        {
            UpdateHighlightedMulticurveFrequencies(e.HighlightedFrequencyRanges);
        }
        public void OnHighlightMulticurveFrequencies(VisualCuesMediator vcm)
        {
            UpdateHighlightedMulticurveFrequencies(vcm.HighlightedCurveSegments);
        }
        /// <summary>
        /// Does nothing here; the response-curve subclass pushes the ranges to both sides'
        /// multicurves.
        /// </summary>
        protected virtual void UpdateHighlightedMulticurveFrequencies(List<FrequencyHighlightRange> highlightRanges) { }
        #endregion Decorator methods
        #region IWpfGraphicalAdjustmentsMediatorService methods
        /// <summary>
        /// Keeps a selection on only one input level for the given side. First it clears every
        /// mediator of another level, then it applies the new indices to the matching mediator. For
        /// example, selecting bands on Low clears Medium and High for setFromSide, and then stores
        /// the bands on Low. This base version always reports true.
        /// </summary>
        public virtual bool SetSelectedIndices(CurveInputLevel lvl, List<int> selectedIndices, Side setFromSide)
        {
            // One shared empty list is passed to every other mediator as the cleared selection.
            List<int> clearSelection = new List<int>();

            foreach (var vcm in VisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                if (vcm.CurveInputLevel != lvl)
                {
                    vcm.SetSelectedAdjustmentIndices(setFromSide, clearSelection);
                }
            }

            // Needs a mediator registered for lvl, because the result is used without a null
            // check.
            VisualCuesMediator currentMediator = GetMediatorFromCurveInputLevel(lvl);
            currentMediator.SetSelectedAdjustmentIndices(setFromSide, selectedIndices);
            return true;
        }

        /// <summary>
        /// Marks the level's mediator as hovered; the side argument is not used here, and nothing
        /// happens when no mediator has that level.
        /// </summary>
        public virtual void OnMouseEnterCurve(Side setFromSide, CurveInputLevel lvl)
        {
            VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(lvl);
            if (vcm != null)
            {
                vcm.SetAdjustmentMousedOver(true);
            }
        }

        public virtual void OnMouseLeaveCurve(Side setFromSide, CurveInputLevel lvl)
        {
            VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(lvl);
            if (vcm != null)
            {
                vcm.SetAdjustmentMousedOver(false);
            }
        }

        /// <summary>
        /// Returns false when no mediator matches the level, so unknown curves keep their selection
        /// when focus leaves the graph.
        /// </summary>
        public virtual bool DoesCurveClearSelectionWhenFocusLost(CurveInputLevel lvl)
        {
            bool clear = false;
            VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(lvl);
            if (vcm != null)
            {
                clear = vcm.ClearSelectionWhenGraphLosesFocus;
            }
            return clear;
        }

        /// <summary>
        /// A curve counts as fully highlighted when its mediator either flags a full highlight or
        /// has a selected adjustment; with no matching mediator the answer is false.
        /// </summary>
        public bool IsCurveFullyHighlighted(CurveInputLevel lvl)
        {
            bool curveFullyHighlighted = false;
            VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(lvl);
            if (vcm != null)
            {
                curveFullyHighlighted = vcm.FullyHighlightedCurve || vcm.IsAdjustmentSelected;
            }
            return curveFullyHighlighted;
        }

        #endregion IWpfGraphicalAdjustmentsMediatorService methods
        /// <summary>
        /// Linear search over the mediators, stopping at the first match; returns null when no
        /// mediator has that input level.
        /// </summary>
        protected VisualCuesMediator GetMediatorFromCurveInputLevel(CurveInputLevel lvl)
        {
            VisualCuesMediator result = null;
            foreach (VisualCuesMediator vcm in VisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                if (vcm.CurveInputLevel == lvl)
                {
                    result = vcm;
                    break;
                }
            }
            return result;
        }
	}

    /// <summary>
    /// Adds response-curve behaviour on top of the base: curves are registered for graphical
    /// adjustments, and mediator events are turned into each curve's selection, hover and highlight
    /// display.
    /// </summary>
    public class WpfResponseCurvePanelAdjustmentDecoratorBase : WpfPanelAdjustmentDecoratorBase
    {
        public WpfResponseCurvePanelAdjustmentDecoratorBase(FittingGraphViewModel leftVM, FittingGraphViewModel rightVM, InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
			: base(leftVM, rightVM, controller, mainGraphDecorator, visualCuesMediatorManager)
	    {

	    }

		/// <summary>
		/// Runs the action on every curve view model of each non-null side's response curves.
		/// </summary>
		protected void ForAllResponseCurvesOnAllSides(Action<CurveViewModel> action)
		{
			foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
			{
				if (graphModel == null)
				{
					continue;
				}
				graphModel.ResponseCurves.ForEachCurveViewModel(action);
			}
		}

        #region Decorator methods
        /// <summary>
        /// After the base setup, registers this object as each graph's graphical-adjustments
        /// service. It hides all handles, highlights whole curves, and resets each curve to a
        /// highlighted state with no selection.
        /// </summary>
        public override void Decorate()
		{
            base.Decorate();
			foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
			{
				if (graphModel == null)
				{
					continue;
				}
				// This registration is what lets the graphs call SetSelectedIndices and the hover
				// methods on this object; UnDecorate clears it again.
				graphModel.ResponseCurves.SetupGraphicalAdjustments(this);
                graphModel.ResponseCurves.ForEachCurveViewModel((curveVM) =>
				{
					curveVM.AlwaysShowHandles = false;
					curveVM.ShowHandles = false;
                    curveVM.ShowHandlesIfSelected = false;
					curveVM.IsWholeCurveHighlighted = true;

					// do this to properly display the large black circles of 
					// a selected adjustment.
					curveVM.OnSelectedAdjustmentsChanged(true, null, null, null, null, false, false, true);
				});
				// The multicurves get the same whole-curve highlight as the response curves.
				graphModel.Multicurves.IsWholeCurveHighlighted = true;
			}

            IsDecorated = true;
		}
        
		/// <summary>
		/// Clears the graphs' graphical adjustments first, then lets the base detach the mediator
		/// handlers and reset IsDecorated.
		/// </summary>
		public override void UnDecorate()
		{
            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel == null)
                {
                    continue;
                }
                graphModel.ResponseCurves.ClearGraphicalAdjustments();
            }
            base.UnDecorate();
        }
		#endregion Decorator methods

		/// <summary>
		/// The sender is the mediator whose selection flag changed. The curve of the same input
		/// level on each side shows handles while hovered and shows them if selected while
		/// selected. Its temporary whole-curve highlight is on when the curve is selected or fully
		/// highlighted.
		/// </summary>
		public override void OnVcmIsAdjustmentSelectedChanged_Override(object sender, EventArgs e)
        {
            VisualCuesMediator vcm = (VisualCuesMediator)sender;

            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel == null)
                {
                    continue;
                }

                CurveViewModel curveVM = graphModel.ResponseCurves.GetCurveViewModel(vcm.CurveInputLevel);
                if (curveVM != null)
                {
                    curveVM.ShowHandles = vcm.IsAdjustmentMousedOver;
                    curveVM.ShowHandlesIfSelected = vcm.IsAdjustmentSelected;
                    bool wholeCurveHighlighted = vcm.IsAdjustmentSelected || vcm.FullyHighlightedCurve;
                    curveVM.IsWholeCurveHighlightedTemp = wholeCurveHighlighted;
                }
            }
        }

        /// <summary>
        /// For each non-null side with an attached instrument, the curve of the event's level is
        /// given either the full selection or an empty one. It is emptied when its side is not
        /// included in the current side, when binaural circuits are incompatible and the change
        /// came from the other single side, or when a selected index is past the band count.
        /// </summary>
        public override void OnVcmSelectedAdjustmentsChanged_Override(object sender, VisualCuesUpdatedEventArgs e)
        {
            VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(e.CurveInputLevel);
            foreach (var kvp in BothSidesClients)
            {
                Side side = kvp.Key;
                FittingGraphViewModel graphModel = kvp.Value;
                if (graphModel == null)
                {
                    continue;
                }
                FittingInstrument fittingInstrument = graphModel.ResponseCurves.FittingInstrument;
                IAudiologyInstrument instrument = fittingInstrument.Instrument;
                if (instrument != null)
                {
                    // The event must carry selected, hovered and weak-selected lists for each side
                    // present in the map, since each is read by side key.
                    List<int> selectedIndices = e.SelectedIndices[side];
                    List<int> hoveredIndices = e.HoveredIndices[side];
                    List<int> weakSelectedIndices = e.WeakSelectedIndices[side];
                    bool highlightCurve = vcm.FullyHighlightedCurve || vcm.IsAdjustmentSelected;

                    CurveViewModel curveVM = graphModel.ResponseCurves.GetCurveViewModel(e.CurveInputLevel);
                    if (curveVM != null)
                    {
                        // Example: with Left as the only current side, the right curve is always
                        // shown with no selection, whatever the event carries.
                        if (!Controller.Model.CurrentSide.IsSideIncluded(side))
                        {
                            curveVM.OnSelectedAdjustmentsChanged(highlightCurve, null, null, null, null, false, false, true);
                        }
                        else if (Controller.Model.BinauralCircuitsIncompatible && e.SetFromSide != side && e.SetFromSide !=Side.Both)
                        {
                            curveVM.OnSelectedAdjustmentsChanged(highlightCurve, null, null, null, null, false, false, true);
                        }
                        else
                        {
                            if (AreIndicesInRangeOfInstrumentsAdjustments(fittingInstrument, selectedIndices))
                            {
                                curveVM.OnSelectedAdjustmentsChanged(highlightCurve, vcm.HighlightedCurveSegments, selectedIndices, hoveredIndices, weakSelectedIndices, vcm.ShowDecrease, vcm.ShowIncrease, true);
                            }
                            else
                            {
                                curveVM.OnSelectedAdjustmentsChanged(highlightCurve, null, null, null, null, false, false, true);
                            }
                        }

                        // Handles show only while the adjustment is both hovered and selected,
                        // unlike the selected-flag handler, which shows them on hover alone.
                        curveVM.ShowHandlesIfSelected = vcm.IsAdjustmentSelected;
                        curveVM.ShowHandles = vcm.IsAdjustmentMousedOver && vcm.IsAdjustmentSelected;
                    }
                }
            }
        }

        /// <summary>
        /// True only if every index is below the band count of the instrument's current memory.
        /// Example: with 12 bands, {3, 11} passes but {3, 12} fails because 12 &gt;= 12. An empty
        /// list passes.
        /// </summary>
        protected bool AreIndicesInRangeOfInstrumentsAdjustments(FittingInstrument fi, List<int> indices)
        {
            int numActiveAdjustments = fi.CurrentMemory.Bands.Count;
            foreach (var index in indices)
            {
                if (index >= numActiveAdjustments)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both sides receive the same list of highlight ranges.
        /// </summary>
        protected override void UpdateHighlightedMulticurveFrequencies(List<FrequencyHighlightRange> highlightRanges)
        {
            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel == null)
                {
                    continue;
                }
				graphModel.Multicurves.MultiCurveHighlightRanges = highlightRanges;
            }
        }
	}

    /// <summary>
    /// Quick fit uses the response-curve behaviour unchanged.
    /// </summary>
    public class WpfQuickFitAdjustmentDecorator : WpfResponseCurvePanelAdjustmentDecoratorBase
    {
        public WpfQuickFitAdjustmentDecorator(FittingGraphViewModel leftVM, FittingGraphViewModel rightVM, InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(leftVM, rightVM, controller, mainGraphDecorator, visualCuesMediatorManager)
	    {

	    }
    }

    /// <summary>
    /// Variant for the fine-tuning tables. Response curves lose their highlight colour and full
    /// highlight, multi-adjustment bars are hidden, and mediators stop raising selection changes
    /// when the side changes. UnDecorate restores all of this.
    /// </summary>
    public class FineTuningTablesAdjustmentDecorator : WpfResponseCurvePanelAdjustmentDecoratorBase
    {
        private FittingGraphViewModel _leftVM;
        private FittingGraphViewModel _rightVM;
        /// <summary>
        /// Original highlight colours keyed by curve view model. An entry is added only when
        /// absent, so a repeated Decorate never overwrites the saved colour with the transparent
        /// one, and UnDecorate removes each entry as it restores it.
        /// </summary>
        private Dictionary<CurveViewModel, SWM.Color> _savedHighlightColors = new Dictionary<CurveViewModel, SWM.Color>();

        /// <summary>
        /// Must be set before Decorate or UnDecorate, because both loop over this manager's
        /// mediators; the constructor does not set it.
        /// </summary>
        public VisualCuesMediatorManager MultiCurveVisualCuesMediatorManager { get; set; }
        
        public FineTuningTablesAdjustmentDecorator(FittingGraphViewModel leftVM, FittingGraphViewModel rightVM, InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(leftVM,rightVM, controller, mainGraphDecorator, visualCuesMediatorManager)
        {
            this._leftVM = leftVM;
            this._rightVM = rightVM;
        }

        /// <summary>
        /// Runs the response-curve setup first and then overrides part of it: a thicker highlighted
        /// stroke, no multicurve whole-curve highlight, and hidden multi-adjustment bars.
        /// </summary>
        public override void Decorate()
        {
            base.Decorate();

            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel == null)
                {
                    continue;
                }

                graphModel.UseThickerHighlightedCurveStroke = true;
                graphModel.Multicurves.IsWholeCurveHighlighted = false;
                graphModel.ShowMultiAdjustmentBars = false;
            }

            // Do NOT allow multi-curve adjustments to be highlight, when these decorators are active. Instead we are going
            // allow the user to adjust the multi-curve via the fine tuning tables.
            ForAllResponseCurvesOnAllSides((curveVM) => 
			{
				curveVM.IsWholeCurveHighlighted = false;
				// The mediator for each curve's level is used directly, so every response curve's
				// level needs a registered mediator.
				VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(curveVM.CurveInputLevel);
                // Clears the full-curve highlight for both sides at once.
                vcm.SetFullyHighlightedCurve(Side.Both, false);
                vcm.DoesFireSelectedAdjustmentsChangedEventOnSideChanged = false;
                if (!_savedHighlightColors.ContainsKey(curveVM))
                {
                    _savedHighlightColors[curveVM] = curveVM.HighlightColor;
                }
                // Transparent keeps the highlight logic running while making it invisible; the
                // real colour waits in the dictionary.
                curveVM.HighlightColor = SWM.Colors.Transparent;
			});

            foreach (VisualCuesMediator vcm in MultiCurveVisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                vcm.DoesFireSelectedAdjustmentsChangedEventOnSideChanged = false;
            }
        }
        /// <summary>
        /// Restores each saved highlight colour and removes it from the dictionary. Curves with no
        /// saved entry keep their current colour. Side-change events are switched back on for both
        /// managers and the bars are shown again, and only then does the base clear adjustments and
        /// detach handlers.
        /// </summary>
        public override void UnDecorate()
        {
            // Re-allow multi-curve adjustments to be highlighted, when these decorators are no longer highlighted.
            ForAllResponseCurvesOnAllSides((curveVM) =>
			{
				SWM.Color savedColor;
				if (_savedHighlightColors.TryGetValue(curveVM, out savedColor))
				{
					curveVM.HighlightColor = savedColor;
					_savedHighlightColors.Remove(curveVM);
				}
				VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(curveVM.CurveInputLevel);
                vcm.DoesFireSelectedAdjustmentsChangedEventOnSideChanged = true;
            });

            foreach (VisualCuesMediator vcm in MultiCurveVisualCuesMediatorManager.VisualCuesMediators.Values)
            {
                vcm.DoesFireSelectedAdjustmentsChangedEventOnSideChanged = true;
            }

            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel != null)
                { 
                    graphModel.ShowMultiAdjustmentBars = true; 
                }
            }
            base.UnDecorate();
        }

        /// <summary>
        /// Same routing as the parent override, with two differences: the curve is never
        /// whole-highlighted here, and the increase and decrease indicators are suppressed when the
        /// current memory reports IsMusicMECOMemory.
        /// </summary>
        public override void OnVcmSelectedAdjustmentsChanged_Override(object sender, VisualCuesUpdatedEventArgs e)
        {
            VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(e.CurveInputLevel);
            foreach (var kvp in BothSidesClients)
            {
                Side side = kvp.Key;
                FittingGraphViewModel graphModel = kvp.Value;
                if (graphModel == null)
                {
                    continue;
                }
                FittingInstrument fittingInstrument = graphModel.ResponseCurves.FittingInstrument;
                IAudiologyInstrument instrument = fittingInstrument.Instrument;
                if (instrument != null)
                {
                    List<int> selectedIndices = e.SelectedIndices[side];
                    List<int> hoveredIndices = e.HoveredIndices[side];
                    List<int> weakSelectedIndices = e.WeakSelectedIndices[side];
                    bool highlightCurve = false;
                    
                    CurveViewModel curveVM = graphModel.ResponseCurves.GetCurveViewModel(e.CurveInputLevel);
                    if (curveVM != null)
                    {
                        if (!Controller.Model.CurrentSide.IsSideIncluded(side))
                        {
                            curveVM.OnSelectedAdjustmentsChanged(highlightCurve, null, null, null, null, false, false, true);
                        }
                        else if (Controller.Model.BinauralCircuitsIncompatible && e.SetFromSide != side && e.SetFromSide != Side.Both)
                        {
                            curveVM.OnSelectedAdjustmentsChanged(highlightCurve, null, null, null, null, false, false, true);
                        }
                        else
                        {
                            if (AreIndicesInRangeOfInstrumentsAdjustments(fittingInstrument, selectedIndices))
                            {
                                bool showDec = vcm.ShowDecrease;
                                bool showInc = vcm.ShowIncrease;
                                // The memory is fetched by CurrentMemoryIndex from the attached
                                // instrument, while the range check above uses the fitting
                                // instrument's CurrentMemory bands.
                                if (fittingInstrument.Instrument.GetMemory(fittingInstrument.CurrentMemoryIndex).IsMusicMECOMemory())
                                {
                                    showDec = showInc = false;
                                }
                                curveVM.OnSelectedAdjustmentsChanged(highlightCurve, vcm.HighlightedCurveSegments, selectedIndices, hoveredIndices, weakSelectedIndices, showDec, showInc, true);
                            }
                            else
                            {
                                curveVM.OnSelectedAdjustmentsChanged(highlightCurve, null, null, null, null, false, false, true);
                            }
                        }
                        curveVM.ShowHandlesIfSelected = vcm.IsAdjustmentSelected;
                        curveVM.ShowHandles = vcm.IsAdjustmentMousedOver && vcm.IsAdjustmentSelected;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Variant for frequency fitting, which can also act as a compression screen on which the
    /// Medium and High curves ignore selection and hover.
    /// </summary>
    public class WpfFrequencyFittingAdjustmentDecorator : WpfResponseCurvePanelAdjustmentDecoratorBase
    {
        public WpfFrequencyFittingAdjustmentDecorator(FittingGraphViewModel leftVM, FittingGraphViewModel rightVM, InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(leftVM, rightVM, controller, mainGraphDecorator, visualCuesMediatorManager)
        {

        }

        /// <summary>
        /// Turns off the permanent whole-curve highlight but copies each mediator's current
        /// selected or fully-highlighted state into the temporary highlight. Multicurve highlight
        /// is off, and non-highlighted segments are drawn at 0.33 opacity, overriding the 1.0 set
        /// by the base because this runs afterwards.
        /// </summary>
        public override void Decorate()
        {
            base.Decorate();

            ForAllResponseCurvesOnAllSides((curveVM) =>
			{
				curveVM.IsWholeCurveHighlighted = false;
                VisualCuesMediator vcm = GetMediatorFromCurveInputLevel(curveVM.CurveInputLevel);
				bool wholeCurveHighlighted = vcm.IsAdjustmentSelected || vcm.FullyHighlightedCurve;
				curveVM.IsWholeCurveHighlightedTemp = wholeCurveHighlighted;
			});

            // Do NOT allow multi-curve adjustments to be highlight, when these decorators are active. Instead we are going
            // allow the user to adjust the multi-curve via the fine tuning tables.
            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel == null)
                {
                    continue;
                }
                graphModel.Multicurves.IsWholeCurveHighlighted = false;
                graphModel.NonHighlightedCurveSegmentOpacity = 0.33;
            }

            // for compression, manually set the cursor
            foreach(FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                // On a compression screen the average curve's hover cursor becomes an arrow
                // instead of the vertical scroll cursor the base assigned.
                if (this.IsCompressionScreen)
                {
                    if (null != graphModel)
                    {
                        graphModel.ResponseCurves.Average.HoverCursor = Cursors.Arrow;
                    }                   
                }
            }
        }
        /// <summary>
        /// Read by the service overrides on every call, but by Decorate only when it runs, so a
        /// change after decorating affects filtering at once and the cursor only on the next
        /// Decorate.
        /// </summary>
        public bool IsCompressionScreen { get; set; }

        /// <summary>
        /// On a compression screen, Medium and High selections return false without touching any
        /// mediator, so existing selections on other levels are not cleared; all other cases go
        /// through the base.
        /// </summary>
        public override bool SetSelectedIndices(CurveInputLevel lvl, List<int> selectedIndices, Side setFromSide)
        {
            if (IsCompressionScreen && (lvl == CurveInputLevel.Medium || lvl == CurveInputLevel.High))
            {
                return false;
            }

            return base.SetSelectedIndices(lvl, selectedIndices, setFromSide);
        }

        /// <summary>
        /// Same level filter as SetSelectedIndices, so Medium and High never become hovered on a
        /// compression screen.
        /// </summary>
        public override void OnMouseEnterCurve(Side setFromSide, CurveInputLevel lvl)
        {
            if (IsCompressionScreen && (lvl == CurveInputLevel.Medium || lvl ==  CurveInputLevel.High))
            {
                return;
            }

            base.OnMouseEnterCurve(setFromSide, lvl);
        }

        public override void OnMouseLeaveCurve(Side setFromSide, CurveInputLevel lvl)
        {
            if (IsCompressionScreen && (lvl == CurveInputLevel.Medium || lvl == CurveInputLevel.High))
            {
                 return;
            }

            base.OnMouseLeaveCurve(setFromSide, lvl);
        }

        /// <summary>
        /// Puts back the handle and whole-curve highlight settings that the response-curve Decorate
        /// applies, on every curve and multicurve, before the base clears adjustments and detaches
        /// handlers.
        /// </summary>
        public override void UnDecorate()
        {
            // Re-allow multi-curve adjustments to be highlighted, when these decorators are no longer highlighted.
            foreach (FittingGraphViewModel graphModel in BothSidesClients.Values)
            {
                if (graphModel != null)
                {
                    graphModel.ResponseCurves.ForEachCurveViewModel((curveVM) =>
					{
						curveVM.AlwaysShowHandles = false;
						curveVM.ShowHandles = false;
						curveVM.ShowHandlesIfSelected = false;
						curveVM.IsWholeCurveHighlighted = true;
					});

                    graphModel.Multicurves.IsWholeCurveHighlighted = true;
                }
            }
            base.UnDecorate();
        }
        
    }
}
