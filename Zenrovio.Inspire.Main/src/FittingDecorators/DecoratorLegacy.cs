/*
 * Gives legacy graph sub-decorators access to the fitting controller and to the main graph
 * decorator's left and right graphs, and builds a band-adjustment decorator on that base.
 * BandPanelAdjustmentDecorator lazily creates one adjustment-curve decorator per side and links
 * each to the other. It then attaches or detaches the pair on the main decorator's response-curve
 * decorators.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Main.GraphDecorators;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    internal abstract class LegacyGraphSubDecorator : IDecorator
    {
        /// <summary>
        /// Set once in the constructor; the graph properties read through MainGraphDecorator on
        /// each access, so they follow whatever graphs it currently holds.
        /// </summary>
        protected InspireFittingController Controller { get; private set; }
        protected LegacyMainGraphDecoratorBase MainGraphDecorator { get; private set; }
        protected GraphControl RightGraph
        {
            get { return MainGraphDecorator.RightGraph; }
        }
        protected GraphControl LeftGraph
        {
            get { return MainGraphDecorator.LeftGraph; }
        }

        public LegacyGraphSubDecorator(InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator)
        {
            Controller = controller;
            MainGraphDecorator = mainGraphDecorator;
        }
        public abstract void Decorate();
        public abstract void UnDecorate();
    }

    internal class BandPanelAdjustmentDecorator : LegacyGraphSubDecorator
    {
        private GraphDecoratorBase _RightBandAdjustmentDecorator;
        private GraphDecoratorBase _LeftBandAdjustmentDecorator;

        private VisualCuesMediatorManager VisualCuesMediatorManager { get; set; }

        public BandPanelAdjustmentDecorator(InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(controller, mainGraphDecorator)
        {
            VisualCuesMediatorManager = visualCuesMediatorManager;
        }

        /// <summary>
        /// Registers each side's decorator with its response-curve decorator before decorating it;
        /// the first access also creates both decorators.
        /// </summary>
        public override void Decorate()
        {
            MainGraphDecorator.RightResponseCurveGraphDecorator.AddDecorator(RightBandAdjustmentDecorator);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.AddDecorator(LeftBandAdjustmentDecorator);
            RightBandAdjustmentDecorator.Decorate(true);
            LeftBandAdjustmentDecorator.Decorate(true);
        }

        /// <summary>
        /// Reverses Decorate: undecorates left then right, then removes both registrations, left
        /// first.
        /// </summary>
        public override void UnDecorate()
        {
            LeftBandAdjustmentDecorator.UnDecorate(true);
            RightBandAdjustmentDecorator.UnDecorate(true);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.RemoveDecorator(LeftBandAdjustmentDecorator);
            MainGraphDecorator.RightResponseCurveGraphDecorator.RemoveDecorator(RightBandAdjustmentDecorator);
        }

        /// <summary>
        /// Creating the right decorator stores it before reading LeftBandAdjustmentDecorator. That
        /// getter creates and stores the left one, then reads this getter back, which now returns
        /// the stored right instance. The two therefore end up linked to each other without endless
        /// recursion.
        /// </summary>
        private GraphDecoratorBase RightBandAdjustmentDecorator
        {
            get
            {
                if (_RightBandAdjustmentDecorator == null)
                {
                    _RightBandAdjustmentDecorator = new AdjustmentCurveWithRegionDecorator
                        (Controller.RightGraphingData, Hia.Audiology.Side.Right, RightGraph, VisualCuesMediatorManager,
                        new BandAdjustmentInfo());
                    _RightBandAdjustmentDecorator.OtherSideDecorator = LeftBandAdjustmentDecorator;
                }
                return _RightBandAdjustmentDecorator;
            }
        }

        private GraphDecoratorBase LeftBandAdjustmentDecorator
        {
            get
            {
                if (_LeftBandAdjustmentDecorator == null)
                {
                    _LeftBandAdjustmentDecorator = new AdjustmentCurveWithRegionDecorator
                        (Controller.LeftGraphingData, Hia.Audiology.Side.Left, LeftGraph, VisualCuesMediatorManager,
                        new BandAdjustmentInfo());
                    _LeftBandAdjustmentDecorator.OtherSideDecorator = RightBandAdjustmentDecorator;
                }
                return _LeftBandAdjustmentDecorator;
            }
        }
    }
}
