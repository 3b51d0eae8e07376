/*
 * Runs the Indicators fitting screen. It attaches left and right graphical adjustment decorators
 * that reference each other, a vertical scrolling decorator, and one drop-screen decorator each
 * for Right, Binaural and Left, of which only the current side's is applied. Decorations are
 * applied on Show and after an instrument change, and removed on Hide and before an instrument
 * change. The graph is recentred on audiogram and indicator points after decorating, and again on
 * each audiogram change while shown.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Directors
{
	public class IndicatorsPanelDirector : NonGraphFittingScreenDirector
	{
		/// <summary>
		/// The drop-screen decorator currently applied; null when none has been chosen yet or when
		/// binaural and circuits are incompatible.
		/// </summary>
		private IndicatorsDropScreenDecorator currentMoreSettingsDecorator;

		private IndicatorAdjustmentDecorator leftGraphicalAdjustmentDecorator;
		private IndicatorAdjustmentDecorator rightGraphicalAdjustmentDecorator;
		private VerticalGraphScrollingDecorator verticalGraphScrollingDecorator;

		/// <summary>
		/// Keyed by side and refilled with new decorators on each instrument change.
		/// </summary>
		private Dictionary<Side, IndicatorsDropScreenDecorator> moreSettingsDecorators = 
			new Dictionary<Side, IndicatorsDropScreenDecorator>();

		public IndicatorsPanelDirector(InspireFittingController controller)
			: base(controller)
		{
			// These handlers live for the director's whole lifetime and are removed only in
			// Dispose.
			State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
			State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
			
			ForceDirectorToListenToInstrumentChanged();
		}

		public override void Dispose()
		{
			// Decorators for all three sides are disposed, not just the current one.
			foreach (IndicatorsDropScreenDecorator decorator in moreSettingsDecorators.Values)
			{
				decorator.Dispose();
			}

			State.FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
			State.FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
			
			base.Dispose();
		}

		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.INDICATORS);
		}

		protected override FittingPanel CreateFittingPanel()
		{
			return new IndicatorsPanel();
		}

		private IndicatorsPanel IndicatorsPanel
		{
			get
			{
				return (IndicatorsPanel)FittingPanel;
			}
		}

		protected override void EnforceSideRules()
		{
			base.EnforceSideRules();
			// A side change picks a different drop-screen decorator, so the drop screen is
			// refreshed after the base rules run.
			RefreshDropScreen();
		}

		protected override void InitializeDirector()
		{
			base.InitializeDirector();
			InitializeDropScreenDecorators();
			InitializeGraphDecorators();
			InitializeGraphScrollingDecorator();
		}

		protected override void OnPreInstrumentChanged(object sender, EventArgs e)
		{
			base.OnPreInstrumentChanged(sender, e);
			// The current decorator is undecorated and cleared first, so RefreshDropScreen does
			// not undecorate a decorator whose controls are about to be disposed.
			if (currentMoreSettingsDecorator != null)
			{
				currentMoreSettingsDecorator.UnDecorate();
				currentMoreSettingsDecorator = null;
			}
			foreach (IndicatorsDropScreenDecorator decorator in moreSettingsDecorators.Values)
			{
				// Only the controls are disposed here; InitializeDropScreenDecorators then
				// overwrites every dictionary entry with a new decorator.
				decorator.DisposeControls();
			}
			InitializeDropScreenDecorators();
			RefreshDropScreen();
			// RefreshDropScreen applies the new drop screen, and RemoveDecorations then removes
			// all decoration, including that drop screen, until OnPostInstrumentChanged applies it
			// again.
			RemoveDecorations();
		}

		protected override void OnPostInstrumentChanged(object sender, EventArgs e)
		{
			base.OnPostInstrumentChanged(sender, e);
			ApplyDecorations();
		}

		public override void Show()
		{
			// The increment here is paired with the decrement in Hide, so Show and Hide must stay
			// balanced.
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
			base.Show();
			ApplyDecorations();
			State.FittingDataManager.AudiogramChanged += new EventHandler(FittingDataManager_AudiogramChanged);
		}

		public override void Hide()
		{
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
			State.FittingDataManager.AudiogramChanged -= new EventHandler(FittingDataManager_AudiogramChanged);
			RemoveDecorations();
			base.Hide();
		}

		private void ApplyDecorations()
		{
			verticalGraphScrollingDecorator.Decorate();
			rightGraphicalAdjustmentDecorator.Decorate(true);
			leftGraphicalAdjustmentDecorator.Decorate(true);
			RefreshDropScreen();
			// Recentring is queued through BeginInvoke rather than run inline.
			AppController.Instance.BeginInvoke.BeginInvoke(new Action(RecenterGraph));
		}

		private void RemoveDecorations()
		{
			verticalGraphScrollingDecorator.UnDecorate();
			leftGraphicalAdjustmentDecorator.UnDecorate(true);
			rightGraphicalAdjustmentDecorator.UnDecorate(true);
			if (currentMoreSettingsDecorator != null)
				currentMoreSettingsDecorator.UnDecorate();
		}

		private void InitializeGraphScrollingDecorator()
		{
			verticalGraphScrollingDecorator = IndicatorsPanel.CreateGraphScrollingDecorator(Controller);
		}

		private void InitializeGraphDecorators()
		{
			rightGraphicalAdjustmentDecorator = IndicatorsPanel.CreateGraphicalAdjustmentDecorator(Controller, Side.Right);
			leftGraphicalAdjustmentDecorator = IndicatorsPanel.CreateGraphicalAdjustmentDecorator(Controller, Side.Left);

			rightGraphicalAdjustmentDecorator.OtherSideDecorator = leftGraphicalAdjustmentDecorator;
			leftGraphicalAdjustmentDecorator.OtherSideDecorator = rightGraphicalAdjustmentDecorator;
		}

		private void InitializeDropScreenDecorators()
		{
			moreSettingsDecorators[Side.Right] = IndicatorsPanel.CreateMoreSettingsDecorator(this);
			moreSettingsDecorators[Side.Binaural] = IndicatorsPanel.CreateMoreSettingsDecorator(this);
			moreSettingsDecorators[Side.Left] = IndicatorsPanel.CreateMoreSettingsDecorator(this);
		}

		private void RefreshDropScreen()
		{
			// Returns early when InitializeDropScreenDecorators has not yet run, for example if
			// side rules are enforced before initialization.
			bool hadNoDecoratorsToBeginWith = moreSettingsDecorators.Count == 0;

			if (hadNoDecoratorsToBeginWith)
				return;

			if (currentMoreSettingsDecorator != null) currentMoreSettingsDecorator.UnDecorate();

			if (BinauralAndCircuitsAreIncompatible())
			{
				currentMoreSettingsDecorator = null;
				return;
			}

			// State.CurrentSide must be Right, Left or Binaural; any other key throws
			// KeyNotFoundException.
			currentMoreSettingsDecorator = moreSettingsDecorators[State.CurrentSide];
			currentMoreSettingsDecorator.Decorate();
			IndicatorsPanel.SetDropScreenDecorator(currentMoreSettingsDecorator);
		}

		void FittingDataManager_AudiogramChanged(object sender, EventArgs e)
		{
			RecenterGraph();
		}
		
		private void RecenterGraph()
		{
			verticalGraphScrollingDecorator.CenterGraphsOnPoints(GetAudiogramPoints(), GetIndicatorPoints());
		}

		private IEnumerable<int> GetAudiogramPoints()
		{
			// Right-side points are yielded before left-side points, and each point is truncated
			// to an int.
			foreach (double value in Audiogram.TranslateATLCurve(State.FittingDataManager.Audiogram.GetATLCurve(Side.Right)).Values)
			{
				yield return (int)value;
			}

			foreach (double value in Audiogram.TranslateATLCurve(State.FittingDataManager.Audiogram.GetATLCurve(Side.Left)).Values)
			{
				yield return (int)value;
			}
		}
		
		private IEnumerable<int> GetIndicatorPoints()
		{
			foreach (int value in leftGraphicalAdjustmentDecorator.GetDraggableSymbolYValues())
			{
				yield return value;
			}

			foreach (int value in rightGraphicalAdjustmentDecorator.GetDraggableSymbolYValues())
			{
				yield return value;
			}
		}
		
		public override bool IsFeatureAvailable(FittingFeatures feature)
		{
			// The directional indicator is always reported unavailable on this screen; every other
			// feature defers to the base director.
			if (feature == FittingFeatures.DirectionalIndicator)
				return false;
			else
				return base.IsFeatureAvailable(feature);
		}

		private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			FittingPanel.Update(State, Controller);
		}
	}
}
