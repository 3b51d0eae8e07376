/*
 * Drives target curve visibility on reports the same way as the report response manager, through
 * one real-time handler added as a simple vote. The field assignments must precede RefreshRules
 * because the handler is built from those fields. RunAllHandlers then pushes the first states to
 * the client. Only loud, soft and average states are forwarded; this class has no max output
 * setter.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Main.RealTimeCapture;

namespace Zenrovio.Inspire.Main
{
    public class ReportTargetCurvesVisibilityManager : CurvesVisibilityManager, ITargetCurvesVisibilityManager
    {
        private ITargetCurvesVisibilityUpdatesClient _UpdatesClient;
        private readonly RealTimePresentationMediator _RealTimePresentationMediator;
        private readonly FittingInstrument _FittingInstrument;
        private readonly bool _onFittingReport;

        public ReportTargetCurvesVisibilityManager(ITargetCurvesVisibilityUpdatesClient updatesClient,
                                                    RealTimePresentationMediator realTimePresentationMediator,
                                                    FittingInstrument fi,
                                                    bool onFittingReport)
        {
            _UpdatesClient = updatesClient;
            _RealTimePresentationMediator = realTimePresentationMediator;
            _FittingInstrument = fi;
            _onFittingReport = onFittingReport;

            // Runs after the fields are set, because the handler it creates reads them.
            RefreshRules();

            RunAllHandlers();
        }

        public override void Dispose()
        {
            _UpdatesClient = null;

            base.Dispose();
        }

        public void RefreshRules()
        {
            // Clearing earlier handlers keeps exactly one real-time handler registered after each
            // call.
            RemoveAllHandlers();
            AddHandler(new CurveVisibilityRealTimeHandler(_RealTimePresentationMediator, _FittingInstrument, _onFittingReport), VisibilityHandlerType.SimpleVote);
        }

        #region Updates to our client now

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

        #endregion Updates to our client now
    }
}
