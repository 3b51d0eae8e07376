/*
 * Draws soft, medium, loud and max-output response curves on a frequency-axis fitting graph, using
 * the model curves held by the graphing data. Each level gets two curves: an adjustment curve, and
 * a highlight copy with a legend sort order whose symbols carry curve-break flags, so that only
 * chosen frequency ranges are marked. Decorate builds and registers the curves, creates the
 * visibility manager and subscribes to target-level preferences, and UnDecorate undoes these
 * steps. Most members read state that Decorate sets up, so Decorate must run first. Property
 * changes go through UpdateModelCurves, which copies model points into symbols and recomputes the
 * breaks. A short timer then gives the chosen curve a full-band highlight when no ranges are set.
 */
using Zenrovio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using InspireStringEnums;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using Label = Zenrovio.Graphing.GraphControl.Label;

namespace Zenrovio.Inspire.Main
{   
    /// <summary>
    /// A graph decorator adding response curve functionality to the main
    /// fitting graph.
    /// </summary>
    public class ResponseCurveDecorator : FrequencyAxisGraphDecorator, IContextMenuDecoratorHandles, IResponseCurvesVisibilityUpdatesClient
    {
        #region Member Variables

        /// <summary>
        /// Created in Decorate, then disposed and set to null in UnDecorate. AutoCenterGraph,
        /// GraphActivated and GraphDeactivated use it without a null check, so they need decoration
        /// to be applied.
        /// </summary>
        private IResponseCurvesVisibilityManager _curveVisibilityManager = null;
        /// <summary>
        /// Supplies the target dB levels used in legend text, and raises the change events that
        /// Decorate subscribes to and UnDecorate unsubscribes from.
        /// </summary>
        private TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();
        /// <summary>
        /// Guards Decorate and UnDecorate so each runs its setup or teardown only once per cycle; a
        /// repeated Decorate only re-centres the graph.
        /// </summary>
        private bool AppliedDecoration = false;
        /// <summary>
        /// Kept only to pass to the visibility manager factory in Decorate.
        /// </summary>
        private bool _onFittingReport;
        /// <summary>
        /// The level that RefreshFullyHighlightedCurve gives a full-bandwidth range. The default
        /// None matches no level in that loop, because None is skipped there.
        /// </summary>
        private CurveInputLevel _fullyHighlightedCurveType = CurveInputLevel.None;
        /// <summary>
        /// Highlight curves keyed by level. Decorate fills the Soft, Medium, Loud and MaxOutput
        /// entries and UnDecorate empties the dictionary, so the direct indexing in
        /// SetHighlightCurveVisible and the preference handlers throws KeyNotFoundException while
        /// undecorated.
        /// </summary>
        private Dictionary<CurveInputLevel, Curve> _HighlightCurves = new Dictionary<CurveInputLevel, Curve>();

        /// <summary>
        /// The ranges last passed to either HighlightFrequencyRanges overload. The parameterless
        /// RefreshCurveBreaks applies them to every highlight curve, and the timer tick reads them;
        /// null means no ranges.
        /// </summary>
        private IEnumerable<FrequencyHighlightRange> _RangesToHighlight;

        /// <summary>
        /// The loud curve
        /// </summary>
        protected InteractiveCurve _LoudAdjustmentCurve;

        /// <summary>
        /// The band curve
        /// </summary>
        protected InteractiveCurve _BandAdjustmentCurve;

        /// <summary>
        /// The soft curve
        /// </summary>
        protected InteractiveCurve _SoftAdjustmentCurve;

        /// <summary>
        /// A value indicating if the highlights feature is enabled
        /// </summary>
        private bool _HighlightsEnabled = false;

        /// <summary>
        /// The max curve
        /// </summary>
        protected InteractiveCurve _MaxOutputCurve;

        /// <summary>
        /// The model curves last read by UpdateModelCurves. While this is null, AutoCenterGraph
        /// does nothing.
        /// </summary>
        private MainstayModelCurves _ModelCurves = null;
        /// <summary>
        /// Created lazily by RefreshCurveBreaks and disposed in its own Tick handler, so each burst
        /// of refreshes yields one tick.
        /// </summary>
        private Timer _curveBreakUpdateTimer = null;
        /// <summary>
        /// Selects how RefreshFullyHighlightedCurve treats the levels other than the active one.
        /// </summary>
        private enum FullyHighlightedCurveRefreshBehavior
        {
            /// <summary>
            /// The active level gets a range from 1 to the product bandwidth; every other level
            /// gets null, which sets every symbol's CurveBreak flag to true.
            /// </summary>
            BlankOut,
            /// <summary>
            /// Only the active level is given the full range; the other levels keep their current
            /// breaks.
            /// </summary>
            OnlyActive
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResponseCurveDecorator" /> class.
        /// </summary>
        /// <param name="graphingData">The graphing data.</param>
        /// <param name="side">The side.</param>
        /// <param name="graphControl">The graph control.</param>
        public ResponseCurveDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, bool onFittingReport)
            : base(graphingData, side, graphControl)
        {
            // Used only when Decorate creates the visibility manager.
            _onFittingReport = onFittingReport;
        }
        #endregion

