/*
 * Draws adjustable frequency/level indicator symbols for one ear on a graph, on top of an
 * audiogram drawn as markers. Each enabled indicator becomes an AdjustmentBoundCurve tied to three
 * instrument adjustments. Indicators that sit at the same point are grouped under a
 * ClusterPointCurve that can expand to show its members. Graph drag events go only to the selected
 * curve. Selecting a curve opens an undo transaction and hides every other indicator. Deselecting
 * closes the transaction, shows the indicators again and regroups them. When the binaural callback
 * returns true, a move is also applied to the same-named adjustment on the other ear's decorator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.AudiogramView;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.FittingPanels;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using Label = Zenrovio.Graphing.GraphControl.Label;
using PointF = Zenrovio.Graphing.GraphControl.PointF;
using CurveType = Zenrovio.Graphing.GraphControl.CurveType;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    internal class IndicatorAdjustmentDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Width and height in pixels of each cluster point icon.
        /// </summary>
        const int IconSize = 25;

        private readonly PFSToolTip _ToolTip;

        private readonly AudiogramGraphDecorator _AudiogramDecorator;

        /// <summary>
        /// One curve per indicator whose enabled adjustment exists on the instrument, so this list
        /// can be shorter than the attributes list.
        /// </summary>
        private readonly List<AdjustmentBoundCurve> _AdjustmentCurves = new List<AdjustmentBoundCurve>();
        /// <summary>
        /// Pool of cluster curves. ReCalculateClusterPointsCore takes them in order and leaves the
        /// unused ones hidden.
        /// </summary>
        private readonly List<ClusterPointCurve> _ClusterPointCurves = new List<ClusterPointCurve>();

        private readonly ApplyChangesBinaurally _ApplyChangesBinaurally;

        private bool _ReCalculatingClusterPoints;
        /// <summary>
        /// Set only between the pre- and post-position-change events of a binaural move, and null
        /// at all other times.
        /// </summary>
        private DoubleMonauralAdjustment _CurrentDoubleMonauralAdjustment;

        /// <summary>
        /// The curve whose symbol is currently selected, or null. Drag events and click handling
        /// depend on it.
        /// </summary>
        private DraggableSymbolCurve selectedCurve;

        public delegate bool ApplyChangesBinaurally();

        public IndicatorAdjustmentDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, ApplyChangesBinaurally applyChangesBinaurally)
            : base(graphingData, side, graphControl)
        {
            _ApplyChangesBinaurally = applyChangesBinaurally;

            // Settings text is added as a child decorator with display of current settings turned
            // off.
            var currentSettingStringDecorator = new CurrentSettingStringDecorator(graphingData, side, graphControl);
            currentSettingStringDecorator.AllowShowCurrentSettings = false;
            AddDecorator(currentSettingStringDecorator);

            _AudiogramDecorator = new AudiogramGraphDecorator(GraphControl, side);
            _AudiogramDecorator.DefaultCurveType = CurveType.Markers;

            _ToolTip = PFSToolTip.CreateToolTip(GraphControl);

            // Legend-only curve: its two possible-point symbols at (0,0) give the drop-point style
            // a legend entry.
            GraphControl.Curves.Add(CreateDummyIndicatorDropPointCurve());

            GraphControl.XAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMON_FREQUENCYVALUES_VALUE_1);
            GraphControl.YAxis.Label.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GRAPH_ADJUSTMENTDECORATOR_SOUND_LEVEL_DB);

            foreach (var label in GetLabelsToTheme())
            {
                // The chained assignment sets the Y axis label font on every pass, as well as the
                // font of the label being themed.
                label.Font = GraphControl.YAxis.Label.Font = FontTheme.GetFont(ThemeFont.GraphText);
                label.Color = ColorTheme.GetColor(ThemeColor.GraphAxis);
            }
        }

        private static Curve CreateDummyIndicatorDropPointCurve()
        {
            var dummyPointCurve = new Curve();
            dummyPointCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LEGEND_TOOLTIP_FREQUENCYRESPONSESHAPINGDROPPOINTS);
            dummyPointCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.IndicatorDropPointCurve);
            dummyPointCurve.CurveStyle.CurveType = CurveType.Marker;
            dummyPointCurve.Symbols.Add(new Symbol(0, 0, false, DraggableSymbolCurve.CreatePossiblePointSymbolStyle(), true));
            dummyPointCurve.Symbols.Add(new Symbol(0, 0, false, DraggableSymbolCurve.CreatePossiblePointSymbolStyle(), true));

            return dummyPointCurve;
        }

        /// <summary>
        /// Yields both axis titles and every grid-line label, so the constructor can apply one
        /// theme to all of them.
        /// </summary>
        private IEnumerable<Label> GetLabelsToTheme()
        {
            yield return GraphControl.XAxis.Label;
            yield return GraphControl.YAxis.Label;
            foreach (GridLine line in GraphControl.XAxis.GridLines)
            {
                yield return line.Label;
            }
            foreach (GridLine line in GraphControl.YAxis.GridLines)
            {
                yield return line.Label;
            }
        }

        protected override void Decorate()
        {
            base.Decorate();

            // A 1:1 locked aspect ratio keeps the geometry of the frequency/level plot fixed while
            // the control resizes.
            GraphControl.AspectRatio = 1.0;
            GraphControl.LockAspectRatio = true;

            // Drag and click handlers are always attached, but the curves are built only when an
            // instrument is present. UnDecorate detaches the handlers.
            GraphControl.Curves.SymbolsDragEnd += Curves_SymbolsDragEnd;
            GraphControl.Curves.SymbolsDragStart += Curves_SymbolsDragStart;
            GraphControl.Curves.SymbolsDragTracking += Curves_SymbolsDragTracking;
            GraphControl.Click += GraphControl_Click;

            var instrument = GraphingData.Instrument;
            if (instrument != null)
            {
                _AudiogramDecorator.Decorate(GraphingData.Audiogram);
                // Cluster curves are created before the adjustment curves, and
                // ReCalculateClusterPoints must run after both so that it can group the adjustment
                // curves and place them.
                CreateClusterPointCurves();
                CreateAdjustmentBoundCurves(instrument);
                ReCalculateClusterPoints();
            }
        }

        private void CreateAdjustmentBoundCurves(IAudiologyInstrument ai)
        {
            foreach (var toneAttributes in IndicatorsPanel.IndicatorToneAdjustmentAttributesList)
            {
                // Indicators without an enabled adjustment on this instrument are skipped. The
                // curve binds the frequency, level and enabled adjustments.
                if (ai.Adjustments[toneAttributes._EnabledAdjustmentName] != null)
                {
                    var curve = new AdjustmentBoundCurve(
                        toneAttributes._AdjustmentText,
                        ThemeManager.Instance.GetIndicatorGraphImageSet(toneAttributes._GraphTheme),
                        ai.Adjustments[toneAttributes._FrequencyAdjustmentName],
                        ai.Adjustments[toneAttributes._LevelAdjustmentName],
                        ai.Adjustments[toneAttributes._EnabledAdjustmentName]);

                    _AdjustmentCurves.Add(curve);
                    curve.AdjustmentPositionChangedExternally += curve_AdjustmentPositionChangedExternally;
                    curve.PreAdjustmentPositionChange += curve_PreAdjustmentPositionChange;
                    curve.PostAdjustmentPositionChange += curve_PostAdjustmentPositionChange;
                    curve.SymbolSelectedChanged += curve_SelectedChanged;
                    curve.ToolTipChanged += curve_ToolTipChanged;
                    AddCurveToGraphControl(curve);
                }
            }
        }

        private void CreateClusterPointCurves()
        {
            // One cluster curve per attributes entry is always enough. A cluster needs at least
            // two indicators, and there are never more indicators than entries. For example, 5
            // entries allow at most 2 clusters.
            for (int i = 0; i < IndicatorsPanel.IndicatorToneAdjustmentAttributesList.Length; i++)
            {
                var curve = new ClusterPointCurve(GraphControl, new Size(IconSize, IconSize));
                curve.CurveExpanded += clusterPoint_MouseEnter;
                curve.SymbolSelectedChanged += curve_SelectedChanged;
                _ClusterPointCurves.Add(curve);
                AddCurveToGraphControl(curve);
            }
        }

        protected override void UnDecorate()
        {
            _AudiogramDecorator.UnDecorate();

            // Adjustment curves are disposed as they are removed. The cluster curves are only
            // removed from the graph.
            foreach (var curve in _AdjustmentCurves)
            {
                RemoveCurveFromGraphControl(curve);
                curve.Dispose();
            }
            _AdjustmentCurves.Clear();

            _ClusterPointCurves.ForEach(RemoveCurveFromGraphControl);
            _ClusterPointCurves.Clear();

            GraphControl.Click -= GraphControl_Click;
            GraphControl.Curves.SymbolsDragEnd -= Curves_SymbolsDragEnd;
            GraphControl.Curves.SymbolsDragStart -= Curves_SymbolsDragStart;
            GraphControl.Curves.SymbolsDragTracking -= Curves_SymbolsDragTracking;

            base.UnDecorate();
        }

        /// <summary>
        /// When nothing is selected, an outside change regroups the indicators at once. When the
        /// changed curve is the selected one, it is deselected instead. A change to a curve other
        /// than the selected one is ignored.
        /// </summary>
        private void curve_AdjustmentPositionChangedExternally(object sender, EventArgs e)
        {
            if (selectedCurve == null)
            {
                ReCalculateClusterPoints();
            }
            else if (sender == selectedCurve)
            {
                selectedCurve.SymbolSelected = false;
            }
        }

        /// <summary>
        /// _ReCalculatingClusterPoints is true only for the duration of the core recalculation.
        /// </summary>
        private void ReCalculateClusterPoints()
        {
            _ReCalculatingClusterPoints = true;
            ReCalculateClusterPointsCore();
            _ReCalculatingClusterPoints = false;
        }

        private void ReCalculateClusterPointsCore()
        {
            // All cluster curves are hidden first, so any left over from an earlier grouping stay
            // hidden.
            HideAllClusterPointCurves();

            int clusterPointCurveCount = 0;
            foreach (var kvp in GetLocationsOfAdjustmentCurves())
            {
                var location = kvp.Key;
                var curvesAtThisLocation = kvp.Value;

                // Example: A and B share a point and C stands alone. A and B are passed to the
                // first cluster curve, and C is made visible and snapped to its adjustment values.
                if (curvesAtThisLocation.Count > 1)
                {
                    _ClusterPointCurves[clusterPointCurveCount++].SetOverlapLocationAndCurves(location, curvesAtThisLocation);
                }
                else
                {
                    kvp.Value[0].Visible = true;
                    kvp.Value[0].SetSymbolPositionToAdjustmentValues();
                }
            }
        }

        /// <summary>
        /// Groups indicators by location. Each group is keyed by the location of the first curve
        /// found there.
        /// </summary>
        private Dictionary<PointF, List<AdjustmentBoundCurve>> GetLocationsOfAdjustmentCurves()
        {
            var locations = new Dictionary<PointF, List<AdjustmentBoundCurve>>();
            foreach (AdjustmentBoundCurve curve in _AdjustmentCurves)
            {
                PointF locationPoint = curve.AdjustmentValuesLocation;

                List<AdjustmentBoundCurve> listAtLocation = null;
                // Keys are compared with PointFsAreEqual rather than by dictionary lookup, which
                // allows near-equal float points to share a group. If several keys match, the last
                // one found wins.
                foreach (var kvp in locations)
                {
                    if (GraphControlUtil.PointFsAreEqual(kvp.Key, locationPoint))
                    {
                        listAtLocation = kvp.Value;
                    }
                }

                if (listAtLocation == null)
                {
                    listAtLocation = new List<AdjustmentBoundCurve>();
                    locations[locationPoint] = listAtLocation;
                }

                listAtLocation.Add(curve);
            }

            return locations;
        }

        private void HideAllClusterPointCurves()
        {
            foreach (var clusterPointCurve in _ClusterPointCurves)
            {
                clusterPointCurve.Hide();
            }
        }

        /// <summary>
        /// Expands only the cluster that raised the event and collapses all others, so at most one
        /// cluster is expanded at a time.
        /// </summary>
        private void clusterPoint_MouseEnter(object sender, MouseEventArgs e)
        {
            foreach (var clusterPointCurve in _ClusterPointCurves)
            {
                if (clusterPointCurve == sender)
                {
                    clusterPointCurve.Expand();
                }
                else
                {
                    clusterPointCurve.Collapse();
                }
            }
        }

        private void CollapseClusterPoints()
        {
            foreach (var clusterPointCurve in _ClusterPointCurves)
            {
                clusterPointCurve.Collapse();
            }
        }

        private void GraphControl_Click(object sender, EventArgs e)
        {
            // While a curve is selected, clicks leave the clusters as they are. Otherwise a click
            // on the graph collapses all of them.
            if (selectedCurve == null)
            {
                CollapseClusterPoints();
            }
        }

        private void curve_PreAdjustmentPositionChange(object sender, AdjustmentBoundCurve.MonauralAdjustmentEventArgs e)
        {
            // The callback is read on each change, so the binaural mode can switch between moves.
            if (_ApplyChangesBinaurally())
            {
                IAdjustment otherSideAdjustmentToChange = null;
                var decorator = OtherSideDecorator as IndicatorAdjustmentDecorator;
                if (decorator != null)
                {
                    // Looks up the other ear's adjustment with the same name. It is null when the
                    // other decorator is of another type or has no instrument.
                    otherSideAdjustmentToChange = decorator.GetMatchingAdjustment(e.adjustment);
                }

                if (otherSideAdjustmentToChange != null)
                {
                    // Begin here pairs with End in curve_PostAdjustmentPositionChange, so both
                    // ears change together for this one move.
                    _CurrentDoubleMonauralAdjustment = new DoubleMonauralAdjustment(
                        e.adjustment,
                        otherSideAdjustmentToChange,
                        e.adjustRelative);
                    _CurrentDoubleMonauralAdjustment.Begin();
                }
                if (decorator != null)
                {
                    // Deselects any curve selected on the other ear's graph.
                    decorator.curve_Deselect();
                }
            }
        }

        /// <summary>
        /// Called from the other ear's decorator. It does nothing when no curve is selected.
        /// </summary>
        void curve_Deselect()
        {
            if (selectedCurve != null)
            {
                selectedCurve.SymbolSelected = false;
            }
        }

        private void curve_PostAdjustmentPositionChange(object sender, EventArgs e)
        {
            if (_CurrentDoubleMonauralAdjustment != null)
            {
                _CurrentDoubleMonauralAdjustment.End();
                _CurrentDoubleMonauralAdjustment = null;
            }
        }

        private IAdjustment GetMatchingAdjustment(IAdjustment otherSideAdjustment)
        {
            // Lookup is by adjustment name only, so both ears must use the same names.
            return GraphingData.Instrument == null ? null : GraphingData.Instrument.Adjustments[otherSideAdjustment.Name];
        }

        private void Curves_SymbolsDragTracking(object sender, DragTrackingEventArgs e)
        {
            if (selectedCurve != null)
            {
                // Tracking events that report no movement are skipped before the position is
                // converted from device to graph coordinates.
                if (e.CurrentPosition.Equals(e.PreviousPosition))
                {
                    return;
                }

                selectedCurve.DragTo(GraphControlUtil.Device2Graph(GraphControl, e.CurrentPosition));
            }
        }

        private void Curves_SymbolsDragStart(object sender, SymbolsDragStartEventArgs e)
        {
            if (selectedCurve != null)
            {
                selectedCurve.DragStart(e);
            }
        }

        private void Curves_SymbolsDragEnd(object sender, EventArgs e)
        {
            if (selectedCurve != null)
            {
                selectedCurve.DragEnd(e);
            }
        }

        private void curve_SelectedChanged(object sender, EventArgs e)
        {
            // Called for selection and deselection from both adjustment and cluster curves. The
            // sender's SymbolSelected state chooses the branch.
            selectedCurve = sender as DraggableSymbolCurve;
            if (selectedCurve.SymbolSelected)
            {
                // The undo transaction covers both ears when changes are binaural. Otherwise it
                // covers only this side.
                Side side = _ApplyChangesBinaurally() ? Side.Both : Side;

                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GRAPH_ADJUSTMENTDECORATOR_ADJUSTING_INDICATORS_UNDO), side);
                foreach (AdjustmentBoundCurve curve in _AdjustmentCurves)
                {
                    if (curve != sender)
                    {
                        curve.Visible = false;
                    }
                }

                // Other cluster curves are hidden too, leaving only the selected curve on the
                // graph.
                foreach (Curve curve in _ClusterPointCurves)
                {
                    if (curve != sender)
                    {
                        curve.Visible = false;
                    }
                }
            }
            else
            {
                // Deselection shows all indicators, closes the transaction opened on selection,
                // and regroups, because the selected curve may have moved onto or off another
                // indicator.
                selectedCurve = null;

                foreach (AdjustmentBoundCurve curve in _AdjustmentCurves)
                {
                    curve.Visible = true;
                }
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                ReCalculateClusterPoints();
            }
        }

        private void curve_ToolTipChanged(object sender, EventArgs e)
        {
            var curve = sender as AdjustmentBoundCurve;
            // A null or empty tooltip clears the control's tooltip with an empty string.
            if (string.IsNullOrEmpty(curve.ToolTip))
            {
                _ToolTip.SetToolTip(GraphControl, "");
            }
            else
            {
                _ToolTip.SetToolTip(GraphControl, curve.ToolTip);
            }
        }
        /// <summary>
        /// Yields two integer Y values per visible indicator position, 5 above and 5 below. The
        /// cast truncates, so Y = 42.7 yields 47 and 37.
        /// </summary>
        internal IEnumerable<int> GetDraggableSymbolYValues()
        {
            foreach (AdjustmentBoundCurve curve in _AdjustmentCurves)
            {
                yield return (int)curve.AdjustmentValuesLocation.Y + 5;
                yield return (int)curve.AdjustmentValuesLocation.Y - 5;
            }

            foreach (ClusterPointCurve curve in _ClusterPointCurves)
            {
                // Expanded member positions of each cluster are included as well as the indicator
                // locations.
                foreach (PointF point in curve.GetExpandedPointLocations())
                {
                    yield return (int)point.Y + 5;
                    yield return (int)point.Y - 5;
                }
            }
        }
    }
}
