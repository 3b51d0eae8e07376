/*
 * Gates response-curve interaction in the sound view on the controller's real-time view being
 * paused. While paused, curves always show handles, use a vertical-scroll cursor, and selection
 * and hover pass through to the base decorator; while running, or when there is no
 * RealTimePresentationMediator, the cursor is an arrow and those calls are dropped. Decorate
 * subscribes to the paused-changed event so handles and cursors follow later changes, and
 * UnDecorate unsubscribes and hides handles before base teardown.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main
{
    public class WpfSoundViewAdjustmentDecorator : WpfResponseCurvePanelAdjustmentDecoratorBase
    {
        public WpfSoundViewAdjustmentDecorator(FittingGraphViewModel leftVM, FittingGraphViewModel rightVM,
            InspireFittingController controller, WPFMainGraphDecorator mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(leftVM, rightVM, controller, mainGraphDecorator, visualCuesMediatorManager)
        {
        }

        public override void Decorate()
        {
            base.Decorate();

            if (Controller.RealTimePresentationMediator != null)
            {
                Controller.RealTimePresentationMediator.RealTimeViewPausedChanged += OnRealTimeViewPausedChanged;
            }

            // The event fires only on later changes, so handles are synced to the current paused
            // state here; with no mediator they are left as base.Decorate set them.
            if (Controller.RealTimePresentationMediator != null)
            {
                ForAllResponseCurvesOnAllSides(curveVM =>
                    curveVM.AlwaysShowHandles = Controller.RealTimePresentationMediator.RealTimeViewPaused);
            }

            SetCursorBasedOnPausedState();
        }

        public override void UnDecorate()
        {
            if (Controller.RealTimePresentationMediator != null)
            {
                Controller.RealTimePresentationMediator.RealTimeViewPausedChanged -= OnRealTimeViewPausedChanged;
            }

            // Handles are hidden whether or not a mediator exists, undoing what Decorate or the
            // paused-changed handler set.
            ForAllResponseCurvesOnAllSides(curveVM => curveVM.AlwaysShowHandles = false);
            base.UnDecorate();
        }

        public override bool SetSelectedIndices(CurveInputLevel lvl, System.Collections.Generic.List<int> selectedIndices, Side setFromSide)
        {
            // The flag is simply the paused state; the name does not match what is tested.
            bool isPlayingTones = (Controller.RealTimePresentationMediator != null) 
                && (Controller.RealTimePresentationMediator.RealTimeViewPaused);

            // The && short-circuits, so while not paused base.SetSelectedIndices is never called,
            // the selection stays unchanged and false is returned.
            bool play = (isPlayingTones && base.SetSelectedIndices(lvl, selectedIndices, setFromSide));

            return play;
        }

        public override void OnMouseEnterCurve(Side setFromSide, CurveInputLevel lvl)
        {
            // Hover enter and leave reach the base decorator only while the real-time view is
            // paused.
            if (Controller.RealTimePresentationMediator != null && Controller.RealTimePresentationMediator.RealTimeViewPaused)
            {
                base.OnMouseEnterCurve(setFromSide, lvl);
            }
        }

        public override void OnMouseLeaveCurve(Side setFromSide, CurveInputLevel lvl)
        {
            if (Controller.RealTimePresentationMediator != null && Controller.RealTimePresentationMediator.RealTimeViewPaused)
            {
                base.OnMouseLeaveCurve(setFromSide, lvl);
            }
        }

        private void OnRealTimeViewPausedChanged(object sender, System.EventArgs e)
        {
            ForAllResponseCurvesOnAllSides(curveVM =>
            {
                // The mediator is checked inside the lambda because it is read again for each
                // curve.
                if (Controller.RealTimePresentationMediator != null)
                {
                    curveVM.AlwaysShowHandles = Controller.RealTimePresentationMediator.RealTimeViewPaused;
                }
            });

            SetCursorBasedOnPausedState();
        }

        /// <summary>
        /// Arrow when there is no mediator or the view is running, ScrollNS while paused; the
        /// paused flag is read once so every curve gets the same cursor.
        /// </summary>
        private void SetCursorBasedOnPausedState()
        {
            if (Controller.RealTimePresentationMediator == null)
            {
                ForAllResponseCurvesOnAllSides(curveVM => curveVM.HoverCursor = System.Windows.Input.Cursors.Arrow);
                return;
            }

            bool paused = Controller.RealTimePresentationMediator.RealTimeViewPaused;
            ForAllResponseCurvesOnAllSides(curveVM => curveVM.HoverCursor = paused ? System.Windows.Input.Cursors.ScrollNS : System.Windows.Input.Cursors.Arrow);
        }
    }
}