        #region FrequencyAxisGraphDecorator Functions

        /// <summary>
        /// Builds the label as the translated base text, then " - ", then the graphing data's
        /// current x-axis label value.
        /// </summary>
        protected override void UpdateXAxisLabelValue()
        {
            ((Label)GraphControl.XAxis.Label).Value = UITranslator.GetString(InspireStringKeys.DOT_MAIN_RESPONSE_CURVE_X_AXIS_BASE_LABEL_VALUE) + " - " + GraphingData.XAxisLabelValue;
        }
        #endregion

        #region Graph Configuration & Data Model Change Handling

        /// <summary>
        /// Applies the decoration.
        /// </summary>
        protected override void Decorate()
        {
            // A second Decorate while decorated does no setup; it only re-centres.
            if (AppliedDecoration)
            {
                AutoCenterGraph();
                return;
            }
            AppliedDecoration = true;

            // Create highlight response curves
            _HighlightCurves[CurveInputLevel.Soft] = CreateSoftResponseCurve(true);
            // Highlight curves are created with includeInLegend true, which gives legend sort
            // orders 0 for MaxOutput, 20 for Loud, 40 for Medium and 60 for Soft.
            _HighlightCurves[CurveInputLevel.Medium] = CreateAverageResponseCurve(true);
            _HighlightCurves[CurveInputLevel.Loud] = CreateLoudResponseCurve(true);
            _HighlightCurves[CurveInputLevel.MaxOutput] = CreateMaxOutputResponseCurve(true);

            // Every highlight curve is added before the adjustment curves, each with the extra
            // true argument that the adjustment curves do not get.
            foreach (Curve c in _HighlightCurves.Values)
                AddCurveToGraphControl(c, true);
            
            // Adjustment curves are created with includeInLegend false, so their descriptors carry
            // Int32.MaxValue as the sort order.
            _SoftAdjustmentCurve = CreateSoftResponseCurve(false);
            _BandAdjustmentCurve = CreateAverageResponseCurve(false);
            _LoudAdjustmentCurve = CreateLoudResponseCurve(false);
            _MaxOutputCurve = CreateMaxOutputResponseCurve(false);

            // Sets up the x-axis gridlines, range and aspect ratio before any adjustment curve is
            // added to the control.
            OnShowingGainChanged();

            // Adjustment curves go in from max output to soft, so soft is the last one added.
            AddCurveToGraphControl(MaxOutputCurve);
            AddCurveToGraphControl(LoudAdjustmentCurve);
            AddCurveToGraphControl(BandAdjustmentCurve);            
            AddCurveToGraphControl(SoftAdjustmentCurve);
            
            // Registers all four adjustment curves with the base decorator's auto enable/disable
            // handling.
            RegisterCurveForAutoEnableDisable(_SoftAdjustmentCurve, true);
            RegisterCurveForAutoEnableDisable(_BandAdjustmentCurve, true);
            RegisterCurveForAutoEnableDisable(_LoudAdjustmentCurve, true);
            RegisterCurveForAutoEnableDisable(_MaxOutputCurve, true);

            // The cast requires GraphControl.Curves to be an InteractiveCurves and throws
            // InvalidCastException otherwise; both multi-select options are then switched off.
            InteractiveCurves interactiveCurves = (InteractiveCurves)GraphControl.Curves;
            interactiveCurves.SymbolMultiSelect = false;
            interactiveCurves.MultiSelect = false;

            // Passes this decorator, which implements the client interface whose Set*Visibility
            // methods sit at the end of the class. The manager must exist before AutoCenterGraph,
            // which calls it.
            _curveVisibilityManager = GraphingData.CreateResponseCurvesVisibilityManager(this, _onFittingReport);

            // Symbols are filled before centring, because AutoCenterGraph returns early while
            // _ModelCurves is null and then reads the curves' Visible flags.
            UpdateModelCurves();
            AutoCenterGraph();
            // Keeps the highlight curves' legend text in step with target-level preference
            // changes; the handlers index _HighlightCurves, which is filled above.
            _targetUserPrefs.TargetLevelSoftChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelSoftChanged);
            _targetUserPrefs.TargetLevelMediumChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelMediumChanged);
            _targetUserPrefs.TargetLevelLoudChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelLoudChanged);
            // Decoration starts with anti-highlighting on; HighlightAllCurves and the
            // HighlightsEnabled setter change it later.
            this.SetAntiHighlighted(true);
            base.Decorate();
        }

        /// <summary>
        /// Undecorate
        /// </summary>
        protected override void UnDecorate()
        {
            // Does nothing when decoration is not applied, so the manager is never disposed twice.
            if (!AppliedDecoration)
                return;
            AppliedDecoration = false;
            // Removal works with a new delegate instance because delegate equality compares the
            // target object and the method.
            _targetUserPrefs.TargetLevelSoftChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelSoftChanged);
            _targetUserPrefs.TargetLevelMediumChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelMediumChanged);
            _targetUserPrefs.TargetLevelLoudChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelLoudChanged);

            // The manager is disposed before the curves it controls are removed.
            _curveVisibilityManager.Dispose();
            _curveVisibilityManager = null;

            RemoveCurveFromGraphControl(_SoftAdjustmentCurve);
            RemoveCurveFromGraphControl(_BandAdjustmentCurve);
            RemoveCurveFromGraphControl(_LoudAdjustmentCurve);
            RemoveCurveFromGraphControl(_MaxOutputCurve);

            // Clearing these fields makes the visibility setters and UpdateModelCurves skip the
            // adjustment curves until the next Decorate.
            _SoftAdjustmentCurve = null;
            _BandAdjustmentCurve = null;
            _LoudAdjustmentCurve = null;
            _MaxOutputCurve = null;

            // Highlight curves are removed from the control before the dictionary is cleared,
            // because after Clear they can no longer be reached.
            foreach (Curve graphCurve in _HighlightCurves.Values)
                RemoveCurveFromGraphControl(graphCurve);

            _HighlightCurves.Clear();

            base.UnDecorate();
        }

        #endregion
        #region Highlight Response Curve Management

        /// <summary>
        /// Sets the highlight curve visible.
        /// </summary>
        /// <param name="inputLevel">The input level.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetHighlightCurveVisible(CurveInputLevel inputLevel, bool visible)
        {
            // The visibility setters call this only after their adjustment curve passes a null
            // check, which holds only while decorated and the key exists.
            _HighlightCurves[inputLevel].Visible = visible;
        }

        /// <summary>
        /// Chooses the curve.
        /// </summary>
        /// <param name="inputLevel">The input level.</param>
        /// <param name="modelCurves">The mainstay model curves.</param>
        public static Hia.Audiology.Curve ChooseCurve(CurveInputLevel inputLevel, MainstayModelCurves modelCurves)
        {
            // Maps a level to the matching model curve for UpdateModelCurves. None, or any value
            // not listed, falls through to the exception.
            switch (inputLevel)
            {
                case CurveInputLevel.Soft:
                    return modelCurves.SoftCurve;
                case CurveInputLevel.Medium:
                    return modelCurves.MediumCurve;
                case CurveInputLevel.Loud:
                    return modelCurves.LoudCurve;
                case CurveInputLevel.MaxOutput:
                    return modelCurves.MaxCurve;
            }
            throw new Exception("Invalid HighlightCurve value");
        }

        /// <summary>
        /// Removes the anti-highlighting from all curves.
        /// </summary>
        public void HighlightAllCurves()
        {
            // Un-anti-highlight the curves
            SetAntiHighlighted(false);
        }

        #region Band Highlighting

        /// <summary>
        /// Sets the curve that will be fully highlighted.
        /// </summary>
        /// <param name="curveType">The curve type.</param>
        public void SetFullyHighlightedCurve(CurveInputLevel curveType)
        {
            // Only stores the level. It takes effect at the next RefreshFullyHighlightedCurve, for
            // example from the timer tick after RefreshCurveBreaks.
            _fullyHighlightedCurveType = curveType;            
        }

        private void RefreshFullyHighlightedCurve(FullyHighlightedCurveRefreshBehavior behavior)
        {
            // Walks every CurveInputLevel value except None, so each highlight curve is visited
            // once.
            foreach (CurveInputLevel curveType in Enum.GetValues(typeof(CurveInputLevel)))
            {
                if (curveType == CurveInputLevel.None)
                    continue;

                switch (behavior)
                {
                    case FullyHighlightedCurveRefreshBehavior.BlankOut:
                        // For example, with Loud active, Loud gets the range [1, bandwidth] and
                        // Soft, Medium and MaxOutput get null. Each call also overwrites
                        // _RangesToHighlight, so afterwards it holds whatever was passed for the
                        // last level visited.
                        HighlightFrequencyRanges(curveType, curveType == _fullyHighlightedCurveType ? 
                            new List<FrequencyHighlightRange>() 
                            { 
                                new FrequencyHighlightRange(1, GraphingData.Instrument.Model.FrequencySetProvider.ProductBandwidth)
                            }
                            : null);
                        break;
                    case FullyHighlightedCurveRefreshBehavior.OnlyActive:
                        // In this mode only the active level's call is made, so _RangesToHighlight
                        // ends up holding the full-bandwidth list when a level is active.
                        if (curveType == _fullyHighlightedCurveType)
                        {
                            HighlightFrequencyRanges(_fullyHighlightedCurveType, new List<FrequencyHighlightRange>() 
                            { 
                                new FrequencyHighlightRange(1, GraphingData.Instrument.Model.FrequencySetProvider.ProductBandwidth)
                            });
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Sets which curve ranges are highlighted.
        /// </summary>
        /// <param name="curveInputLevel">The response curve that will be highlighted.</param>
        /// <param name="rangesToHighlight">The ranges to be highlighted.</param>
        public void HighlightFrequencyRanges(CurveInputLevel curveInputLevel, IEnumerable<FrequencyHighlightRange> rangesToHighlight)
        {
            // The ranges are stored even when the method then returns early, so a later
            // parameterless RefreshCurveBreaks applies them to every highlight curve, not just
            // this level's curve.
            _RangesToHighlight = rangesToHighlight;

            if (!AppliedDecoration)
                return;

            // Returns for None, and for any level missing from the dictionary.
            if (!_HighlightCurves.ContainsKey(curveInputLevel))
                return;
            Curve curveToHighlight = _HighlightCurves[curveInputLevel];
            // Refreshes only this one curve's breaks; it neither restarts the timer nor forces a
            // graph update.
            RefreshCurveBreaks(curveToHighlight, rangesToHighlight);
        }

        /// <summary>
        /// Sets which curve ranges are highlighted.
        /// </summary>
        /// <param name="rangesToHighlight">The ranges to be highlighted.</param>
        public void HighlightFrequencyRanges(IEnumerable<FrequencyHighlightRange> rangesToHighlight)
        {
            // Applies the ranges to every highlight curve, restarts the debounce timer, then
            // repaints through UpdateGraph.
            _RangesToHighlight = rangesToHighlight;
            RefreshCurveBreaks();
            UpdateGraph();
        }

        #endregion
        #endregion
        #region Curve Creation

        /// <summary>
        /// Creates the max output response curve.
        /// </summary>
        /// <returns>The max output interactive curve</returns>
        private InteractiveCurve CreateMaxOutputResponseCurve(bool includeInLegend)
        {
            // The max-output legend shows a translated label rather than a dB value; sort order is
            // 0 for the legend copy and Int32.MaxValue otherwise.
            var curve = CreateResponseCurve(GraphCurveColors.Mpo, UITranslator.GetString(InspireStringKeys.DOT_MAIN_MPO), includeInLegend ? 0 : Int32.MaxValue);

            // Dash is set on all three styles, overriding the Solid mouse-over style that
            // CreateResponseCurve sets.
            curve.CurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            curve.MouseOverCurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            curve.SelectedCurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            return curve;
        }

        /// <summary>
        /// Creates the loud response curve.
        /// </summary>
        /// <returns>The loud interactive curve</returns>
        private InteractiveCurve CreateLoudResponseCurve(bool includeInLegend)
        {
            // The legend text comes from the current loud target level; for example, a legend copy
            // gets sort order 20.
            return CreateResponseCurve(GraphCurveColors.Loud, _targetUserPrefs.TargetLevelLoud, includeInLegend ? 20 : Int32.MaxValue);
        }

        /// <summary>
        /// Creates the average response curve.
        /// </summary>
        /// <returns>The average interactive curve</returns>
        private InteractiveCurve CreateAverageResponseCurve(bool includeInLegend)
        {
            // The medium curve takes its colour from GraphCurveColors.Avg and its legend from the
            // medium target level; the legend copy gets sort order 40.
            return CreateResponseCurve(GraphCurveColors.Avg, _targetUserPrefs.TargetLevelMedium, includeInLegend ? 40 : Int32.MaxValue);
        }

        /// <summary>
        /// Creates the soft response curve.
        /// </summary>
        /// <returns>The soft interactive curve</returns>
        private InteractiveCurve CreateSoftResponseCurve(bool includeInLegend)
        {
            // The soft curve's legend copy gets sort order 60, the largest of the four legend
            // orders.
            return CreateResponseCurve(GraphCurveColors.Soft, _targetUserPrefs.TargetLevelSoft, includeInLegend ? 60 : Int32.MaxValue);
        }

        /// <summary>
        /// Creates a response curve.
        /// </summary>
        /// <param name="dbLevel">The db level.</param>
        /// <param name="curveColor">Color of the curve.</param>
        /// <returns>
        /// The interactive curve
        /// </returns>
        private InteractiveCurve CreateResponseCurve(Color curveColor, int dbLevel, int legendSortOrder)
        {
            // The dB level becomes legend text through CreateLegendText, so a level of -1 or below
            // gives an empty legend.
            return CreateResponseCurve(curveColor, CreateLegendText(dbLevel), legendSortOrder);
        }

        /// <summary>
        /// Creates the response curve.
        /// </summary>
        /// <param name="curveColor">Color of the curve.</param>
        /// <param name="legendText">The legend text.</param>
        /// <returns>The interactive curve</returns>
        private InteractiveCurve CreateResponseCurve(Color curveColor, string legendText, int legendSortOrder)
        {
            // Every response curve is drawn 3 wide in its normal, mouse-over and selected styles,
            // and cannot be selected, interacted with or clicked.
            InteractiveCurve graphCurve = new InteractiveCurve();

            graphCurve.CurveStyle.Color = curveColor;
            graphCurve.CurveStyle.Width = 3;

            graphCurve.MouseOverCurveStyle.Color = curveColor;
            graphCurve.MouseOverCurveStyle.Width = 3;
            graphCurve.MouseOverCurveStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            graphCurve.SelectedCurveStyle.Color = curveColor;
            graphCurve.SelectedCurveStyle.Width = 3;

            graphCurve.Selectable = false;
            graphCurve.Interactive = false;
            graphCurve.CurveMouseDownable = false;

            graphCurve.HitTestPadding = 5;
            graphCurve.LegendText = legendText;

            // The descriptor in Tag carries the legend sort order chosen by the caller.
            graphCurve.Tag = new GraphObjectDescriptor(legendSortOrder);

            return graphCurve;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the loud adjustment curve.
        /// </summary>
        /// <value>
        /// The loud adjustment curve.
        /// </value>
        public InteractiveCurve LoudAdjustmentCurve
        {
            // Null before Decorate and after UnDecorate; callers in this class check for that.
            get { return _LoudAdjustmentCurve; }
        }

        /// <summary>
        /// Gets the band adjustment curve.
        /// </summary>
        /// <value>
        /// The band adjustment curve.
        /// </value>
        public InteractiveCurve BandAdjustmentCurve
        {
            get { return _BandAdjustmentCurve; }
        }

        /// <summary>
        /// Gets the soft adjustment curve.
        /// </summary>
        /// <value>
        /// The soft adjustment curve.
        /// </value>
        public InteractiveCurve SoftAdjustmentCurve
        {
            get { return _SoftAdjustmentCurve; }
        }

        /// <summary>
        /// Gets the max output curve.
        /// </summary>
        /// <value>
        /// The max output curve.
        /// </value>
        public InteractiveCurve MaxOutputCurve
        {
            get { return _MaxOutputCurve; }
        }

        /// <summary>
        /// Gets a value indicating if the highlights feature is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [highlights enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool HighlightsEnabled
        {
            get { return _HighlightsEnabled; }
            // Setting the value also applies anti-highlighting with the same boolean.
            private set
            {
                _HighlightsEnabled = value;

                SetAntiHighlighted(_HighlightsEnabled);
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the PropertyChanged event of the GraphingData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first, then this class reacts to the property names it cares
            // about.
            base.GraphingData_PropertyChanged(sender, e);

            // A change to the model curves or the display type resyncs every curve's symbols
            // before any repaint.
            if (e.PropertyName == "ModelCurves" || e.PropertyName == "GraphDisplayType")
            {
                UpdateModelCurves();

                // The repaint is not done here; it is queued on the graphing data to run with the
                // binaural fitting-data-changed event.
                GraphingData.AddDeferredActionToBinauralFittingDataChangedEvent(new Inspire.Framework.FittingLogicCore.FittingDataManager.BinauralFittingDataChangedEventArgs.DeferredFunction(UpdateGraph));
            }
            else if (e.PropertyName == "AutoCenterStrategy")
            {
                AutoCenterGraph();
            }
            else if (e.PropertyName == "ShowingGain")
            {
                OnShowingGainChanged();
            }
        }

        /// <summary>
        /// Updates the curves' symbol coordinates with the values from the model curves.
        /// </summary>
        private void UpdateModelCurves()
        {
            // Start and End calls with the same name bracket the symbol work for timing.
            TickCountLogger.Instance.Start("Check Symbol Counts");

            _ModelCurves = GraphingData.ModelCurves;
            // Without model curves the symbols keep their previous values and the axis labels are
            // not refreshed.
            if (_ModelCurves == null)
                return;

            // Before Decorate these properties are null, and CreateSymbolsForAudiologyPoints
            // returns for a null graph curve.
            CreateSymbolsForAudiologyPoints(SoftAdjustmentCurve, _ModelCurves.SoftCurve);
            CreateSymbolsForAudiologyPoints(BandAdjustmentCurve, _ModelCurves.MediumCurve);
            CreateSymbolsForAudiologyPoints(LoudAdjustmentCurve, _ModelCurves.LoudCurve);
            CreateSymbolsForAudiologyPoints(MaxOutputCurve, _ModelCurves.MaxCurve);

            // Each highlight curve receives the same points as its adjustment curve, chosen
            // through ChooseCurve.
            foreach (KeyValuePair<CurveInputLevel, Curve> pair in _HighlightCurves)
                CreateSymbolsForAudiologyPoints(pair.Value, ChooseCurve(pair.Key, _ModelCurves));

            // Breaks are recomputed after the copy, because rebuilt symbols are new objects whose
            // flags must be set again.
            RefreshCurveBreaks();

            TickCountLogger.Instance.End("Check Symbol Counts");

            // Marks the control for repaint after the symbols change.
            GraphControl.Invalidate();

            UpdateXAxisLabelValue();
            ((Label)GraphControl.YAxis.Label).Value = GraphingData.YAxisLabelValue;

            TickCountLogger.Instance.End("Controller_CurvesChanged");
        }

        private void UpdateGraph()
        {
            TickCountLogger.Instance.Start("Graph Update");
            GraphControl.Update();
            TickCountLogger.Instance.End("Graph Update");
        }

        /// <summary>
        /// Sets CurveBreak to true on every symbol; this matches the result of a range list in
        /// which no range contains any symbol's X.
        /// </summary>
        private void ClearCurveBreaks(Curve graphCurve)
        {
            foreach (Symbol symbol in graphCurve.Symbols)
                symbol.CurveBreak = true;
        }

        /// <summary>
        /// Refreshes which symbols have curve breaks based on the ranges to highlight.
        /// </summary>  
        /// <param name="graphCurve">The curve to update curve breaks on</param>
        /// <param name="rangesToHighlight">The ranges to highlight.</param>
        private void RefreshCurveBreaks(Curve graphCurve, IEnumerable<FrequencyHighlightRange> rangesToHighlight)
        {
            // Null ranges set every flag to true; an empty list reaches the loop below and gives
            // the same result, because Any returns false.
            if (rangesToHighlight == null)
            {
                ClearCurveBreaks(graphCurve);
                return;
            }

            // Ranges apply only when the graphing data's current side is Both or this decorator's
            // side; otherwise every flag is set to true.
            if (GraphingData.CurrentSide == Side.Both || GraphingData.CurrentSide == Side)
            {
                // Bounds are inclusive. For example, with a single range 500–2000, symbols at 250,
                // 1000, 2000 and 4000 get CurveBreak true, false, false and true.
                foreach (Symbol symbol in graphCurve.Symbols)
                {
                    //calculate curve break
                    symbol.CurveBreak = !rangesToHighlight.Any(r => r.MaxFrequency >= symbol.X && r.MinFrequency <= symbol.X);
                }
            }
            else
                ClearCurveBreaks(graphCurve);
        }

        /// <summary>
        /// Applies the shared ranges to every highlight curve, then arms a one-shot 20 ms Windows
        /// Forms timer whose Tick runs on the UI thread.
        /// </summary>
        public void RefreshCurveBreaks()
        {
            foreach (Curve graphCurve in _HighlightCurves.Values)
                RefreshCurveBreaks(graphCurve, _RangesToHighlight);

            //Create timer if it hasn't been created yet
            if (_curveBreakUpdateTimer == null)
            {
                // 20 ms is the wait after the last call before the tick fires.
                _curveBreakUpdateTimer = new Timer();
                _curveBreakUpdateTimer.Interval = 20;
                _curveBreakUpdateTimer.Tick += new EventHandler(_curveBreakUpdateTimer_Tick);
            }

            // Stop followed by Start restarts the countdown, so calls less than 20 ms apart push
            // the single tick back.
            _curveBreakUpdateTimer.Stop();
            _curveBreakUpdateTimer.Start();
        }

        /// <summary>
        /// Once the pending curve break update has elapsed, fully highlights the active curve
        /// when no ranges are highlighted, then releases the timer.
        /// </summary>
        private void _curveBreakUpdateTimer_Tick(object sender, EventArgs e)
        {
            // When there are no ranges, null or empty, the active level gets its full-bandwidth
            // highlight; other levels are left unchanged.
            if (_RangesToHighlight == null || _RangesToHighlight.Count() == 0)
                RefreshFullyHighlightedCurve(FullyHighlightedCurveRefreshBehavior.OnlyActive);

            // Disposing and clearing the timer makes each tick fire once; the next
            // RefreshCurveBreaks creates a new timer.
            _curveBreakUpdateTimer.Dispose();
            _curveBreakUpdateTimer = null;
        }

        /// <summary>
        /// Creates the symbols for audiology points.
        /// </summary>
        /// <param name="graphCurve">The graph curve.</param>
        /// <param name="audiologyCurve">The audiology curve.</param>
        private void CreateSymbolsForAudiologyPoints(Zenrovio.Graphing.GraphControl.Curve graphCurve, Zenrovio.Hia.Audiology.Curve audiologyCurve)
        {
            // A null model curve or graph curve leaves the graph curve unchanged.
            if (audiologyCurve == null)
                return;
            if (graphCurve == null)
                return;
            // Check if the number of symbols exist along with the graph curve
            if (graphCurve.Symbols.Count != audiologyCurve.Count)
            {
                // Clear all the symbols
                graphCurve.Symbols.Clear();
                // Iterate through the response curve
                for (int i = 0; i < audiologyCurve.Count; i++)
                {
                    // Add the symbol
                    Zenrovio.Graphing.GraphControl.InteractiveSymbol symbol = new Zenrovio.Graphing.GraphControl.InteractiveSymbol();
                    // The model point's key becomes the symbol's X, and its value at the same
                    // index becomes Y.
                    symbol.X = (float)audiologyCurve.GetKey(i);
                    symbol.Y = (float)audiologyCurve.GetByIndex(i);
                    graphCurve.Symbols.Add(symbol);
                }
            }
            else
            {
                // Iterate through the response curve
                for (int i = 0; i < audiologyCurve.Count; i++)
                    graphCurve.Symbols[i].Y = (float)((double)audiologyCurve.GetByIndex(i));
            }
        }
        /// <summary>
        /// Clears and rebuilds the x-axis gridlines at fixed frequencies from 125 to 10000, then
        /// sets the axis to logarithmic over 100–10000 and locks the aspect ratio at 1.
        /// </summary>
        private void OnShowingGainChanged()
        {
            Axis xAxis = GraphControl.XAxis;

            //Clear out all gridline options and re-add the gridlines
            xAxis.GridLines.Clear();

            // The gridline entries share the same line and border styles and differ only in
            // position, label text and one boolean; 1500, 6000 and 10000 have empty label text.
            xAxis.GridLines.Add(new GridLine(125, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("125", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(250, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("250", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(500, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("500", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(750, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("750", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, false, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(1000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("1K", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(1500, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(2000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("2K", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(3000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("3K", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, false, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(4000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("4K", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(6000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, false, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(8000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("8K", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Add(new GridLine(10000, new LineStyle(Color.FromArgb(228, 228, 228), 1f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), new GridLineLabel("", FontTheme.GetFont(ThemeFont.Arial10Regular), ColorTheme.GetColor(ThemeColor.Inspire_Gray_Gridlines), 0f, new Border(new LineStyle(SystemColors.WindowFrame, 2f, System.Drawing.Drawing2D.DashStyle.Solid, "10,1,1,1", System.Drawing.Drawing2D.DashCap.Flat, false), false), SystemColors.ControlLightLight, false, true, true, StringAlignment.Center), true));
            xAxis.GridLines.Visible = true;


            xAxis.Label.AntiAliased = true;
            xAxis.Label.Visible = true;
            // The axis maximum of 10000 equals the last gridline; the minimum of 100 leaves room
            // below the first one at 125.
            xAxis.Logarithmic = true;
            xAxis.Max = 10000;
            xAxis.Min = 100;
            xAxis.Reversed = false;
            xAxis.Visible = true;
            UpdateXAxisLabelValue();

            // The aspect ratio is locked before its value is set to 1.
            GraphControl.LockAspectRatio = true;

            GraphControl.YAxis.GridLines.Visible = true;
             GraphControl.AspectRatio = 1;
        }

        /// <summary>
        /// Automatically centers the graph.
        /// </summary>
        public override void AutoCenterGraph()
        {
            // Returns while no model curves have been read, so nothing here runs before the first
            // successful UpdateModelCurves.
            if (_ModelCurves == null)
                return;

            // Rules and visibility are refreshed before the Visible flags are read, so centring
            // uses the current visibility; the flags are passed in soft, medium, loud, max order.
            _curveVisibilityManager.RefreshRules();
            _curveVisibilityManager.RefreshVisibility();
            GraphingData.CalculateAutoCenter(SoftAdjustmentCurve.Visible, BandAdjustmentCurve.Visible, LoudAdjustmentCurve.Visible, MaxOutputCurve.Visible);
            // Applies the centred Y minimum and maximum computed by the graphing data to this
            // control.
            LegacyMainGraphDecorator.ApplyAutoCenter(GraphControl, GraphingData.CenteredYAxisMin, GraphingData.CenteredYAxisMax);
        }

        /// <summary>
        /// Subroutine that creates the legenedText for SoftLegend, MediumLegend and LoudLegend
        /// </summary>
        /// <returns>legendText</returns>
        private String CreateLegendText(int dbLevel)
        {
            string legendText = string.Empty;
            // Levels of 0 and above are formatted into the translated dB template with the current
            // culture, for example 65 fills the template with 65; -1 and below give empty text.
            if (dbLevel > -1)
                legendText = String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStringKeys.DOT_MAIN_RESPONSE_CURVE_DB_VALUE), dbLevel);
            return legendText;
        }

        void targetUserPrefs_TargetLevelSoftChanged()
        {
            // Only the highlight copy's legend text is updated; the adjustment curve keeps the
            // text it was given at creation.
            _HighlightCurves[CurveInputLevel.Soft].LegendText = CreateLegendText(_targetUserPrefs.TargetLevelSoft);
        }

        void targetUserPrefs_TargetLevelMediumChanged()
        {
            _HighlightCurves[CurveInputLevel.Medium].LegendText = CreateLegendText(_targetUserPrefs.TargetLevelMedium);
        }

        void targetUserPrefs_TargetLevelLoudChanged()
        {
            _HighlightCurves[CurveInputLevel.Loud].LegendText = CreateLegendText(_targetUserPrefs.TargetLevelLoud);
        }

        #endregion

        #region Functions called from Graph Decorator
        protected override void GraphActivated()
        {
            base.GraphActivated();
            // Visibility is re-evaluated after the base activation logic runs.
            _curveVisibilityManager.RefreshVisibility();

        }

        protected override void GraphDeactivated()
        {
            base.GraphDeactivated();
            // Visibility is re-evaluated after the base deactivation logic runs, just as on
            // activation.
            _curveVisibilityManager.RefreshVisibility();
        }
        #endregion


        #region IResponseCurvesVisibilityUpdatesClient Implementation

        public void SetLoudVisibility(bool visible)
        {
            // Does nothing while undecorated; otherwise the highlight copy follows the adjustment
            // curve's visibility.
            if (LoudAdjustmentCurve != null)
            {
                LoudAdjustmentCurve.Visible = visible;
                SetHighlightCurveVisible(CurveInputLevel.Loud, visible);
            }
        }

        public void SetSoftVisibility(bool visible)
        {
            // The soft highlight copy follows the soft adjustment curve's visibility.
            if (SoftAdjustmentCurve != null)
            {
                SoftAdjustmentCurve.Visible = visible;
                SetHighlightCurveVisible(CurveInputLevel.Soft, visible);
            }
        }

        public void SetAverageVisibility(bool visible)
        {
            // The band curve pairs with the Medium highlight copy.
            if (BandAdjustmentCurve != null)
            {
                BandAdjustmentCurve.Visible = visible;
                SetHighlightCurveVisible(CurveInputLevel.Medium, visible);
            }
        }

        public void SetMaxOutputVisibility(bool visible)
        {
            // The max-output highlight copy follows the max-output adjustment curve's visibility.
            if (MaxOutputCurve != null)
            {
                MaxOutputCurve.Visible = visible;
                SetHighlightCurveVisible(CurveInputLevel.MaxOutput, visible);
            }
        }

        public void SetSoftCurveSymbolsVisibility(bool visible)
        {
            // Only the adjustment curve's symbols change; the highlight copy's symbols are left as
            // they are.
            if (SoftAdjustmentCurve != null && SoftAdjustmentCurve.Symbols != null)
                SoftAdjustmentCurve.Symbols.Visible = visible;
        }

        public void SetAverageCurveSymbolsVisibility(bool visible)
        {
            // Band symbols belong to the medium-level adjustment curve.
            if (BandAdjustmentCurve != null && BandAdjustmentCurve.Symbols != null)
                BandAdjustmentCurve.Symbols.Visible = visible;
        }

        public void SetLoudCurveSymbolsVisibility(bool visible)
        {
            // Skips the change while the loud curve or its symbol collection is null.
            if (LoudAdjustmentCurve != null && LoudAdjustmentCurve.Symbols != null)
                LoudAdjustmentCurve.Symbols.Visible = visible;
        }

        public void SetMaxOutputCurveSymbolsVisibility(bool visible)
        {
            // Skips the change while the max-output curve or its symbol collection is null.
            if (MaxOutputCurve != null && MaxOutputCurve.Symbols != null)
                MaxOutputCurve.Symbols.Visible = visible;
        }

        #endregion
    }
}
