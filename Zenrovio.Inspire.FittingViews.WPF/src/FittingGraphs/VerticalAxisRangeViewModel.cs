/*
 * Keeps one side's fitting graph vertically positioned so its visible response curves sit inside a
 * viewport 100 graph units high. Activation hooks fitting-data and multicurve change events, and
 * each one leads to the parameterless PerformAutoCenter, either at once or queued on the
 * dispatcher, with a flag that merges repeated delayed requests into one pass. That pass first
 * centres the frequency translation view across both sides. It then branches on the displayed
 * graph type: verify comfort scroll, fixed settings for audiometer, frequency alteration and
 * tinnitus, or an auto-center strategy picked by multicurve state and gain/output view mode, whose
 * YAxisMax becomes the scroll offset. FittingGraphViewModel is assigned from outside, and the
 * paired side's instance is reached through OtherGraphViewModel.VerticalAxisRange.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// NonShared creation gives every importer its own instance, so each graph keeps separate axis
    /// state and pending-update flag.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VerticalAxisRangeViewModel : BinauralFittingViewModel
    {
        [ImportingConstructor]
        public VerticalAxisRangeViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {

        }

        /// <summary>
        /// Selects which instrument GetInstrument returns for view mode lookups.
        /// </summary>
        [Import]
        public Side Side { get; set; }

        [Import]
        public IBinauralFittingDataProvider BinauralFittingDataProvider { get; set; }

        [Import]
        public IShowingMulticurve ShowingMulticurve { get; set; }

        [Import]
        public ResponseCurveViewModel ResponseCurves { get; set; }

        /// <summary>
        /// Consulted only for centering driven by fitting data changes; the command and multicurve
        /// changes centre regardless of it.
        /// </summary>
        [Import]
        public ISuspendGraphAutoCentering SuspendGraphAutoCentering { get; set; }

        /// <summary>
        /// Until this is assigned, PerformAutoCenter returns early, but the command path and
        /// frequency translation centering dereference it directly.
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

        private DelegateCommand _CenterCurves;
        /// <summary>
        /// Created lazily on first read and then reused; the command parameter is ignored.
        /// </summary>
        public DelegateCommand CenterCurves
        {
            get
            {
                if (_CenterCurves == null)
                {
                    _CenterCurves = new DelegateCommand(a =>
                    {
                        PerformAutoCenterAllSides();
                    });
                }

                return _CenterCurves;
            }
        }

        /// <summary>
        /// Starting range matches the output view: Max 0, Min 150, VpRatio 100 / 150 ≈ 0.667; the
        /// setter swaps in whole new objects rather than mutating this one.
        /// </summary>
        private VerticalAxisData _yAxisData = new VerticalAxisData
        {
            Max = 0,
            Min = OutputViewMaxValue,
            VpRatio = VpHeightInGraphUnits / Math.Abs(OutputViewMaxValue)
        };
        public VerticalAxisData YAxisData
        {
            get { return _yAxisData; }
            set
            {
                _yAxisData = value;
                RaisePropertyChanged(() => YAxisData);
            }
        }

        private readonly VerticalAxisData _frequencyTranslationYAxisData = new VerticalAxisData
        {
            Max = 0,
            Min = OutputViewMaxValue,
            VpRatio = VpHeightInGraphUnits / Math.Abs(OutputViewMaxValue)
        };
        /// <summary>
        /// Never replaced after construction; its Max of 0 seeds the default lower bound in
        /// GetYAxisRangeOfImportantFTDataForSide.
        /// </summary>
        public VerticalAxisData FrequencyTranslationYAxisData
        {
            get { return _frequencyTranslationYAxisData; }
        }

        private readonly VerticalAxisData _verifyComfortYAxisData = new VerticalAxisData
        {
            Max = 0,
            Min = OutputViewMaxValue,
            VpRatio = VpHeightInGraphUnits / Math.Abs(OutputViewMaxValue)
        };
        public VerticalAxisData VerifyComfortYAxisData
        {
            get { return _verifyComfortYAxisData; }
        }

        /// <summary>
        /// Gain view spans -20 to 90 (110 units); output view spans 0 to 150 (150 units).
        /// </summary>
        public const double GainViewMinValue = -20;
        public const double GainViewMaxValue = 90;
        public const double OutputViewMinValue = 0;
        public const double OutputViewMaxValue = 150;

        /// <summary>
        /// Viewport height in graph units; every VpRatio is this divided by the span of the active
        /// range.
        /// </summary>
        private const double VpHeightInGraphUnits = 100.0;

        /// <summary>
        /// True while a background auto-center is queued, so further delayed requests do not queue
        /// another one.
        /// </summary>
        private bool _updateInProgress;
        private FittingInstrument FittingInstrument
        {
            get
            {
                return GetInstrument(Side);
            }
        }

        protected override void SetActive()
        {
            base.SetActive();

            // Subscribes before the first centering so later data changes are not missed, then
            // centres immediately.
            BinauralFittingDataProvider.BinauralFittingDataChanged += OnBinauralFittingDataChanged;
            ShowingMulticurve.ShowingMultiCurveChanged += OnShowingMultiCurveChanged;

            PerformAutoCenter(false);
        }

        protected override void SetInactive()
        {
            // Handlers are removed before the base deactivation so no centering runs against an
            // inactive view.
            BinauralFittingDataProvider.BinauralFittingDataChanged -= OnBinauralFittingDataChanged;
            ShowingMulticurve.ShowingMultiCurveChanged -= OnShowingMultiCurveChanged;

            base.SetInactive();
        }


        private void OnBinauralFittingDataChanged(object sender, FittingDataManager.BinauralFittingDataChangedEventArgs e)
        {
            // Only requested centering runs, delayed, so a burst of data changes collapses into
            // one background pass.
            if (e.AutoCenterRequired && !SuspendGraphAutoCentering.IsGraphAutoCenteringSuspended)
            {
                PerformAutoCenter(true);
            }
        }

        private void OnShowingMultiCurveChanged(object sender, EventArgs e)
        {
            // Multicurve toggles change which strategy applies, so centering runs synchronously.
            PerformAutoCenter();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void PerformAutoCenterAllSides()
        {
            // This is needed to make sure that first the background is set up and then the default graph
            // If this is not done then the default graph appears to drag in the background of the focused graph
            if (FittingGraphViewModel.OtherGraphViewModel != null)
            {
                FittingGraphViewModel.OtherGraphViewModel.VerticalAxisRange.PerformAutoCenter(false);
            }
            PerformAutoCenter(false);
        }

        /// <summary>
        /// With delay false the work runs now; with delay true it is queued once until that queued
        /// pass clears the flag.
        /// </summary>
        public void PerformAutoCenter(bool delay)
        {

            if (!delay)
            {
                PerformAutoCenter();
            }
            else if (!_updateInProgress)
            {
                // Background priority runs after pending higher-priority dispatcher work on the
                // calling thread's dispatcher.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(PerformAutoCenter), System.Windows.Threading.DispatcherPriority.Background);
                _updateInProgress = true;
            }
        }
        private void PerformAutoCenter()
        {
            // Cleared before any early return so a later delayed request can queue again even when
            // this pass does nothing.
            _updateInProgress = false;

            if (!IsActive)
            {
                return;
            }

            // Visibility is read once and shared by every strategy call below.
            var softCurveVisible = ResponseCurves.Soft.IsVisible;
            var averageCurveVisible = ResponseCurves.Average.IsVisible;
            var loudCurveVisible = ResponseCurves.Loud.IsVisible;
            var maxOutputCurveVisible = ResponseCurves.MaxOutput.IsVisible;

            if (FittingGraphViewModel != null)
            {
                // Frequency translation offsets are recomputed on every pass, whatever graph type
                // is displayed.
                AutoCenterFrequencyTranslationGraphs();
            }
            else
            {
                return;
            }

            if (FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() ==
                FittingGraphType.VerifyComfort)
            {
                // Average curve visibility is passed as false for this strategy.
                var vcResult =
                    BinauralFittingDataProvider
                        .CalculateAutoCenterStrategy<VerifyLoudnessCurves>(softCurveVisible, false,
                            loudCurveVisible,
                            maxOutputCurveVisible);
                // No return here, so the verify comfort case still falls through to the model
                // curve strategies below.
                FittingGraphViewModel.VerifyComfort.VCScrollOffset = vcResult.YAxisMax;
            }

            if (FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() == FittingGraphType.Audiometer || 
                FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() == FittingGraphType.FrequencyAlteration)
            {
                // Fixed range 0 to 150 with VpRatio 100 / 150 ≈ 0.667 and scroll offset 100,
                // ignoring curve data.
                YAxisData = new VerticalAxisData() { Max = 0, Min = OutputViewMaxValue, VpRatio = VpHeightInGraphUnits / Math.Abs(OutputViewMinValue - OutputViewMaxValue) };
                FittingGraphViewModel.ScrollOffset = VpHeightInGraphUnits;
                return;
            }

            if (FittingGraphViewModel.CurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType() == FittingGraphType.Tinnitus)
            {
                // Tinnitus only resets the scroll offset and leaves the axis range unchanged.
                FittingGraphViewModel.ScrollOffset = 0;
                return;
            }
                    
            IAutoCenterResult autoCenterResult = null;

            // Without an instrument or its model parameters, nothing below changes.
            if(FittingInstrument != null && FittingInstrument.ModelAndTargetParameters != null)
            {
                if (ShowingMulticurve.ShowingMultiCurve)
                {
                    switch (FittingInstrument.ModelAndTargetParameters.ViewMode)
                    {
                        case ViewMode.Gain:
                            autoCenterResult =
                                BinauralFittingDataProvider
                                    .CalculateAutoCenterStrategy<ModelMulticurveGainCurves>(
                                    softCurveVisible, averageCurveVisible, loudCurveVisible, maxOutputCurveVisible);
                            break;
                        case ViewMode.OutPut:
                            autoCenterResult =
                                BinauralFittingDataProvider
                                    .CalculateAutoCenterStrategy<ModelMulticurveOutputCurves>(
                                    softCurveVisible, averageCurveVisible, loudCurveVisible, maxOutputCurveVisible);
                            break;
                        // View modes other than gain or output leave range and offset untouched.
                        default:
                            return;
                    }
                }
                else
                {
                    switch (FittingInstrument.ModelAndTargetParameters.ViewMode)
                    {
                        case ViewMode.Gain:
                            autoCenterResult =
                                BinauralFittingDataProvider
                                    .CalculateAutoCenterStrategy<ModelGainCurves>(
                                    softCurveVisible, averageCurveVisible, loudCurveVisible, maxOutputCurveVisible);
                            break;
                        case ViewMode.OutPut:
                            autoCenterResult =
                                BinauralFittingDataProvider
                                    .CalculateAutoCenterStrategy<ModelOutputCurves>(
                                    softCurveVisible, averageCurveVisible, loudCurveVisible, maxOutputCurveVisible);
                            break;
                        default:
                            return;
                    }
                }

                // The range is replaced before the offset; the offset is reset to 0 and stays
                // there only when no strategy result exists.
                UpdateMinMaxValues();
                FittingGraphViewModel.ScrollOffset = 0;

                if (autoCenterResult != null && FittingGraphViewModel != null)
                {
                    var sCurveMidPoint = autoCenterResult.YAxisMax;
                    FittingGraphViewModel.ScrollOffset = sCurveMidPoint;
                }
            }
        }

        private void UpdateMinMaxValues()
        {
            double minValue = OutputViewMinValue;
            double maxValue = OutputViewMaxValue;

            // Example: gain mode gives VpRatio 100 / |90 - (-20)| ≈ 0.909; output mode gives 100 /
            // 150 ≈ 0.667.
            if (FittingInstrument.ModelAndTargetParameters.ViewMode == ViewMode.Gain)
            {
                minValue = GainViewMinValue;
                maxValue = GainViewMaxValue;
            }

            var vpRatio = VpHeightInGraphUnits / Math.Abs(maxValue - minValue);

            // Max takes the lower value and Min the higher, the same orientation as the field
            // initialisers.
            YAxisData = new VerticalAxisData
            {
                Max = minValue,
                Min = maxValue,
                VpRatio = vpRatio
            };
        }

        /// <summary>
        /// Computes the span of the important frequency translation curves for this side. The span
        /// starts at 0 to 100 and is widened by the modelled S curve, maximum output and input S
        /// curve values. When it exceeds 100, min is raised so the important curve stays near the
        /// top. The other side also calls this for joint centering.
        /// </summary>
        internal void GetYAxisRangeOfImportantFTDataForSide(out double min, out double max)
        {
            //Update Viewport Default Max value to min curve of important curve 
            min = _frequencyTranslationYAxisData.Max;

            //Set Max to 100 units above min
            max = min + VpHeightInGraphUnits;

            var modeledSCurve = FittingGraphViewModel.FrequencyTranslationCurves.ModeledSCurve;
            if (modeledSCurve == null)
            {
                return;
            }

            var sCurvePoints = modeledSCurve;
            // Once the modelled curve exists, its extremes replace the defaults; an empty curve
            // makes LINQ Min throw.
            min = sCurvePoints.Min(kvp => kvp.Value);
            max = sCurvePoints.Max(kvp => kvp.Value);

            // A visible maximum output curve sets max outright, so it can lower max as well as
            // raise it.
            if (FittingGraphViewModel.ResponseCurves.MaxOutput.IsVisible)
            {
                var maxCurve = FittingGraphViewModel.ResponseCurves.MaxOutput.Curve;
                if (maxCurve != null)
                {
                    max = maxCurve.Max(kvp => kvp.Value);
                }
            }

            // A visible input S curve sets min outright from its own lowest value.
            if (FittingGraphViewModel.FrequencyTranslationCurves.IsInputSCurveVisible)
            {
                var inputSCurve = FittingGraphViewModel.FrequencyTranslationCurves.InputSCurve;
                if (inputSCurve != null)
                {
                    min = inputSCurve.Min(kvp => kvp.Value);
                }
            }

            // A span that already fits the viewport is returned unchanged.
            if (max - min <= VpHeightInGraphUnits)
            {
                return;
            }

            // Example: min 10 and max 160 give diffUnits 50; in CGN mode with an S curve peak of
            // 120, the limit is 120 - 10 - 30 = 80 ≥ 50, so min becomes 60, while max stays 160.
            var diffUnits = (max - min) - VpHeightInGraphUnits;

            //Capture Important Curves that stay fixed at the top of viewport when scrolling - FT S Curve and OutputLine

            if (FittingGraphViewModel.FrequencyTranslationCurves.IsInputSCurveVisible)
            {
                //MAFC Mode - FT S is important and stay fixed at top of graph
                var inputSCurve = FittingGraphViewModel.FrequencyTranslationCurves.InputSCurve;
                if (inputSCurve != null)
                {
                    // The input S curve peak minus min, less a 10-unit margin, caps how far min
                    // may rise.
                    var currentInputSCurveMax = inputSCurve.Max(kvp => kvp.Value) - min - 10;
                    if (currentInputSCurveMax >= diffUnits)
                    {
                        min += diffUnits;
                    }
                    else
                    {
                        min += currentInputSCurveMax;
                    }
                }
            }
            else
            {
                //CGN Mode - OutputLine is important and stay fixed at top of graph
                var outputLineMax = sCurvePoints.Max(kvp => kvp.Value) - min - 30;
                // Min rises by the smaller of the overflow and the output line headroom.
                if (outputLineMax >= diffUnits)
                {
                    min += diffUnits;
                }
                else
                {
                    min += outputLineMax;
                }
            }
        }

        public void AutoCenterFrequencyTranslationGraphs()
        {
            double min;
            double max;

            // This side's range is computed before the paired side's.
            GetYAxisRangeOfImportantFTDataForSide(out min, out max);

            double optimalYPosition;

            //Two sided graph - average of yaxis midpoints
            if (FittingGraphViewModel.OtherGraphViewModel != null)
            {
                double otherMin;
                double otherMax;

                this.FittingGraphViewModel.OtherGraphViewModel.VerticalAxisRange.
                    GetYAxisRangeOfImportantFTDataForSide(out otherMin, out otherMax);

                // Both sides are combined so the two graphs scroll to the same position.
                var minOfMin = Math.Min(min, otherMin);
                var maxOfMax = Math.Max(max, otherMax);
                // The midpoint of the combined range plus 50, half the viewport height, gives the
                // offset.
                optimalYPosition = minOfMin + (maxOfMax - minOfMin) / 2 + 50;
            }
            else
            {
                //Single sided graph - midpoint
                optimalYPosition = min + (max - min) / 2 + 50;
            }

            // Non-multiples of 10 are rounded up. Example: min 20 and max 110 give 20 + 45 + 50 =
            // 115; (int)11.5 = 11 and 110 ≠ 115, so the result is 120.
            if (optimalYPosition != (int)(optimalYPosition / 10) * 10)
            {
                optimalYPosition = ((int)(optimalYPosition / 10) + 1) * 10;
            }

            // The same offset is written to both sides so paired graphs stay aligned.
            FittingGraphViewModel.FrequencyTranslationCurves.FTScrollOffset = optimalYPosition;

            if (FittingGraphViewModel.OtherGraphViewModel != null)
            {
                FittingGraphViewModel.OtherGraphViewModel.FrequencyTranslationCurves.FTScrollOffset =
                    optimalYPosition;
            }
        }

        private VerticalAxisData _audiometerYAxisData;
        public VerticalAxisData AudiometerYAxisData
        {
            get
            {
                // Built on first read only; the translator target audience is checked once. Both
                // variants span 150 units: 95 to -55 or 135 to -15.
                if (_audiometerYAxisData == null)
                {
                    bool medtronicRnD = UITranslator.Context.targetAudience == "Medtronic";
                    _audiometerYAxisData = new VerticalAxisData
                    {
                        Max = medtronicRnD ? 95 : 135,
                        Min = medtronicRnD ? -55 : -15,
                        VpRatio = 0.8
                    };
                }

                return _audiometerYAxisData;
            }
        }
    }
}
