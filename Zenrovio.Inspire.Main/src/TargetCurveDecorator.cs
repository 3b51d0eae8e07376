/*
 * Overlays loud, average and soft target curves from the graphing data on a graph control, plus a
 * maximum curve drawn only as image symbols. Decorate subscribes to preference and audiogram
 * events, creates and adds the four curves, sets up curve visibility, and then fills the curves
 * through UpdateTargetCurves. The target curves are refreshed whenever GraphingData reports a
 * "TargetCurves" property change. Visibility is driven from outside through the
 * ITargetCurvesVisibilityUpdatesClient setters, either by a custom manager assigned beforehand or
 * by one created from GraphingData. UnDecorate drops the subscriptions, disposes the created
 * manager, removes the curves and clears the curve properties to null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Globalization;
using System.Drawing.Drawing2D;
using Curve = Zenrovio.Graphing.GraphControl.Curve;
using AudiologyCurve = Zenrovio.Hia.Audiology.Curve;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Decorates a <see cref="GraphControl"/> with a loud, average and soft target curves.
    /// </summary>
    public class TargetCurveDecorator : GraphDecoratorBase, ITargetCurvesVisibilityUpdatesClient
    {
        #region FIELDS
        /// <summary>
        /// Created in Decorate only when no custom manager has been assigned; it is owned and
        /// disposed by this decorator.
        /// </summary>
        private ITargetCurvesVisibilityManager _normalCurveVisibilityManager;
        /// <summary>
        /// Passed on unchanged when the visibility manager is created from GraphingData.
        /// </summary>
        bool _onFittingReport;
        /// <summary>
        /// True between Decorate and UnDecorate; it guards repeated calls and the audiogram
        /// handler, which needs MaxTargetCurve to exist.
        /// </summary>
        bool AppliedDecoration;
        /// <summary>
        /// Set from outside through CustomCurvesVisibilityManager. When it is present, Decorate
        /// refreshes it instead of creating its own manager, and UnDecorate leaves it alone.
        /// </summary>
        private CurvesVisibilityManager _CustomCurvesVisibilityManager;
        TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();
        #endregion FIELDS

        #region CONSTRUCTION
        public TargetCurveDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, bool onFittingReport)
            : base( graphingData, side, graphControl )
        {
            _onFittingReport = onFittingReport;
        }
        #endregion CONSTRUCTION

        #region PROPERTIES

        protected TargetTabUserPreferencesFacade TargetUserPrefs
        {
            get { return _targetUserPrefs; }
        }
        #endregion PROPERTIES

        #region METHODS
        protected override void Decorate()
        {
            if (AppliedDecoration)
                return;

            // Preference handlers only update legend text; the curves they touch are created a few
            // lines below, before any further event can fire.
            _targetUserPrefs.TargetLevelSoftChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelSoftChanged);
            _targetUserPrefs.TargetLevelMediumChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelMediumChanged);
            _targetUserPrefs.TargetLevelLoudChanged += new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelLoudChanged);
            
            AudiogramManager.Instance.AudiogramUpdated += AudiogramManager_AudiogramUpdated;

            // The numeric argument is the legend sort order stored in each curve's tag.
            LoudTargetCurve = CreateTargetCurve(GraphCurveColors.Loud, _targetUserPrefs.TargetLevelLoud, 10);
            AverageTargetCurve = CreateTargetCurve(GraphCurveColors.Avg, _targetUserPrefs.TargetLevelMedium, 30);
            SoftTargetCurve = CreateTargetCurve(GraphCurveColors.Soft, _targetUserPrefs.TargetLevelSoft, 50);
            // A transparent line means only the image symbols added by RefreshAudiogramCurve are
            // visible for this curve.
            MaxTargetCurve = new Curve();
            MaxTargetCurve.CurveStyle.Color = Color.Transparent;            
            MaxTargetCurve.LegendText = GetMaxTargetCurveLegend();
            MaxTargetCurve.Tag = new GraphObjectDescriptor(156);

            AddCurveToGraphControl(SoftTargetCurve, true);
            AddCurveToGraphControl(AverageTargetCurve, true);
            AddCurveToGraphControl(LoudTargetCurve, true);
            AddCurveToGraphControl(MaxTargetCurve, true);

            // This runs after the curves are added, so a manager calling the Set*Visibility
            // methods finds real curves to change.
            if (this.CustomCurvesVisibilityManager != null)
                CustomCurvesVisibilityManager.RefreshVisibility();
            else
                _normalCurveVisibilityManager = GraphingData.CreateTargetCurvesVisibilityManager(this, _onFittingReport);

            // The flag is set before base.Decorate and before the curves are filled, so handlers
            // fired from here on see the decoration as applied.
            AppliedDecoration = true;
            base.Decorate();

            // Points are loaded last, once the curves are on the graph and visibility has been set
            // up.
            UpdateTargetCurves();
        }

        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
                return;

            _targetUserPrefs.TargetLevelSoftChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelSoftChanged);
            _targetUserPrefs.TargetLevelMediumChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelMediumChanged);
            _targetUserPrefs.TargetLevelLoudChanged -= new CommonDelegateUserPreferencesFacade.UserPreferenceChangedEventHandler(targetUserPrefs_TargetLevelLoudChanged);
            AudiogramManager.Instance.AudiogramUpdated -= AudiogramManager_AudiogramUpdated;
            // Only the self-created manager is disposed; a custom manager stays with whoever
            // assigned it.
            if (_normalCurveVisibilityManager != null)
            {
                _normalCurveVisibilityManager.Dispose();
                _normalCurveVisibilityManager = null;
            }

            RemoveCurveFromGraphControl(LoudTargetCurve);
            RemoveCurveFromGraphControl(AverageTargetCurve);
            RemoveCurveFromGraphControl(SoftTargetCurve);
            RemoveCurveFromGraphControl(MaxTargetCurve);
            // Nulling the properties makes the visibility setters and UpdateTargetCurves' null
            // checks skip these curves until the next Decorate.
            LoudTargetCurve = null;
            AverageTargetCurve = null;
            SoftTargetCurve = null;
            MaxTargetCurve = null;

            AppliedDecoration = false;

            base.UnDecorate();
        }

        /// <summary>
        /// Target curves use width 1; UpdateTargetCurves sets width and a solid dash style again on
        /// each refresh.
        /// </summary>
        private Curve CreateTargetCurve(Color curveColor, int dbLevel, int legendSortOrder)
        {
            Curve curve = new Curve();
            curve.CurveStyle.Color = curveColor;
            curve.CurveStyle.Width = 1;
            curve.LegendText = CreateLegendText(dbLevel);
            curve.Tag = new GraphObjectDescriptor(legendSortOrder);
            return curve;
        }


        public Curve LoudTargetCurve { get; private set; }

        public Curve AverageTargetCurve { get; private set; }

        public Curve SoftTargetCurve { get; private set; }

        public Curve MaxTargetCurve { get; private set; }

        /// <summary>
        /// Base handling runs first; only a "TargetCurves" change reloads the curve points.
        /// </summary>
        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);
            if (e.PropertyName == "TargetCurves")
            {
                UpdateTargetCurves();
            }
        }

        /// <summary>
        /// Null target data empties all four curves. Otherwise the loud, average and soft entries
        /// are read by key (a missing key throws KeyNotFoundException). X positions are rebuilt
        /// when the loud curve has no points or a key mismatch is found. Y values are then written
        /// for every point, and the maximum curve is refreshed before the graph is repainted.
        /// </summary>
        protected virtual void UpdateTargetCurves()
        {
            if (GraphingData.TargetCurves == null)
            {
                if (LoudTargetCurve != null)
                    LoudTargetCurve.Symbols.Clear();

                if (AverageTargetCurve != null)
                    AverageTargetCurve.Symbols.Clear();

                if (SoftTargetCurve != null)
                    SoftTargetCurve.Symbols.Clear();

                if (MaxTargetCurve != null)
                    MaxTargetCurve.Symbols.Clear();
                
                return;
            }

            Dictionary<InputLevel, AudiologyCurve> targetCurves = GraphingData.TargetCurves;

        	AudiologyCurve loudTarget = targetCurves[InputLevel.Loud];
        	AudiologyCurve avgTarget = targetCurves[InputLevel.Avg];
        	AudiologyCurve softTarget = targetCurves[InputLevel.Soft];

            // Looks for any stored loud symbol whose X differs from a key of the loud target; once
            // set, needUpdate stays true.
            var needUpdate = false;

            if (LoudTargetCurve != null && LoudTargetCurve.Symbols.Count > 0 )
            {
                for ( int i = 0; i < loudTarget.Count; i++ )
                {
                    foreach ( Symbol s in LoudTargetCurve.Symbols )
                    {
                        if (s.X != loudTarget.GetKey(i))
                        {
                            needUpdate = true;
                            break;
                        }
                    }
                }
            }

            // Rebuilding clears the three target curves but not MaxTargetCurve, which
            // RefreshAudiogramCurve handles on its own.
            if (LoudTargetCurve.Symbols.Count == 0 || needUpdate) // update
            {
                if (LoudTargetCurve != null)
                    LoudTargetCurve.Symbols.Clear();

                if (AverageTargetCurve != null)
                    AverageTargetCurve.Symbols.Clear();

                if (SoftTargetCurve != null)
                    SoftTargetCurve.Symbols.Clear();

                // The point count comes from the soft target, while each curve takes X from its
                // own keys at the same position.
                for (int i = 0; i < softTarget.Count; i++)
                {
                    Symbol symbol = null;

                    symbol = new Symbol();
                    symbol.X = loudTarget.GetKey(i);
                    symbol.ChangedSuspended = true;
                    LoudTargetCurve.Symbols.Add(symbol);

                    symbol = new Symbol();
                    symbol.X = avgTarget.GetKey(i);
                    symbol.ChangedSuspended = true;
                    AverageTargetCurve.Symbols.Add(symbol);

                    symbol = new Symbol();
                    symbol.X = softTarget.GetKey(i);
                    symbol.ChangedSuspended = true;
                    SoftTargetCurve.Symbols.Add(symbol);
                }
            }

            // Y values are refreshed on every call, even when X positions are kept. The soft
            // symbol's X, converted to an integer, is the key for all three targets. For example,
            // X 1000 reads loudTarget[1000], avgTarget[1000] and softTarget[1000].
            for (int i = 0; i < SoftTargetCurve.Symbols.Count; i++)
            {
                int key = Convert.ToInt32(SoftTargetCurve.Symbols[i].X);

                LoudTargetCurve.Symbols[i].Y = (float)loudTarget[key];
                AverageTargetCurve.Symbols[i].Y = (float)avgTarget[key];
                SoftTargetCurve.Symbols[i].Y = (float)softTarget[key];
            }


            LoudTargetCurve.CurveStyle.Width = 1;
            LoudTargetCurve.CurveStyle.DashStyle = DashStyle.Solid;

            AverageTargetCurve.CurveStyle.Width = 1;
            AverageTargetCurve.CurveStyle.DashStyle = DashStyle.Solid;

            SoftTargetCurve.CurveStyle.Width = 1;
            SoftTargetCurve.CurveStyle.DashStyle = DashStyle.Solid;

            // Runs after the target points are set, so the maximum curve reflects the same target
            // data.
            RefreshAudiogramCurve(targetCurves);
            
            // Invalidate asks the control to repaint so that the changed symbols are shown.
            GraphControl.Invalidate();
        }

        

        /// <summary>
        /// Audiogram updates can change whether UCL is measured, so the maximum curve's legend is
        /// recomputed; the check skips this when the curve does not exist.
        /// </summary>
        private void AudiogramManager_AudiogramUpdated(object sender, AudiogramEventArgs e)
        {
            if (AppliedDecoration)
                MaxTargetCurve.LegendText = GetMaxTargetCurveLegend();
        }

        /// <summary>
        /// Picks the UCL legend when GraphingData reports UCL as measured and the MPO legend
        /// otherwise.
        /// </summary>
        private string GetMaxTargetCurveLegend()
        {
            if (!GraphingData.IsUCLMeasured)
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys._MPO_Indicated);

            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.UCL_Indicated);
        }

        /// <summary>
        /// When ShowUCLFromTarget is false, the maximum curve is emptied. Otherwise it is rebuilt
        /// from the UncomfortableLoud target, with one image symbol per point. A null or empty
        /// UncomfortableLoud entry leaves the existing symbols in place.
        /// </summary>
        protected void RefreshAudiogramCurve(Dictionary<InputLevel, AudiologyCurve> targetCurves)
        {
            if ( !GraphingData.ShowUCLFromTarget )
            {
                MaxTargetCurve.Symbols.Clear();
                return;
            }

        	AudiologyCurve max = targetCurves[InputLevel.UncomfortableLoud];
            if (max != null && max.Count > 0 && this.MaxTargetCurve != null)
            {
                MaxTargetCurve.Symbols.Clear();
                for (int i = 0; i < max.Count; i++)
                {
                    // The theme image is looked up for each point; its width and height set the
                    // symbol size.
                    Image image = ThemeManager.Instance.GetThemeImage(ThemeImage.SymbolAir);

                    Symbol uclSymbol = new Symbol(
                        max.GetKey(i),
                        (float)max.GetByIndex(i),
                        false,
                        new SymbolStyle(SymbolType.Image, image.Width, image.Height, 0, 0, 0, Color.Transparent, 0f, Color.Transparent, false, false, image), true);

                    MaxTargetCurve.Symbols.Add(uclSymbol);
                }
            }
        }

        /// <summary>
        /// A negative level yields an empty legend; a level such as 65 is inserted into the
        /// translated format string.
        /// </summary>
        private string CreateLegendText(int dbLevel)
        {
            string legendText = string.Empty;
            if (dbLevel >= 0)
                legendText = String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys._dB_SPL_At_Input_Level_65_Avg_DISS_RECD), dbLevel);
            return legendText;
        }

        #region Eventhandler

        /// <summary>
        /// Legend text follows the target-level preference; these handlers are subscribed only
        /// while the curves exist.
        /// </summary>
        private void targetUserPrefs_TargetLevelSoftChanged()
        {
            SoftTargetCurve.LegendText = CreateLegendText(_targetUserPrefs.TargetLevelSoft);
        }
        private void targetUserPrefs_TargetLevelMediumChanged()
        {
            AverageTargetCurve.LegendText = CreateLegendText(_targetUserPrefs.TargetLevelMedium);
        }
        private void targetUserPrefs_TargetLevelLoudChanged()
        {
            LoudTargetCurve.LegendText = CreateLegendText(_targetUserPrefs.TargetLevelLoud);
        }

        #endregion Eventhandler

        #endregion METHODS

        #region ITargetCurvesVisibilityUpdatesClient Members

        /// <summary>
        /// Must be assigned before Decorate to take effect, because Decorate chooses between
        /// refreshing this manager and creating its own.
        /// </summary>
        public CurvesVisibilityManager CustomCurvesVisibilityManager
        {
            get { return _CustomCurvesVisibilityManager; }
            set { _CustomCurvesVisibilityManager = value; }
        }



        /// <summary>
        /// The null checks let a visibility manager call these setters before Decorate or after
        /// UnDecorate without failing.
        /// </summary>
        public void SetLoudVisibility(bool value)
        {
            if (null != LoudTargetCurve)
                LoudTargetCurve.Visible = value;
        }

        public void SetSoftVisibility(bool value)
        {
            if (null != SoftTargetCurve)
                SoftTargetCurve.Visible = value;
        }

        public void SetAverageVisibility(bool value)
        {
            if (null != AverageTargetCurve)
                AverageTargetCurve.Visible = value;
        }
        #endregion
    }
}
