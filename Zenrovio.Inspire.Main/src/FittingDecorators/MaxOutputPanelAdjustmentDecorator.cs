/*
 * Adds a pair of adjustment-curve decorators, one per ear, to the main graph's right and left
 * response-curve decorators, and removes them again. Each carries only the channel maximum-output
 * adjustment info. Decorate attaches and decorates the right child and then the left, and then
 * turns on the real-time display override for maximum output. UnDecorate undecorates and detaches
 * in the reverse order and turns the override off. The children are created lazily by their
 * properties and point at each other through OtherSideDecorator.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Bind the graph with the MaxOutput control of the channelAdjustmentPanel
    /// </summary>
    internal class MaxOutputPanelAdjustmentDecorator : LegacyGraphSubDecorator
    {
        #region Fields

        /// <summary>
        /// Null until the matching property is first read, then kept for the lifetime of this
        /// object.
        /// </summary>
        private GraphDecoratorBase _RightMaxOutputAdjustmentDecorator;
        private GraphDecoratorBase _LeftMaxOutputAdjustmentDecorator;

        #endregion

        #region Properties

        /// <summary>
        /// Shared by both child decorators.
        /// </summary>
        private VisualCuesMediatorManager VisualCuesMediatorManager
        { get; set; }

        #endregion

        #region init

        public MaxOutputPanelAdjustmentDecorator(InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(controller, mainGraphDecorator)
        {
            this.VisualCuesMediatorManager = visualCuesMediatorManager;
        }
        #endregion

        #region GraphDecoratorBase Implementation

        public override void Decorate()
        {
            // Reading the right property here also creates the left one through the cross-link in
            // its getter, so both exist after this line.
            MainGraphDecorator.RightResponseCurveGraphDecorator.AddDecorator(RightMaxOutputAdjustmentDecorator);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.AddDecorator(LeftMaxOutputAdjustmentDecorator);
            RightMaxOutputAdjustmentDecorator.Decorate(true);
            LeftMaxOutputAdjustmentDecorator.Decorate(true);
            // Turned on only after both sides are decorated.
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowMaxOutputOn = true;
        }

        public override void UnDecorate()
        {
            // Children are undecorated before being removed from their parents, the mirror of
            // Decorate.
            LeftMaxOutputAdjustmentDecorator.UnDecorate(true);
            RightMaxOutputAdjustmentDecorator.UnDecorate(true);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.RemoveDecorator(LeftMaxOutputAdjustmentDecorator);
            MainGraphDecorator.RightResponseCurveGraphDecorator.RemoveDecorator(RightMaxOutputAdjustmentDecorator);
            // Reset to false regardless of the value it had before Decorate.
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowMaxOutputOn = false;
        } 

        #endregion

        #region Right Maximum Output

        private GraphDecoratorBase RightMaxOutputAdjustmentDecorator
        {
            get
            {
                if (_RightMaxOutputAdjustmentDecorator == null)
                {
                    _RightMaxOutputAdjustmentDecorator =
                        new AdjustmentCurveWithRegionDecorator(
                            Controller.RightGraphingData,
                            Side.Right,
                            RightGraph,
                            VisualCuesMediatorManager,
                            new IGraphicalAdjustmentInfo[]
                            {
                                new ChannelMaxOutputAdjustmentInfo(), 
                            });
                    // The field is assigned before the left getter runs. That getter reads this
                    // property back, finds it non-null, and links left to right without recursing
                    // further; this line then links right to left.
                    _RightMaxOutputAdjustmentDecorator.OtherSideDecorator = LeftMaxOutputAdjustmentDecorator;
                }
                return _RightMaxOutputAdjustmentDecorator;
            }
        }

        #endregion

        #region Left Maximum Output

        private GraphDecoratorBase LeftMaxOutputAdjustmentDecorator
        {
            get
            {
                if (_LeftMaxOutputAdjustmentDecorator == null)
                {
                    _LeftMaxOutputAdjustmentDecorator =
                        new AdjustmentCurveWithRegionDecorator(
                            Controller.LeftGraphingData,
                            Side.Left,
                            LeftGraph,
                            VisualCuesMediatorManager,
                            new IGraphicalAdjustmentInfo[]
                            {
                                new ChannelMaxOutputAdjustmentInfo(), 
                            });
                    // Same pattern as the right getter, so reading either side first yields a
                    // fully cross-linked pair.
                    _LeftMaxOutputAdjustmentDecorator.OtherSideDecorator = RightMaxOutputAdjustmentDecorator;
                }
                return _LeftMaxOutputAdjustmentDecorator;
            }
        } 

        #endregion
    }
}
