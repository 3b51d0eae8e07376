using System;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Can be used to control the visibility of the curves in the curve decorators on the fitting view.
    /// Adjusts visibility based on whether or not we are in a Real Time View which is currently paused.
    /// </summary>
    public class AdjustmentVisiblityHandler : CurveVisibilityHandler
    {
        #region Instance Data

        private RealTimeCapture.RealTimePresentationMediator _RealTimePresentationMediator;

        #endregion

        /// <summary>
        /// Constructor for the AdjustementVisibilityHandler.
        /// </summary>
        /// <param name="realTimePresentationMediator">The presentationMediator of the current view.</param>
        public AdjustmentVisiblityHandler(RealTimeCapture.RealTimePresentationMediator realTimePresentationMediator)
        {
            _RealTimePresentationMediator = realTimePresentationMediator;
            AppController.Instance.ViewChanged += AppController_ViewChanged;
            _RealTimePresentationMediator.RealTimeViewPausedChanged += RealTimePresentationMediator_RealTimeViewPausedChanged;
        }

        #region Properties

        public override bool LoudVisible
        {
            // Curves are hidden only in a running real-time view; any other view, or a paused
            // real-time view, shows them.
            get { return (!AppController.Instance.ActiveView.IsViewType(FittingViewType.RealTime) || _RealTimePresentationMediator.RealTimeViewPaused); }
        }

        public override bool SoftVisible
        {
            get { return (!AppController.Instance.ActiveView.IsViewType(FittingViewType.RealTime) || _RealTimePresentationMediator.RealTimeViewPaused); }
        }

        public override bool AverageVisible
        {
            get { return (!AppController.Instance.ActiveView.IsViewType(FittingViewType.RealTime) || _RealTimePresentationMediator.RealTimeViewPaused); }
        }

        public override bool MaxOutputVisible
        {
            get { return (!AppController.Instance.ActiveView.IsViewType(FittingViewType.RealTime) || _RealTimePresentationMediator.RealTimeViewPaused); }
        }

        /// <summary>
        /// Here to comply with base methods, but returns the default value. This data curve visibility handled in ThresholdCurvesVisibilityManager.
        /// </summary>
        public override bool ThresholdVisible
        {
            // Always true here; the threshold curve's visibility is decided elsewhere.
            get { return true; }
        }

        /// <summary>
        /// This data curve does not exist on all of the Sessions' views, therefore this value always returns false.
        /// </summary>
        public override bool MulticurveInputStimulusVisible
        {
            get { return false; }
        }

        private void AppController_ViewChanged(object sender, ViewChangedEventArgs e)
        {
            // A view change can flip every getter above, so listeners are told to re-read them.
            FireVisibleChanged();
        }

        private void RealTimePresentationMediator_RealTimeViewPausedChanged(object sender, EventArgs e)
        {
            FireVisibleChanged();
        }

        public override void Dispose()
        {
            // Disposing only unhooks the two events; it must be called, or the application
            // controller keeps this handler alive.
            AppController.Instance.ViewChanged -= AppController_ViewChanged;
            _RealTimePresentationMediator.RealTimeViewPausedChanged -= RealTimePresentationMediator_RealTimeViewPausedChanged;
        }
        #endregion
    }
}
