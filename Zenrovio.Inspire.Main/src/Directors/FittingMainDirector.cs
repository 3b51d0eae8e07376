/*
 * Chooses the graph decorator once, in the constructor. On Show it puts the decorator's content
 * into the screen's upper area and decorates it; Hide and Dispose undo that. Visual cues go
 * through two VisualCuesMediatorManagers built from the same State. The standard manager serves
 * the per-adjustment selection and hover calls and the standard highlights; the multicurve manager
 * serves only multicurve highlights. Each mediator fetched by adjustment is subscribed once, and
 * its selection changes are raised again as VisualCuesMediatorUpdated. Dispose unsubscribes those
 * mediators before disposing the decorator and both managers.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// Base of the fitting screens with the main graphs above their lower content: it owns the main graph
	/// decorator (the WPF graphs, or the legacy WinForms graphs where ShouldUseWpfGraphs says so), decorates
	/// it while the screen is shown, and relays the visual cues (selected, hovered and highlighted
	/// frequencies of each adjustment) between the screen's view models and the graphs.
	/// </summary>
	public abstract class FittingMainDirector : FittingScreenDirector, IVisualCuesMediatorProvider, IVisualCuesMediatorService
	{
		/// <summary>
		/// The graphs of this screen.
		/// </summary>
		protected IMainGraphDecorator _MainGraphDecorator;

		private readonly VisualCuesMediatorManager _VisualCuesMediatorManager;
		private readonly VisualCuesMediatorManager _MulticurveVisualCuesMediatorManager;
		/// <summary>
		/// Mediators already subscribed: it keeps GetMediator from attaching the handler twice and
		/// lets Dispose detach each one.
		/// </summary>
		private readonly HashSet<VisualCuesMediator> _ObservedMediators = new HashSet<VisualCuesMediator>();

		protected FittingMainDirector(InspireFittingController controller)
			: base(controller)
		{
			_VisualCuesMediatorManager = new VisualCuesMediatorManager(State);
			_MulticurveVisualCuesMediatorManager = new VisualCuesMediatorManager(State);
			// ShouldUseWpfGraphs is virtual and called during construction, so an override runs
			// before a derived class's constructor body and must not rely on that class's fields.
			_MainGraphDecorator = ShouldUseWpfGraphs()
				? (IMainGraphDecorator)new WPFMainGraphDecorator(controller)
				: new LegacyMainGraphDecorator(controller);
			// Hands this director to the decorator just created.
			_MainGraphDecorator.ResetDirector(this);
		}

		/// <summary>
		/// Whether this screen shows the WPF graphs (else the legacy WinForms graphs).
		/// </summary>
		protected virtual bool ShouldUseWpfGraphs()
		{
			return true;
		}

		public override FittingDirectorType FittingDirectorType
		{
			// The type follows the decorator actually chosen; ShouldUseWpfGraphs is not called
			// again.
			get { return _MainGraphDecorator is WPFMainGraphDecorator ? FittingDirectorType.FittingWithGraphsWpf : FittingDirectorType.FittingWithGraphs; }
		}

		public WPFMainGraphDecorator GetWpfMainGraphDecorator()
		{
			// Null when the legacy graphs are in use.
			return _MainGraphDecorator as WPFMainGraphDecorator;
		}

		public VisualCuesMediatorManager VisualCuesMediatorManager
		{
			get { return _VisualCuesMediatorManager; }
		}

		public VisualCuesMediatorManager MulticurveVisualCuesMediatorManager
		{
			get { return _MulticurveVisualCuesMediatorManager; }
		}

		/// <summary>
		/// Centres the vertical axis of each ear's graph on its curves.
		/// </summary>
		public void PerformAutoCenterAllSides()
		{
			WPFMainGraphDecorator wpfDecorator = GetWpfMainGraphDecorator();
			if (wpfDecorator != null)
			{
				foreach (var graphViewModel in new[] { wpfDecorator.LeftGraphViewModel, wpfDecorator.RightGraphViewModel })
				{
					// Either ear's view model or its vertical axis range may be null; those are
					// skipped.
					if (graphViewModel != null && graphViewModel.VerticalAxisRange != null)
					{
						graphViewModel.VerticalAxisRange.PerformAutoCenter(false);
					}
				}
				// The WPF graphs are done, so the legacy path below is not reached.
				return;
			}
			LegacyMainGraphDecoratorBase legacyDecorator = _MainGraphDecorator as LegacyMainGraphDecoratorBase;
			if (legacyDecorator == null)
			{
				return;
			}
			// For each side the iterator yields, the graphing data computes its centred minimum
			// and maximum, and these are applied to that side's legacy graph.
			foreach (Side side in State.SupportedSide.GetSingleSideIterator())
			{
				IGraphingData graphingData = Controller.GetGraphingDataForSide(side);
				var graph = side == Side.Left ? legacyDecorator.LeftGraph : legacyDecorator.RightGraph;
				if (graphingData != null && graph != null)
				{
					graphingData.CalculateAutoCenter();
					LegacyMainGraphDecorator.ApplyAutoCenter(graph, graphingData.CenteredYAxisMin, graphingData.CenteredYAxisMax);
				}
			}
		}

		#region Show / Hide

		public override void Show()
		{
			base.Show();
			FittingScreenViewModel.UpperContent = _MainGraphDecorator.Content;
			// The upper content is hidden only when UseNonGraphCircuitIncompatibleView is set and
			// BinauralAndCircuitsAreIncompatible() also returns true.
			FittingScreenViewModel.IsUpperContentVisible = !(UseNonGraphCircuitIncompatibleView && BinauralAndCircuitsAreIncompatible());
			_MainGraphDecorator.Decorate();
		}

		public override void Hide()
		{
			// The reverse of Show: the graphs are undecorated before the base hides the screen.
			_MainGraphDecorator.UnDecorate();
			base.Hide();
		}

		protected override void OnPostInstrumentChanged(object sender, EventArgs e)
		{
			// The decorator is updated before the base handling of the instrument change runs.
			_MainGraphDecorator.UpdateOnInstrumentChanged();
			base.OnPostInstrumentChanged(sender, e);
		}

		public override void Dispose()
		{
			// Handlers are detached first, so no mediator raises updates through this director
			// while it is being torn down.
			foreach (VisualCuesMediator mediator in _ObservedMediators)
			{
				mediator.SelectedAdjustmentsChanged -= Mediator_SelectedAdjustmentsChanged;
			}
			_ObservedMediators.Clear();
			// UnDecorate runs here even if Hide already ran it.
			_MainGraphDecorator.UnDecorate();
			_MainGraphDecorator.Dispose();
			_VisualCuesMediatorManager.Dispose();
			_MulticurveVisualCuesMediatorManager.Dispose();
			base.Dispose();
		}

		#endregion

		#region IVisualCuesMediatorService

		public event EventHandler<VisualCuesUpdatedEventArgs> VisualCuesMediatorUpdated;

		/// <summary>
		/// The mediator of an adjustment; its selection changes are passed on as VisualCuesMediatorUpdated.
		/// </summary>
		private VisualCuesMediator GetMediator(string adjustment)
		{
			VisualCuesMediator mediator = _VisualCuesMediatorManager.GetVisualCuesMediator(adjustment);
			// HashSet.Add returns false for a mediator already seen, so the handler is attached
			// only once per mediator.
			if (_ObservedMediators.Add(mediator))
			{
				mediator.SelectedAdjustmentsChanged += Mediator_SelectedAdjustmentsChanged;
			}
			return mediator;
		}

		private void Mediator_SelectedAdjustmentsChanged(object sender, VisualCuesUpdatedEventArgs e)
		{
			// The mediator that raised the change stays the sender.
			VisualCuesMediatorUpdated?.Invoke(sender, e);
		}

		public void SetSelectedAdjustmentIndices(string adjustment, Side sideToShowSymbols, Side setFromSide, List<int> selectedFrequencies, bool showIncrease, bool showDecrease)
		{
			// Every per-adjustment call goes through GetMediator, so the first call for an
			// adjustment also subscribes its mediator.
			GetMediator(adjustment).SetSelectedAdjustmentIndices(sideToShowSymbols, setFromSide, selectedFrequencies, showIncrease, showDecrease);
		}

		public void SetSelectedAdjustmentIndices(string adjustment, Side setFromSide, List<int> indices)
		{
			GetMediator(adjustment).SetSelectedAdjustmentIndices(setFromSide, indices);
		}

		public void SetHoveredAdjustmentIndices(string adjustment, Side sideToShowSymbols, Side setFromSide, List<int> hoveredFrequencies)
		{
			GetMediator(adjustment).SetHoveredAdjustmentIndices(sideToShowSymbols, setFromSide, hoveredFrequencies);
		}

		public void SetHoveredAdjustmentIndices(string adjustment, Side setFromSide, List<int> indices)
		{
			GetMediator(adjustment).SetHoveredAdjustmentIndices(setFromSide, indices);
		}

		public void SetWeakSelectedAdjustmentIndices(string adjustment, Side sideToShowSymbols, Side setFromSide, List<int> weakSelectedFrequencies)
		{
			GetMediator(adjustment).SetWeakSelectedAdjustmentIndices(sideToShowSymbols, setFromSide, weakSelectedFrequencies);
		}

		public void SetWeakSelectedAdjustmentIndices(string adjustment, Side setFromSide, List<int> indices)
		{
			GetMediator(adjustment).SetWeakSelectedAdjustmentIndices(setFromSide, indices);
		}

		public void ClearSelectionWhenGraphLosesFocus(string adjustment, bool value)
		{
			GetMediator(adjustment).ClearSelectionWhenGraphLosesFocus = value;
		}

		public List<FrequencyRange> FrequenciesSelectedInBasic(string adjustmentName)
		{
			return GetMediator(adjustmentName).FrequenciesSelectedInBasic;
		}

		public bool ShowingMulticurve
		{
			get { return Controller.GraphDisplayModeMediator.ShowingMultiCurve; }
		}

		public void StoreSelectedFrequencyRangesToController(List<FrequencyRange> selectedFrequencyRanges)
		{
			// In binaural state the ranges are stored under Binaural; otherwise under the side
			// GetCurrentMonauralSide returns.
			Controller.StoreSelectedFrequencyRanges(State.CurrentSide == Side.Binaural ? Side.Binaural : GetCurrentMonauralSide(), selectedFrequencyRanges);
		}

		public void HighlightMulticurveFrequencyRanges(List<FrequencyHighlightRange> highlightRanges)
		{
			// Each multicurve mediator gets the same ranges for the current side, and the
			// decorator then redraws from that mediator. These mediators are not subscribed
			// through GetMediator.
			foreach (VisualCuesMediator mediator in _MulticurveVisualCuesMediatorManager.VisualCuesMediators.Values)
			{
				mediator.SetHighlightedCurveSegments(State.CurrentSide, highlightRanges);
				_MainGraphDecorator.HighlightMulticurveFrequencies(mediator);
			}
		}

		public void HighlightStandardCurveFrequencyRanges(List<FrequencyHighlightRange> highlightRanges)
		{
			foreach (VisualCuesMediator mediator in _VisualCuesMediatorManager.VisualCuesMediators.Values)
			{
				mediator.SetHighlightedCurveSegments(State.CurrentSide, highlightRanges);
				_MainGraphDecorator.HighlightStandardFrequencies(mediator);
			}
		}

		public void HighlightStandardCurveFrequencyRanges(CurveInputLevel inputLevel, List<FrequencyHighlightRange> highlightRanges)
		{
			// The mediator is looked up by input level; with none, nothing is highlighted.
			VisualCuesMediator mediator = _VisualCuesMediatorManager.GetVisualCuesMediator(inputLevel);
			if (mediator != null)
			{
				mediator.SetHighlightedCurveSegments(State.CurrentSide, highlightRanges);
				_MainGraphDecorator.HighlightStandardFrequencies(mediator);
			}
		}

		public void SetFullyHighlightedCurves(CurveInputLevel curveInputLevelToFullyHighlight)
		{
			SetFullyHighlightedCurves(new List<CurveInputLevel> { curveInputLevelToFullyHighlight });
		}

		public void SetFullyHighlightedCurves(List<CurveInputLevel> curveInputLevelsToFullyHighlight)
		{
			foreach (VisualCuesMediator mediator in _VisualCuesMediatorManager.VisualCuesMediators.Values)
			{
				// Every standard mediator is set. With a list of one level, that level's curve is
				// highlighted and every other curve's full highlight is cleared.
				mediator.SetFullyHighlightedCurve(State.CurrentSide, curveInputLevelsToFullyHighlight.Contains(mediator.CurveInputLevel));
			}
		}

		public void SetFullyHighlightedCurve(CurveInputLevel curveInputLevelToFullyHighlight, bool hilite)
		{
			// Only this level's mediator changes; the others keep their state, unlike the list
			// form above.
			VisualCuesMediator mediator = _VisualCuesMediatorManager.GetVisualCuesMediator(curveInputLevelToFullyHighlight);
			if (mediator != null)
			{
				mediator.SetFullyHighlightedCurve(State.CurrentSide, hilite);
			}
		}

		#endregion
	}
}
