/*
 * Adds a pair of adjustment-curve decorators, one per ear, to the main graph's response-curve
 * decorators, and removes them again. Each carries four adjustment infos in order: channel soft,
 * band, channel loud and channel max output. Decorate attaches and decorates the right child and
 * then the left. UnDecorate undecorates both and then detaches them. Unlike the channel and
 * max-output variants, this decorator sets no real-time display overrides. The children are
 * created lazily and cross-linked through OtherSideDecorator.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Bind the graph with channel adjustments and band adjustments
    /// </summary>
    internal class SoundViewPanelAdjustmentDecorator : LegacyGraphSubDecorator
    {
        #region Fields

        /// <summary>
        /// Backing fields for RightAdjustmentDecorator and LeftAdjustmentDecorator. They stay null
        /// until first read and are reused afterwards.
        /// </summary>
        private GraphDecoratorBase _RightBandAdjustmentDecorator;
        private GraphDecoratorBase _LeftBandAdjustmentDecorator;

        #endregion

        #region Properties

        /// <summary>
        /// Shared by both child decorators.
        /// </summary>
        private VisualCuesMediatorManager VisualCuesMediatorManager
        { get; set; }

        #endregion

        #region init

        public SoundViewPanelAdjustmentDecorator(InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator, VisualCuesMediatorManager visualCuesMediatorManager)
            : base(controller, mainGraphDecorator)
        {
            this.VisualCuesMediatorManager = visualCuesMediatorManager;
        }
        #endregion

        #region GraphDecoratorBase Implementation

        public override void Decorate()
        {
            // This first property read builds both sides, because the right getter reads the left
            // one to link them.
            MainGraphDecorator.RightResponseCurveGraphDecorator.AddDecorator(RightAdjustmentDecorator);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.AddDecorator(LeftAdjustmentDecorator);
            RightAdjustmentDecorator.Decorate(true);
            LeftAdjustmentDecorator.Decorate(true);
        }

        public override void UnDecorate()
        {
            // Both children are undecorated while still attached, and only then removed from their
            // parents.
            RightAdjustmentDecorator.UnDecorate(true);
            LeftAdjustmentDecorator.UnDecorate(true);
            MainGraphDecorator.LeftResponseCurveGraphDecorator.RemoveDecorator(LeftAdjustmentDecorator);
            MainGraphDecorator.RightResponseCurveGraphDecorator.RemoveDecorator(RightAdjustmentDecorator);
        } 

        #endregion

        #region Right Channel

        private GraphDecoratorBase RightAdjustmentDecorator
        {
            get
            {
                if (_RightBandAdjustmentDecorator == null)
                {
                    _RightBandAdjustmentDecorator =
                        new AdjustmentCurveWithRegionDecorator(
                            Controller.RightGraphingData,
                            Side.Right,
                            RightGraph,
                            VisualCuesMediatorManager,
                            new IGraphicalAdjustmentInfo[]
                            {
                                new ChannelSoftAdjustmentInfo(),
                                new BandAdjustmentInfo(),
                                new ChannelLoudAdjustmentInfo(),
                                new ChannelMaxOutputAdjustmentInfo(), 
                            });
                    // The field is set before this call, so when the left getter reads back this
                    // property it gets the stored instance and does not recurse; the result is a
                    // mutual link.
                    _RightBandAdjustmentDecorator.OtherSideDecorator = LeftAdjustmentDecorator;
                }
                return _RightBandAdjustmentDecorator;
            }
        }

        #endregion

        #region Left Channel

        private GraphDecoratorBase LeftAdjustmentDecorator
        {
            get
            {
                if (_LeftBandAdjustmentDecorator == null)
                {
                    _LeftBandAdjustmentDecorator =
                        new AdjustmentCurveWithRegionDecorator(
                            Controller.LeftGraphingData,
                            Side.Left,
                            LeftGraph,
                            VisualCuesMediatorManager,
                            new IGraphicalAdjustmentInfo[]
                            {
                                new ChannelSoftAdjustmentInfo(),
                                new BandAdjustmentInfo(),
                                new ChannelLoudAdjustmentInfo(),
                                new ChannelMaxOutputAdjustmentInfo(), 
                            });
                    // Mirror of the right getter, so either read order ends with both decorators
                    // linked to each other.
                    _LeftBandAdjustmentDecorator.OtherSideDecorator = RightAdjustmentDecorator;
                }
                return _LeftBandAdjustmentDecorator;
            }
        } 

        #endregion
    }
}
