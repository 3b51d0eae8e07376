/*
 * Adds a pair of adjustment-curve decorators, one per ear, to the main graph's right and left
 * response-curve decorators, and removes them again. Both carry soft and loud channel adjustment
 * info. Decorate adds each child to its parent, decorates it, and then turns on the real-time
 * display overrides for soft and loud. UnDecorate undoes those steps in reverse and turns the
 * overrides off. The two children are created lazily by their properties and point at each other
 * through OtherSideDecorator.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Bind the graph with the GSoft GLoud controls of the ChannelAdjustmentPanel
    /// </summary>
    internal class ChannelPanelAdjustmentDecorator : LegacyGraphSubDecorator
    {
        #region Fields

        /// <summary>
        /// Backing fields for the lazy properties below. They stay null until a property is first
        /// read, and after that the same instance is reused by every Decorate and UnDecorate.
        /// </summary>
        private GraphDecoratorBase _RightChannelAdjustmentDecorator;
        private GraphDecoratorBase _LeftChannelAdjustmentDecorator;
        
        #endregion

        #region Properties

        /// <summary>
        /// Passed to both child decorators, so the left and right sides share one manager.
        /// </summary>
        private VisualCuesMediatorManager VisualCuesMediatorManager
        { get; set; }

        #endregion

        #region init

        public ChannelPanelAdjustmentDecorator(InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(controller, mainGraphDecorator)
        {
            this.VisualCuesMediatorManager = visualCuesMediatorManager;
        }


        #endregion

        #region GraphDecoratorBase Implementation

        public override void Decorate()
        {
            // The first read of either property here builds both decorators and links them, so
            // attaching does not depend on any earlier setup.
            MainGraphDecorator.RightResponseCurveGraphDecorator.AddDecorator(RightChannelAdjustmentDecorator);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.AddDecorator(LeftChannelAdjustmentDecorator);
            RightChannelAdjustmentDecorator.Decorate(true);
            LeftChannelAdjustmentDecorator.Decorate(true);
            // Set only after both sides are decorated, so the display changes once the adjustment
            // curves are in place.
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowSoftOn = true;
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowLoudOn = true;
        }

        public override void UnDecorate()
        {
            // Each child is undecorated while it is still attached to its parent, and only then
            // removed, which is the reverse of Decorate.
            LeftChannelAdjustmentDecorator.UnDecorate(true);
            RightChannelAdjustmentDecorator.UnDecorate(true);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.RemoveDecorator(LeftChannelAdjustmentDecorator);
            MainGraphDecorator.RightResponseCurveGraphDecorator.RemoveDecorator(RightChannelAdjustmentDecorator);
            // Reset to false unconditionally, so any value these flags had before Decorate is not
            // restored.
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowSoftOn = false;
            Controller.RealTimePresentationMediator.RealTimeDisplayManager.OverrideShowLoudOn = false;
        } 

        #endregion

        #region Right Channel

        private GraphDecoratorBase RightChannelAdjustmentDecorator
        {
            get
            {
                if (_RightChannelAdjustmentDecorator == null)
                {
                    _RightChannelAdjustmentDecorator =
                        new AdjustmentCurveWithRegionDecorator(
                            Controller.RightGraphingData,
                            Side.Right,
                            RightGraph,
                            VisualCuesMediatorManager,
                            new IGraphicalAdjustmentInfo[]
                            {
                                new ChannelSoftAdjustmentInfo(),
                                new ChannelLoudAdjustmentInfo(),
                            });
                    // Reading the left property here can re-enter this getter, and that is safe
                    // because the field was already assigned above. Trace with both fields null:
                    // the right decorator is created and stored, the left getter creates the left
                    // one and sets its other side to the stored right one, and then this line
                    // links right to left.
                    _RightChannelAdjustmentDecorator.OtherSideDecorator = LeftChannelAdjustmentDecorator;
                }
                return _RightChannelAdjustmentDecorator;
            }
        }

        #endregion

        #region Left Channel

        private GraphDecoratorBase LeftChannelAdjustmentDecorator
        {
            get
            {
                if (_LeftChannelAdjustmentDecorator == null)
                {
                    _LeftChannelAdjustmentDecorator =
                        new AdjustmentCurveWithRegionDecorator(
                            Controller.LeftGraphingData,
                            Side.Left,
                            LeftGraph,
                            VisualCuesMediatorManager,
                            new IGraphicalAdjustmentInfo[]
                            {
                                new ChannelSoftAdjustmentInfo(),
                                new ChannelLoudAdjustmentInfo(),
                            });
                    // Mirror of the right getter. Whichever side is read first, both end up
                    // cross-linked without endless recursion.
                    _LeftChannelAdjustmentDecorator.OtherSideDecorator = RightChannelAdjustmentDecorator;
                }
                return _LeftChannelAdjustmentDecorator;
            }
        } 

        #endregion
    }
}
