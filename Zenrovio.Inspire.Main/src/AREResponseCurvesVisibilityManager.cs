/*
 * Shows or hides the loud, soft and average response curves of an advanced real-ear view by
 * writing visibility values onto an AdvancedRealEarCurveDecorator. The view model's container type
 * decides which handler is registered. The constructor registers that handler and then runs the
 * handlers once, so the curves start in a defined state.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    internal class AREResponseCurvesVisibilityManager : CurvesVisibilityManager
    {
        # region Instance Variables

        private readonly AdvancedRealEarCurveDecorator _ResponseCurveDecorator;
        private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;

        # endregion

        /// <summary>
        /// A null view model throws here, because RefreshRules reads its container type during
        /// construction.
        /// </summary>
        public AREResponseCurvesVisibilityManager(AdvancedRealEarCurveDecorator responseCurveDecorator, AdvancedRealEarViewModel advancedRealEarViewModel)
        {
            _ResponseCurveDecorator = responseCurveDecorator;
            _AdvancedRealEarViewModel = advancedRealEarViewModel;

            // Rules must be in place before RunAllHandlers applies the first visibility.
            RefreshRules();
            RunAllHandlers();
        }

        # region Properties

        /// <summary>
        /// This override has only a setter; the value goes straight to the decorator's loud curve
        /// and this class never reads it back.
        /// </summary>
        protected override bool LoudCurveVisible
        {
            set
            {
                // A curve that is not present is skipped rather than failing.
                if (_ResponseCurveDecorator.LoudCurve != null)
                {
                    _ResponseCurveDecorator.LoudCurve.Visible = value;
                }
            }
        }

        protected override bool SoftCurveVisible
        {
            set
            {
                if (_ResponseCurveDecorator.SoftCurve != null)
                {
                    _ResponseCurveDecorator.SoftCurve.Visible = value;
                }
            }
        }

        protected override bool AverageCurveVisible
        {
            set
            {
                if (_ResponseCurveDecorator.AverageCurve != null)
                {
                    _ResponseCurveDecorator.AverageCurve.Visible = value;
                }
            }
        }

        # endregion

        # region Methods

        /// <summary>
        /// Rebuilds the handler set but does not apply it, so after construction the curves change
        /// only when RunAllHandlers runs again.
        /// </summary>
        public void RefreshRules()
        {
            // Clears old handlers so that calling this again does not stack duplicate rules.
            RemoveAllHandlers();

            // E2802 containers use view-model-driven rules; every other container type uses the
            // auto-path handler.
            if (_AdvancedRealEarViewModel.AREContainerType == AdvancedRealEarViewModel.AdvancedRealEarContainerType.StandAlone)
            {
                // The StandAlone handler is given the view model; the auto-path handler below
                // takes no arguments.
                AddHandler(new AREResponseCurveVisibilityHandler(_AdvancedRealEarViewModel), VisibilityHandlerType.SimpleVote);
            }
            else
            {
                AddHandler(new AutoPathAREResponseCurveVisibilityHandler(), VisibilityHandlerType.SimpleVote);
            }
        }

        # endregion
    }
}
