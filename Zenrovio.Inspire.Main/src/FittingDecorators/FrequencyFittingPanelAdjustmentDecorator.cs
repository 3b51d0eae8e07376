/*
 * Adds a left and right adjustment-curve decorator, built from a caller-supplied set of adjustment
 * infos, to the main graph's response-curve decorators. Decorate first sets
 * AllowInactiveAdjustments on four mediators looked up by name. On its first call it builds a
 * dictionary that maps each child decorator to its parent; after that it attaches and decorates
 * every entry. UnDecorate detaches every entry and then clears the flag. UnDecorate relies on the
 * dictionary that Decorate builds, so Decorate must run first.
 */
using System.Collections.Generic;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Main.GraphDecorators;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    /// Bind the graph with the Gain Frequency control of the FequencyFittingPanel
    /// </summary>
    internal class FrequencyFittingPanelAdjustmentDecorator : LegacyGraphSubDecorator
    {
        #region Fields

        /// <summary>
        /// Maps each child decorator (key) to the response-curve decorator it attaches to (value).
        /// It is null until the first Decorate and is never rebuilt.
        /// </summary>
        private Dictionary<GraphDecoratorBase, GraphDecoratorBase> _GraphDecoratorsAndParents;

        #endregion

        #region Properties

        private VisualCuesMediatorManager VisualCuesMediatorManager
        { get; set; }

        /// <summary>
        /// The same array instance goes to both the left and right decorators, so the two sides
        /// share these info objects.
        /// </summary>
        private IGraphicalAdjustmentInfo[] GraphicalAdjustmentsInfo
        { get; set; }
        #endregion

        #region init

        public FrequencyFittingPanelAdjustmentDecorator
            (InspireFittingController controller, LegacyMainGraphDecoratorBase mainGraphDecorator,
                VisualCuesMediatorManager visualCuesMediatorManager, IGraphicalAdjustmentInfo[] graphicalAdjustmentsInfo)
            : base(controller, mainGraphDecorator)
        {
            VisualCuesMediatorManager = visualCuesMediatorManager;
            GraphicalAdjustmentsInfo = graphicalAdjustmentsInfo;
        }
        #endregion

        #region GraphDecoratorBase Implementation

        public override void Decorate()
        {
            // The flag is set before any child is decorated, so it is already in effect while the
            // children attach.
            foreach (VisualCuesMediator visualCuesMediator in GetVisualCuesMediators())
                visualCuesMediator.AllowInactiveAdjustments = true;

            // Built only once, so repeated Decorate calls re-attach the same two decorator
            // instances rather than creating new ones.
            if (_GraphDecoratorsAndParents == null)
            {
                _GraphDecoratorsAndParents = new Dictionary<GraphDecoratorBase, GraphDecoratorBase>();
                InitializeGraphDecoratorsAndParents();
            }
            // Dictionary enumeration order is not part of its contract, so no side is guaranteed
            // to be attached first.
            foreach (var graphAndParentPair in _GraphDecoratorsAndParents)
            {
                graphAndParentPair.Value.AddDecorator(graphAndParentPair.Key);
                graphAndParentPair.Key.Decorate(true);
            }
        }

        public override void UnDecorate()
        {
            // Without a prior Decorate the field is still null and this loop throws.
            foreach (var graphAndParentPair in _GraphDecoratorsAndParents)
            {
                graphAndParentPair.Key.UnDecorate(true);
                graphAndParentPair.Value.RemoveDecorator(graphAndParentPair.Key);
            }

            // Cleared only after every child has been detached.
            foreach (VisualCuesMediator visualCuesMediator in GetVisualCuesMediators())
                visualCuesMediator.AllowInactiveAdjustments = false;
        } 

        #endregion

        #region Initialize Graph Decorators

        /// <summary>
        /// Creates both sides and cross-links them before they are recorded, so each one already
        /// knows its partner before it is ever decorated.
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
        /// Graphing data is chosen by side through the controller, so one helper serves both ears.
        /// </summary>
        private AdjustmentCurveWithRegionDecorator CreateDecorator(Side side, GraphControl graph)
        {
            return new AdjustmentCurveWithRegionDecorator(
                Controller.GetGraphingDataForSide(side), side, graph,
                VisualCuesMediatorManager, GraphicalAdjustmentsInfo);
        }
        #endregion

        /// <summary>
        /// A lazy iterator, so each loop re-queries the manager for these four names; Decorate and
        /// UnDecorate therefore look them up separately.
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
