/*
 * Adds the verify-loudness view to a frequency graph. It draws a soft curve at 50 dB and a loud
 * curve at 90 dB, both read-only, plus a dashed maximum-output curve, and fills their points from
 * GraphingData.ModelVerifyLoudnessCurves. Decorate and UnDecorate form a guarded pair: the first
 * replaces the X-axis gridlines, adds and registers the three curves, creates a visibility manager
 * and centres the graph, and the second disposes and removes all of that. Changes to the model
 * curves or to the centring strategy arrive through GraphingData_PropertyChanged, which refreshes
 * the points and re-centres. Because AutoCenterGraph reads the visibility of all three curves, it
 * only works while the decoration is applied.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    public class VerifyLoudnessResponseCurveDecorator : FrequencyAxisGraphDecorator, IContextMenuDecoratorHandles
    {
        #region Private Data Members

        /// <summary>
        /// Created in Decorate from GraphingData with this decorator passed in, and disposed and
        /// cleared in UnDecorate. It is non-null only while the decoration is applied.
        /// </summary>
        private VerifyLoudnessCurvesVisibilityManager _curveVisibilityManager;
        /// <summary>
        /// Keeps Decorate and UnDecorate idempotent. A repeated Decorate would otherwise add a
        /// second set of curves, and a repeated UnDecorate would dispose a null manager.
        /// </summary>
        private bool AppliedDecoration = false;
        /// <summary>
        /// The three curve fields are set in Decorate and reset to null in UnDecorate. The public
        /// properties return them directly, so they read null outside the decorated state.
        /// </summary>
        protected InteractiveCurve _LoudCurve = null;
        protected InteractiveCurve _SoftCurve = null;
        protected Curve _MaxOutputCurve = null;

        #endregion

        #region Construction

        public VerifyLoudnessResponseCurveDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        protected override void Decorate()
        {
            // Returns early when the decoration is already applied, so the graph never holds
            // duplicate curves.
            if (AppliedDecoration)
                return;

            // The flag is set before any work is done, so a Decorate that throws partway still
            // counts as applied and the next call will not retry it.
            AppliedDecoration = true;

            // The X axis is rebuilt before any curve is added, so the curves are laid out on the
            // logarithmic frequency axis from the start.
            ReviseXAxis();

            // The 50 and 90 values only feed the legend text, for example 50 becomes the
            // translated "inputs" label filled with 50. The legend sort values passed here are 60
            // for soft and 20 for loud.
            _SoftCurve = CreateCurve(GraphCurveColors.Soft, 50, GraphObjectDescriptor.LegendSortOrder.SoftResponseCurve);
            _LoudCurve = CreateCurve(GraphCurveColors.Loud, 90, GraphObjectDescriptor.LegendSortOrder.LoudResponseCurve);

            // Max Output Curve
            _MaxOutputCurve = new Curve();

            // The maximum-output curve is a plain Curve rather than an InteractiveCurve, so
            // CreateCurve's interaction settings do not apply to it. It is drawn dashed, 3 pixels
            // wide, in the MPO colour.
            _MaxOutputCurve.CurveStyle.Color = GraphCurveColors.Mpo;
            _MaxOutputCurve.CurveStyle.Width = 3;
            _MaxOutputCurve.CurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            _MaxOutputCurve.LegendText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.VERIFY_LOUDNESS_CURVE_MPO_LABEL);
            // Uses sort value 0, the lowest in LegendSortOrder, compared with 20 for the loud
            // curve and 60 for the soft curve.
            _MaxOutputCurve.Tag = new GraphObjectDescriptor(GraphObjectDescriptor.LegendSortOrder.MaximumOutputCurve);

            // Add Curves
            GraphControl.Curves.Add(_SoftCurve);
            // The curves are added in the order soft, loud, maximum output.
            GraphControl.Curves.Add(_LoudCurve);
            GraphControl.Curves.Add(_MaxOutputCurve);

            // This assumes GraphControl.Curves is an InteractiveCurves collection; with any other
            // type the cast yields null and the next line throws. Turning off both multi-select
            // settings limits selection to one curve and one symbol at a time.
            InteractiveCurves curves = GraphControl.Curves as InteractiveCurves;
            curves.SymbolMultiSelect = false;
            curves.MultiSelect = false;

            // Created after the curves are on the graph and before AutoCenterGraph runs, which
            // reads the curves' Visible flags.
            _curveVisibilityManager = GraphingData.CreateVerifyLoudnessCurvesVisibilityManager(this);

            // Points must be loaded before centring, because the centring calculation depends on
            // the curve data now in GraphingData.
            UpdateModelCurves();
            AutoCenterGraph();

            // Each of the three curves is registered, including the non-interactive maximum-output
            // curve.
            RegisterCurveForAutoEnableDisable(_SoftCurve);
            RegisterCurveForAutoEnableDisable(_LoudCurve);
            RegisterCurveForAutoEnableDisable(_MaxOutputCurve);

            // The base class is decorated last, after this class's curves and axis are in place.
            base.Decorate();
        }

        protected override void UnDecorate()
        {
            // Does nothing unless Decorate has run, so the manager and curves are never null at
            // this point.
            if (!AppliedDecoration)
                return;

            AppliedDecoration = false;

            // The manager is disposed before the curves are removed, so it is no longer attached
            // while the curves leave the graph.
            _curveVisibilityManager.Dispose();
            _curveVisibilityManager = null;

            // remove curves from graph control
            RemoveCurveFromGraphControl(_SoftCurve);
            // The curves are removed in the same order they were added.
            RemoveCurveFromGraphControl(_LoudCurve);
            RemoveCurveFromGraphControl(_MaxOutputCurve);

            // After this, the public curve properties return null, and AutoCenterGraph would fail
            // until Decorate runs again.
            _SoftCurve = null;
            _LoudCurve = null;
            _MaxOutputCurve = null;

            // The base class is undecorated last, mirroring the order used in Decorate.
            base.UnDecorate();
        }

        private InteractiveCurve CreateCurve(Color curveColor, int dbLevel, int legendSortOrder)
        {
            // All three curve styles (normal, mouse-over, selected) share the same colour and
            // width of 3, so hovering or selection causes no visible change.
            InteractiveCurve graphCurve = new InteractiveCurve();

            graphCurve.CurveStyle.Color = curveColor;
            graphCurve.CurveStyle.Width = 3;

            // Mouse Over style is set for visual feedback, even though it is disabled
            graphCurve.MouseOverCurveStyle.Color = curveColor;
            graphCurve.MouseOverCurveStyle.Width = 3;
            graphCurve.MouseOverCurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            // Selected style is set for visual feedback, even though it is disabled
            graphCurve.SelectedCurveStyle.Color = curveColor;
            graphCurve.SelectedCurveStyle.Width = 3;

            // Users cannot select or drag
            graphCurve.Selectable = false;
            // Selection, mouse-down and dragging are all turned off, so these curves only display
            // model data.
            graphCurve.CurveMouseDownable = false;
            graphCurve.Dragable = false;

            graphCurve.LegendText = CreateLegendText(dbLevel);
            // The Tag carries the legend sort value as a GraphObjectDescriptor. LegendSortingOrder
            // on that descriptor returns the value unchanged.
            graphCurve.Tag = new GraphObjectDescriptor(legendSortOrder);

            return graphCurve;
        }

        private string CreateLegendText(int dbLevel)
        {
            // A negative level leaves the legend empty. Zero and any positive level are formatted
            // into the text.
            string legendText = string.Empty;

            if (dbLevel >= 0)
            {
                //  Use the string from the RECD tab
                //  because this is static and can be easily parsed for localization 
                //  (e.g. legend and label for: <%1> inputs)
                legendText = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.RECD_RESULT_LEVEL_IN_INPUTS), dbLevel);
            }

            // Formatting uses the current culture. Both callers pass 50 or 90, so the branch is
            // always taken for them.
            return legendText;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the 90 dB curve; null outside the decorated state.
        /// </summary>
        public InteractiveCurve LoudAdjustmentCurve
        {
            get { return _LoudCurve; }
        }

        /// <summary>
        /// Returns the 50 dB curve; null outside the decorated state.
        /// </summary>
        public InteractiveCurve SoftAdjustmentCurve
        {
            get { return _SoftCurve; }
        }

        /// <summary>
        /// Returns the dashed maximum-output curve; null outside the decorated state.
        /// </summary>
        public Curve MaxOutputCurve
        {
            get { return _MaxOutputCurve; }
        }

        #endregion

        #region Observer

        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, before this class reacts to the same notification.
            base.GraphingData_PropertyChanged(sender, e); // Pull-up

            // A change of strategy only re-centres; the curve points are left as they are.
            if (e.PropertyName == "AutoCenterStrategy")
            {
                AutoCenterGraph();
            }

            // New model data replaces the points first, then re-centres, because AutoCenterGraph
            // must follow any recalculation of the curves.
            if (e.PropertyName == "ModelCurves")
            {
                UpdateModelCurves();
                AutoCenterGraph();
            }
        }

        #endregion

        #region Graph Curve Validation

        /// <summary>
        /// Copies the fifty, ninety and maximum curves of the model into the graph's soft, loud and
        /// maximum-output curves, redraws, then refreshes the Y-axis label.
        /// </summary>
        private void UpdateModelCurves()
        {
            VerifyLoudnessCurves modelVerifyLoudnessCurves = GraphingData.ModelVerifyLoudnessCurves;

            // When there is no model yet, the existing symbols and the Y-axis label are left
            // unchanged and no redraw happens.
            if (modelVerifyLoudnessCurves == null)
                return;

            // A null model sub-curve leaves its graph curve's symbols as they were, while the
            // other curves still update.
            CreateSymbolsForAudiologyPoints(_SoftCurve, modelVerifyLoudnessCurves.FiftyCurve);
            CreateSymbolsForAudiologyPoints(_LoudCurve, modelVerifyLoudnessCurves.NinetyCurve);
            CreateSymbolsForAudiologyPoints(_MaxOutputCurve, modelVerifyLoudnessCurves.MaxCurve);

            // The redraw comes before the label change, and the label is set on every pass,
            // including passes where no symbol changed.
            GraphControl.Update();

            // don't use VerifyLoudnessCurves object label because it is set during construction
            //  but has to be updated each time VerifyLoudness (or display range?) changes
            GraphControl.YAxis.Label.Value = GetCurrentVerifyDisplayModeYAxisLabel();
        }

        /// <summary>
        /// Rebuilds all symbols when the point count differs and otherwise updates only the Y
        /// values in place. For example, with 0 symbols and a 12-point model curve, 12 symbols are
        /// created with X from the keys. On the next update with 12 points, only Y changes and each
        /// symbol keeps its earlier X.
        /// </summary>
        private void CreateSymbolsForAudiologyPoints(Curve graphCurve, Zenrovio.Hia.Audiology.Curve audiologyCurve)
        {
            if (audiologyCurve == null)
                return;

            // Rebuilding on a count mismatch keeps index i of the symbols paired with index i of
            // the model curve.
            if (graphCurve.Symbols.Count != audiologyCurve.Count)
            {
                graphCurve.Symbols.Clear();

                for (int index = 0; index < audiologyCurve.Count; index++)
                {
                    InteractiveSymbol symbol = new InteractiveSymbol();
                    symbol.X = audiologyCurve.GetKey(index);
                    symbol.Y = (float)audiologyCurve.GetByIndex(index);
                    graphCurve.Symbols.Add(symbol);
                }
            }
            else
            {
                // This in-place path relies on the model's keys being the same at each index as
                // when the symbols were built.
                for (int index = 0; index < audiologyCurve.Count; index++)
                {
                    graphCurve.Symbols[index].Y = (float)audiologyCurve.GetByIndex(index);
                }
            }
        }

        /// <summary>
        /// The REAR coupler gets its own translated label. Every other coupler falls back to the
        /// label held in GraphingData.
        /// </summary>
        private string GetCurrentVerifyDisplayModeYAxisLabel()
        {
            if (GraphingData.Instrument.Model.Coupler == Coupler.REAR)
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.VERIFY_LOUDNESS_REAR_LABEL);

            // Label won't be changed when VC using FF.  
            // Curves will continue to display in SPL
            return GraphingData.YAxisLabelValue;
        }

        #endregion

        #region X Axis

        /// <summary>
        /// Replaces all X-axis gridlines with twelve fixed lines from 125 to 10000 Hz. Black lines
        /// sit at 125, 250, 500, 1K, 2K, 4K, 8K and 10000, and light grey lines sit at 750, 1500,
        /// 3K and 6000. It then sets a logarithmic 100 to 10000 range, turns on the Y gridlines and
        /// locks the aspect ratio.
        /// </summary>
        private void ReviseXAxis()
        {
            // Only the X axis is rebuilt here; the Y axis keeps its own gridlines and only has
            // their visibility switched on below.
            XAxis xAxis = GraphControl.XAxis;

            // Remove existing gridlines
            xAxis.GridLines.Clear();

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          125,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "125",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          250,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "250",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          500,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "500",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Unlabeled
            xAxis.GridLines.Add(
                new GridLine(
                          750,
                          new LineStyle(Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "750",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   false),
                              true));

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          1000,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "1K",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Unlabeled
            xAxis.GridLines.Add(
                new GridLine(
                          1500,
                          new LineStyle(Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          2000,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "2K",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Unlabeled
            xAxis.GridLines.Add(
                new GridLine(3000,
                          new LineStyle(Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "3K",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   false),
                              true));

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          4000,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "4K",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline value: Unlabeled
            xAxis.GridLines.Add(
                new GridLine(
                          6000,
                          new LineStyle(Color.LightGray, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   false),
                              true));

            // Gridline value: Set
            xAxis.GridLines.Add(
                new GridLine(
                          8000,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "8K",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // The 10000 line coincides with the axis maximum set below and has empty label text.
            // The 750, 3K and 6000 lines are the only ones that pass false as the last
            // GridLineLabel argument.
            xAxis.GridLines.Add(
                new GridLine(
                          10000,
                          new LineStyle(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false),
                          new GridLineLabel(
                              "",
                              FontTheme.GetFont(ThemeFont.GraphGridLineLabel),
                              ColorTheme.GetColor(ThemeColor.GraphAxisMajorGridLine),
                              0,
                              new Border(
                                  new LineStyle(SystemColors.WindowFrame, 2, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false),
                                   SystemColors.ControlLightLight,
                                   false,
                                   true,
                                   true),
                              true));

            // Gridline visibility is set after all twelve lines are added.
            xAxis.GridLines.Visible = true;
            // The X-axis label value is refreshed before its display flags are set.
            UpdateXAxisLabelValue();

            // Axis label
            xAxis.Label.AntiAliased = true;
            // The axis label is made visible and anti-aliased.
            xAxis.Label.Visible = true;

            // Axis Display
            xAxis.Logarithmic = true;
            // With a logarithmic scale from 100 to 10000, the axis spans two decades. The 125 line
            // therefore sits just inside the left edge, and the 10000 line lies on the right edge.
            xAxis.Max = 10000;
            xAxis.Min = 100;

            // Frequency increases left to right.
            xAxis.Reversed = false;
            xAxis.Visible = true;

            // Graph Control Display
            GraphControl.LockAspectRatio = true;

            // grid lines for lines at equal levels with vertically staggered frequency lines 
            GraphControl.YAxis.GridLines.Visible = true;

            // Together with LockAspectRatio above, this keeps a 1:1 ratio when the graph is
            // resized.
            GraphControl.AspectRatio = 1;
        }

        /// <summary>
        /// Must call AutoCenterGraph() after updating/recalculating the curves
        /// </summary>
        public override void AutoCenterGraph()
        {
            // Requires all three curves to be non-null, so it can only run while the decoration is
            // applied. The second visibility argument is always false here. This call stores the
            // centred Y range in GraphingData, and the next line applies it, so the two must stay
            // in this order.
            GraphingData.CalculateAutoCenterVerifyLoudness(SoftAdjustmentCurve.Visible, false, LoudAdjustmentCurve.Visible, MaxOutputCurve.Visible);
            // Applies the computed minimum and maximum to the graph's Y axis through the shared
            // helper.
            LegacyMainGraphDecorator.ApplyAutoCenter(GraphControl, GraphingData.CenteredYAxisMin, GraphingData.CenteredYAxisMax);
        }
        #endregion
    }
}
