using System.Linq;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Snapshot of timer progress used to show steps, initial delay and time remaining.
    /// </summary>
    internal class SpeechMappingCalibrationProgressResult
    {
        private Side _side;
        private int _millisecondsBetweenSteps;

        private int _initialWaitElapsed;    // in seconds
        private int _initialWaitTotal;      // in seconds

        private CalibrationProgressMode _progressMode;

        private int _currentSoundStep;
        private int _totalSoundSteps;

        private int _currentLevelGatherStep;
        private int _totalLevelGatherSteps;

        private int _targetInputLevel;
        /// <summary>
        /// reports an "average input level" from the last gathered data - per "sound position - aka the sound "distance" in Feet"
        /// This is used to progress the AverageLikelyCalibrationValues meter in the calibration GUI 
        /// - so the user is not just staring at some bouncing meters - there is actually data being loaded as it progresses) as the process is going along...
        /// </summary>
        private double _lastGatheredInputLevel;

        public SpeechMappingCalibrationProgressResult(Side side, CalibrationProgressMode progressMode, int currentSoundStep, int totalSoundSteps, int currentLevelGatherStep, int totalLevelGatherSteps, int initialWaitTotal, int initialWaitElapsed, int millisecondsBetweenSteps, int targetInputLevel, double lastGatheredInputLevel)
        {
            _side = side;
            _progressMode = progressMode;
            _currentSoundStep = currentSoundStep;
            _totalSoundSteps = totalSoundSteps;
            _currentLevelGatherStep = currentLevelGatherStep;
            _totalLevelGatherSteps = totalLevelGatherSteps;
            _initialWaitElapsed = initialWaitElapsed;
            _initialWaitTotal = initialWaitTotal;
            _millisecondsBetweenSteps = millisecondsBetweenSteps;
            _targetInputLevel = targetInputLevel;
            _lastGatheredInputLevel = lastGatheredInputLevel;
        }
        public Side Side
        {
            get { return _side; }
            set { _side = value; }
        }

        public int SecondsRemainingInLevelGatherStep
        {
            get {
                // E.g. 150 ms with 3 of 8 samples done: 150*5/1000 = 0 after integer division.
                return (_millisecondsBetweenSteps * (_totalLevelGatherSteps - _currentLevelGatherStep))/1000; // in seconds
            }
        }

        public int EstimatedSecondsRemaining
        {
            get
            {
                // Adds full positions still ahead; e.g. 150*8*10 positions/1000 = 12 s plus the
                // current position's remainder.
                return this.SecondsRemainingInLevelGatherStep + (((_millisecondsBetweenSteps * _totalLevelGatherSteps) * (_totalSoundSteps - _currentSoundStep))/1000);
            }
        }

        /// <summary>
        /// Seconds elapsed in the initial wait.
        /// NOTE:  The progress count will never go above initialWaitTotal - so if you need to know it - check against initialWaitTotal
        /// </summary>
        public int InitialWaitElapsed
        {
            get { return _initialWaitElapsed; }
            set { _initialWaitElapsed = value; }
        }

        /// <summary>
        /// in seconds
        /// </summary>
        public int InitialWaitTotal
        {
            get { return _initialWaitTotal; }
            set { _initialWaitTotal = value; }
        }

        public CalibrationProgressMode ProgressMode
        {
            get { return _progressMode; }
            set { _progressMode = value; }
        }

        public int CurrentSoundStep
        {
            get { return _currentSoundStep; }
            set { _currentSoundStep = value; }
        }

        public int TotalSoundSteps
        {
            get { return _totalSoundSteps; }
            set { _totalSoundSteps = value; }
        }

        public int CurrentLevelGatherStep
        {
            get { return _currentLevelGatherStep; }
            set { _currentLevelGatherStep = value; }
        }

        public int TotalLevelGatherSteps
        {
            get { return _totalLevelGatherSteps; }
            set { _totalLevelGatherSteps = value; }
        }

        public int TargetInputLevel
        {
            get { return _targetInputLevel; }
        }

        public double LastGatheredInputLevel
        {
            get { return _lastGatheredInputLevel; }
        }

    }
}
