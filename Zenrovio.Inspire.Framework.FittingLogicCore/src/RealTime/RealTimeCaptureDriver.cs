/*
 * Records hearing-aid real-time frequency-band levels as a one-off snapshot or as a timed capture
 * over an interval, and hands the result to subscribers as a composite of left and right capture
 * data. A capture starts by building a RealTimeCaptureCompositeData with one RealTimeCaptureData
 * per captured side, all sharing one id and timestamp. A snapshot reads the last data points from
 * RealTimeManager and completes at once. A timed capture subscribes to RealTimeDataAvailable, logs
 * every sample per side until the WinForms timer or a caller ends it, then averages and corrects
 * the logged points. Each path finishes in FireCaptureCompletedEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStringEnums;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
	public class RealTimeCaptureDriver
	{
        /// <summary>
        /// In milliseconds, because it is assigned to the WinForms Timer.Interval, so a
        /// speech-mapping capture runs for 10 seconds.
        /// </summary>
        private const int SpeechMappingCaptureInterval = 10000;
        /// <summary>
        /// Static, so the sequence of colors is shared by every driver instance and successive
        /// captures get successive colors from the picker.
        /// </summary>
        private static RealTimeCaptureColorPicker _ColorPicker = new RealTimeCaptureColorPicker();
        readonly Color SpeechMappingCaptureColor = Color.Lime;
        
		public delegate void CaptureCompletedEventHandler(object sender, CaptureCompositeTransactionEventArgs e);

		/// <summary>
		/// A capture moves from None to Snapshot or OverTime and then to Completed. Only a
		/// cancelled capture goes back to None, and every start method throws unless the mode is
		/// None.
		/// </summary>
		private enum CaptureMode
		{
			None = 0,
			Snapshot,
			OverTime,
			Completed
		}


		/// <summary>
		/// Holds the CaptureCompleted subscribers through the WeakMulticastDelegate Add and Remove
		/// helpers used by the event accessors below.
		/// </summary>
		private WeakMulticastDelegate<CaptureCompletedEventHandler> _CaptureCompleted;

		private CaptureMode _CaptureMode;
		private Zenrovio.Hia.Audiology.SideHelper _CaptureSideHelper;

		private int _MemoryIndex;
		private RealTimeDataType _DisplayMode;
		private RealTimeCaptureConditions _CaptureConditions;

		/// <summary>
		/// Set when a timed capture starts and cleared when it ends or is cancelled.
		/// RealTimeDataAvailable logs samples only while this is true and the mode is OverTime.
		/// </summary>
		private bool _CaptureOverTimeOn = false;
		/// <summary>
		/// The default of 10 seconds is converted to milliseconds by StartCaptureOverTime() and
		/// used as the timer interval.
		/// </summary>
		private TimeSpan m_captureTimeLimit = TimeSpan.FromSeconds(10);
                
		private RealTimeManager _RealTimeManager;
		private FittingDataManager _FittingDataManager;

		private RealTimeCaptureCompositeData _RealTimeCaptureCompositeData = null;
		private Timer _StopCaptureTimer = null;
		/// <summary>
		/// Per-side buffers of the samples logged during a timed capture. They are cleared at each
		/// start and averaged by CalculateAverageYDataPoints at the end.
		/// </summary>
		private Dictionary<Side, UIRealTimeCapturePoints> _UIRealTimeCapturePoints = null;

		/// <summary>
		/// Twelve evenly spaced frequencies from 500 to 6000 Hz in 500 Hz steps, exposed through
		/// XDefaultDataPoints.
		/// </summary>
		private static readonly double[] _XDefaultDataPoints = new double[12] { 500.0d, 1000.0d, 1500.0d, 2000.0d, 2500.0d, 3000.0d, 3500.0d, 4000.0d, 4500.0d, 5000.0d, 5500.0d, 6000.0d }; 

		/// <summary>
		/// Running arithmetic mean of the per-sample input level per side. It becomes
		/// AverageInputLevelInDbSpl when a timed capture ends.
		/// </summary>
		private Dictionary<Side, Accumulator> _CumulativeInputLevelInDbSpl = null;
        /// <summary>
        /// Every input level received per side, kept so GetStatisticalAverageInputLevel can average
        /// in the linear domain rather than in dB.
        /// </summary>
        private Dictionary<Side, List<double>> _allInputLevelInDbSpl = null;
        

		// Setting value to Zero so well adjust y axis correctly for snap-shot data points.
		private readonly double[] _EmptyDataPoints = new double[12];

        /// <summary>
        /// Keeps a count and a sum so a mean can be read at any time without storing the samples.
        /// For example, after Accumulate(60) and Accumulate(70), Average is 130 / 2 = 65.
        /// </summary>
        public class Accumulator
		{
			private int _Count;
			private double _Accumulation;

			public Accumulator()
			{
				_Count = 0;
				_Accumulation = 0.0;
			}

			public void Accumulate(double value)
			{
				_Count += 1;
				_Accumulation += value;
			}

			public void Clear()
			{
				_Count = 0;
				_Accumulation = 0.0;
			}

			/// <summary>
			/// Returns 0.0 rather than dividing by zero when nothing has been accumulated, so an
			/// empty capture reports a level of 0.
			/// </summary>
			public double Average
			{
				get
				{
					if (_Count == 0)
						return 0.0;
					else
						return _Accumulation / (double)_Count;
				}
			}
		}

		

        /// <summary>
        /// Only Left, Right or Binaural is accepted, because the capture methods switch on exactly
        /// these three sides. Buffers are created for both Left and Right whatever side is
        /// captured, so later per-side dictionary lookups never miss.
        /// </summary>
        public RealTimeCaptureDriver(RealTimeManager realTimeManager, FittingDataManager fittingDataManager, Side captureSide, int memoryIndex, RealTimeDataType displayMode, RealTimeCaptureConditions captureConditions)
        {
            if (captureSide != Side.Left
                && captureSide != Side.Right
                && captureSide != Side.Binaural)
            {
                throw new ArgumentException("Invalid side specified", "captureSide");
            }

            this._RealTimeManager = realTimeManager;
            this._FittingDataManager = fittingDataManager;
            this._CaptureSideHelper = new SideHelper(captureSide);
            this._MemoryIndex = memoryIndex;
            this._CaptureMode = CaptureMode.None;
            this._DisplayMode = displayMode;
            this._CaptureConditions = captureConditions;

            this._UIRealTimeCapturePoints = this.CreateUIRealTimeCapturePoints();

            this._CumulativeInputLevelInDbSpl = new Dictionary<Side, Accumulator>();
            this._CumulativeInputLevelInDbSpl.Add(Side.Left, new Accumulator());
            this._CumulativeInputLevelInDbSpl.Add(Side.Right, new Accumulator());

            // The capacity of 20 is only a starting size; the lists grow as samples arrive.
            this._allInputLevelInDbSpl = new Dictionary<Side, List<double>>(2);
            this._allInputLevelInDbSpl.Add(Side.Left, new List<double>(20));
            this._allInputLevelInDbSpl.Add(Side.Right, new List<double>(20));
        }

		private Dictionary<Side, UIRealTimeCapturePoints> CreateUIRealTimeCapturePoints()
		{
			Dictionary<Side, UIRealTimeCapturePoints> result = new Dictionary<Side, UIRealTimeCapturePoints>();
			result.Add(Side.Left, new UIRealTimeCapturePoints(Side.Left));
			result.Add(Side.Right, new UIRealTimeCapturePoints(Side.Right));
			return result;
		}

        /// <summary>
        /// Reads the given memory from the instrument on each captured side and builds a labelled
        /// capture for it. A Binaural capture reads both instruments. A side that is not captured
        /// stays null in the composite.
        /// </summary>
        private RealTimeCaptureCompositeData CreateRealTimeCaptureCompositeData(int memoryIndex)
        {
            RealTimeCaptureData leftData = null;
            RealTimeCaptureData rightData = null;

            // One color is taken from the shared picker per composite, so both sides of a binaural
            // capture are drawn in the same color. Each call advances the picker.
            ColorDescription colorDescription = _ColorPicker.NextColorDescription;

            // The id and timestamp are taken once and shared by both sides, so left and right data
            // of one capture can be matched by id.
            Guid id = Guid.NewGuid();
            DateTime timeStamp = DateTime.Now;
            IMemory memory;

            switch (this._CaptureSideHelper.Side)
            {
                case Side.Left:
                    memory = this._FittingDataManager.GetInstrument(Side.Left).Instrument.GetMemory(memoryIndex);
                    leftData = this.CreateRealTimeCaptureData(id, timeStamp, memory, colorDescription, CaptureType.NormalCapture);
                    break;
                case Side.Right:
                    memory = this._FittingDataManager.GetInstrument(Side.Right).Instrument.GetMemory(memoryIndex);
                    rightData = this.CreateRealTimeCaptureData(id, timeStamp, memory, colorDescription, CaptureType.NormalCapture);
                    break;
                case Side.Binaural:
                    memory = this._FittingDataManager.GetInstrument(Side.Left).Instrument.GetMemory(memoryIndex);
                    leftData = this.CreateRealTimeCaptureData(id, timeStamp, memory, colorDescription, CaptureType.NormalCapture);
                    memory = this._FittingDataManager.GetInstrument(Side.Right).Instrument.GetMemory(memoryIndex);
                    rightData = this.CreateRealTimeCaptureData(id, timeStamp, memory, colorDescription, CaptureType.NormalCapture);
                    break;
            }

            // The composite constructor takes the right data first and the left data second.
            return new RealTimeCaptureCompositeData(rightData, leftData);
        }

        /// <summary>
        /// Builds the composite for a speech-mapping capture. It uses a fixed translated label and
        /// the lime SpeechMappingCaptureColor, so it does not advance the shared color picker or
        /// read any memory.
        /// </summary>
        private RealTimeCaptureCompositeData CreateRealTimeSpeechMappingCaptureCompositeData()
        {
            RealTimeCaptureData leftData = null;
            RealTimeCaptureData rightData = null;

            Guid id = Guid.NewGuid();
            DateTime timeStamp = DateTime.Now;
            string label = UITranslator.GetString(InspireStringKeys.RealTimeCaptureComparisonView_SpeechMappingCapture);

            switch (_CaptureSideHelper.Side)
            {
                case Side.Left:
                    leftData = CreateRealTimeCaptureData(id, timeStamp, label, SpeechMappingCaptureColor, CaptureType.SpeechMappingCapture);
                    break;
                case Side.Right:
                    rightData = CreateRealTimeCaptureData(id, timeStamp, label, SpeechMappingCaptureColor, CaptureType.SpeechMappingCapture);
                    break;
                case Side.Binaural:
                    leftData = CreateRealTimeCaptureData(id, timeStamp, label, SpeechMappingCaptureColor, CaptureType.SpeechMappingCapture);
                    rightData = CreateRealTimeCaptureData(id, timeStamp, label, SpeechMappingCaptureColor, CaptureType.SpeechMappingCapture);
                    break;
            }

            return new RealTimeCaptureCompositeData(rightData, leftData);
        }

        /// <summary>
        /// Builds the visible label as color name, memory identifier in parentheses, and invariant
        /// long time. For a color named Red, a standard memory with MemoryIndex 0 and a capture at
        /// 14:05:09, the label is "Red(1) 14:05:09". Auto-streaming and custom memories show a
        /// translated name instead of the number.
        /// </summary>
        private RealTimeCaptureData CreateRealTimeCaptureData(Guid id, DateTime timeStamp, IMemory memory, ColorDescription colorDescription, CaptureType captureType)
        {
            string memoryID = "";
            if (memory.IsAutoStreamingMemory)
            {
                memoryID = UITranslator.GetString(InspireStringKeys.RealTimeCaptureMemoryAllAround);
            }
            else if (memory.IsCustomMemory)
            {
                memoryID = UITranslator.GetString(InspireStringKeys.RealTimeCaptureManualMemory);
            }
            else
            {
                // Typical case of standard memory# 
                memoryID = (memory.MemoryIndex + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }

            // The "T" pattern with the invariant format info gives a 24-hour HH:mm:ss time,
            // independent of the current culture used for the rest of the label.
            string label = String.Format(System.Globalization.CultureInfo.CurrentCulture, 
                                         "{0}({1}) {2}", 
                                         colorDescription.ColorName, 
                                         memoryID, 
                                         timeStamp.ToString("T", System.Globalization.DateTimeFormatInfo.InvariantInfo));

            return this.CreateRealTimeCaptureData(id, timeStamp, label, colorDescription.Color, captureType);
        }

        /// <summary>
        /// Captures start out visible and take the driver's current display mode.
        /// </summary>
        private RealTimeCaptureData CreateRealTimeCaptureData(Guid id, DateTime timeStamp, string label, System.Drawing.Color color, CaptureType captureType)
        {
            RealTimeCaptureData newRealTimeCaptureData = new RealTimeCaptureData(id, timeStamp, color, _DisplayMode, captureType);
            newRealTimeCaptureData.Visible = true;
            newRealTimeCaptureData.Label = label;

            return newRealTimeCaptureData;
        }

        /// <summary>
        /// Turns one instrument reading into the arrays for the current display mode. Element 0 is
        /// the main curve. It is null when there is no reading or no band levels. A second element
        /// is added only in InputAndGain mode for data that implements IRealTimeData_v2.
        /// </summary>
        private List<double[]> GetRealTimeData(IRealTimeData data)
        {
            double[] dataArray = null;
            double[] levelArray = null;

            if (data != null && data.BandLevels != null)
            {
                // The array is sized by the number of band levels in every mode, so in Input mode
                // a reading that is not IRealTimeData_v2 leaves an all-zero array.
                dataArray = new double[data.BandLevels.Length];
                switch (_DisplayMode)
                {
                    case RealTimeDataType.Input:
                        if (data is IRealTimeData_v2)
                        {
                            ((IRealTimeData_v2)data).EstimatedInputLevel.CopyTo(dataArray, 0);
                        }
                        break;
                    case RealTimeDataType.Output:
                        data.BandLevels.CopyTo(dataArray, 0);
                        break;
                    // In this mode, element 0 holds the band (output) levels and element 1 the
                    // estimated input levels.
                    case RealTimeDataType.InputAndGain:
                        data.BandLevels.CopyTo(dataArray, 0);
                        if (data is IRealTimeData_v2)
                        {
                            levelArray = new double[((IRealTimeData_v2)data).EstimatedInputLevel.Length];
                            ((IRealTimeData_v2)data).EstimatedInputLevel.CopyTo(levelArray, 0);
                        }
                        break;
                    default:
                        break;
                }
            }

            // The list always has at least one entry, so callers can index [0] without a count
            // check.
            List<double[]> response = new List<double[]>();
            response.Add(dataArray);
            if (levelArray != null)
            {
                response.Add(levelArray);
            }

            return response;
        }

        /// <summary>
        /// A capture must already have been created, because this dereferences the current
        /// composite. Any side other than Left returns RightData.
        /// </summary>
        public RealTimeCaptureData GetRealTimeCaptureData(Side side)
        {
            if (side == Side.Left)
            {
                return this._RealTimeCaptureCompositeData.LeftData;
            }
            return this._RealTimeCaptureCompositeData.RightData;
        }
        /// <summary>
        /// Returns the center frequencies used as graph x values for one instrument. Frequency
        /// translation is checked before spatial hearing, so if both are on only the bands ignored
        /// during frequency lowering are removed.
        /// </summary>
        private double[] GetXDataPointsForCaptureData(FittingInstrument fi)
        {
            //Tesla Specific Changes. Frequency Translation. If Instrument is Pagani/Tesla enabled, we need to skip distortion frequency bands 
            //that will be removed when we lower the frequency. Adjust number of bands accordingly.
            //in order to create headroom for these frequency bands.	
            double[] xData;
            if (IsFTEnabled(fi))
            {
                xData = fi.Instrument.Model.FrequencySetProvider.RealTimeDataBands
                    .Where(band => !band.IgnoredDuringFrequencyLowering)
                    .Select(band => band.CenterFrequency).ToArray();
            }
            else if (IsSpatialHearingEnabled(fi))
            {
                // We remove the bands during Spatial Hearing that have been "collapsed" because the incoming data will not match up 
                // with the band positions in the graph
                xData = fi.Instrument.Model.FrequencySetProvider.RealTimeDataBands
                    .Where(band => !band.IgnoredDuringSpatialHearing)
                    .Select(band => band.CenterFrequency).ToArray();
            }
            else
            {
                xData = fi.Instrument.Model.FrequencySetProvider.RealTimeDataBands.Select(band => band.CenterFrequency).ToArray();
            }
            return xData;
        }

        //Tesla Specific. Determines if frequency translation feature is On (used for Tesla Hearing Aids only)
        private bool IsFTEnabled(FittingInstrument fi)
        {
            IMemoryAdjustment fterror;
            // Looks up the adjustment by name in the current memory. A missing adjustment counts
            // as off, and only position 1 counts as on.
            fterror = fi.CurrentMemory.Adjustments["FrequencyTranslationEnabled"];
            if (fterror == null)
                return false;

            return fterror.Position == 1;
        }
        private bool IsSpatialHearingEnabled(FittingInstrument fi)
        {
            // This method uses the position instead of raw value because on Gemini models
            // the value is always "0" for off and "19921" for "on" but the position is
            // "0" for off and "1" for on

            IMemoryAdjustment spatialHearingEnabled;
            // A missing adjustment is treated as off.
            spatialHearingEnabled = fi.CurrentMemory.Adjustments["SpatialHearingEnabled"];

            return (spatialHearingEnabled != null) && (spatialHearingEnabled.Position == 1);
        }

		/// <summary>
		/// Takes one reading per captured side from the last data points and completes immediately.
		/// Because completion sets the mode to Completed, any further capture on the same driver
		/// throws InvalidOperationException.
		/// </summary>
		public void CaptureSnapshot()
		{
			if (_CaptureMode != CaptureMode.None)
				throw new InvalidOperationException("Capture already in progress");

			_CaptureMode = CaptureMode.Snapshot;

            // A new composite is created on each call and replaces any earlier one, so captureID
            // and CaptureTime then describe this snapshot.
            this._RealTimeCaptureCompositeData = this.CreateRealTimeCaptureCompositeData(this._MemoryIndex);
            foreach (Side eachSide in this._CaptureSideHelper.SingleSideIterator)
            {
                FittingInstrument fi = this._FittingDataManager.GetInstrument(eachSide);
                RealTimeCaptureData realTimeCaptureData = this.GetRealTimeCaptureData(eachSide);
                // The x values are set before the y values, because the y arrays below are cut to
                // the x length.
                realTimeCaptureData.XDataPoints = this.GetXDataPointsForCaptureData(fi);

                IRealTimeData instrumentData = this._RealTimeManager.GetLastReadDataPoints(eachSide);
                List<double[]> tempList = this.GetRealTimeData(instrumentData);

                // With no reading, or with an instrument that cannot communicate live, the
                // twelve-zero _EmptyDataPoints array is used so the graph still gets a flat curve
                // at zero.
                if (tempList[0] is null || !fi.CanCommunicateWithLiveInstrument)
                {
                    realTimeCaptureData.AddYDataPoints(new RealTimeCaptureYDataPoints(_EmptyDataPoints));
                    realTimeCaptureData.AverageInputLevelInDbSpl = 0;
                }
                else
				{
                    // Take keeps only the leading values up to the x-point count. For example, 16
                    // band levels with 14 x points after filtering keep the first 14.
                    realTimeCaptureData.AddYDataPoints(new RealTimeCaptureYDataPoints(tempList[0].Take(realTimeCaptureData.XDataPoints.Length).ToArray()));
                    realTimeCaptureData.AverageInputLevelInDbSpl = instrumentData.InputLevelInDbSpl;
                }

                // A second array exists only for InputAndGain readings, and it becomes a second y
                // curve cut to the same length.
                if (tempList.Count == 2)
                {
                    realTimeCaptureData.AddYDataPoints(new RealTimeCaptureYDataPoints(tempList[1].Take(realTimeCaptureData.XDataPoints.Length).ToArray()));
                }
            }

            // Subscribers are notified on the calling thread before this method returns.
            FireCaptureCompletedEvent();
        }

        /// <summary>
        /// The time limit in effect at this call becomes the timer interval in milliseconds, 10000
        /// by default.
        /// </summary>
        public void StartCaptureOverTime()
        {
            StartCaptureOverTime(CreateRealTimeCaptureCompositeData(_MemoryIndex),
                                 (int)CaptureTimeLimit.TotalMilliseconds);
        }

        public void StartSpeechMappingCapture()
        {
            StartCaptureOverTime(CreateRealTimeSpeechMappingCaptureCompositeData(), SpeechMappingCaptureInterval);
        }

        /// <summary>
        /// Stops the timer and the data subscription and resets the mode to None without firing
        /// CaptureCompleted, so a new capture can be started.
        /// </summary>
        public void CancelSpeechMappingCapture()
        {
            EndCaptureOverTime(/* cancelled */ true);
        }

        /// <summary>
        /// Shared start for normal and speech-mapping timed captures. Per-side buffers are cleared
        /// before the event subscription, so no sample from an earlier capture is mixed in.
        /// </summary>
        private void StartCaptureOverTime(RealTimeCaptureCompositeData compositeData, int captureInterval)
        {
            if (_CaptureMode != CaptureMode.None)
                throw new InvalidOperationException("Capture already in progress");

            _CaptureMode = CaptureMode.OverTime;

            this._RealTimeCaptureCompositeData = compositeData;

            foreach (Side eachSide in this._CaptureSideHelper.SingleSideIterator)
            {
                RealTimeCaptureData realTimeCaptureData = this.GetRealTimeCaptureData(eachSide);

                // All bands are used here without filtering; EndCaptureOverTime recomputes the x
                // values with the frequency-translation and spatial-hearing filters.
                realTimeCaptureData.XDataPoints = this._FittingDataManager.GetInstrument(eachSide).Instrument.Model.FrequencySetProvider.RealTimeDataBands.Select(band => band.CenterFrequency).ToArray();

                this._UIRealTimeCapturePoints[eachSide].Clear();
                this._CumulativeInputLevelInDbSpl[eachSide].Clear();
                this._allInputLevelInDbSpl[eachSide].Clear();
                
            }
            

            this._CaptureOverTimeOn = true;

            // From here on, every RealTimeDataAvailable raised by the manager is handled by
            // RealTimeDataAvailable until EndCaptureOverTime unsubscribes.
            this._RealTimeManager.RealTimeDataAvailable += new RealTimeManager.RealTimeDataAvailableHandler(RealTimeDataAvailable);

            // The timer and its Tick handler are created only once per driver, so the interval is
            // set only when the timer is first created.
            if (this._StopCaptureTimer == null)
            {
                this._StopCaptureTimer = new Timer();
                this._StopCaptureTimer.Tick += new EventHandler(StopCaptureTimerCallback);
                this._StopCaptureTimer.Interval = captureInterval;
            }
            // When the interval elapses, StopCaptureTimerCallback ends the capture through
            // EndCaptureOverTime().
            this._StopCaptureTimer.Start();
        }

        public void EndCaptureOverTime()
        {
            EndCaptureOverTime(/* cancelled */ false);
        }

        /// <summary>
        /// Stops the timer and unsubscribes first, so no further ticks or samples arrive while
        /// results are built. Unsubscribing with a new delegate instance works because delegates
        /// compare by target and method.
        /// </summary>
        private void EndCaptureOverTime(bool cancelled)
        {        
            if (_StopCaptureTimer != null)
            {
                this._StopCaptureTimer.Stop();
            }

            this._RealTimeManager.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(RealTimeDataAvailable);

            if (cancelled)
            {
                _CaptureOverTimeOn = false;
                _CaptureMode = CaptureMode.None;
                return;
            }

            // Guards against ending twice, for example a timer tick after a manual end, because
            // the first end clears _CaptureOverTimeOn. It also guards against ending without a
            // timed capture in progress.
            if (!this._CaptureOverTimeOn || this._CaptureMode != CaptureMode.OverTime)
                return;
            
            foreach (Side eachSide in this._CaptureSideHelper.SingleSideIterator)
            {
                RealTimeCaptureData realTimeCaptureData = this.GetRealTimeCaptureData(eachSide);
                FittingInstrument fi = this._FittingDataManager.GetInstrument(eachSide);

				realTimeCaptureData.XDataPoints = this.GetXDataPointsForCaptureData(fi);
				// Frequency translation or spatial hearing removes bands, so the averaged y arrays
				// must be cut to the shorter x list below.
				bool shouldFilteroxDataPoints = this.IsFTEnabled(fi) || this.IsSpatialHearingEnabled(fi);

                // Arithmetic mean of the dB values. The next line gives the mean computed in the
                // linear domain.
                realTimeCaptureData.AverageInputLevelInDbSpl = this._CumulativeInputLevelInDbSpl[eachSide].Average;
                realTimeCaptureData.StatisticalAverageInputLevelInDbSpl = this.GetStatisticalAverageInputLevel(eachSide);
                // The main curve uses Output in place of InputAndGain. The input curve is added
                // separately below, so in InputAndGain mode a capture can hold up to two curves.
                RealTimeDataType displayModeWithoutInputs = this._DisplayMode == RealTimeDataType.InputAndGain ? RealTimeDataType.Output : this._DisplayMode;

                // A curve is added only if samples were logged for that mode; with no samples the
                // side ends with no y curve of that kind.
                if (this._UIRealTimeCapturePoints[eachSide].HasCapturedPoints(displayModeWithoutInputs))
                {
                    RealTimeCaptureYDataPoints capturedData = this.CalculateAverageYDataPoints(eachSide, displayModeWithoutInputs, this._UIRealTimeCapturePoints[eachSide]);
                    if (shouldFilteroxDataPoints)
                    {
						// Filtering of the double arrays occurs here to add a band and maintain target plot as it travels across graph. Needed for Tesla Instruments.
						capturedData = new RealTimeCaptureYDataPoints(
							capturedData.YAveragePoints.Take(realTimeCaptureData.XDataPoints.Length).ToArray(),
							capturedData.YMinimumPoints.Take(realTimeCaptureData.XDataPoints.Length).ToArray(),
							capturedData.YMaximumPoints.Take(realTimeCaptureData.XDataPoints.Length).ToArray());
					}

					realTimeCaptureData.AddYDataPoints(capturedData);
                }

                // The input curve is added only in InputAndGain mode and only when input samples
                // were logged.
                if (this._DisplayMode == RealTimeDataType.InputAndGain && this._UIRealTimeCapturePoints[eachSide].HasCapturedPoints(RealTimeDataType.Input))
                {
                    var capturedData = this.CalculateAverageYDataPoints(eachSide, RealTimeDataType.Input, this._UIRealTimeCapturePoints[eachSide]);
                    if (shouldFilteroxDataPoints)
                    {
                        // Filtering of the double arrays occurs here to add a band and maintain target plot as it travels across graph. Needed for Tesla Instruments.
                        capturedData = new RealTimeCaptureYDataPoints(
                            capturedData.YAveragePoints.Take(realTimeCaptureData.XDataPoints.Length).ToArray(),
                            capturedData.YMinimumPoints.Take(realTimeCaptureData.XDataPoints.Length).ToArray(),
                            capturedData.YMaximumPoints.Take(realTimeCaptureData.XDataPoints.Length).ToArray());
                    }

                    realTimeCaptureData.AddYDataPoints(capturedData);
                }
            }
            // The mode stays OverTime until FireCaptureCompletedEvent sets it to Completed.
            _CaptureOverTimeOn = false;
            FireCaptureCompletedEvent();
        }

        /// <summary>
        /// apply correction, if required and then returns the data points
        /// </summary>
        private RealTimeCaptureYDataPoints CalculateAverageYDataPoints(Side side,
																	   RealTimeDataType displayMode,
																	   UIRealTimeCapturePoints capturePoints)
        {

            // Any exception while reading the instrument or correcting points is swallowed, and an
            // empty RealTimeCaptureYDataPoints is returned instead.
            try
            { 
                var instrument = _FittingDataManager.GetInstrument(side).Instrument;
                var frequencySetProvider = instrument.Model.FrequencySetProvider;
                // The ISTS correction applies only while ISTS sound plays or the speech-mapping
                // wizard is active, and only if the side supports InputAndGain real-time data. It
                // uses the statistical average input level and the instrument's current memory.
                if (_CaptureConditions.IsAnyISTSSoundPlaying || _CaptureConditions.InSpeechMappingWizard)
                {
                    if (_FittingDataManager.RealTimeManager.IsRealTimeSupported(side, RealTimeSupport.InputAndGain, true))
                    {
                        IMemory memory = instrument.GetMemory(_FittingDataManager.GetInstrument(side).CurrentMemoryIndex);
                        return capturePoints.CorrectForISTSSignal(displayMode, GetStatisticalAverageInputLevel(side), memory,
                                                                  frequencySetProvider.RealTimeDataBands);
                    }
                }
                if(!_FittingDataManager.RealTimeManager.IsRealTimeSupported(side, RealTimeSupport.InputAndGain, true) &&
                  displayMode == RealTimeDataType.Input ||
                    displayMode == RealTimeDataType.InputAndGain)
                {
                    throw new Exception("You should never see this. Input captures not supported for this hearing aid");
                }
                // The standard correction is used in every other case that reaches here.
                return capturePoints.StandardCorrection(displayMode, frequencySetProvider.RealTimeDataBands);
            }
            catch
            {
                // An empty point set in place of a thrown exception, so ending a capture never
                // fails on one side's correction.
                return new RealTimeCaptureYDataPoints();
            }
        }

        /// <summary>
        /// Subscribers are kept through WeakMulticastDelegate rather than a normal delegate field;
        /// the attribute names the field that holds them.
        /// </summary>
        [WeakEvent("_CaptureCompleted")]
        public event CaptureCompletedEventHandler CaptureCompleted
		{
			add { WeakMulticastDelegate<CaptureCompletedEventHandler>.Add(ref _CaptureCompleted, value); }
			remove { WeakMulticastDelegate<CaptureCompletedEventHandler>.Remove(ref _CaptureCompleted, value); }
		}

		/// <summary>
		/// The mode is set to Completed before invoking, so a handler that tries to start another
		/// capture on this driver gets InvalidOperationException. The event carries the current
		/// composite.
		/// </summary>
		private void FireCaptureCompletedEvent()
		{
			_CaptureMode = CaptureMode.Completed;

			if (_CaptureCompleted != null)
			{
				_CaptureCompleted.Invoke(this, new CaptureCompositeTransactionEventArgs(this._RealTimeCaptureCompositeData));
			}
		}

		/// <summary>
		/// Tick handler of the stop timer. It ends the capture normally, so results are computed
		/// and CaptureCompleted fires.
		/// </summary>
		private void StopCaptureTimerCallback(object sender, EventArgs e)
		{
			this.EndCaptureOverTime();
		}

		/// <summary>
		/// Logs one sample for the side that raised the event, only while a timed capture is
		/// running. The sample is stored three ways: the band data for averaging, the raw level
		/// list, and the running accumulator.
		/// </summary>
		private void RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
		{
			if (this._CaptureMode != RealTimeCaptureDriver.CaptureMode.OverTime || !_CaptureOverTimeOn)
				return;

            foreach (Side eachSide in this._CaptureSideHelper.SingleSideIterator)
            {
                    // Samples for a side that is not being captured are ignored, for example
                    // right-side data during a left-only capture.
                    if (e.Side == eachSide)
                    {
                        this._UIRealTimeCapturePoints[eachSide].LogRealTimeData(e.Data);
                        this._allInputLevelInDbSpl[eachSide].Add(e.Data.InputLevelInDbSpl);
                        this._CumulativeInputLevelInDbSpl[eachSide].Accumulate(e.Data.InputLevelInDbSpl);
                    }
                
            }
	}
        
        /// <summary>
        /// Read only when StartCaptureOverTime() starts, so a change during a running capture does
        /// not change its length.
        /// </summary>
        public TimeSpan CaptureTimeLimit
        {
            get { return m_captureTimeLimit; }
            set { m_captureTimeLimit = value; }
        }


        /// <summary>
        /// Reads from the current composite, so this needs a capture to have been created.
        /// </summary>
        public Guid captureID
        {
            get
            {
                return this._RealTimeCaptureCompositeData.ID;
            }
        }

        /// <summary>
        /// The timestamp shared by both sides of the current composite.
        /// </summary>
        public DateTime CaptureTime
        {
            get
            {
                return this._RealTimeCaptureCompositeData.TimeStamp;
            }
        }

        /// <summary>
        /// Returns the shared static array itself, not a copy.
        /// </summary>
        public static double[] XDefaultDataPoints
        {
            get
            {
                return RealTimeCaptureDriver._XDefaultDataPoints;
            }
        }


        // get the statistical average input level for the input levels received on the RealTimeDataAvailable event
        // the input levels are calculated by averaging the time averaged RMS signal for each of the hearing aid capture 
        // received in the event by the instrument driver
        // statistical average mean = log (sigma_i10^(X_i/20) * 10^(20)/N)
        public double GetStatisticalAverageInputLevel(Side side)
        {
            double statisticalAverage = 0d;
            int noOfEntries = this._allInputLevelInDbSpl[side].Count;
            double sum = 0d;

            foreach (double levelInDbSpl in this._allInputLevelInDbSpl[side])
            {
                // Each dB value is turned into a linear amplitude ratio with 10^(dB/20).
                sum += (Math.Pow(10, levelInDbSpl / 20));
            }

            // With no logged samples, noOfEntries is 0 and the double division 0 / 0 gives NaN,
            // which then passes through Log10.
            double mean = sum / noOfEntries;

            // Converts the mean amplitude back to dB. For example, 60 and 80 dB give 1000 and
            // 10000, mean 5500, and 20 * log10(5500) ≈ 74.81 dB, compared with an arithmetic mean
            // of 70.
            statisticalAverage = 20 * Math.Log10(mean);
            return statisticalAverage;
        }
    }

}
