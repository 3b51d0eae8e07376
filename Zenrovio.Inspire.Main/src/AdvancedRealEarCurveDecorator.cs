/*
 * Draws the measured real-ear response curves for one side of the graph, one curve each for loud,
 * average and soft input, and keeps them in step with the real-ear measurement manager. Decorate
 * subscribes to the manager's and command executor's events, builds the three curves, adds them to
 * the graph control and fills them, and UnDecorate reverses those steps. Curve changes and
 * measure-mode changes for this side, option refreshes, RealEarMode property changes, and command
 * start and completion all end in UpdateResponseCurves. That method clears every curve, rebuilds
 * the curves from the manager's data unless a feature command is running, and then asks the
 * auto-center provider to recenter the Y axis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Zenrovio.Inspire.Main.FittingDecorators;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Curve = Zenrovio.Graphing.GraphControl.Curve;

namespace Zenrovio.Inspire.Main
{
    internal class AdvancedRealEarCurveDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// Set when a feature command that includes this side starts, and cleared when any command
        /// completes. While it is true, UpdateResponseCurves leaves all three curves without
        /// symbols.
        /// </summary>
        private bool _IsCommandInProgress;

        /// <summary>
        /// Called after every curve update to recenter the Y axis, even when no symbols were drawn.
        /// </summary>
        private readonly IAdvancedRealEarAutoCenterProvider _AREAutoCenterProvider;
        /// <summary>
        /// Only audiology points whose frequency key lies in the inclusive range 250 to 6000 become
        /// symbols. The key 250 is also inserted into any curve that lacks it.
        /// </summary>
        private const int LowestDisplayedFrequency = 250;
        private const int HighestDisplayedFrequency = 6000;

        /// <summary>
        /// Makes repeated Decorate or UnDecorate calls no-ops. A second subscription would
        /// otherwise run each handler twice per event.
        /// </summary>
        private bool AppliedDecoration;
        /// <summary>
        /// Holds one graph curve per input level. It is filled in Decorate and emptied in
        /// UnDecorate, so the curve properties return null outside a decoration.
        /// </summary>
        private Dictionary<InputLevel, Curve> _GraphCurves = new Dictionary<InputLevel, Curve>();

        #region Properties

        /// <summary>
        /// This is an unchecked cast, so an MDA that does not implement IFittingMdaV1 throws
        /// InvalidCastException here.
        /// </summary>
        private IFittingMdaV1 FittingMDA => (IFittingMdaV1)GraphingData.Instrument.FittingMDA;

        #endregion

        public AdvancedRealEarCurveDecorator(IGraphingData graphingData, Side side, GraphControl graphControl, IAdvancedRealEarAutoCenterProvider areAutoCenterProvider) : base(graphingData, side, graphControl)
        {
            _AREAutoCenterProvider = areAutoCenterProvider;
        }

        /// <summary>
        /// Decorates the class instance.
        /// </summary>
        protected override void Decorate()
        {
            if (AppliedDecoration)
                return;

            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCurvesBasedOnMeasureModeChanged += AdvancedRealEarManager_AdvancedRealEarCurvesBasedOnMeasureModeChanged;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCurvesChanged += AdvancedRealEarManager_AdvancedRealEarCurvesChanged;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor.FeatureCommandInitiated += AdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor.FeatureCommandCompleted += AdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCurveOptionsRefreshed += AdvancedRealEarManager_AdvancedRealEarCurveOptionsRefreshed;

            // Dictionary.Add throws on a duplicate key, so the map must be empty before the three
            // curves are added.
            _GraphCurves.Clear();

            // The last argument becomes the legend sort order in GraphObjectDescriptor: loud 20,
            // average 40, soft 60. The initial legend level comes from the MDA and is rewritten on
            // each update.
            _GraphCurves.Add(InputLevel.Loud, CreateResponseCurve(GraphCurveColors.Loud, FittingMDA.LoudAREInputLevel, 20));
            _GraphCurves.Add(InputLevel.Average, CreateResponseCurve(GraphCurveColors.Avg, FittingMDA.AverageAREInputLevel, 40));
            _GraphCurves.Add(InputLevel.Soft, CreateResponseCurve(GraphCurveColors.Soft, FittingMDA.SoftAREInputLevel, 60));

            foreach (Curve response in _GraphCurves.Values)
            {
                AddCurveToGraphControl(response, true);
            }

            // The visibility manager is optional and is only refreshed when one has been assigned.
            if (CustomCurvesVisibilityManager != null)
            {
                CustomCurvesVisibilityManager.RefreshVisibility();
            }
            // Fills the new curves right away rather than leaving them empty until the first
            // manager event.
            UpdateResponseCurves();
            AppliedDecoration = true;
            base.Decorate();
        }

        /// <summary>
        /// Undecorates the class instance.
        /// </summary>
        protected override void UnDecorate()
        {
            if (!AppliedDecoration)
                return;

            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCurvesBasedOnMeasureModeChanged -= AdvancedRealEarManager_AdvancedRealEarCurvesBasedOnMeasureModeChanged;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCurvesChanged -= AdvancedRealEarManager_AdvancedRealEarCurvesChanged;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor.FeatureCommandInitiated -= AdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCommandExecutor.FeatureCommandCompleted -= AdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            GraphingData.AdvancedRealEarMeasurementManager.AdvancedRealEarCurveOptionsRefreshed -= AdvancedRealEarManager_AdvancedRealEarCurveOptionsRefreshed;

            // Curves are removed from the graph control before the map is cleared, because after
            // clearing there is no reference left to remove them.
            foreach (Curve gc in _GraphCurves.Values)
            {
                RemoveCurveFromGraphControl(gc);
            }
            _GraphCurves.Clear();
            AppliedDecoration = false;
            base.UnDecorate();
        }

        /// <summary>
        /// Initializes the Response Curve
        /// </summary>
        /// <param name="curveColor">The color of the curve.</param>
        /// <returns>Returns a reference to the virgin curve.</returns>
        private Curve CreateResponseCurve(Color curveColor, int dbLevel, int legendSortOrder)
        {
            // The nested CurveStyle initializer sets Color and Width on the curve's existing style
            // object rather than assigning a new one.
            var curve = new Curve
            {
                CurveStyle =
                {
                    Color = curveColor,
                    Width = 3f
                },
                LegendText = CreateLegendText(dbLevel),
                Tag = new GraphObjectDescriptor(legendSortOrder)
            };

            return curve;
        }

        /// <summary>
        /// A negative level produces an empty legend. For example, a level of 65 is formatted into
        /// the translated level string as 65.
        /// </summary>
        private string CreateLegendText(int dbLevel)
        {
            string curveLevelText = String.Empty;
            if (dbLevel >= 0)
            {
                curveLevelText =
                    String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LevelXdBSPLStringFormat), dbLevel);
            }
            return curveLevelText;
        }

        void UpdateResponseCurves()
        {
            foreach (KeyValuePair<InputLevel, Curve> gc in _GraphCurves)
            {
                // Clearing first means that when the manager returns null or a command is in
                // progress, the graph shows no points instead of stale ones.
                gc.Value.Symbols.Clear();
            }

            // Returns the manager's audiology curves for this side, keyed by input level and
            // chosen by the current measure mode.
            var curves = GraphingData.AdvancedRealEarMeasurementManager.GetAdvancedRealEarCurvesBasedOnMeasureMode(Side);
            if (!_IsCommandInProgress && curves != null)
            {
                foreach (KeyValuePair<InputLevel, Hia.Audiology.Curve> kvp in curves)
                {
                    var responseCurve = GetResponseCurve(kvp.Key);
                    // The legend is rebuilt from the MDA's level for this input level, so it
                    // follows level changes between updates.
                    responseCurve.LegendText = CreateLegendText(FittingMDA.GetAREInputLevelFromEnum(kvp.Key));
                    CreateSymbolsForAudiologyPoints(responseCurve, kvp.Value);
                }
            }
            _AREAutoCenterProvider.AutoCenterYAxis();
        }

        private void CreateSymbolsForAudiologyPoints(Curve graphCurve, Hia.Audiology.Curve audiologyCurve)
        {
            // A missing audiology or graph curve leaves the graph curve as it was.
            // UpdateResponseCurves has already cleared it.
            if (audiologyCurve == null)
                return;
            if (graphCurve == null)
                return;

            // When the curve has no point at 250, one is added with -32767 and InteroplateMissing
            // is then called on the curve. This changes the audiology curve object the manager
            // handed in, not a copy.
            if (!audiologyCurve.ContainsKey(LowestDisplayedFrequency))
            {
                audiologyCurve.Add(LowestDisplayedFrequency, -32767d);
                audiologyCurve.InteroplateMissing();
            }

            // Cleared here as well, so this method also works on its own, without
            // UpdateResponseCurves clearing first.
            graphCurve.Symbols.Clear();
            // Points are walked by index in the curve's key order. For example, keys 125, 250, 500
            // and 8000 give symbols only at 250 and 500.
            for (int i = 0; i < audiologyCurve.Count; i++)
            {
                int frequency = audiologyCurve.GetKey(i);
                if (frequency >= LowestDisplayedFrequency && frequency <= HighestDisplayedFrequency)
                {
                    Symbol newSymbol = new Symbol
                    {
                        X = frequency,
                        Y = (float) audiologyCurve.GetByIndex(i)
                    };
                    graphCurve.Symbols.Add(newSymbol);
                }
            }
        }

        private void AdvancedRealEarManager_AdvancedRealEarCurveOptionsRefreshed(object sender, EventArgs e)
        {
            UpdateResponseCurves();
        }

        private void AdvancedRealEarManager_AdvancedRealEarCurvesChanged(object sender, AdvancedRealEarMeasurementManager.RealEarMeasuredCurveChangedEventArgs e)
        {
            // Curve changes reported for the other side are ignored.
            if (e.Side == Side)
            {
                UpdateResponseCurves();
            }
        }

        private void AdvancedRealEarManager_AdvancedRealEarCurvesBasedOnMeasureModeChanged(object sender, SideEventArgs e)
        {
            if (e.Side == Side)
            {
                UpdateResponseCurves();
            }
        }

        private void AdvancedRealEarCommandExecutor_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            // A command can cover more than one side, so inclusion is tested rather than equality.
            if(e.Side.IsSideIncluded(Side))
            {
                _IsCommandInProgress = true;
                UpdateResponseCurves();
            }
        }

        protected override void GraphingData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.GraphingData_PropertyChanged(sender, e);

            // nameof yields the plain string "RealEarMode", which is compared against the changed
            // property's name.
            if(e.PropertyName == nameof(RealEarMode))
            {
                UpdateResponseCurves();
            }
        }
        private void AdvancedRealEarCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // The flag is cleared before the status check, so a failed command also ends the
            // in-progress state. Curves are rebuilt only on success or when no live instrument is
            // reachable; otherwise they stay empty until the next event.
            _IsCommandInProgress = false;
            if(e.GetCompletedInfo(Side).CompletedStatus == FeatureCommandCompletedStatus.Successful || !GraphingData.CanCommunicateWithLiveInstrument)
            {
                UpdateResponseCurves();
            }
        }

        /// <summary>
        /// Returns the graph curve found by matching args to object Tag's.
        /// </summary>
        /// <param name="inputLevel">Specifies the InputLevel enum.</param>
        /// <returns>Returns the corresponding GraphCurve.</returns>
        private Curve GetResponseCurve(InputLevel inputLevel)
        {
            // Returns null for a level that has no curve, including any level before Decorate or
            // after UnDecorate.
            if (_GraphCurves.ContainsKey(inputLevel))
                return _GraphCurves[inputLevel];

            return null;
        }

        /// <summary>
        /// Gets the Soft Response curve.
        /// </summary>
        /// <value>
        /// Returns the Soft Response curve.
        /// </value>
        public Curve SoftCurve => GetResponseCurve(InputLevel.Soft);

        /// <summary>
        /// Gets the Average Response curve.
        /// </summary>
        /// <value>
        /// Returns the Average Response curve.
        /// </value>
        public Curve AverageCurve => GetResponseCurve(InputLevel.Average);

        /// <summary>
        /// Gets the Loud Response curve.
        /// </summary>
        /// <value>
        /// Returns the Loud Response curve.
        /// </value>
        public Curve LoudCurve => GetResponseCurve(InputLevel.Loud);

        /// <summary>
        /// May be null; Decorate refreshes it only when it is set.
        /// </summary>
        public CurvesVisibilityManager CustomCurvesVisibilityManager { get; set; }
    }
}
