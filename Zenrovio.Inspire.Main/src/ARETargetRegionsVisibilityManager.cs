/*
 * Sets the visibility of the loud, soft and average target regions held by a
 * TargetCurveWithRegionDecorator. For StandAlone containers it registers two handlers, one of
 * which is given the graphing data; any other container type gets a single auto-path handler. As
 * in the other ARE managers, the constructor builds the rules and then applies them once.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Main
{
    internal class ARETargetRegionsVisibilityManager : CurvesVisibilityManager
    {
        #region Instance variables

        private readonly TargetCurveWithRegionDecorator _TargetCurveWithRegionDecorator;
        private readonly AdvancedRealEarViewModel _AdvancedRealEarViewModel;
        /// <summary>
        /// Read only when building the StandAlone region handler; other container types never use
        /// it.
        /// </summary>
        private readonly IGraphingData _GraphingData;

        #endregion

        # region Constructor

        /// <summary>
        /// The view model must be non-null, because RefreshRules reads its container type here; the
        /// graphing data is passed on only in the StandAlone case.
        /// </summary>
        public ARETargetRegionsVisibilityManager(TargetCurveWithRegionDecorator targetCurveWithRegionDecorator, AdvancedRealEarViewModel advancedRealEarViewModel, 
            IGraphingData graphingData)
        {
            _TargetCurveWithRegionDecorator = targetCurveWithRegionDecorator;
            _AdvancedRealEarViewModel = advancedRealEarViewModel;
            _GraphingData = graphingData;

            // Handlers are added first so that RunAllHandlers has rules to apply.
            RefreshRules();
            RunAllHandlers();
        }

        #endregion

        # region Properties

        /// <summary>
        /// Although these setters are named for curves, they write only to the decorator's target
        /// regions.
        /// </summary>
        protected override bool LoudCurveVisible
        {
            set
            {
                // Regions that are not present are skipped.
                if (_TargetCurveWithRegionDecorator.LoudTargetRegion != null)
                {
                    _TargetCurveWithRegionDecorator.LoudTargetRegion.Visible = value;
                }
            }
        }

        protected override bool SoftCurveVisible
        {
            set
            {
                if (_TargetCurveWithRegionDecorator.SoftTargetRegion != null)
                {
                    _TargetCurveWithRegionDecorator.SoftTargetRegion.Visible = value;
                }
            }
        }

        protected override bool AverageCurveVisible
        {
            set
            {
                if (_TargetCurveWithRegionDecorator.AverageTargetRegion != null)
                {
                    _TargetCurveWithRegionDecorator.AverageTargetRegion.Visible = value;
                }
            }
        }

        #endregion

        # region Methods

        public void RefreshRules()
        {
            // Without this clear, each call would add two more StandAlone handlers on top of the
            // existing ones.
            RemoveAllHandlers();

            // E2802 uses two handlers here, both for target curves and regions; other container
            // types use one auto-path region handler.
            if (_AdvancedRealEarViewModel.AREContainerType == AdvancedRealEarViewModel.AdvancedRealEarContainerType.StandAlone)
            {
                // Reuses the target-curve handler class from ARETargetCurvesVisibilityManager and
                // registers it alongside the region handler; both use the SimpleVote type.
                AddHandler(new ARETargetCurveVisibilityHandler(_AdvancedRealEarViewModel), VisibilityHandlerType.SimpleVote);
                AddHandler(new ARETargetRegionVisibilityHandler(_AdvancedRealEarViewModel, _GraphingData), VisibilityHandlerType.SimpleVote);
            }
            else
            {
                AddHandler(new AutoPathARETargetRegionVisibilityHandler(), VisibilityHandlerType.SimpleVote);
            }
        }

        #endregion
    }
}
