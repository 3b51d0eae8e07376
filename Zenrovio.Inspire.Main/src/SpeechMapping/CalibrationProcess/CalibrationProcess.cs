using System;
using System.Collections;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Main.SpeechMapping.CalibrationProcess
{
    #region CalibrationProcess Class

    /// <summary>
    /// Handles the entire calibration process, including:
    /// Gathering calibration data
    /// Writing calibration data to the model
    /// Setting the sound field when playback mode is on
    /// </summary>
    internal class CalibrationProcess
    {
        /// <summary>
        /// Never assigned, so it stays 0.
        /// </summary>
        public static readonly int DEFAULT_CALIBRATION_OFFSET;
        public static int ConfigurabledBOffset
        {
            get
            {
                int retVal = DEFAULT_CALIBRATION_OFFSET;

                // An optional offset in dB is added to the target level from preferences. A value
                // that is not an integer makes Convert throw.
                string autoDBUp = System.Configuration.ConfigurationManager.AppSettings["CalibrationOffsetIndBSPL"];

                if (autoDBUp != null)
                {
                    retVal = Convert.ToInt32(autoDBUp, CultureInfo.InvariantCulture);
                }
                return retVal; 
            }
        }
        private RealTimeManager _realTimeManager;
        private const int PER_SAMPLE_DELAY = 150;
        private SideHelper _sidesToCalibrate;
        private int _averageInputLevelFromPreferences;
        private int _timerTickCount;
        private const int INITIAL_SECONDS_TO_WAIT = 4;
        private IEnumerator _processSideIterator;
        private FittingModel _model;
        private SpeakerPosition _speakerPosition;
        private CalibrationSoundController _calibrationSoundController;
        private Dictionary<Side, CalibrationVisitor> _visitors = new Dictionary<Side, CalibrationVisitor>();
        /// <summary>
        /// Distance bounds for the search. A larger value places the listener further away and so
        /// makes the sound quieter.
        /// </summary>
        private const float SILENT_SOUND_POSITION = 28.0f;
        private const float LOUDEST_SOUND_POSITION = 0.0f;
        private Dictionary<string, ICalibrationDoor> _doors = new Dictionary<string, ICalibrationDoor>(4);//Will hold all calibration doors and initialize them
        private const float TIME_TO_WAIT_BEFORE_SAMPLES = 3.0f;
        private bool _forceEndProcess;
        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Event fired while calibration is running.  Used to report progress status to the balloon window.
        /// </summary>
        public event EventHandler<CalibrationStatus> CalibrationStatusChanged;
        /// <summary>
        /// Event fired when the calibration is terminated.
        /// </summary>
        public event EventHandler<CalibrationStatus> CalibrationTerminated;
        /// <summary>
        /// Event fired when calibration finishes for the specified side.
        /// </summary>
        public event EventHandler<CalibrationStatus> GatherCalibrationDataComplete;

        private int _millisecondsElapsed;
        private int _sampleTicksElapsed;
        private CalibrationVisitor _currentCalibrationProcessVisitor;
        private double _lastGatheredInputLevelForStatusMessage;

        /// <summary>
        /// Constructor for the CalibrationProcess object
        /// </summary>
        public CalibrationProcess(RealTimeManager realTimeManager, FittingModel model, int averageInputLevelFromPreferences, SpeakerPosition speakerPosition)
        {
            //Store hardware changes for when they may be overwritten by user changes
            _realTimeManager = realTimeManager;
            // The offset is read once, when the object is constructed.
            _averageInputLevelFromPreferences = averageInputLevelFromPreferences + ConfigurabledBOffset;
            _model = model;
            _speakerPosition = speakerPosition;
        }

        private bool _cancelled;

        private void InitializeProcessSideIterator()
        {
            //Only going down go left ear first then right
            _processSideIterator = _sidesToCalibrate.SingleSideIterator.Reverse().GetEnumerator();
        }

        /// <summary>
        /// Starts the calibration.  Fires events back to the requester as the process continues.
        /// </summary>
        public void StartProcess(SideHelper sidesToCalibrate)
        {
            // After Cancel, the process will not restart until Initialize clears the flag.
            if (_cancelled)
            {
                return;
            }
            _sidesToCalibrate = new SideHelper(sidesToCalibrate.Side);
            _forceEndProcess = false;
            InitializeProcessSideIterator();
            // Sides whose instrument cannot communicate are skipped. If no side can start, the
            // process is reported as terminated.
            bool started = false;
            while (!started && _processSideIterator.MoveNext())
            {
                started = StartBinarySearchCalibrationProcess((Side)_processSideIterator.Current);
            }
            if (!started)
            {
                OnCalibrationTerminated(_sidesToCalibrate.Side);
            }
        }

        /// <summary>
        /// Event raised when starting a new side' calibration
        /// </summary>
        public event EventHandler<SideEventArgs> StartingCalibration;

        /// <summary>
        /// Raises the StartingCalibration event
        /// </summary>
        /// <param name="side"></param>
        private void OnStartingCalibration(Side side)
        {
            if (this.StartingCalibration != null)
            {
                this.StartingCalibration(this, new SideEventArgs(side));
            }
        }

        /// <summary>
        /// Stops the current calibration process.  Should only be used if there is some problem with the external system.
        /// </summary>
        public void StopProcess()
        {
            //if we can end it nicely then end in a graceful way
            //basically queue up as much as possible and then stop after setting the gain appropriately at the end
            if (_currentCalibrationProcessVisitor != null)
            {
                _forceEndProcess = true;
            }

            // Unsubscribing again here is harmless, since removing a handler that is not attached
            // does nothing.
            _realTimeManager.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(RealTimeManager_RealTimeDataAvailable);
            if (_timer != null)
            {
                StopTimer();
                //end the process if we call this method -- this is when no more events will be able to be generated from within this object
                PumpProcess();
            }
        }

        public void Initialize()
        {
            _cancelled = false;
            _visitors.Clear();
            _currentCalibrationProcessVisitor = null;
            _calibrationSoundController = null;
            _lastGatheredInputLevelForStatusMessage = 0;
            _sidesToCalibrate = null;
        }

        public void Cancel(Side sideToCancel)
        {
            _cancelled = true;
            StopProcess();
            OnCalibrationTerminated(sideToCancel);
        }

        private void OnCalibrationTerminated(Side side)
        {
            if (this.CalibrationTerminated != null)
            {
                this.CalibrationTerminated(this, new CalibrationStatus(side));
            }
        }

        private void OnCalibrationStatusChanged(Side side, CalibrationStatus status)
        {
            if (this.CalibrationStatusChanged != null)
            {
                this.CalibrationStatusChanged(this, status);
            }
        }

        private void OnGatherCalibrationDataComplete(CalibrationStatus status)
        {
            if (this.GatherCalibrationDataComplete != null)
            {
                this.GatherCalibrationDataComplete(this, status);
            }
        }

        /// <summary>
        /// Sets the sound distance of the object during playback mode
        /// Takes the desired input level from playback calibration and uses it to set the listener position and volume
        /// </summary>
        public void SetTestPlaybackSoundDistance(Side side)
        {
            Dictionary<int, float> currentCalibrationData = LoadInputLevelToSoundPositionMap(side);

            // Throws when the saved map has no entry for the current target, for example when the
            // offset setting changed after calibration was saved.
            if (!currentCalibrationData.ContainsKey(_averageInputLevelFromPreferences) || float.IsNaN(currentCalibrationData[_averageInputLevelFromPreferences]))
            {
                throw new Exception("Cannot set the test playback sound distance because there was an invalid calibration");
            }

            // The listener is placed on the negative z axis at the calibrated distance, with the
            // rest of the arguments given as fixed orientation vectors.
            SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.Set3DListenerPosition(0, 0, -1 * currentCalibrationData[_averageInputLevelFromPreferences], 0, 0, 0, 0, 0, 1, 0, 1, 0);
        }

        private Dictionary<int, float> LoadInputLevelToSoundPositionMap(Side side)
        {
            return _model.GetSpeechMappingSoundCalibrationData(side);
        }

        /// <summary>
        /// Fetch a calibration data vistor by side
        /// </summary>
        /// <param name="side"></param>
        /// <returns>Calibration Data for a given side</returns>
        public CalibrationVisitor GetLastCalibrationResult(Side side)
        {
            // Throws KeyNotFoundException for a side that was never started.
            return _visitors[side];
        }

        private bool StartBinarySearchCalibrationProcess(Side side)
        {
            FittingInstrument fittingInstrument = _model.FittingDataManager.GetInstrument(side);
            bool liveInstrumentPresent = fittingInstrument.CanCommunicateWithLiveInstrument;
            if (!liveInstrumentPresent)
            {
                return false;
            }
            OnStartingCalibration(side);

            //Remove previous calibration visitor for this run
            if (_visitors.ContainsKey(side))
            {
                _visitors.Remove(side);
            }

            //Add New Calibration Visitor
            _currentCalibrationProcessVisitor = new BinarySearchCalibrationVisitor(side, _averageInputLevelFromPreferences, SILENT_SOUND_POSITION, LOUDEST_SOUND_POSITION, _model);

            //Clear All Doors
            _doors.Clear();

            //Add Back Calibration Visitor since _doors was cleared
            _visitors.Add(side, _currentCalibrationProcessVisitor);

            // Bone stays the mode for any product type other than AIC or OpenLooking.
            SpeechMappingMode playBackMode = SpeechMappingMode.Bone; //Default To Bone so we get a default throw if the calibration playback behavior of OLs/AIC changes
            FittingInstrument td = _model.FittingDataManager.GetInstrument(side);

            Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig aic = td.Instrument.Definition.AudiologyInstrumentConfig;
            switch (aic.ProductType)
            {
                case Zenrovio.Hia.Audiology.Definition.ProductType.AIC: playBackMode = SpeechMappingMode.AIC; break;
                case Zenrovio.Hia.Audiology.Definition.ProductType.OpenLooking: playBackMode = SpeechMappingMode.OL; break;
            }

            //Add Sound Control
            _calibrationSoundController = new CalibrationSoundController(_speakerPosition, playBackMode);
            // A new sound controller is created for each side, so its started flag resets and
            // playback begins again for the next ear.
            _doors.Add("Sound", _calibrationSoundController);

            StartTimer(PER_SAMPLE_DELAY);
            return true;
        }

        private void StopTimer()
        {
            //Stop real time
            this._realTimeManager.RealTimeDataAvailable -= new RealTimeManager.RealTimeDataAvailableHandler(this.RealTimeManager_RealTimeDataAvailable);

            //Stop calibration timer
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= new EventHandler(_timer_Tick);
                _timer.Dispose();
                _timer = null;
            }
        }

        private void StartTimer(int timerDelay)
        {
            // Stopping first also removes the real-time handler, so the += below never subscribes
            // it twice.
            StopTimer();

            if (_timer != null)
            {
                throw new Exception("Timer is not null");
            }

            //Setup real time
            this._realTimeManager.RealTimeDataAvailable += new RealTimeManager.RealTimeDataAvailableHandler(this.RealTimeManager_RealTimeDataAvailable);

            //Setup calibration timer
            _timer = new System.Windows.Forms.Timer();
            _timerTickCount = 0;
            _millisecondsElapsed = 0;
            _sampleTicksElapsed = 0;
            _timer.Interval = timerDelay;
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Start();
        }

        private void PumpProcess()
        {
            //Set Force End
            if (_forceEndProcess)
            {
                _currentCalibrationProcessVisitor.EndProcess = true;
            }

            bool resetTimeAndSampleCounts = false;

            //Keep track of whether we were on the samples wait
            bool wasDoingVolumeDataGatherWait = _currentCalibrationProcessVisitor.DoVolumeLevelWait;

            //Update The Visitor
            _currentCalibrationProcessVisitor.Update();

            //Update The Doors
            foreach (ICalibrationDoor door in _doors.Values)
            {
                // Doors run after Update, so the sound uses the new position in the same tick and
                // is stopped when EndProcess has been set.
                door.Accept(_currentCalibrationProcessVisitor);
            }

            //If we weren't doing the wait process, but we are now, restart the timing counters
            if (!wasDoingVolumeDataGatherWait && _currentCalibrationProcessVisitor.DoVolumeLevelWait)
            {
                resetTimeAndSampleCounts = true;
            }
            //Reset the time since process start and time since the last sample
            if (resetTimeAndSampleCounts)
            {
                _sampleTicksElapsed = 0;
            }

            //If no skip wait, fire the calibration status changed event to update the balloon
            OnCalibrationStatusChanged(_currentCalibrationProcessVisitor.SideToCalibrate, new CalibrationStatus(_currentCalibrationProcessVisitor.SideToCalibrate,
                new SpeechMappingCalibrationProgressResult(_currentCalibrationProcessVisitor.SideToCalibrate, (_currentCalibrationProcessVisitor.InitialDelayElapsed ? CalibrationProgressMode.InProgress : CalibrationProgressMode.InitialWait), 0, 0, 0, 0, INITIAL_SECONDS_TO_WAIT, _millisecondsElapsed / 1000, PER_SAMPLE_DELAY, _currentCalibrationProcessVisitor.TargetInputLevel, _lastGatheredInputLevelForStatusMessage)));

            //Stop the calibration process and get the results
            if (_currentCalibrationProcessVisitor.EndProcess)
            {
                OnEndProcess();
            }
        }

        private void _timer_Tick(object sender, System.EventArgs e)
        {
            // Guards against a tick that was already queued when StopTimer ran.
            if (_timer == null)
                return;

            _timerTickCount++;

            if (_currentCalibrationProcessVisitor.EndProcess)
            {
                throw new Exception("Timer should not fire past the end of the process");
            }

            // Time is counted from the tick count multiplied by the interval, not read from a
            // clock, so a delayed tick is counted as a full 150 ms.
            _millisecondsElapsed = _timerTickCount * _timer.Interval;

            // 4000 ms at 150 ms per tick means the initial delay ends on tick 27.
            if ((_millisecondsElapsed) > INITIAL_SECONDS_TO_WAIT * 1000)
            {
                _currentCalibrationProcessVisitor.InitialDelayElapsed = true;
            }

            if (_currentCalibrationProcessVisitor.DoVolumeLevelWait)
            {
                _sampleTicksElapsed++;
            }

            // 3000 ms means the settle wait lasts 21 ticks.
            if (_currentCalibrationProcessVisitor.DoVolumeLevelWait && (_sampleTicksElapsed * _timer.Interval) > TIME_TO_WAIT_BEFORE_SAMPLES * 1000)
            {
                _currentCalibrationProcessVisitor.DoVolumeLevelWait = false;
                _sampleTicksElapsed = 0;
            }

            PumpProcess();
        }

        private void RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
        {
            _lastGatheredInputLevelForStatusMessage = e.Data.InputLevelInDbSpl;
            // Called by the real-time event, which can fire before the visitor has been created.
            _currentCalibrationProcessVisitor.SetLastRealTimeInputLevelInDbSpl(e.Side, e.Data.InputLevelInDbSpl);
        }

        private SideHelper GetCalibratedSideHelper()
        {
            SideHelper calibratedSideHelper = new SideHelper();

            foreach (CalibrationVisitor calibrationVisitor in _visitors.Values)
            {
                if (!calibrationVisitor.InvalidCalibration)
                {
                    calibratedSideHelper.Add(calibrationVisitor.SideToCalibrate);
                }
            }

            return calibratedSideHelper;
        }

        private Side GetCalibratedSides()
        {
            return GetCalibratedSideHelper().Side;
        }

        private void OnEndProcess()
        {
            // Stopping the timer before starting the next side means StartTimer never stacks
            // timers or handlers.
            StopTimer();

            if (_forceEndProcess)
            {
                OnCalibrationTerminated(_currentCalibrationProcessVisitor.SideToCalibrate);
                //Exit gracefully
                return;
            }

            //All sides calibrated
            //set next side...if none then end the process
            bool endProcess = true;
            if (_processSideIterator.MoveNext())
            {
                // If the next side's instrument cannot communicate, that side is skipped and the
                // process finishes with the results gathered so far.
                endProcess = !StartBinarySearchCalibrationProcess((Side)_processSideIterator.Current);
            }

            if (endProcess)
            {
                int[] discoveryTestValues = new int[1];
                // The target is the same for every side, so using the last visitor's target covers
                // all of them.
                discoveryTestValues[0] = _currentCalibrationProcessVisitor.TargetInputLevel;
                SpeechMappingCalibrationResult calibrationSide = new SpeechMappingCalibrationResult(_sidesToCalibrate.Side, discoveryTestValues, _model);

                // Only sides whose calibration is valid are reported as calibrated.
                calibrationSide.CalibratedSides = GetCalibratedSideHelper();
                OnGatherCalibrationDataComplete(new CalibrationStatus(_sidesToCalibrate.Side, calibrationSide));
            }
        }
    }
    #endregion CalibrationProcess Class

    #region CalibrationSoundController
    /// <summary>
    /// DCM Door for the calibration sound object
    /// </summary>
    internal class CalibrationSoundController : ICalibrationDoor
    {
        SpeakerPosition _speakerPosition;
        SpeechMappingMode _speechMappingMode;
        /// <summary>
        /// Calibration sound controller constructor
        /// </summary>
        public CalibrationSoundController(SpeakerPosition speakerPosition, SpeechMappingMode speechMappingMode)
        {
            _speakerPosition = speakerPosition;
            _speechMappingMode = speechMappingMode;
        }

        bool m_startedPlaying = false;

        /// <summary>
        /// Called when the sound object is ready to accept the DCM system
        /// </summary>
        public void Accept(CalibrationVisitor visitor)
        {
            if (!visitor.EndProcess)
            {
                // Uses the centre calibration sound when a centre speaker exists, otherwise the
                // right one.
                string filePrefix = SoundEnvironmentManager.FMODEventSystem.HasCenterSpeaker ? "CalibrationCenter" : "CalibrationRight";
                // Playback starts only once per controller. Later calls only move the listener.
                if (!m_startedPlaying)
                {
                    SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.PlaySoundFromSingleSpeaker(filePrefix, _speakerPosition);
                    m_startedPlaying = true;
                }
                SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.Set3DListenerPosition(0, 0, -1 * visitor.SoundFieldPosition, 0, 0, 0, 0, 0, 1, 0, 1, 0);
            }
            else
            {
                // Runs when the process ends, whether it succeeded, failed or was forced.
                SoundEnvironmentManager.Instance.SpeechMappingSoundEnvironment.Stop();
            }
        }
    }
    #endregion CalibrationSoundController

    internal abstract class CalibrationVisitor
    {
        private bool _endProcess;
        private bool _initialDelayElapsed;
        private bool _DoVolumeLevelWait;
        protected float _currentSoundFieldPosition;
        protected int _targetInputLevel;
        private FittingModel _model;

        private bool _invalidCalibration;
        protected Zenrovio.Hia.Audiology.Side _sideToCalibrate;
        public abstract void Update();
        public abstract void SetLastRealTimeInputLevelInDbSpl(Side side, double inputLevel);
        
        public CalibrationVisitor(Side sideToCalibrate, FittingModel model)
        {
            _model = model;
            _sideToCalibrate = sideToCalibrate;
        }//CalibrationVisitor Constructor

        public bool EndProcess
        {
            get
            {
                return _endProcess;
            }
            set
            {
                _endProcess = value;
            }
        }

        public bool InitialDelayElapsed
        {
            get
            {
                return _initialDelayElapsed;
            }
            set
            {
                _initialDelayElapsed = value;
            }
        }
        public bool DoVolumeLevelWait
        {
            get
            {
                return _DoVolumeLevelWait;
            }
            set
            {
                _DoVolumeLevelWait = value;
            }
        }
        public virtual float SoundFieldPosition
        {
            get
            {
                return _currentSoundFieldPosition;
            }
            protected set
            {
                _currentSoundFieldPosition = value;
            }
        }
        public int TargetInputLevel
        {
            get
            {
                return _targetInputLevel;
            }
        }
        public bool InvalidCalibration
        {
            get
            {
                return _invalidCalibration;
            }
            protected set
            {
                _invalidCalibration = value;
            }
        }
        public Side SideToCalibrate
        {
            get { return _sideToCalibrate; }
        }

        /// <summary>
        /// Save the results of this calibration visitor to the fitting model for a specific side
        /// </summary>
        public void SaveToModel()
        {
            SaveToSpecificModelSide(_sideToCalibrate);
        }

        /// <summary>
        /// Save the results of this calibration visitor to the fitting model for a specific side
        /// </summary>
        public void SaveToSpecificModelSide(Side side)
        {
            Dictionary<int, float> tempDict = new Dictionary<int, float>(1);

            // Saves a single entry mapping the target level to the position where the search
            // ended. This also happens when the calibration was invalid.
            tempDict.Add(TargetInputLevel, SoundFieldPosition);

            _model.SetSpeechMappingSoundCalibrationData(side, tempDict);
        }

        /// <summary>
        /// Write a log file for the binary search calibration visitor to determine what is happening during the binary search
        /// at a sound position level
        /// </summary>
        /// <param name="positionToLevelData">Data gathered during the binary search process of averaged input levels sampled at given sound positions</param>
        public void WriteLogFile(Side side, Dictionary<Side, Dictionary<float, List<double>>> positionToLevelData)
        {
            string shouldLog = System.Configuration.ConfigurationManager.AppSettings["LogRealTimeOverTimeCaptures"];

            // Logging is on only when the setting is "true", in any letter case.
            if (shouldLog == null || shouldLog == string.Empty || ((string)shouldLog.ToLowerInvariant()) != "true")
            {
                return;
            }
            if (positionToLevelData == null)
            {
                return;
            }

            System.Text.StringBuilder logBuilder = new System.Text.StringBuilder();

            logBuilder.Append("SoundPosition,");

            // The header gets one P column for each sample at the smallest position. Rows with
            // more samples run past the header.
            float smallestSoundPositionKey = float.MaxValue;

            foreach (float soundPosition in positionToLevelData[side].Keys)
            {
                if (soundPosition < smallestSoundPositionKey)
                {
                    smallestSoundPositionKey = soundPosition;
                }
            }

            if (positionToLevelData[side].ContainsKey(smallestSoundPositionKey))
            {
                for (int i = 1; i <= positionToLevelData[side][smallestSoundPositionKey].Count; i++)
                {
                    logBuilder.Append(string.Format(CultureInfo.InvariantCulture, "P{0},", i));
                }
            }

            logBuilder.Append(System.Environment.NewLine);

            foreach (Dictionary<float, List<double>> dict in positionToLevelData.Values)
            {
                foreach (float soundPosition in dict.Keys)
                {
                    // Values are appended with the current culture, so where the decimal separator
                    // is a comma the CSV columns shift.
                    logBuilder.Append(soundPosition);
                    logBuilder.Append(",");
                    foreach (double inputLevel in dict[soundPosition])
                    {
                        logBuilder.Append(inputLevel);
                        logBuilder.Append(",");
                    }

                    logBuilder.Append(System.Environment.NewLine);
                }
            }

            logBuilder.Append(System.Environment.NewLine);

            logBuilder.Append("TargetInputLevel,SoundPosition,");
            logBuilder.Append(System.Environment.NewLine);
            logBuilder.Append(string.Format(CultureInfo.InvariantCulture, "{0},{1},\r\n", TargetInputLevel, SoundFieldPosition));

            // CreateNew throws if the file exists, so GetNextDumpPath must return an unused name.
            System.IO.FileStream fileStream = new System.IO.FileStream(Zenrovio.Inspire.Framework.GlobalResources.AppSettings.GetNextDumpPath(string.Format(CultureInfo.InvariantCulture, "CalibrationInputLevelData{0}", side), ".csv"), System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(logBuilder.ToString());
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();
        }
    }
}
