/*
 * Drives speech mapping calibration on a WinForms timer. Each tick it moves a sound source through
 * a list of distances and feeds the latest real-time input level of each side to a per-side
 * SpeechMappingCalibrationSideCoordinator. Input levels arrive through the RealTimeManager event
 * and are only cached there; all gathering, position stepping and status reporting happen in the
 * tick handler. StartProcess builds fresh per-side coordinators and subscribes to the event, while
 * StopProcess, the end of every requested side, or a cancel of all of them unsubscribes and
 * disposes the timer. Progress goes out through CalibrationStatusChanged, final results through
 * GatherCalibrationDataComplete, and a full cancel through CalibrationTerminated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    internal class SpeechMappingCalibrationCoordinator
    {
        /// <summary>
        /// Target level in dB SPL from preferences. It is passed to each side as the gather target
        /// and is used to pick the playback distance from the saved map.
        /// </summary>
        private int _averageInputLevel;
        private RealTimeManager _realTimeManager;
        private FittingModel _model;
        private ISpeechMappingSoundEnvironment _speechMappingSoundEnvironment;
        /// <summary>
        /// Ticks since the timer started; ticks times the interval gives elapsed milliseconds.
        /// </summary>
        private int _timerTickCount;
        private Timer _timer;
        /// <summary>
        /// Timer interval in milliseconds; at most one sample per side is gathered per tick.
        /// </summary>
        private int _sampleDelay = 150;
        /// <summary>
        /// Left, Right or Both, depending on which sides have reported real-time data; it decides
        /// which side coordinators each tick feeds.
        /// </summary>
        private Side _lastCollectedSide;
        /// <summary>
        /// Samples taken at the current position; reaching _samplesPerScale moves on to the next
        /// position.
        /// </summary>
        private int _sampleIndex;
        /// <summary>
        /// Seconds of ticks to wait before any data is gathered.
        /// </summary>
        private int _initialSecondsToElapse = 2;
        private int _positionIndex;
        /// <summary>
        /// Latest input level per side. It stays NaN until that side reports real-time data, and
        /// NaN is what gets gathered in that case.
        /// </summary>
        private Dictionary<Side, double> _lastInputLevels = new Dictionary<Side, double>(2);

        private int _samplesPerScale = 8;
        List<float> _positions = new List<float>();

        /// <summary>
        /// Candidate input levels in dB SPL that each side's result maps to sound positions.
        /// </summary>
        private int[] _inputLevels = new int[] { 60, 65, 70, 75 };
        private Dictionary<Side, SpeechMappingCalibrationSideCoordinator> _coordinators = new Dictionary<Side, SpeechMappingCalibrationSideCoordinator>();


      private const float STARTING_SOUND_POSITION = 26f;
      private const float ENDING_SOUND_POSITION = 0f;
        private const float SOUND_POSITION_STEP = -0.4f;

        /// <summary>
        /// Sides whose gathering has finished as logged, done or cancelled; compared with
        /// _sidesToCalibrate to decide when the whole run ends.
        /// </summary>
        private SideHelper _trackCalibratedSides;
        private SideHelper _sidesToCalibrate;
        /// <summary>
        /// Requested sides whose results found a position for _averageInputLevel; attached to the
        /// final result.
        /// </summary>
        private SideHelper _calibratedSides;
        /// <summary>
        /// Null until StartCalibration runs, which lets Cancel ignore calls that arrive before the
        /// process has started.
        /// </summary>
        private SideHelper _cancelledSide;

        public SpeechMappingCalibrationCoordinator(ISpeechMappingSoundEnvironment speechMappingSoundEnvironment, RealTimeManager realTimeManager, FittingModel model, int averageInputLevelFromPreferences, SideHelper sidesToCalibrate)
        {
            _speechMappingSoundEnvironment = speechMappingSoundEnvironment;
            _realTimeManager = realTimeManager;
            _model = model;
            _sidesToCalibrate = sidesToCalibrate;

            // Seeding both sides with NaN keeps the dictionary indexer in the tick path from
            // missing a key before real-time data arrives.
            _lastInputLevels.Add(Side.Left, double.NaN);
            _lastInputLevels.Add(Side.Right, double.NaN);

            _averageInputLevel = averageInputLevelFromPreferences;

        }

        /// <summary>
        /// Cancels calibration by side.
        /// IF the cancel was initiated by ALL the sides that are supposed to calibrate - this method will:
        /// - stop the calibration process
        /// - cause the parent form to close.
        /// </summary>
        /// <param name="side"></param>
        public void Cancel(Side side)
        {   // From running offline mode, we enter here on initialization - before Cancel is called by the form.
            if (_cancelledSide == null)  
                return;

            if (side != Side.Right && side != Side.Left)
               throw new Exception("SpeechMappingSoundMediator -- Unable to cancel -- invalid side");

            _cancelledSide.Add(side);

            // Putting the side in Cancelled makes its next gather write the log file and report
            // Logged.
            this._coordinators[side].SetGatherCompleteState(GatherState.Cancelled);

            // Only when the cancelled sides match every requested side does the whole run stop; a
            // partial cancel only reports status while the other side keeps gathering.
            if (_cancelledSide.Side == _sidesToCalibrate.Side) 
            {
                // StopProcess disposes the timer first, so the status built next takes the
                // WaitForSecondsToElapse branch that does not read _timer.
                StopProcess();
                // removing _realTimeManager event handler
                // Stopping the timer
                OnCalibrationStatusChanged(side, CalibrationProgressMode.Cancelled);
                OnCalibrationTerminated();
            }
            else
                OnCalibrationStatusChanged(side, CalibrationProgressMode.Cancelled);
        }

        /// <summary>
        /// Set the distance in the test playback environment which allows the test playback to play the wave file at a reasonable distance.
        /// </summary>
        public void SetTestPlaybackSoundDistance(Side side)
        {
            // Reads the level-to-position map an earlier calibration saved to the model, and
            // throws if it has no usable entry for _averageInputLevel.
            Dictionary<int, float> levelToPositionMap = LoadInputLevelToSoundPositionMap(side);

            if (!levelToPositionMap.ContainsKey(_averageInputLevel) || float.IsNaN(levelToPositionMap[_averageInputLevel]))
                throw new Exception("Cannot set the test playback sound distance because there was an invalid calibration");
            _speechMappingSoundEnvironment.SetSoundDistance(levelToPositionMap[_averageInputLevel], false);
        }


        public void StartProcess()
        {
            // Does nothing while a timer is already running.
            StartDistanceTimer();
        }


        public void StopProcess()
        {
            _speechMappingSoundEnvironment.Stop();
            StopDistanceTimer();
            // StopDistanceTimer resets the indices only when a timer existed, so this call also
            // covers the case where it was already null.
            StopCalibration();
        }

        public event EventHandler<CalibrationStatus> CalibrationStatusChanged;
        public event EventHandler<CalibrationStatus> GatherCalibrationDataComplete;
        public event EventHandler CalibrationTerminated;

        /// <summary>
        /// Keep track of which side last collected level data.
        /// Cases happen like RightDeviceCollecting ==> RightDeviceCollecting ==> LeftDeviceCollecting....
        /// This means we don't know if we are collecting for left side or right right is collecting twice in a row
        /// this method keeps track of - the last collected. 
        /// So when we see a collection coming in the second time - we set this up incorrectly to collect for the 
        /// opposite side.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="inputLevel"></param>
        private void LogLastInputLevel(Side side, double inputLevel)
        {
            SetLastInputLevelCollectedSide(side);
            _lastInputLevels[side] = inputLevel;
        }

        /// <summary>
        /// Merges the new side into _lastCollectedSide: Left after Right, or Right after Left,
        /// becomes Both, and Both is never left again in this class. For example, Right, Right,
        /// Left gives Right, Right, Both. Any side other than Left or Right throws.
        /// </summary>
        private void SetLastInputLevelCollectedSide(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    switch (_lastCollectedSide)
                    {
                        case Side.Both:
                            break;
                        case Side.Right:
                            _lastCollectedSide = Side.Both;
                            break;
                        default:
                            _lastCollectedSide = Side.Left;
                            break;
                    }
                    break;
                case Side.Right:
                    switch (_lastCollectedSide)
                    {
                        case Side.Both:
                            break;
                        case Side.Left:
                            _lastCollectedSide = Side.Both;
                            break;
                        default:
                            _lastCollectedSide = Side.Right;
                            break;
                    }
                    break;
                default:
                    throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid side fed to SetLastInputLevelCollectedSide {0}", side));
            }
        }

        /// <summary>
        /// This is a new addition, but the the list of sounds that will be calibrated are no longer at sound increments of 1.
        /// </summary>
        private void InitializePositions()
        {
            // Builds distances from 26 down toward 0 in steps of 0.4. Once a value is at or below
            // 10, an extra point 0.2 below the previous one is inserted first, so the points there
            // are 0.2 apart; float accumulation makes the exact values approximate.
            float previousPosition = float.NaN;
            for (float i = STARTING_SOUND_POSITION; i >= 0; i += SOUND_POSITION_STEP)
            {
                if (i <= 10 && !float.IsNaN(previousPosition))
                    this._positions.Add(previousPosition + (float)-0.2);
                this._positions.Add(i);
                previousPosition = i;
            }
        }

        /// <summary>
        /// Passes the current position, or the last one once the index has run past the end. The
        /// flag is true only for the sample taken at index _samplesPerScale at the first position.
        /// </summary>
        private GatherState GatherCalibrationData(Side side, double inputLevelDBSPL, int targetInputLevel)
        {
            if (this._positionIndex < this._positions.Count)
                return this._coordinators[side].GatherCalibrationData(inputLevelDBSPL, targetInputLevel, this._positions[this._positionIndex], this._positionIndex == 0 && this._sampleIndex == this._samplesPerScale);
            else if (this._positions.Count > 0)
                return this._coordinators[side].GatherCalibrationData(inputLevelDBSPL, targetInputLevel, this._positions[this._positions.Count - 1], false);
            else
                throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Looking for position index {0}. End of positions array is at {1}", this._positionIndex, this._positions[this._positions.Count - 1]));
        }

        private Dictionary<int, float> LoadInputLevelToSoundPositionMap(Side side)
        {
            return _model.GetSpeechMappingSoundCalibrationData(side);
        }

        private void StopCalibration()
        {
            this._sampleIndex = 0;
            this._positionIndex = 0;
        }

        private void StartCalibration()
        {
            // A fresh SideHelper clears earlier cancels and makes Cancel effective from this point
            // on.
            _cancelledSide = new SideHelper();

            if (_positions == null || _positions.Count == 0)
                InitializePositions();

            _sampleIndex = 0;
            _positionIndex = 0;
            _trackCalibratedSides = null;
            _trackCalibratedSides = new SideHelper();
            _calibratedSides = null;
            _calibratedSides = new SideHelper();
            // Both sides' coordinators are recreated on every start, so each run begins with empty
            // results; both are created even if only one side is requested.
            _coordinators.Clear();
            // Places the sound at the first position before any tick runs.
            _speechMappingSoundEnvironment.SetSoundDistance(this._positions[0], true);
            _coordinators.Add(Side.Right, new SpeechMappingCalibrationSideCoordinator(Side.Right, _model, _inputLevels));
            _coordinators.Add(Side.Left, new SpeechMappingCalibrationSideCoordinator(Side.Left, _model, _inputLevels));


        }

        private void StartDistanceTimer()
        {
            if (_timer == null)
            {
                // StartCalibration must finish before the tick handler is attached, so the first
                // tick finds positions and coordinators in place.
                StartCalibration();
                _realTimeManager.RealTimeDataAvailable += RealTimeManager_RealTimeDataAvailable;
                _timerTickCount = 0;
                _timer = new Timer();
                _timer.Interval = _sampleDelay;
                _timer.Start();
                _timer.Tick += _timer_Tick;
            }
        }

        /// <summary>
        /// Dictionary lookup, so this throws if StartProcess has not yet created the coordinators.
        /// </summary>
        public SpeechMappingCalibrationResult GetLastCalibrationResult(Side side)
        {
            return _coordinators[side].CalibrationResult;
        }

        private void StopDistanceTimer()
        {
            if (_timer != null)
            {
                _timerTickCount = 0;
                StopCalibration();
                _realTimeManager.RealTimeDataAvailable -= RealTimeManager_RealTimeDataAvailable;
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// True once ticks times interval exceeds the given seconds. For example, 2 s at 150 ms is
        /// passed on the 14th tick (2100 ms) but not on the 13th (1950 ms). It is also true when no
        /// timer exists.
        /// </summary>
        private bool WaitForSecondsToElapse(int seconds)
        {
            if (_timer == null)
                return true;
            if (_timerTickCount * _timer.Interval > seconds * 1000)
                return true;
            return false;
        }

        /// <summary>
        /// Gathers one sample for the side and reports progress; Cancelled, Logged and Done all
        /// pass the side's result on to the completion handler. The side coordinator keeps
        /// answering Logged once finished, so this repeats on each tick until every requested side
        /// has finished.
        /// </summary>
        private void GatherCalibrationDataPerSide(Side side)
        {
            GatherState gatherState = GatherCalibrationData(side, _lastInputLevels[side], _averageInputLevel);
           
            OnCalibrationStatusChanged(side);
            
            switch (gatherState)
            {
                case GatherState.Cancelled:  // fall through 
                case GatherState.Logged:     // the result gets logged in the result object, so we can treat the fall through as valid
                case GatherState.Done: // valid fall through
                    OnGatherCalibrationDataComplete(side, GetCalibrationResult(side));
                    break;
                case GatherState.InProgress: // fall through
                    // Do nothing
                    break;
                default:
                    throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unhandled GatherState {0} for side {0}", gatherState, side));

            }
        }

        private SpeechMappingCalibrationResult GetCalibrationResult(Side side)
        {
            return this._coordinators[side].CalibrationResult;
        }

        private void SetGatherCompleteState(Side side, GatherState gatherState)
        {
            this._coordinators[side].SetGatherCompleteState(gatherState);
        }

        /// <summary>
        /// Builds a progress snapshot for the side. Elapsed wait is reported as the full initial
        /// wait once it is over or the timer is gone; otherwise it is ticks times interval in whole
        /// seconds, so 10 ticks gives 1500 / 1000 = 1. The last gathered average is NaN for a side
        /// with no coordinator, such as Side.None.
        /// </summary>
        private void OnCalibrationStatusChanged(Side side, CalibrationProgressMode calibrationProgressMode)
        {
            // NOTE:  The periods here represent a "soft clone" of the object.  I really only want to pass the 'non' side specific details.
            if (CalibrationStatusChanged != null)
                CalibrationStatusChanged(null,
                                         new CalibrationStatus(
                                                 side,
                                                 new SpeechMappingCalibrationProgressResult(
                                                         side,
                                                         calibrationProgressMode,
                                                         this._positionIndex,
                                                         this._positions.Count,
                                                         this._sampleIndex,
                                                         this._samplesPerScale,
                                                         this._initialSecondsToElapse,
                                                    // NOTE:  If any of the classes using this, use the 'initial' time - then _timerTickCount 
                                                    // will be relatively low - so multiply it out instead because we are over the 'watch' threshold.
                                                         this.WaitForSecondsToElapse(this._initialSecondsToElapse) ? this._initialSecondsToElapse : (this._timerTickCount * this._timer.Interval) / 1000, // TickCount * ClockRate = Milliseconds - so convert to seconds
                                                          this._sampleDelay,
                                                         this._averageInputLevel,
                                                         (this._coordinators.ContainsKey(side)) ? this._coordinators[side].CalibrationResult.LastGatheredAverageInputLevel : double.NaN
                                                    )
                                             )
                                         );
        }

        private void OnCalibrationStatusChanged(Side side)
        {
            // Reports InitialWait until the initial delay has passed, and InProgress after it.
            if (this.WaitForSecondsToElapse(this._initialSecondsToElapse))
            {
                OnCalibrationStatusChanged(side, CalibrationProgressMode.InProgress);
            }
            else
                OnCalibrationStatusChanged(side, CalibrationProgressMode.InitialWait);
        }

        private void OnCalibrationTerminated()
        {
            if (CalibrationTerminated != null)
                CalibrationTerminated(this, EventArgs.Empty);
        }

        /// <summary>
        /// Marks the side finished. When every requested side has finished, this stops the timer
        /// and the sound, and lists the requested sides whose discovered levels include
        /// _averageInputLevel. It attaches that list to the result of the side that finished last
        /// and raises GatherCalibrationDataComplete with it.
        /// </summary>
        private void OnGatherCalibrationDataComplete(Side side, SpeechMappingCalibrationResult result)
        {
            _trackCalibratedSides.Add(side);
            
            if (AreAllSupportedSidesCalibrationComplete)
            {
                this.StopDistanceTimer();
                this._speechMappingSoundEnvironment.Stop();

                // track which sides did a good job of calibrating (first come first edit here) - probably redundant
                foreach (var sideToCheck in _sidesToCalibrate.SingleSideIterator.Reverse())
                {
                    SpeechMappingCalibrationResult resultLevel = GetLastCalibrationResult(sideToCheck);
                    if (resultLevel.GetDiscoveredInputLevels().Contains(_averageInputLevel))
                        _calibratedSides.Add(sideToCheck);
                }

                // track which sides did a good job of calibrating (first come first edit here) - probably redundant
                result.CalibratedSides = _calibratedSides;
                if (GatherCalibrationDataComplete != null)
                    GatherCalibrationDataComplete(this, new CalibrationStatus(side, result));
            }
        }

        /// <summary>
        /// True when every single side in _sidesToCalibrate has finished, and also true if there
        /// are none; the reverse order does not change the outcome.
        /// </summary>
        private bool AreAllSupportedSidesCalibrationComplete
        {
            get
            {
                foreach (var side in _sidesToCalibrate.SingleSideIterator.Reverse())
                {
                    if (!_trackCalibratedSides.IsSideIncluded(side))
                        return false;
                }
                return true;
            }
        }

        private void RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
        {
            // Only caches the level and merges the side; the next tick gathers it.
            LogLastInputLevel(e.Side, e.Data.InputLevelInDbSpl);
        }

        /// <summary>
        /// Before the initial wait passes, each tick only sends an InitialWait status for
        /// Side.None. After that, one sample is gathered for the sides in _lastCollectedSide; any
        /// other value of it gathers nothing on that tick.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            if (_positions == null || _positions.Count == 0)
                InitializePositions();

            // This holds during the initial wait and on the first gathering tick. After a position
            // change the index is reset to 0 and incremented in the same tick, so later positions
            // are placed by the else branch below.
            if (_sampleIndex == 0)
            {
                _speechMappingSoundEnvironment.SetSoundDistance(this._positions[this._positionIndex], false);
            }

            _timerTickCount++;

            // NOTE:  Wait for the amount of seconds required
            if (this.WaitForSecondsToElapse(this._initialSecondsToElapse))
            {
                switch (_lastCollectedSide)
                {
                    case Side.Left:
                        this.GatherCalibrationDataPerSide(Side.Left);
                        break;
                    case Side.Right:
                        this.GatherCalibrationDataPerSide(Side.Right);
                        break;
                    case Side.Both:
                        this.GatherCalibrationDataPerSide(Side.Left);
                        this.GatherCalibrationDataPerSide(Side.Right);
                        break;
                }

                // The sample index runs from 0 to 8 at the first position, giving nine samples,
                // and from 1 to 8 at later ones, giving eight, because it restarts at 0 and is
                // incremented straight after.
                if (_sampleIndex == _samplesPerScale)
                {
                    _positionIndex++;
                    _sampleIndex = 0; // start over
                    // Past the last position, the gathering sides are marked Done. The timer keeps
                    // running, and GatherCalibrationData reuses the last position until the next
                    // gather reports completion.
                    if (_positionIndex >= _positions.Count)
                        switch (_lastCollectedSide)
                        {
                            case Side.Right:
                                this.SetGatherCompleteState(Side.Right, GatherState.Done);
                                break;
                            case Side.Left:
                                this.SetGatherCompleteState(Side.Left, GatherState.Done);
                                break;
                            case Side.Both:
                                this.SetGatherCompleteState(Side.Right, GatherState.Done);
                                this.SetGatherCompleteState(Side.Left, GatherState.Done);
                                break;
                        }
                    else
                        this._speechMappingSoundEnvironment.SetSoundDistance(this._positions[this._positionIndex], false);
                }


                _sampleIndex++;
            }
            else
            {
                // NOTE:  We always start with an Initial Delay - So this form almost always gets populated with this call
                //        The first call gets the form ready to show delay - and that's all it does - for the initial delay
                OnCalibrationStatusChanged(Side.None);
            }
        }

    }
}
