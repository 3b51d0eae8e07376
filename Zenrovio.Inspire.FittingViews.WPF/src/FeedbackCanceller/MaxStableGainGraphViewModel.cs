/*
 * Builds the data behind a one-side maximum stable gain bar chart from the fitting instrument's
 * MaxStableGainDataProvider, always on the occluded coupler. CalculateMaxStableGainBars picks a
 * directionality mode, turns the matching MSG curve and the TK curve into raw per-frequency bars,
 * then collapses them into one bar per band. Refresh then rebuilds grid lines, axes, the bar view
 * models handed to MaxStableGainBars, the watermarks and the peak added stable gain text. The
 * constructor only builds raw bars, so CalculateMaxStableGainBars is expected before Refresh. The
 * public mode setter raises NeedsRefresh for the owner, while mode choices made during bar
 * creation only notify bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    // Inside the namespace: the global namespace Audiology (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) would clash with the alias outside it.
    using Audiology = Zenrovio.Hia.Audiology;
    /// <summary>
    /// One chart per ear: Side is fixed at construction and every instrument lookup goes through
    /// GetInstrument(Side).
    /// </summary>
    public class MaxStableGainGraphViewModel : BinauralFittingViewModel
    {
        private IFittingViewModelContext _context;
        /// <summary>
        /// Used only when there are no bars, to place grid lines at the channel centres of the
        /// current memory.
        /// </summary>
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;
        /// <summary>
        /// Backing field for the chosen curve source; both setters compare first, so assigning the
        /// same mode raises nothing.
        /// </summary>
        private MaxStableGainDirectionalityMode _maxStableGainDirectionalityMode;
        /// <summary>
        /// Holds raw per-frequency bars after CreateMaxStableGainBars and one bar per band after
        /// FilterMaxStableGainBarsToBandFrequencies; Refresh, the grid line builder and the y-range
        /// checks all read it.
        /// </summary>
        private List<MaxStableGainBar> _maxStableGainBars;
        /// <summary>
        /// Rebuilt as a new collection on every Refresh rather than cleared, then handed to
        /// MaxStableGainBars.Bars.
        /// </summary>
        private ObservableCollection<MaxStableGainBarViewModel> _maxStableGainBarViewModels;
        
        public MaxStableGainGraphViewModel(IFittingViewModelContext context, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IWasSideOriginallyLiveProvider wasSideOriginallyLiveProvider, Audiology.Side side)
            : base(context)
        {
            _context = context;
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            Side = side;
            // Both subviews get the same context and side, so they read the same instrument as
            // this chart.
            MaxStableGainBars = new MaxStableGainBarsViewModel(context, currentMemoryIndexProvider, side);
            Watermarks = new MaxStableGainWatermarkViewModel(context, wasSideOriginallyLiveProvider, side);
            // Raw bars only, not yet grouped into bands, so a Refresh before
            // CalculateMaxStableGainBars would plot per-frequency bars with index 0.
            CreateMaxStableGainBars(false);
        }

        //View stuff
        private static ObservableCollection<BarGridLine> _DefaultXAxisGridLines = new ObservableCollection<BarGridLine>(new List<BarGridLine>
            {
                new BarGridLine(1, 0.200, true),
                new BarGridLine(2, 0.500, true),
                new BarGridLine(3, 1.000, true),
                new BarGridLine(4, 1.500, true),
                new BarGridLine(5, 2.000, true),
                new BarGridLine(6, 2.500, true),
                new BarGridLine(7, 3.000, true),
                new BarGridLine(8, 3.500, true),
                new BarGridLine(9, 4.000, true),
                new BarGridLine(10, 4.500, true),
                new BarGridLine(11, 5.000, true),
                new BarGridLine(12, 5.500, true),
                new BarGridLine(13, 6.000, true),
                new BarGridLine(14, 6.500, true),
                new BarGridLine(15, 7.000, true),
                new BarGridLine(16, 7.500, true)
            });
        /// <summary>
        /// Default scale: eleven lines every 10 dB from 50 down to -50, matching the ±50 range set
        /// in UpdateYAxis. It is assigned by reference, so all instances share this one collection.
        /// </summary>
        private static ObservableCollection<double> _DefaultYAxisGridLines = new ObservableCollection<double>(new List<double>
            {
                50.0,
                40.0,
                30.0,
                20.0,
                10.0,
                0.0,
                -10.0,
                -20.0,
                -30.0,
                -40.0,
                -50.0
            });
        /// <summary>
        /// Large scale: eleven lines every 20 dB from 100 down to -100, used when Refresh is asked
        /// for the large range.
        /// </summary>
        private static ObservableCollection<double> _LargeRangeYAxisGridLines = new ObservableCollection<double>(new List<double>
            {
                100.0,
                80.0,
                60.0,
                40.0,
                20.0,
                0.0,
                -20.0,
                -40.0,
                -60.0,
                -80.0,
                -100.0
            });

        private LinearAxis _xAxis = new LinearAxis();
        /// <summary>
        /// Each axis and grid setter swaps in a whole object and raises change notification; the
        /// update methods below always build fresh objects rather than changing these in place.
        /// </summary>
        public LinearAxis XAxis
        {
            get { return _xAxis; }
            set
            {
                _xAxis = value;
                RaisePropertyChanged(() => XAxis);
            }
        }

        private VerticalAxisData _yAxisData = new VerticalAxisData();
        public VerticalAxisData YAxisData
        {
            get { return _yAxisData; }
            set
            {
                _yAxisData = value;
                RaisePropertyChanged(() => YAxisData);
            }
        }

        private ObservableCollection<BarGridLine> _xAxisGridLines = new ObservableCollection<BarGridLine>();
        public ObservableCollection<BarGridLine> XAxisGridLines
        {
            get { return _xAxisGridLines; }
            set
            {
                _xAxisGridLines = value;
                RaisePropertyChanged(() => XAxisGridLines);
            }
        }
        private ObservableCollection<double> _yAxisGridLines = new ObservableCollection<double>();
        public ObservableCollection<double> YAxisGridLines
        {
            get { return _yAxisGridLines; }
            set
            {
                _yAxisGridLines = value;
                RaisePropertyChanged(() => YAxisGridLines);
            }
        }

        //For Data
        public Audiology.Side Side { get; private set; }

        //SubViews
        public MaxStableGainBarsViewModel MaxStableGainBars { get; private set; }
        public MaxStableGainWatermarkViewModel Watermarks { get; private set; }

        //State Variables
        public bool MemoryInitializationInProgress { get; private set; }

        /// <summary>
        /// False when no instrument is found for the side or it has no current memory, so callers
        /// need no null checks.
        /// </summary>
        public bool IsCurrentMemoryEnabled
        {
            get
            {
                var instrument = GetInstrument(Side);
                if (instrument == null)
                    return false;

                var memory = instrument.CurrentMemory;
                if (memory == null)
                    return false;

                return memory.Enabled;
            }
        }

        /// <summary>
        /// True only when both omni and directional data are measured; only then does bar creation
        /// keep the current mode instead of picking one.
        /// </summary>
        private bool IsDynamic
        {
            get { return MaxStableGainDataProvider.IsOmni(Coupler.Occluded) && MaxStableGainDataProvider.IsDirectional(Coupler.Occluded); }
        }

        public bool IsOmni
        {
            get { return MaxStableGainDataProvider.IsOmni(Coupler.Occluded); }
        }

        public bool IsDirectional
        {
            get { return MaxStableGainDataProvider.IsDirectional(Coupler.Occluded); }
        }

        /// <summary>
        /// True if omni data is measured directly, or if the definition supports DivergingPath
        /// without ElrotoMicConfigADD.
        /// </summary>
        public bool IsOmniCapable
        {
            get
            {
                // true if taking a true metric
                if (MaxStableGainDataProvider.IsOmni(Coupler.Occluded))
                    return true;

                // true if can convert something into an omni metric
                var audiologyInstrument = AudiologyInstrument;
                if (audiologyInstrument == null)
                    return false;

                var def = audiologyInstrument.Definition;

                return def.SupportsCircuitFeature(Audiology.Definition.CircuitFeatures.DivergingPath)
                    && !def.SupportsCircuitFeature(Audiology.Definition.CircuitFeatures.ElrotoMicConfigADD);
            }
        }

        /// <summary>
        /// Unlike IsOmniCapable, ElrotoMicConfigADD here enables conversion rather than ruling it
        /// out, so either feature alone is enough. A missing instrument yields false unless
        /// directional data is measured.
        /// </summary>
        public bool IsDirectionalCapable
        {
            get
            {
                // true if taking a true metric
                if (MaxStableGainDataProvider.IsDirectional(Coupler.Occluded))
                    return true;

                // true if can convert something into an directional metric
                var audiologyInstrument = AudiologyInstrument;
                if (audiologyInstrument == null)
                    return false;

                var def = audiologyInstrument.Definition;

                return def.SupportsCircuitFeature(Audiology.Definition.CircuitFeatures.DivergingPath)
                    || def.SupportsCircuitFeature(Audiology.Definition.CircuitFeatures.ElrotoMicConfigADD);
            }
        }

        /// <summary>
        /// Besides notifying bindings, the public setter raises NeedsRefresh so the owner can
        /// rebuild bars for the new mode; nothing is raised when the value is unchanged.
        /// </summary>
        public MaxStableGainDirectionalityMode MaxStableGainDirectionalityMode
        {
            get
            {
                return _maxStableGainDirectionalityMode;
            }

            set
            {
                if (_maxStableGainDirectionalityMode != value)
                {
                    _maxStableGainDirectionalityMode = value;
                    RaisePropertyChanged(() => MaxStableGainDirectionalityMode);
                    if (NeedsRefresh != null)
                        NeedsRefresh(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Used while bars are being built: it updates the mode and notifies bindings but does not
        /// raise NeedsRefresh, so choosing a mode during creation does not ask the owner for
        /// another rebuild.
        /// </summary>
        private void SetMaxStableGainDirectionalityMode(MaxStableGainDirectionalityMode value)
        {
            if (_maxStableGainDirectionalityMode != value)
            {
                _maxStableGainDirectionalityMode = value;
                RaisePropertyChanged(() => MaxStableGainDirectionalityMode);
            }
        }

        /// <summary>
        /// Raised only by the public MaxStableGainDirectionalityMode setter after an actual change.
        /// </summary>
        public event EventHandler<EventArgs> NeedsRefresh;


        /// <summary>
        /// Calculates the bars for the view model.
        /// </summary>
        public void CalculateMaxStableGainBars(bool memoryIndexChanging)
        {
            // Order matters: the filter reads the bars just created and relies on them being in
            // rising frequency order for its early break.
            CreateMaxStableGainBars(memoryIndexChanging);
            FilterMaxStableGainBarsToBandFrequencies();
        }

        /// <summary>
        /// Expects bars already computed by CalculateMaxStableGainBars; the caller picks the
        /// y-range, for example from NeedsLargeRangeForYAxis.
        /// </summary>
        public void Refresh(bool useLargeRangeForYAxis)
        {
            // Grid lines come first because UpdateXAxis sizes the axis from XAxisGridLines.Count.
            UpdateXAxisGridLines();
            UpdateXAxis();
            UpdateYAxis(useLargeRangeForYAxis);
            _maxStableGainBarViewModels = new ObservableCollection<MaxStableGainBarViewModel>();
            foreach (var bar in _maxStableGainBars)
            {
                _maxStableGainBarViewModels.Add(new MaxStableGainBarViewModel(bar));
            }
            MaxStableGainBars.Bars = _maxStableGainBarViewModels;
            Watermarks.RefreshWatermarks();
            UpdatePeakAddedStableGain();
            // An empty property name tells WPF bindings that every property may have changed.
            RaisePropertyChanged(string.Empty);
        }

        //CREATES a NEW SET of BARS from the reference data and adjusts TK data to the correct point.
        private void CreateMaxStableGainBars(bool memoryIndexChanging)
        {
            // Starts empty so that, when memory, curve or microphone conditions rule out a graph,
            // the chart has no bars and the grid lines fall back to channel or default positions.
            _maxStableGainBars = new List<MaxStableGainBar>();
            if (MaxStableGainDataProvider.IsMemoryEnabled && MaxStableGainDataProvider.AreMSGCurvesAvailable && !MaxStableGainDataProvider.IsPhoneRelatedMemoryWithNoMic && !MaxStableGainDataProvider.IsTinnitusEnabledAndMicrophoneOff)
            {
                SetBarsAndMSGDirectionalityModeFromListOfCandidates(MaxStableGainDataProvider.GetPossibleMSGDirectionalityModes(Coupler.Occluded), memoryIndexChanging);
            }
        }

        /// <summary>
        /// Sets bars and source directionality based on the current (if in list of candidates) or picks the one with the greatest range
        /// </summary>
        private void SetBarsAndMSGDirectionalityModeFromListOfCandidates(IEnumerable<MaxStableGainDirectionalityMode> possibleModes, bool memoryIndexChanging)
        {
            // Keeps the current mode only when it is still a candidate and both omni and
            // directional data are measured; otherwise every candidate mode is built and compared.
            if (possibleModes.Any(m => m == MaxStableGainDirectionalityMode) && IsDynamic) // if existing mode is valid and the device supports dynamic beamforming, use the current mode.
            {
                _maxStableGainBars = CreateBars(MaxStableGainDataProvider.GetMSGCurveForMode(MaxStableGainDirectionalityMode, Coupler.Occluded));
            }
            else
            {
                var barsByMode = new Dictionary<MaxStableGainDirectionalityMode, List<MaxStableGainBar>>();
                var maxValueByMode = new Dictionary<MaxStableGainDirectionalityMode, double>();
                
                foreach (var mode in possibleModes)
                {
                    var bars = new List<MaxStableGainBar>();
                    // A mode whose curve shares no frequency with the TK curve keeps
                    // double.MinValue and so ranks last.
                    var maxValue = double.MinValue;

                    var muskCurve = MaxStableGainDataProvider.GetMSGCurveForMode(mode, Coupler.Occluded);
                    foreach (var muskKey in muskCurve.Keys)
                    {
                        // Only frequencies present in both curves produce a bar, since the bar
                        // value needs both.
                        if (MaxStableGainDataProvider.TKCurve.ContainsKey(muskKey))
                        {
                            var bar = CreateBar(muskKey, muskCurve[muskKey], MaxStableGainDataProvider.TKCurve[muskKey]);
                            if (bar.Value > maxValue)
                            {
                                maxValue = bar.Value;
                            }
                            bars.Add(bar);
                        }
                    }
                    barsByMode.Add(mode, bars);
                    maxValueByMode.Add(mode, maxValue);
                }

                // use the source (omni/hfOmni/hfDir/dir with largest range unless the current mode exists in the set or significant range)
                if (maxValueByMode.Values.Any(v => v > .5) || memoryIndexChanging || !possibleModes.Any(m => m == MaxStableGainDirectionalityMode))
                {
                    // Ties keep the earlier candidate because OrderByDescending is stable. With no
                    // candidates at all this branch is taken and First throws
                    // InvalidOperationException.
                    var modeWithGreatestRange = maxValueByMode.OrderByDescending(x => x.Value).First().Key;
                    // The flag is true only around the mode change, so handlers of the resulting
                    // PropertyChanged can tell a change caused by a memory switch; finally clears
                    // it even if a handler throws.
                    MemoryInitializationInProgress = memoryIndexChanging;
                    try
                    {
                        SetMaxStableGainDirectionalityMode(modeWithGreatestRange);
                    }
                    finally
                    {
                        MemoryInitializationInProgress = false;
                    }
                    _maxStableGainBars = barsByMode[modeWithGreatestRange];
                }
                else
                {
                    // Reached only when the current mode is a candidate, so the dictionary lookup
                    // finds it.
                    var modeWithGreatestRange = MaxStableGainDirectionalityMode;
                    _maxStableGainBars = barsByMode[modeWithGreatestRange];
                }
            }
        }

        //Generic "CreateBars" that takes in the provided curve.
        private List<MaxStableGainBar> CreateBars(Curve maxStableGainCurve)
        {
            // Same bar building as the candidate loop, used when the current mode is kept, without
            // tracking a peak.
            List<MaxStableGainBar> bars = new List<MaxStableGainBar>();

            foreach (int key in maxStableGainCurve.Keys)
            {
                if (MaxStableGainDataProvider.TKCurve.ContainsKey(key))
                    bars.Add(CreateBar(key, maxStableGainCurve[key], MaxStableGainDataProvider.TKCurve[key]));
            }

            return bars;
        }

        private MaxStableGainBar CreateBar(int frequency, double msgValue, double tkValue)
        {
            // Index 0 is a placeholder replaced by the band filter. Frequency goes from Hz to kHz
            // and the value is TK minus MSG plus the provider's margin: 2000 Hz with TK 30, MSG 25
            // and a margin of 3 gives a bar at 2.0 with value 8.
            return new MaxStableGainBar(0, Convert.ToDouble(frequency) / 1000,
                tkValue - msgValue + MaxStableGainDataProvider.MaxStableGainMarginOfError,
                Side, true);
        }

        /// <summary>
        /// Removes any data points that are outside the channel frequencries.
        /// </summary>
        private void FilterMaxStableGainBarsToBandFrequencies()
        {
            // With no raw bars the list stays empty, so the chart shows nothing and the grid lines
            // use the fallback paths.
            if (_maxStableGainBars.Count == 0)
                return;

            var newIndex = 0;

            // Cutoff in Hz, compared against band low edges and against bar frequencies times
            // 1000. Frequency translation's threshold takes precedence over spatial hearing's when
            // both are on.
            var stopFilterAfter = 100000.0;
            if (MaxStableGainDataProvider.IsFrequencyTranslationOn)
            {
                stopFilterAfter = FittingInstrument.Instrument.Model.FrequencySetProvider.FrequencyTranslationThreshold;
            }
            else if (MaxStableGainDataProvider.IsSpatialHearingOn)
            {
                stopFilterAfter = FittingInstrument.Instrument.Model.FrequencySetProvider.SpatialHearingThreshold;
            }

            var maxStableBars = new List<MaxStableGainBar>();
            // Produces exactly one bar per band, in band order, whatever the raw bars hold.
            foreach (var channel in MaxStableGainDataProvider.GetBands())
            {
                var maxValue = double.MinValue;
                var hasData = true;
                var channelFrequency = Convert.ToDouble(channel.DisplayFrequency) / 1000;

                // Bands starting at or above the cutoff are kept as empty bars with value 0 rather
                // than dropped, so the bar count still matches the band count.
                if (channel.LowFrequency >= stopFilterAfter)
                {
                    maxValue = 0;
                    hasData = false;
                }
                else
                {
                    var channelLow = Convert.ToDouble(channel.LowFrequency) / 1000;
                    var channelHigh = Convert.ToDouble(channel.HighFrequency) / 1000;

                    foreach (var mskBar in _maxStableGainBars)
                    {
                        // Keeps the largest value inside the band's inclusive range. The early
                        // break assumes the bars are sorted by rising frequency. A band with no
                        // matching bar gets value 0 with HasData false.
                        if (mskBar.Frequency >= channelLow && mskBar.Frequency <= channelHigh && mskBar.Frequency * 1000 <= stopFilterAfter)
                        {
                            // Both edges are inclusive, so a bar exactly on a shared edge counts
                            // toward both neighbouring bands.
                            maxValue = Math.Max(maxValue, mskBar.Value);
                        }

                        if (mskBar.Frequency > channelHigh)
                            break;
                    }

                    if (maxValue == double.MinValue)
                    {
                        maxValue = 0;
                        hasData = false;
                    }
                }

                // Indices start at 1 and rounding goes away from zero: a 1–2 kHz band holding bars
                // of 6.4 and 7.5 gets 8, and -2.5 would give -3.
                maxStableBars.Add(new MaxStableGainBar(++newIndex, channelFrequency, Math.Round(maxValue, 0, MidpointRounding.AwayFromZero), Side, hasData));
            }

            _maxStableGainBars = maxStableBars;
        }

        private void UpdateXAxisGridLines()
        {
            // With fewer than 24 bars every line is visible; with 24 or more only every second
            // one, the 2nd, 4th and so on.
            var numberOfBars = _maxStableGainBars.Count;
            if (numberOfBars > 0) // instrument connected.
            {
                var actualIndex = 0;

                var newGridLines = new ObservableCollection<BarGridLine>();
                foreach (var maxStableBar in _maxStableGainBars)
                {
                    newGridLines.Add(new BarGridLine(
                            maxStableBar.Index,
                            maxStableBar.Frequency,
                            numberOfBars < 24
                                ? true
                                : ((++actualIndex % 2) == 0 ? true : false)));
                }
                XAxisGridLines = newGridLines;
            }
            else if (AudiologyInstrument != null) // simulated
            {
                // Without bars but with an instrument, lines go at the current memory's channel
                // centres, numbered from 1, with the same every-second rule from 24 channels on.
                int bandIndex = 0;
                var numberOfChannels = AudiologyInstrument.GetMemory(_currentMemoryIndexProvider.CurrentMemoryIndex).Channels.Count;

                var newGridLines = new ObservableCollection<BarGridLine>();
                foreach (var channel in AudiologyInstrument.GetMemory(_currentMemoryIndexProvider.CurrentMemoryIndex).Channels)
                {
                    ++bandIndex;
                    newGridLines.Add(new BarGridLine(
                            bandIndex,
                            channel.ModelCenterFrequency / 1000,
                            numberOfChannels < 24
                                ? true
                                : ((bandIndex % 2) == 0 ? true : false)));
                }
                XAxisGridLines = newGridLines;
            }
            else
            {
                // With no instrument, sixteen fixed lines from 0.2 to 7.5 kHz are used, shared by
                // reference.
                XAxisGridLines = _DefaultXAxisGridLines;
            }
        }

        /// <summary>
        /// Largest absolute bar value, so a deep negative bar counts as much as a high positive
        /// one; 0 when there are no bars.
        /// </summary>
        private double LargestMaxStableGainValue
        {
            get
            {
                var largestMSGValue = 0.0;
                foreach (var bar in _maxStableGainBars)
                    largestMSGValue = Math.Max(largestMSGValue, Math.Abs(bar.Value));

                return largestMSGValue;
            }
        }

        public bool NeedsLargeRangeForYAxis
        {
            get
            {
                var needsLargeRange = false;

                // && binds before ||: large range when any bar exceeds 45 in magnitude, or when
                // there are exactly 16 bars and the first exceeds 40. Example: 16 bars peaking at
                // 42 with a first bar of -41 need the large range; the same bars with a first bar
                // of 30 do not.
                if (LargestMaxStableGainValue > 45 || _maxStableGainBars.Count == 16 && Math.Abs(_maxStableGainBars[0].Value) > 40)
                    needsLargeRange = true;

                return needsLargeRange;
            }
        }
        private void UpdateXAxis()
        {
            var xAxis = new LinearAxis();
            xAxis.SetAxisData(0, XAxisGridLines.Count + 1, 0);
            XAxis = xAxis;
        }

        private void UpdateYAxis(bool useLargeRangeForYAxis)
        {
            var yAxis = new VerticalAxisData
            {
                VpRatio = 1.0
            };

            // The grid line list swapped in always matches the chosen range, so the two must be
            // changed together.
            if (useLargeRangeForYAxis)
            {
                yAxis.Min = 100.0;
                yAxis.Max = -100.0;
                YAxisGridLines = _LargeRangeYAxisGridLines;
            }
            else
            {
                yAxis.Min = 50.0;
                yAxis.Max = -50.0;
                YAxisGridLines = _DefaultYAxisGridLines;
            }

            YAxisData = yAxis;
        }

        //State maintenance
        protected override void SetActive()
        {
            // Activation and deactivation are forwarded so both subviews follow this chart's
            // state.
            base.SetActive();

            MaxStableGainBars.IsActive = true;
            Watermarks.IsActive = true;
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            MaxStableGainBars.IsActive = false;
            Watermarks.IsActive = false;
        }

        public bool AreMSGCurvesAvailable
        {
            get { return MaxStableGainDataProvider.AreMSGCurvesAvailable; }
        }

        /// <summary>
        /// Looked up through GetInstrument(Side) on every access rather than cached, so it follows
        /// whatever instrument the side currently has.
        /// </summary>
        private MaxStableGainDataProvider MaxStableGainDataProvider
        {
            get
            {
                return FittingInstrument.MaxStableGainDataProvider;
            }
        }

        private Audiology.Instrument.IAudiologyInstrument AudiologyInstrument
        {
            get
            {
                return FittingInstrument.Instrument;
            }
        }

        private FittingInstrument FittingInstrument
        {
            get
            {
                return GetInstrument(Side);
            }
        }

        private void UpdatePeakAddedStableGain()
        {
            // -1 is the sentinel for no peak found; the curve checks below can only raise it.
            _peakAddedStableGainValue = -1.0;

            if (MaxStableGainDataProvider.IsMemoryEnabled && MaxStableGainDataProvider.AreMSGCurvesAvailable && !MaxStableGainDataProvider.IsPhoneRelatedMemoryWithNoMic 
                && !MaxStableGainDataProvider.IsTinnitusEnabledAndMicrophoneOff)
            {
                // Figure out the peak added stable gain depending on what curves are enabled.
                if (MaxStableGainDataProvider.IsOmni(Coupler.Occluded))
                {
                    SetPeakAddedStableGainValue(MaxStableGainDataProvider.GetOmniOnCurve(Coupler.Occluded), MaxStableGainDataProvider.GetOmniOffCurve(Coupler.Occluded));
                }

                if (MaxStableGainDataProvider.IsHFDirectional(Coupler.Occluded))
                {
                    SetPeakAddedStableGainValue(MaxStableGainDataProvider.GetHFDirectionalOnCurve(Coupler.Occluded), MaxStableGainDataProvider.GetHFDirectionalOffCurve(Coupler.Occluded));
                }

                if (MaxStableGainDataProvider.IsDirectional(Coupler.Occluded))
                {
                    SetPeakAddedStableGainValue(MaxStableGainDataProvider.GetDirectionalOnCurve(Coupler.Occluded), MaxStableGainDataProvider.GetDirectionalOffCurve(Coupler.Occluded));
                }
            }

            // The text is the translated label, the value in invariant culture and the translated
            // dB unit; with no peak it is empty.
            if (_peakAddedStableGainValue != -1.0)
            {
                PeakAddedStableGain = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MaxStableGainViewModel_PeakAddedStableGain) + " " +
                    _peakAddedStableGainValue.ToString(CultureInfo.InvariantCulture) + " "
                    + UITranslator.GetString(InspireStringEnums.InspireStringKeys.NoahRTB_DB);
            }
            else
            {
                PeakAddedStableGain = string.Empty;
            }
        }

        private void SetPeakAddedStableGainValue(Curve onCurve, Curve offCurve)
        {
            // Walks the on curve by position and uses each frequency only when the off curve has
            // it too, keeping the largest on minus off difference. The raw difference is compared
            // but the rounded one is stored: a difference of 4.3 against a stored 4 is taken yet
            // stays 4.
            for (int index = 0; index < onCurve.Count; index++)
            {
                var frequency = onCurve.GetKey(index);

                double onValue;
                double offValue;
                if (onCurve.TryGetValue(frequency, out onValue) && offCurve.TryGetValue(frequency, out offValue) && (onValue - offValue) > _peakAddedStableGainValue)
                {
                    _peakAddedStableGainValue = Math.Round(onValue - offValue, 0, MidpointRounding.AwayFromZero);
                }
            }
        }

        private double _peakAddedStableGainValue = -1;

        private string _peakAddedStableGain = string.Empty;
        public string PeakAddedStableGain
        {
            get { return _peakAddedStableGain; }
            set
            {
                // Raises change notification only when the text actually differs.
                if (_peakAddedStableGain != value)
                {
                    _peakAddedStableGain = value;
                    RaisePropertyChanged(() => PeakAddedStableGain);
                }
            }
        }
    }
}
