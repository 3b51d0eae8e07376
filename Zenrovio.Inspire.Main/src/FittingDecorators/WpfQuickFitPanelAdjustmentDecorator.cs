/*
 * Adds a left and right adjustment-curve decorator to the main graph's response-curve decorators.
 * Each carries fine-tuning soft, average and loud infos plus channel max output. Decorate first
 * sets AllowInactiveAdjustments on four mediators looked up by name. On its first call it builds a
 * dictionary mapping each child to its parent; after that it attaches and decorates every entry.
 * UnDecorate detaches every entry and then clears the flag. Because the dictionary is built only
 * in Decorate, Decorate must run before UnDecorate.
 */
using System.Collections.Generic;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Bind the graph with the Quickfit  control of the WpfQuickFitPanel
    /// </summary>
    internal class WpfQuickFitPanelAdjustmentDecorator : LegacyGraphSubDecorator
    {
        #region Fields

        /// <summary>
        /// Keys are the child decorators and values are their parent response-curve decorators. It
        /// is null before the first Decorate and is reused afterwards.
        /// </summary>
        private Dictionary<GraphDecoratorBase, GraphDecoratorBase> _GraphDecoratorsAndParents;

        #endregion

        #region Properties

        private VisualCuesMediatorManager VisualCuesMediatorManager
        { get; set; }
        #endregion

        #region init

        public WpfQuickFitPanelAdjustmentDecorator
            (InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator,
                VisualCuesMediatorManager visualCuesMediatorManager)
            : base(controller, mainGraphDecorator)
        {
            VisualCuesMediatorManager = visualCuesMediatorManager;
        }
        #endregion

        #region GraphDecoratorBase Implementation

        public override void Decorate()
        {
            // The flag is in effect before the children are decorated.
            foreach (VisualCuesMediator visualCuesMediator in GetVisualCuesMediators())
                visualCuesMediator.AllowInactiveAdjustments = true;

            // Built once, so later Decorate calls re-attach the same decorator instances.
            if (_GraphDecoratorsAndParents == null)
            {
                _GraphDecoratorsAndParents = new Dictionary<GraphDecoratorBase, GraphDecoratorBase>();
                InitializeGraphDecoratorsAndParents();
            }
            // The side attached first is not fixed, because Dictionary enumeration order is not
            // guaranteed.
            foreach (var graphAndParentPair in _GraphDecoratorsAndParents)
            {
                graphAndParentPair.Value.AddDecorator(graphAndParentPair.Key);
                graphAndParentPair.Key.Decorate(true);
            }
        }

        public override void UnDecorate()
        {
            // Throws if Decorate has never run, because the field is still null.
            foreach (var graphAndParentPair in _GraphDecoratorsAndParents)
            {
                graphAndParentPair.Key.UnDecorate(true);
                graphAndParentPair.Value.RemoveDecorator(graphAndParentPair.Key);
            }

            // Cleared only after all children have been detached.
            foreach (VisualCuesMediator visualCuesMediator in GetVisualCuesMediators())
                visualCuesMediator.AllowInactiveAdjustments = false;
        } 

        #endregion

        #region Initialize Graph Decorators

        /// <summary>
        /// Both sides are cross-linked before they are stored, so neither is decorated without its
        /// partner set.
        /// </summary>
        private void InitializeGraphDecoratorsAndParents()
        {
            var leftAdjustmentDecorator = CreateDecorator(Side.Left, LeftGraph);
            var rightAdjustmentDecorator = CreateDecorator(Side.Right, RightGraph);

            leftAdjustmentDecorator.OtherSideDecorator = rightAdjustmentDecorator;
            rightAdjustmentDecorator.OtherSideDecorator = leftAdjustmentDecorator;

            _GraphDecoratorsAndParents[rightAdjustmentDecorator] = MainGraphDecorator.RightResponseCurveGraphDecorator;
            _GraphDecoratorsAndParents[leftAdjustmentDecorator] = MainGraphDecorator.LeftResponseCurveGraphDecorator;
        }


        /// <summary>
        /// Each call gets a freshly built info array, so the left and right decorators share no
        /// info objects.
        /// </summary>
        private AdjustmentCurveWithRegionDecorator CreateDecorator(Side side, GraphControl graph)
        {
            return new AdjustmentCurveWithRegionDecorator(
                Controller.GetGraphingDataForSide(side), side, graph,
                VisualCuesMediatorManager, GetGraphicalAdjustmentInfos());
        }

        /// <summary>
        /// Returns new instances on every call, in the order soft, average, loud, max output.
        /// </summary>
        private IGraphicalAdjustmentInfo[] GetGraphicalAdjustmentInfos()
        {
            return new IGraphicalAdjustmentInfo[]
            {
                new FineTuningSoftAdjustmentInfo(),
                new FineTuningAverageAdjustmentInfo(),
                new FineTuningLoudAdjustmentInfo(),
                new ChannelMaxOutputAdjustmentInfo(), 
            };
        }

        #endregion

        /// <summary>
        /// A lazy iterator that queries the manager again on each loop over these four names.
        /// </summary>
        private IEnumerable<VisualCuesMediator> GetVisualCuesMediators()
        {
            yield return VisualCuesMediatorManager.GetVisualCuesMediator("Band");
            yield return VisualCuesMediatorManager.GetVisualCuesMediator("GLoud");
            yield return VisualCuesMediatorManager.GetVisualCuesMediator("GSoft");
            yield return VisualCuesMediatorManager.GetVisualCuesMediator("MaxOutput");
        }
    }
}
