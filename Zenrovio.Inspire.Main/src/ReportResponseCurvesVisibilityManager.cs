/*
 * Drives response curve visibility on reports with one real-time handler registered as a simple
 * vote. The constructor stores its inputs before calling RefreshRules, because the new handler is
 * built from them. It then runs the handlers once so the client receives initial loud, soft,
 * average and max output states. The protected setters forward each computed state to the client.
 * Dispose clears the client reference before the base disposes the handlers.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main
{
	internal class ReportResponseCurvesVisibilityManager : CurvesVisibilityManager, IResponseCurvesVisibilityManager
	{
		private IResponseCurvesVisibilityUpdatesClient _updatesClient;
		private readonly RealTimePresentationMediator _RealTimePresentationMediator;
		private readonly FittingInstrument _FittingInstrument;
		private readonly bool _onFittingReport;

		public ReportResponseCurvesVisibilityManager(IResponseCurvesVisibilityUpdatesClient updatesClient,
                                                    RealTimePresentationMediator realTimePresentationMediator,
                                                    FittingInstrument fi,
                                                    bool onFittingReport)
		{
			_updatesClient = updatesClient;
			_RealTimePresentationMediator = realTimePresentationMediator;
			_FittingInstrument = fi;
			_onFittingReport = onFittingReport;
			// Must follow the field assignments above, since the handler is built from
			// _RealTimePresentationMediator, _FittingInstrument and _onFittingReport.
			RefreshRules();
			RunAllHandlers();
		}

		public override void Dispose()
		{
			_updatesClient = null;
			base.Dispose();
		}

		public void RefreshRules()
		{
			// Removing first means a repeated RefreshRules call replaces the handler instead of
			// adding a second vote.
			RemoveAllHandlers();
            AddHandler(new CurveVisibilityRealTimeHandler(_RealTimePresentationMediator, _FittingInstrument, _onFittingReport), VisibilityHandlerType.SimpleVote);
		}

		#region Updates to our client now

		protected override bool LoudCurveVisible
		{
			set { _updatesClient.SetLoudVisibility(value); }
		}

		protected override bool SoftCurveVisible
		{
			set { _updatesClient.SetSoftVisibility(value); }
		}

		protected override bool AverageCurveVisible
		{
			set { _updatesClient.SetAverageVisibility(value); }
		}

		protected override bool MaxOutputCurveVisible
		{
			set { _updatesClient.SetMaxOutputVisibility(value); }
		}
		#endregion
	}
}
