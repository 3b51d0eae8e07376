// Written from its caller (StandardGraphingData) beside TargetCurvesVisibilityManager: the same votes decide the soft, average
// and loud input-stimulus curves, and the multi-curve vote also shows or hides the client's multi-curve.
using System;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
    public class InputStimulusCurvesVisibilityManager : CurvesVisibilityManager, IInputStimulusCurvesVisibilityManager
    {
        private readonly IInputStimulusCurvesVisibilityUpdatesClient _UpdatesClient;
        private readonly RealTimeCapture.RealTimePresentationMediator _RealTimePresentationMediator;
        private readonly GraphDisplayModeMediator _GraphDisplayModeMediator;
        private readonly FittingInstrument _FittingInstrument;

        public InputStimulusCurvesVisibilityManager(IInputStimulusCurvesVisibilityUpdatesClient updatesClient, RealTimeCapture.RealTimePresentationMediator realTimePresentationMediator, GraphDisplayModeMediator graphDisplayModeMediator, FittingInstrument fi)
        {
            _UpdatesClient = updatesClient;
            _RealTimePresentationMediator = realTimePresentationMediator;
            _GraphDisplayModeMediator = graphDisplayModeMediator;
            _FittingInstrument = fi;

            RefreshRules();
            RunAllHandlers();
        }

        public void RefreshRules()
        {
            RemoveAllHandlers();
            if (_RealTimePresentationMediator == null)
            {
                AddHandler(new CurveVisibilityUserPreferencesHandler(_FittingInstrument), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
            }
            else
            {
                AddHandler(new CurveVisibilityRealTimeHandler(_RealTimePresentationMediator, _FittingInstrument, false), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
            }
            if (CurrentViewManager.Instance.IsInFitting)
            {
                AddHandler(new CurveVisibilityMultiCurveHandler(_GraphDisplayModeMediator), CurvesVisibilityManager.VisibilityHandlerType.SimpleVote);
            }
        }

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

        protected override bool MulticurveVisible
        {
            set { _UpdatesClient.SetMulticurveVisibility(value); }
        }
    }
}
