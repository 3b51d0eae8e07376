// StandardGraphingData's target curves' visibility manager (outside the fitting report) whose
// multi-curve vote also shows or hides the client's multi-curve.
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
    public class InputStimulusCurvesVisibilityManager : TargetCurvesVisibilityManager, IInputStimulusCurvesVisibilityManager
    {
        public InputStimulusCurvesVisibilityManager(IInputStimulusCurvesVisibilityUpdatesClient updatesClient, RealTimeCapture.RealTimePresentationMediator realTimePresentationMediator, GraphDisplayModeMediator graphDisplayModeMediator, FittingInstrument fi)
            : base(updatesClient, realTimePresentationMediator, graphDisplayModeMediator, fi, false)
        {
        }

        protected override bool MulticurveVisible
        {
            set { ((IInputStimulusCurvesVisibilityUpdatesClient)_UpdatesClient).SetMulticurveVisibility(value); }
        }
    }
}
