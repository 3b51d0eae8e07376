/*
 * Shows or hides the audiogram threshold curve in the advanced real-ear view through an
 * AudiogramCurveDecoratorBase. Only the threshold visibility is overridden. The handler is chosen
 * from the view model's container type and applied once at construction.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    internal class AREThresholdCurvesVisibilityManager : CurvesVisibilityManager
    {
        #region Instance variables

        /// <summary>
        /// Typed as the base decorator, so any subclass of it can be passed in.
        /// </summary>
        private readonly AudiogramCurveDecoratorBase _AudiogramCurveDecorator;
        private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;

        #endregion

        # region Constructor

        /// <summary>
        /// A null view model fails here when RefreshRules reads its container type.
        /// </summary>
        public AREThresholdCurvesVisibilityManager(AudiogramCurveDecoratorBase audiogramCurveDecorator, AdvancedRealEarViewModel advancedRealEarViewModel)
        {
            _AudiogramCurveDecorator = audiogramCurveDecorator;
            _AdvancedRealEarViewModel = advancedRealEarViewModel;

            // Rules must be set before the first RunAllHandlers.
            RefreshRules();
            RunAllHandlers();
        }

        # endregion

        # region Properties

        protected override bool ThresholdCurveVisible
        {
            set
            {
                // Nothing happens when the decorator has no audiogram curve.
                if (_AudiogramCurveDecorator.AudiogramCurve != null)
                {
                    _AudiogramCurveDecorator.AudiogramCurve.Visible = value;
                }
            }
        }

        #endregion

        # region Methods

        public void RefreshRules()
        {
            RemoveAllHandlers();

            // E2802 uses the display option properties; every other container type uses the
            // auto-path threshold handler.
            if (_AdvancedRealEarViewModel.AREContainerType == AdvancedRealEarViewModel.AdvancedRealEarContainerType.StandAlone)
            {
                // Unlike the other ARE managers, this StandAlone handler receives the
                // DisplayOptionProperties read at this call rather than the view model itself.
                AddHandler(new AREThresholdCurveVisibilityHandler(_AdvancedRealEarViewModel.DisplayOptionProperties), VisibilityHandlerType.SimpleVote);
            }
            else
            {
                // The auto-path threshold handler is constructed without any reference to this
                // view model.
                AddHandler(new AutoPathAREThresholdCurveVisibilityHandler(), VisibilityHandlerType.SimpleVote);
            }
        }

        #endregion
    }
}
