/*
 * Assembles the standard set of child decorators for one side's graph and switches which of them
 * are applied. The constructor creates each child and registers it through AddDecorator.
 * DecorateApplicableDecorators always applies a common group, then applies either the single-curve
 * group or the multi-curve group according to the display mode mediator. It also adds or removes
 * the FDA warning from the instrument's output matrix. SetOtherSideDecorators cross-links the
 * response and multicurve decorators with the opposite side's decorator.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.Directors;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    public class StandardGraphDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Chains to the main constructor, so all children exist before the flag is set. Field
        /// initializers run only in the constructor that calls base, so that one sets the default
        /// true first.
        /// </summary>
        public StandardGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl,
            GraphDisplayModeMediator graphDisplayModeMediator, bool enableHighlightControl)
            : this(graphingData, side, graphControl, graphDisplayModeMediator)
        {
            _EnableHighlightControl = enableHighlightControl;
        }

        /// <summary>
        /// True unless the five-argument constructor passes false; false makes every response curve
        /// highlighted.
        /// </summary>
        private readonly bool _EnableHighlightControl = true;

        public StandardGraphDecorator(IGraphingData graphingData, Side side, GraphControl graphControl,
            GraphDisplayModeMediator graphDisplayModeMediator)
            : base(graphingData, side, graphControl)
        {
            _GraphDisplayModeMediator = graphDisplayModeMediator;

            _TargetCurveDecorator = new TargetCurveDecorator(graphingData, side, graphControl, onFittingReport: false);
            AddDecorator(_TargetCurveDecorator);

            _ThresholdDecorator = new ThresholdDecorator(graphingData, side, graphControl);
            AddDecorator(_ThresholdDecorator);

            _CurrentSettingStringDecorator = new CurrentSettingStringDecorator(graphingData, side, graphControl);
            AddDecorator(_CurrentSettingStringDecorator);

            _RMSValueDecorator = new RMSValueDecorator(graphingData, side, graphControl);
            AddDecorator(_RMSValueDecorator);

            _ResponseCurveDecorator = new ResponseCurveDecorator(graphingData, side, graphControl, onFittingReport: false);
            AddDecorator(_ResponseCurveDecorator);

            _DirectionalIndicatorDecorator = new DirectionalIndicatorGraphDecorator(graphingData, side, graphControl);
            AddDecorator(_DirectionalIndicatorDecorator);

            // Must come after the response curve decorator is created, because the
            // ResponseCurveDecorator property casts that field and would return null before then.
            _ContextMenuDecorator = new ContextMenuDecorator(graphingData, side, graphControl, ResponseCurveDecorator);
            AddDecorator(_ContextMenuDecorator);

            _FDAWarningDecorator = new FDAWarningDecorator(graphingData, side, graphControl);
            AddDecorator(_FDAWarningDecorator);

            _MulticurveDecorator = new MulticurveDecorator(graphingData, side, graphControl);
            AddDecorator(_MulticurveDecorator);

            // Same ordering rule: the multicurve decorator has to exist before its context menu
            // decorator is built.
            _MulticurveContextMenuDecorator = new ContextMenuDecorator(graphingData, side, graphControl, MulticurveDecorator);
            AddDecorator(_MulticurveContextMenuDecorator);

            _WatermarkDecorator = new WatermarkDecorator(graphingData, side, graphControl);
            AddDecorator(_WatermarkDecorator);

            _InSituTextDecorator = new InSituTextDecorator(graphingData, side, graphControl);
            AddDecorator(_InSituTextDecorator);

            _InputStimulusCurvesDecorator = new InputStimulusCurvesDecorator(graphingData, side, graphControl);
            AddDecorator(_InputStimulusCurvesDecorator);
        }

        /// <summary>
        /// Stored as the base type; the two public properties cast back to the concrete decorator
        /// types.
        /// </summary>
        private readonly GraphDecoratorBase _CurrentSettingStringDecorator;
        private readonly GraphDecoratorBase _DirectionalIndicatorDecorator;
        private readonly GraphDecoratorBase _ContextMenuDecorator;
        private readonly GraphDecoratorBase _MulticurveContextMenuDecorator;
        private readonly GraphDecoratorBase _FDAWarningDecorator;
        private readonly GraphDecoratorBase _InSituTextDecorator;
        private readonly GraphDecoratorBase _InputStimulusCurvesDecorator;
        private readonly GraphDecoratorBase _MulticurveDecorator;
        private readonly GraphDecoratorBase _ResponseCurveDecorator;
        private readonly GraphDisplayModeMediator _GraphDisplayModeMediator;
        private readonly GraphDecoratorBase _RMSValueDecorator;
        private readonly GraphDecoratorBase _TargetCurveDecorator;
        private readonly GraphDecoratorBase _ThresholdDecorator;
        private readonly GraphDecoratorBase _WatermarkDecorator;

        public ResponseCurveDecorator ResponseCurveDecorator
        {
            get { return (ResponseCurveDecorator) _ResponseCurveDecorator; }
        }

        public MulticurveDecorator MulticurveDecorator
        {
            get { return (MulticurveDecorator) _MulticurveDecorator; }
        }

        /// <summary>
        /// otherSideDecorator must not be null. Only the response and multicurve decorators are
        /// linked across sides.
        /// </summary>
        public void SetOtherSideDecorators(StandardGraphDecorator otherSideDecorator)
        {
            _ResponseCurveDecorator.OtherSideDecorator = otherSideDecorator._ResponseCurveDecorator;
            _MulticurveDecorator.OtherSideDecorator = otherSideDecorator._MulticurveDecorator;
        }

        /// <summary>
        /// Can be called repeatedly: the common decorators are applied on every call, and the
        /// mode-specific groups are swapped.
        /// </summary>
        public void DecorateApplicableDecorators()
        {
            _DirectionalIndicatorDecorator.Decorate(true);
            _InSituTextDecorator.Decorate(true);
            _CurrentSettingStringDecorator.Decorate(true);
            _RMSValueDecorator.Decorate(true);
            _ThresholdDecorator.Decorate(true);
            _WatermarkDecorator.Decorate(true);

            // The outgoing group is removed before the incoming one is applied. When the side is
            // unsupported, only the removal happens, leaving no curve group on the graph.
            if (_GraphDisplayModeMediator.ShowingMultiCurve)
            {
                _ResponseCurveDecorator.UnDecorate(true);
                _TargetCurveDecorator.UnDecorate(true);
                _ContextMenuDecorator.UnDecorate(true);
                _InputStimulusCurvesDecorator.UnDecorate(true);

                if (GraphingData.IsSideSupported)
                {
                    _MulticurveDecorator.Decorate(true);
                    _MulticurveContextMenuDecorator.Decorate(true);
                }
            }
            else
            {
                _MulticurveContextMenuDecorator.UnDecorate(true);
                _MulticurveDecorator.UnDecorate(true);

                if (GraphingData.IsSideSupported)
                {
                    _TargetCurveDecorator.Decorate(true);
                    _ResponseCurveDecorator.Decorate(true);
                    _ContextMenuDecorator.Decorate(true);
                    // The input stimulus curves are removed in multi-curve mode and applied again
                    // here.
                    _InputStimulusCurvesDecorator.Decorate(true);
                    
                    // With highlight control off, every response curve is highlighted.
                    if (!_EnableHighlightControl)
                    {
                        ((ResponseCurveDecorator)_ResponseCurveDecorator).HighlightAllCurves();
                    }
                }
            }

            // The warning appears when the instrument's output matrix value is at or above the FDA
            // level, including exactly equal. Unsupported sides never show it.
            if (GraphingData.IsSideSupported &&
                GraphingData.Instrument.Definition.AudiologyInstrumentConfig.Matrix.Output >=
                CommonFittingDataFunctions.FDA_WARNING_LEVEL)
            {
                _FDAWarningDecorator.Decorate(true);
            }
            else
            {
                _FDAWarningDecorator.UnDecorate(true);
            }
        }

        /// <summary>
        /// The next DecorateApplicableDecorators call applies the directional indicator again.
        /// </summary>
        public void HideDirectionalIndicator()
        {
            _DirectionalIndicatorDecorator.UnDecorate(true);
        }
    }
}
