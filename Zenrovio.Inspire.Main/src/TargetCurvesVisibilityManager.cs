/*
 * Decides whether the loud, soft and average target curves are visible by running visibility
 * handlers and passing each result to an updates client. The constructor stores its inputs, builds
 * the handler set with RefreshRules, then runs all handlers once. RefreshRules adds a realtime
 * handler when a presentation mediator is given and a user-preferences handler otherwise. It adds
 * a multi-curve handler only while in fitting and not on the fitting report.
 */
using System;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
	public class TargetCurvesVisibilityManager: CurvesVisibilityManager, ITargetCurvesVisibilityManager, IDisposable
	{
        #region Constructor

        private TargetCurvesVisibilityManager()
		{ }

        public TargetCurvesVisibilityManager(ITargetCurvesVisibilityUpdatesClient updatesClient, Zenrovio.Inspire.Main.RealTimeCapture.RealTimePresentationMediator realTimePresentationMediator, GraphDisplayModeMediator graphDisplayModeMediator, FittingInstrument fi, bool onFittingReport)
        {
            _UpdatesClient              = updatesClient;
            _RealTimePresentationMediator = realTimePresentationMediator;
			_GraphDisplayModeMediator     = graphDisplayModeMediator;
			_FittingInstrument            = fi;
            _onFittingReport = onFittingReport;

			// The fields must be assigned before this call, because RefreshRules reads them to
			// build the handlers. RunAllHandlers then evaluates the new set straight away.
			RefreshRules();
			RunAllHandlers();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Recreates the graphs in their new state after the visibility rules
		/// have changed (user prefs, memories, etc.), or for any other reason
		/// that the visibility rules have changed such that the results will
		/// be different.
		/// </summary>
		public void RefreshRules()
		{
			// Clears the existing handlers so that a repeated call rebuilds the set rather than
			// adding to it.
			RemoveAllHandlers();

			if (_RealTimePresentationMediator == null)
            {
				AddHandler(new CurveVisibilityUserPreferencesHandler(_FittingInstrument), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
            }
			else
            {
				AddHandler(new CurveVisibilityRealTimeHandler(_RealTimePresentationMediator, _FittingInstrument, _onFittingReport), 
				                                              CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
            }

			// For example, when IsInFitting is true and the fitting-report flag is true, only the
			// first handler is added.
			if (CurrentViewManager.Instance.IsInFitting && (_onFittingReport == false ) )
            {
				AddHandler(new CurveVisibilityMultiCurveHandler(_GraphDisplayModeMediator), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
            }
		}

		#endregion

		#region CurveC-D classes access

		/// <summary>
		/// Each setter passes its handler result straight to the updates client.
		/// </summary>
		protected override bool LoudCurveVisible
		{
			set { _UpdatesClient.SetLoudVisibility(value); }
		}
		protected override bool SoftCurveVisible
		{
			set { _UpdatesClient.SetSoftVisibility(value); }
		}
		protected override bool AverageCurveVisible
		{
			set { _UpdatesClient.SetAverageVisibility(value); }
		}

		#endregion

		#region Dispose

		public override void Dispose()
		{
			base.Dispose();
		}

		#endregion

		#region Data members

		protected readonly ITargetCurvesVisibilityUpdatesClient _UpdatesClient;
		private readonly RealTimeCapture.RealTimePresentationMediator _RealTimePresentationMediator;
		private readonly GraphDisplayModeMediator _GraphDisplayModeMediator;
		private readonly FittingInstrument _FittingInstrument;
	    private readonly bool _onFittingReport;

	    #endregion
	}
}
