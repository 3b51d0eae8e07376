/*
 * Controls the visibility of the loud, soft and average target curves on a TargetCurveDecorator
 * for the advanced real-ear view. It follows the same pattern as the response-curve manager:
 * RefreshRules picks one handler from the view model's container type, and the constructor applies
 * it once. Curves that the decorator lacks are left alone.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    internal class ARETargetCurvesVisibilityManager : CurvesVisibilityManager
    {
        # region Instance Variables

        /// <summary>
        /// Holds the target curves that receive the visibility values; each setter dereferences it,
        /// so it must be non-null when the handlers first run.
        /// </summary>
        private readonly TargetCurveDecorator _TargetCurveDecorator;
        private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;

        #endregion

        # region Constructor

        /// <summary>
        /// The handlers already run during construction. A curve the decorator gains later keeps
        /// its current visibility until the handlers run again.
        /// </summary>
        public ARETargetCurvesVisibilityManager(TargetCurveDecorator targetCurveDecorator, AdvancedRealEarViewModel advancedRealEarViewModel)
        {
            _TargetCurveDecorator = targetCurveDecorator;
            _AdvancedRealEarViewModel = advancedRealEarViewModel;            

            // Rules must be added before RunAllHandlers applies the first visibility.
            RefreshRules();
            RunAllHandlers();
        }

        # endregion

        # region Properties

        protected override bool LoudCurveVisible
        {
            set
            {
                // Target curves that are not present are skipped.
                if (_TargetCurveDecorator.LoudTargetCurve != null)
                {
                    _TargetCurveDecorator.LoudTargetCurve.Visible = value;
                }
            }
        }

        protected override bool SoftCurveVisible
        {
            set
            {
                if (_TargetCurveDecorator.SoftTargetCurve != null)
                {
                    _TargetCurveDecorator.SoftTargetCurve.Visible = value;
                }
            }
        }

        protected override bool AverageCurveVisible
        {
            set
            {
                if (_TargetCurveDecorator.AverageTargetCurve != null)
                {
                    _TargetCurveDecorator.AverageTargetCurve.Visible = value;
                }
            }
        }

        # endregion

        # region Public Methods

        /// <summary>
        /// Public so the handler set can be rebuilt after construction; it only registers handlers,
        /// and visibility stays unchanged until RunAllHandlers runs again.
        /// </summary>
        public void RefreshRules()
        {
            // Clears earlier handlers so that repeated calls replace the rules rather than adding
            // to them.
            RemoveAllHandlers();

            // Only E2802 containers pass the view model; all other types use the auto-path
            // handler.
            if (_AdvancedRealEarViewModel.AREContainerType == AdvancedRealEarViewModel.AdvancedRealEarContainerType.StandAlone)
            {
                // Uses the same SimpleVote registration as the auto-path branch; only the handler
                // class and its view-model argument differ.
                AddHandler(new ARETargetCurveVisibilityHandler(_AdvancedRealEarViewModel), VisibilityHandlerType.SimpleVote);
            }
            else
            {
                AddHandler(new AutoPathARETargetCurveVisibilityHandler(), VisibilityHandlerType.SimpleVote);
            }
        }
        # endregion
    }
}
