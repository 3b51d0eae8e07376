/*
 * Draws the data provider's response curves as four thick graph curves (soft, average, loud and a
 * dashed max-output curve) on a stand-alone graph. Decorate builds the curves in a fixed index
 * order, adds them to the graph, fills them through RegenerateCurves, and then subscribes to the
 * provider's ResponseCurvesChanged event and the three target-level preference events. UnDecorate
 * removes the curves and drops those subscriptions. RegenerateCurves copies provider points into
 * the curves by array position, so the provider's curve order has to line up with the index
 * constants. Target-level preference changes rewrite only legend text.
 */
using System;
using System.Text;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Graphing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using AudiologyCurve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Class to decorate a <see cref="GraphControl"/> to display a Max Stable Gain Response Curve.
    /// </summary>
    /// <Lifecycle>
    /// 1) Attach decorator to graph control
    /// 2) Hook stuff up
    /// 3) Detach decorator when it is no longer needed to clean up resources.
    /// </Lifecycle>
    public class ResponseCurveStandAloneDecorator : StandAloneGraphDecoratorBase
    {
        /// <summary>
        /// Source of ResponseCurves and IsMemoryEnabled; RegenerateCurves reads both each time it
        /// runs.
        /// </summary>
        private MaxStableGainDataProvider _MaxStableGainDataProvider;
        /// <summary>
        /// Holds the four curves in the order given by the index constants; its entries are set to
        /// null by UnDecorate, but the array itself is kept.
        /// </summary>
        private Curve[] _GraphingCurves;

        /// <summary>
        /// Guards Decorate and UnDecorate so repeated calls do nothing, and tells the
        /// IsMaxOutputCurveDisplayed setter whether curves exist to update.
        /// </summary>
        bool _IsDecorated;

        // prefs
        TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();

        /// <summary>
        /// Positions in _GraphingCurves; RegenerateCurves also uses them as positions in the
        /// provider's ResponseCurves array.
        /// </summary>
        private const int SoftCurveIndex = 0;
        private const int AverageCurveIndex = 1;
        private const int LoudCurveIndex = 2;
        private const int MaxOutputCurveIndex = 3;

        #region Ctor

        public ResponseCurveStandAloneDecorator(GraphControl graphControl, MaxStableGainDataProvider maxStableGainDataProvider)
            : base(graphControl)
        {
            _MaxStableGainDataProvider = maxStableGainDataProvider;
        }

        #endregion Ctor

        #region Public Properties

        private GeneralTabUserPreferencesFacade _generalPrefsFacade = new GeneralTabUserPreferencesFacade();
        
        private bool _IsMaxOutputCurveDisplayed = true;
        /// <summary>
        /// The max-output curve is shown only when this flag and the general DisplayMaxOutputCurve
        /// preference are both true.
        /// </summary>
        public bool IsMaxOutputCurveDisplayed
        {
            get { return _IsMaxOutputCurveDisplayed; }
            set
            {
                if (_IsMaxOutputCurveDisplayed != value)
                {
                    _IsMaxOutputCurveDisplayed = value;

                    // Before Decorate or after UnDecorate there is no live curve, so only the flag
                    // is stored; Decorate and RegenerateCurves apply it later.
                    if (_IsDecorated && _GraphingCurves != null)
                        _GraphingCurves[MaxOutputCurveIndex].Visible = value && _generalPrefsFacade.DisplayMaxOutputCurve;
                }
            }
        }

        #endregion Public Properties

        #region Methods

        #region GraphDecoratorBase Methods

        protected override void Decorate()
        {
            if (_IsDecorated)
                return;

            // The flag is set before any work so that a reentrant call returns at once.
            _IsDecorated = true;

            // The array order must match the index constants, because RegenerateCurves and the
            // event handlers address curves only by those indexes.
            _GraphingCurves = new Curve[]
            {
                CreateCurve( GraphCurveColors.Soft, 1070, CreateLegendText(_targetUserPrefs.TargetLevelSoft) ),
                CreateCurve( GraphCurveColors.Avg, 1060, CreateLegendText(_targetUserPrefs.TargetLevelMedium) ),
                CreateCurve( GraphCurveColors.Loud, 1050, CreateLegendText(_targetUserPrefs.TargetLevelLoud) ),
                CreateCurve( GraphCurveColors.Mpo, DashStyle.Dash, 1040, UITranslator.GetString(InspireStringEnums.InspireStringKeys._To_Match_Target) )
            };
            // This visibility holds only until RegenerateCurves runs; if the provider has no
            // response curves yet, it stays in effect.
            _GraphingCurves[MaxOutputCurveIndex].Visible = _IsMaxOutputCurveDisplayed;

            foreach (Curve c in _GraphingCurves)
                AddCurveToGraphControl(c, true);

            // Curves are filled before the change events are hooked, so the first drawing uses the
            // provider's current data.
            RegenerateCurves();

            _MaxStableGainDataProvider.ResponseCurvesChanged += new EventHandler(MaxStableGainDataProvider_ResponseCurvesChanged);
            _targetUserPrefs.TargetLevelSoftChanged += targetUserPrefs_TargetLevelSoftChanged;
            _targetUserPrefs.TargetLevelMediumChanged += targetUserPrefs_TargetLevelMediumChanged;
            _targetUserPrefs.TargetLevelLoudChanged += targetUserPrefs_TargetLevelLoudChanged;

            base.Decorate();
        }

        protected override void UnDecorate()
        {
            if (!_IsDecorated)
                return;

            _IsDecorated = false;

            // The base class is undone first, and the curves are removed afterwards.
            base.UnDecorate();

            // Remove the curves
            for (int i = 0; i < _GraphingCurves.Length; i++)
            {
                RemoveCurveFromGraphControl(_GraphingCurves[i]);
                // Entries are nulled but the array keeps its length, so a later Decorate builds a
                // fresh array anyway.
                _GraphingCurves[i] = null;
            }

            // Removing a newly created delegate works because delegates over the same target and
            // method compare equal.
            _MaxStableGainDataProvider.ResponseCurvesChanged -= new EventHandler(MaxStableGainDataProvider_ResponseCurvesChanged);
            _targetUserPrefs.TargetLevelSoftChanged -= targetUserPrefs_TargetLevelSoftChanged;
            _targetUserPrefs.TargetLevelMediumChanged -= targetUserPrefs_TargetLevelMediumChanged;
            _targetUserPrefs.TargetLevelLoudChanged -= targetUserPrefs_TargetLevelLoudChanged;
        }

        #endregion GraphDecoratorBase Methods

        /// <summary>
        /// Loads curve information from the data provider's response curves.
        /// </summary>
        private void RegenerateCurves()
        {
            // A null array means there is no data yet; the curves keep their existing points and
            // visibility.
            AudiologyCurve[] curves = _MaxStableGainDataProvider.ResponseCurves;
            if (curves == null)
                return;

            for (int c = 0; c < curves.Length; c++)
            {
                _GraphingCurves[c].Symbols.Clear();
                // Every curve gets as many points as the first response curve holds, using each
                // curve's own keys and values at those positions.
                for (int i = 0; i < curves[0].Count; i++)
                {
                    Symbol symbol = new Symbol();
                    symbol.X = curves[c].GetKey(i);
                    symbol.Y = (float)curves[c].GetByIndex(i);

                    _GraphingCurves[c].Symbols.Add(symbol);
                }
                // Visibility is recomputed on each regeneration, so preference or memory state is
                // picked up whenever the provider's data changes.
                _GraphingCurves[c].Visible = GetCurveEnabled(c);
            }
        }

        /// <summary>
        /// Returns false for every curve while the provider's memory is disabled. A target level of
        /// -1 hides that curve. Any index outside the four constants also returns false.
        /// </summary>
        private bool GetCurveEnabled(int curveIndex)
        {
            if (!_MaxStableGainDataProvider.IsMemoryEnabled)
                return false;

            switch (curveIndex)
            {
                case SoftCurveIndex:
                    return _targetUserPrefs.TargetLevelSoft != -1;
                case AverageCurveIndex:
                    return _targetUserPrefs.TargetLevelMedium != -1;
                case LoudCurveIndex:
                    return _targetUserPrefs.TargetLevelLoud != -1;
                case MaxOutputCurveIndex:
                    // Uses the property getter, so the check matches the value the setter stores.
                    return _generalPrefsFacade.DisplayMaxOutputCurve && IsMaxOutputCurveDisplayed;
                default:
                    return false;
            }
        }

        /// <summary>
        /// All curves share width 3; the tag carries the legend sort order passed in.
        /// </summary>
        private Curve CreateCurve(Color curveColor, int legendSortOrder, string legendText)
        {
            Curve curve = new Curve();
            curve.CurveStyle.Color = curveColor;
            curve.CurveStyle.Width = 3;
            curve.LegendText = legendText;
            curve.Tag = new GraphObjectDescriptor(legendSortOrder);
            return curve;
        }

        /// <summary>
        /// Used only for the max-output curve, which is the one drawn with a dash style.
        /// </summary>
        private Curve CreateCurve(Color curveColor, DashStyle dashStyle, int legendSortOrder, string legendText)
        {
            Curve curve = CreateCurve(curveColor, legendSortOrder, legendText);
            curve.CurveStyle.DashStyle = dashStyle;
            return curve;
        }

        /// <summary>
        /// A level of 65 gives the formatted string with 65 inserted; a negative level such as -1
        /// gives an empty legend.
        /// </summary>
        private string CreateLegendText(int dbLevel)
        {
            // Simlar to logic in TargetCurveDecorator
            string legendText = string.Empty;
            if (dbLevel >= 0)
                legendText = String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._dB_SPL_At_Input_Level_65_Avg_RECD), dbLevel);
            return legendText;
        }

        #endregion Methods

        #region Eventhandler

        /// <summary>
        /// Each provider change rebuilds every curve's points and visibility.
        /// </summary>
        private void MaxStableGainDataProvider_ResponseCurvesChanged(object sender, EventArgs e)
        {
            RegenerateCurves();
        }

        /// <summary>
        /// These handlers touch _GraphingCurves directly; they are subscribed only between Decorate
        /// and UnDecorate, while the array entries exist.
        /// </summary>
        private void targetUserPrefs_TargetLevelSoftChanged()
        {
            _GraphingCurves[SoftCurveIndex].LegendText = CreateLegendText(_targetUserPrefs.TargetLevelSoft);
        }
        private void targetUserPrefs_TargetLevelMediumChanged()
        {
            _GraphingCurves[AverageCurveIndex].LegendText = CreateLegendText(_targetUserPrefs.TargetLevelMedium);
        }
        private void targetUserPrefs_TargetLevelLoudChanged()
        {
            _GraphingCurves[LoudCurveIndex].LegendText = CreateLegendText(_targetUserPrefs.TargetLevelLoud);
        }

        #endregion Eventhandler
    }
}
