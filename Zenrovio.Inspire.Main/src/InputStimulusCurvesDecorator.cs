/*
 * Draws four dotted input stimulus curves (loud, average, soft and a multicurve) on a fitting
 * graph and keeps them in step with the graphing data and the target level preferences. Decorate
 * runs once per attach: it subscribes to the level-change events, creates the curves hidden, adds
 * them to the graph control, obtains a visibility manager with this object as its client, then
 * fills the curves through UpdateCurves. UpdateCurves clears every curve's symbols, rebuilds them
 * from GraphingData at the four preferred levels and invalidates the control. It runs again when
 * GraphingData reports a change to gain display, target curves or display type. UnDecorate
 * reverses these steps and leaves all four curve properties null.
 */
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Drawing.Drawing2D;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Adds the input stimulus curves to the fitting graph and keeps them updated.
    /// </summary>
    public class InputStimulusCurvesDecorator : GraphDecoratorBase, IInputStimulusCurvesVisibilityUpdatesClient, ITargetCurvesVisibilityUpdatesClient
    {
        /// <summary>
        /// Created by GraphingData in Decorate with this decorator as its client, and disposed in
        /// UnDecorate.
        /// </summary>
        private IInputStimulusCurvesVisibilityManager _visibilityManager;
        /// <summary>
        /// Source of the loud, medium, soft and multicurve dB levels and of the events announcing
        /// their changes; each decorator builds its own instance.
        /// </summary>
        private TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();
        /// <summary>
        /// Guards Decorate and UnDecorate so that a repeated call in the same state does nothing
        /// and the event handlers are never subscribed twice.
        /// </summary>
        private bool AppliedDecoration = false;

        #region Constructors 

        public InputStimulusCurvesDecorator(IGraphingData graphingData, Side side, GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        #endregion

        #region Properties 

        /// <summary>
        /// Each curve is null outside a Decorate/UnDecorate pair, which is why the visibility
        /// setters and ClearOutCurveSymbols test for null.
        /// </summary>
        public Curve LoudInputStimulusCurve { get; private set; }
        public Curve AverageInputStimulusCurve { get; private set; }
        public Curve SoftInputStimulusCurve { get; private set; }
        public Curve MulticurveInputStimulusCurve { get; private set; }

        #endregion

        #region Public methods 

        protected override void Decorate()
        {
            if (AppliedDecoration == true)
            {
                return;
            }

            AppliedDecoration = true;

            #region Event Hookup

            _targetUserPrefs.TargetLevelLoudChanged += _targetUserPrefs_TargetLevelLoudChanged;
            _targetUserPrefs.TargetLevelMediumChanged += _targetUserPrefs_TargetLevelMediumChanged;
            _targetUserPrefs.TargetLevelSoftChanged += _targetUserPrefs_TargetLevelSoftChanged;

            _targetUserPrefs.MulticurveLevelChanged += _targetUserPrefs_MulticurveLevelChanged;
            #endregion

            // The curves are created hidden and added to the control before the visibility manager
            // is created, so they already exist if it calls into the Set*Visibility methods.
            CreateCurves();
            InitializeCurvesToInvisible();
            AddCurvesToGraphControl();

            _visibilityManager = GraphingData.CreateInputStimulusCurvesVisibilityManager(this);

            base.Decorate();

            // UpdateCurves must come after CreateCurves because BuildUpCurveData writes into the
            // curve objects without checking them for null.
            UpdateCurves();
        }

        protected override void UnDecorate()
        {
            if (AppliedDecoration == false)
            {
                return;
            }

            AppliedDecoration = false;

            if (_visibilityManager != null)
            {
                _visibilityManager.Dispose();
            }

            #region Event Unlinking

            // Unsubscribing matters because the handlers dereference the curves, which are null
            // once this method finishes.
            _targetUserPrefs.TargetLevelLoudChanged -= _targetUserPrefs_TargetLevelLoudChanged;
            _targetUserPrefs.TargetLevelMediumChanged -= _targetUserPrefs_TargetLevelMediumChanged;
            _targetUserPrefs.TargetLevelSoftChanged -= _targetUserPrefs_TargetLevelSoftChanged;

            _targetUserPrefs.MulticurveLevelChanged -= _targetUserPrefs_MulticurveLevelChanged;
            #endregion

            // All four curves are removed from the graph and their references cleared here.
            RemoveCurveFromGraphControl(LoudInputStimulusCurve);
            RemoveCurveFromGraphControl(AverageInputStimulusCurve);
            RemoveCurveFromGraphControl(SoftInputStimulusCurve);
            RemoveCurveFromGraphControl(MulticurveInputStimulusCurve);

            LoudInputStimulusCurve = null;
            AverageInputStimulusCurve = null;
            SoftInputStimulusCurve = null;
            MulticurveInputStimulusCurve = null;

            base.UnDecorate();
        }

        private void CreateCurves()
        {
            // The last argument is the legend sort order, from loud at 80 up to the multicurve at
            // 110. The multicurve color is picked for memory index 0 from the multicurve level at
            // creation time.
            LoudInputStimulusCurve = CreateInputStimulusCurve(GraphCurveColors.Loud, _targetUserPrefs.TargetLevelLoud, 80);
            AverageInputStimulusCurve = CreateInputStimulusCurve(GraphCurveColors.Avg, _targetUserPrefs.TargetLevelMedium, 90);
            SoftInputStimulusCurve = CreateInputStimulusCurve(GraphCurveColors.Soft, _targetUserPrefs.TargetLevelSoft, 100);
            MulticurveInputStimulusCurve = CreateInputStimulusCurve(GetMultiCurveColor(0), _targetUserPrefs.MulticurveLevel, 110);
        }

        private void AddCurvesToGraphControl()
        {
            // The curves are added in the order soft, average, loud, multicurve, which differs
            // from the sort orders given in CreateCurves.
            AddCurveToGraphControl(SoftInputStimulusCurve, true);
            AddCurveToGraphControl(AverageInputStimulusCurve, true);
            AddCurveToGraphControl(LoudInputStimulusCurve, true);
            AddCurveToGraphControl(MulticurveInputStimulusCurve, true);
        }

        private void InitializeCurvesToInvisible()
        {
            LoudInputStimulusCurve.Visible = false;
            AverageInputStimulusCurve.Visible = false;
            SoftInputStimulusCurve.Visible = false;
            MulticurveInputStimulusCurve.Visible = false;
        }

        /// <summary>
        /// Builds a Curve object that has a layout with the specified color and legend text 
        /// </summary>
        /// <returns></returns>
        private Curve CreateInputStimulusCurve(Color curveColor, int dbLevel, int legendSortOrder)
        {
            Curve newCurve = new Curve();

            newCurve.CurveStyle.Color = curveColor;
            newCurve.CurveStyle.Width = 2;
            newCurve.CurveStyle.DashStyle = DashStyle.Dot;

            newCurve.LegendText = CreateLegendText(dbLevel);
            newCurve.Tag = new GraphObjectDescriptor(legendSortOrder);

            return newCurve;
        }

        /// <summary>
        /// Updates the curves with new curve data and style.
        /// </summary>
        private void UpdateCurves()
        {
            // Clearing first is required because BuildUpCurveData only appends symbols; without
            // it, each refresh would add another full set of points to every curve.
            ClearOutCurveSymbols();

            BuildUpCurveData();
            SetCurveStyles();

            GraphControl.Invalidate();
        }

        /// <summary>
        /// Builds the symbols in two passes. The first pass adds one symbol per point to all four
        /// curves, taking each symbol's X from its own data curve's key at that index. The second
        /// pass sets Y on all four curves by looking up each data curve at the loud symbol's X
        /// rounded to an int. The loud curve's Count drives both passes. Example: if loud key 0 is
        /// 250.0, index 0 gets its Y values from loudCurve[250], averageCurve[250], softCurve[250]
        /// and multicurve[250].
        /// </summary>
        private void BuildUpCurveData()
        {
            Zenrovio.Hia.Audiology.Curve loudCurve = GraphingData.GetDataForInputStimulusCurve(_targetUserPrefs.TargetLevelLoud);
            Zenrovio.Hia.Audiology.Curve averageCurve = GraphingData.GetDataForInputStimulusCurve(_targetUserPrefs.TargetLevelMedium);
            Zenrovio.Hia.Audiology.Curve softCurve = GraphingData.GetDataForInputStimulusCurve(_targetUserPrefs.TargetLevelSoft);
            Zenrovio.Hia.Audiology.Curve multicurve = GraphingData.GetDataForInputStimulusCurve(_targetUserPrefs.MulticurveLevel);

            for (int i = 0; i < loudCurve.Count; i++)
            {
                Symbol newSymbol = null;

                newSymbol = new Symbol();
                newSymbol.X = (float)loudCurve.GetKey(i);
                newSymbol.ChangedSuspended = true;
                LoudInputStimulusCurve.Symbols.Add(newSymbol);

                newSymbol = new Symbol();
                newSymbol.X = (float)averageCurve.GetKey(i);
                newSymbol.ChangedSuspended = true;
                AverageInputStimulusCurve.Symbols.Add(newSymbol);

                newSymbol = new Symbol();
                newSymbol.X = (float)softCurve.GetKey(i);
                newSymbol.ChangedSuspended = true;
                SoftInputStimulusCurve.Symbols.Add(newSymbol);

                newSymbol = new Symbol();
                newSymbol.X = (float)multicurve.GetKey(i);
                newSymbol.ChangedSuspended = true;
                MulticurveInputStimulusCurve.Symbols.Add(newSymbol);
            }

            for (int i = 0; i < LoudInputStimulusCurve.Symbols.Count; i++)
            {
                // Convert.ToInt32 on a float rounds to the nearest integer, with halves going to
                // the even value, so a key of 1000.4 reads the data at 1000.
                int xVal = System.Convert.ToInt32(LoudInputStimulusCurve.Symbols[i].X);
                LoudInputStimulusCurve.Symbols[i].Y = (float)loudCurve[xVal];
                AverageInputStimulusCurve.Symbols[i].Y = (float)averageCurve[xVal];
                SoftInputStimulusCurve.Symbols[i].Y = (float)softCurve[xVal];

                MulticurveInputStimulusCurve.Symbols[i].Y = (float)multicurve[xVal];
            }
        }        

        /// <summary>
        /// Re-applies the width of 2 and the dot dash style set at creation. Color is not touched
        /// here, so the multicurve keeps whatever GetMultiCurveColor last set.
        /// </summary>
        private void SetCurveStyles()
        {
            LoudInputStimulusCurve.CurveStyle.Width = 2;
            LoudInputStimulusCurve.CurveStyle.DashStyle = DashStyle.Dot;

            AverageInputStimulusCurve.CurveStyle.Width = 2;

            AverageInputStimulusCurve.CurveStyle.DashStyle = DashStyle.Dot;

            SoftInputStimulusCurve.CurveStyle.Width = 2;
            SoftInputStimulusCurve.CurveStyle.DashStyle = DashStyle.Dot;

            MulticurveInputStimulusCurve.CurveStyle.Width = 2;
            MulticurveInputStimulusCurve.CurveStyle.DashStyle = DashStyle.Dot;
        }

        /// <summary>
        /// Returns gray unless memoryIndex is the current memory. For the current memory, the
        /// multicurve level picks the color: 80 or above gives loud, 55 or below gives soft, and
        /// anything between gives average. Example: a level of 65 on the current memory returns
        /// GraphCurveColors.Avg, while the same level on another memory returns gray. Every caller
        /// in this class passes 0.
        /// </summary>
        private Color GetMultiCurveColor(int memoryIndex)
        {
            Color credoColor = Color.Gray;

            if (memoryIndex == GraphingData.CurrentMemoryIndex)
            {
                if (_targetUserPrefs.MulticurveLevel >= 80)
                {
                    credoColor = GraphCurveColors.Loud;
                }
                else if (_targetUserPrefs.MulticurveLevel <= 55)
                {
                    credoColor = GraphCurveColors.Soft;
                }
                else
                {
                    credoColor = GraphCurveColors.Avg;
                }
            }

            return credoColor;
        }


        /// <summary>
        /// The null checks let this run whether or not the curves currently exist.
        /// </summary>
        private void ClearOutCurveSymbols()
        {
            if (LoudInputStimulusCurve != null)
            {
                LoudInputStimulusCurve.Symbols.Clear();
            }

            if (AverageInputStimulusCurve != null)
            {
                AverageInputStimulusCurve.Symbols.Clear();
            }

            if (SoftInputStimulusCurve != null)
            {
                SoftInputStimulusCurve.Symbols.Clear();
            }

            if (MulticurveInputStimulusCurve != null)
            {
                MulticurveInputStimulusCurve.Symbols.Clear();
            }
        }

        private string CreateLegendText(int dbLevel)
        {
            string result = string.Empty;

            // A negative level produces an empty legend text; otherwise the level is inserted into
            // the translated legend format using the current culture.
            if (dbLevel >= 0)
            {
                result = string.Format(CultureInfo.CurrentCulture,
                              UITranslator.GetString(InspireStringEnums.InspireStringKeys.InputStimulusDbCurveLegendText),
                              dbLevel);
            }

            return result;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// The base handler runs first. Only the three named properties rebuild the curve data; any
        /// other property change leaves the curves as they are.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            if (e.PropertyName == "ShowingGain"
            || e.PropertyName == "TargetCurves"
            || e.PropertyName == "GraphDisplayType")
            {
                UpdateCurves();
            }
        }

        /// <summary>
        /// Each level handler changes only the legend text; the symbol data still reflects the old
        /// level until the next UpdateCurves.
        /// </summary>
        private void _targetUserPrefs_TargetLevelSoftChanged()
        {
            SoftInputStimulusCurve.LegendText = CreateLegendText(_targetUserPrefs.TargetLevelSoft);
        }

        private void _targetUserPrefs_TargetLevelMediumChanged()
        {
            AverageInputStimulusCurve.LegendText = CreateLegendText(_targetUserPrefs.TargetLevelMedium);
        }

        private void _targetUserPrefs_TargetLevelLoudChanged()
        {
            LoudInputStimulusCurve.LegendText = CreateLegendText(_targetUserPrefs.TargetLevelLoud);
        }

        /// <summary>
        /// Only the color is recomputed here, from the new multicurve level for memory index 0.
        /// </summary>
        private void _targetUserPrefs_MulticurveLevelChanged()
        {
            MulticurveInputStimulusCurve.CurveStyle.Color = GetMultiCurveColor(0);
        }


        #endregion

        /// <summary>
        /// Each visibility setter ignores the call while its curve is null, that is, before
        /// Decorate or after UnDecorate.
        /// </summary>
        public void SetMulticurveVisibility(bool value)
        {
            if (MulticurveInputStimulusCurve != null)
            {
                MulticurveInputStimulusCurve.Visible = value;
            }
        }

        public void SetLoudVisibility(bool value)
        {
            if (LoudInputStimulusCurve != null)
            {
                LoudInputStimulusCurve.Visible = value;
            }
        }

        public void SetSoftVisibility(bool value)
        {
            if (SoftInputStimulusCurve != null)
            {
                SoftInputStimulusCurve.Visible = value;
            }
        }

        public void SetAverageVisibility(bool value)
        {
            if (AverageInputStimulusCurve != null)
            {
                AverageInputStimulusCurve.Visible = value;
            }
        }
    }
}
