/*
 * Finds, by bisection, the listener distance at which the measured input level matches a target
 * level for one side. The calibration process feeds each real time reading into
 * SetLastRealTimeInputLevelInDbSpl and calls Update on every timer tick. Readings are filed under
 * the current sound field position, except while DoVolumeLevelWait is set. After a window of
 * ticks, Update averages the readings at that position, halves the search range and sets
 * DoVolumeLevelWait, which the caller clears after its settling delay. The visitor finishes by
 * setting EndProcess, with InvalidCalibration telling failure from success.
 */
using System.Collections.Generic;
using System.Globalization;
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.Main.SpeechMapping.CalibrationProcess
{
    /// <summary>
    /// Binary search calibration visitor
    /// </summary>
    internal class BinarySearchCalibrationVisitor : CalibrationVisitor
    {
        Random random = new Random();
        /// <summary>
        /// The original bounds are kept unchanged so Update can tell when the search has collapsed
        /// onto either end of the range.
        /// </summary>
        private float _initialEndingSoundPosition;
        private float _initialStartingSoundPosition;
        private float _startingSoundPosition;
        private float _endingSoundPosition;
        /// <summary>
        /// Counts Update calls since the last evaluation; an evaluation runs when this reaches
        /// _samplesPerScale.
        /// </summary>
        private int _sampleIndex;
        private int _samplesPerScale = 8;
        private const int MAX_BINARY_SEARCH_ITERATIONS = 30;
        /// <summary>
        /// Largest difference, in the same units as the target level, between the averaged reading
        /// and the target that still counts as a match.
        /// </summary>
        private const float DISCOVERY_INPUT_LEVEL_TOLERANCE = 0.38f;
        /// <summary>
        /// Distance from an initial bound within which the search is treated as having run off the
        /// usable range.
        /// </summary>
        private const float EXTREME_BINARY_SEARCH_TOLERANCE = 0.10f;
        /// <summary>
        /// Number of evaluations in a row with no usable average before the calibration is
        /// abandoned as invalid.
        /// </summary>
        private const int MAX_BAD_RTD_FEED_VALUE_RETRIEVALS = 10;

        /// <summary>
        /// Maps side to position to every reading taken there; positions are exact float keys, so
        /// lookups must use the same value that was stored.
        /// </summary>
        private Dictionary<Side, Dictionary<float, List<double>>> _gatheredInputLevelData = new Dictionary<Side, Dictionary<float, List<double>>>(2);
        private Dictionary<Side, double> _lastLoggedInputLevels = new Dictionary<Side, double>(2);
        private double _lastRealTimeInputLevelInDbSpl;
        private int _binarySearchCount;
        /// <summary>
        /// Reset to zero by every evaluation that produces an average, so only consecutive failures
        /// count.
        /// </summary>
        private int _numberOfBadSampleVolumes;

        /// <summary>
        /// Constructor
        /// </summary>
        public BinarySearchCalibrationVisitor(Side sideToCalibrate, int targetInputLevel, float startingSoundPosition, float endingSoundPosition, FittingModel model)
            : base(sideToCalibrate, model)
        {
            _targetInputLevel = targetInputLevel;

            // Only the calibrated side gets an entry, so averages requested for any other side log
            // an error and return NaN.
            _gatheredInputLevelData.Add(sideToCalibrate, new Dictionary<float, List<double>>());

            // The bounds are sorted so either argument order works; the caller's 28 and 0 give a
            // start of 0 and an end of 28.
            float greaterNumber = Math.Max(startingSoundPosition, endingSoundPosition);
            float lesserNumber = Math.Min(startingSoundPosition, endingSoundPosition);

            _endingSoundPosition = greaterNumber;
            _startingSoundPosition = lesserNumber;
            _initialEndingSoundPosition = greaterNumber;
            _initialStartingSoundPosition = lesserNumber;

            // Places the first sample position at the midpoint, 14 for the range 0 to 28.
            UpdateBinarySearchBounds();
        }

        /// <summary>
        /// Updates the binary search bounds using the starting position and ending position
        /// </summary>
        private void UpdateBinarySearchBounds()
        {
            // Midpoint of the current range; for a start of 14 and an end of 28 this gives 21.
            _currentSoundFieldPosition = _startingSoundPosition + ((_endingSoundPosition - _startingSoundPosition) / 2.0f);
        }

        /// <summary>
        /// Gets the starting sound position.
        /// </summary>
        public float StartingSoundPosition
        {
            get
            {
                return _startingSoundPosition;
            }
        }

        /// <summary>
        /// Gets the ending sound position.
        /// </summary>
        public float EndingSoundPosition
        {
            get
            {
                return _endingSoundPosition;
            }
        }

        /// <summary>
        /// Gets or sets the last real time input level.
        /// </summary>
        public double LastRealTimeInputLevelInDbSpl
        {
            get
            {
                return _lastRealTimeInputLevelInDbSpl;
            }
            set
            {
                _lastRealTimeInputLevelInDbSpl = value;
            }
        }

        /// <summary>
        /// Updates the visitor
        /// </summary>
        public override void Update()
        {
            // Nothing is counted before the initial delay or during the settle wait, so each
            // window only spans ticks that can gather readings.
            if (!InitialDelayElapsed || DoVolumeLevelWait) return;
            if (_sampleIndex == _samplesPerScale)
            {
                // After this reset, the increment at the end of the method leaves the index at 1.
                // Later windows therefore take eight calls, while the first takes nine.
                _sampleIndex = 0;

                //Finished mini sample and position movement, binary search adjust
                _binarySearchCount++;

                // Any readings collected since the position was set count toward the average,
                // whatever window they arrived in.
                double detectedInputLevel = GetAverageGatheredInputLevel(SideToCalibrate, _currentSoundFieldPosition);

                // NaN means no readings exist yet for this position. The position is kept and no
                // wait is started, so the next window retries at the same place. The search count
                // was still incremented above.
                if (double.IsNaN(detectedInputLevel))
                {
                    _sampleIndex = 0;
                    _numberOfBadSampleVolumes++;

                    //Try to get a valid average gathered input level
                    if (_numberOfBadSampleVolumes >= MAX_BAD_RTD_FEED_VALUE_RETRIEVALS)
                    {
                        WriteLogFile(_sideToCalibrate, _gatheredInputLevelData);
                        InvalidCalibration = true;
                        EndProcess = true;
                    }
                }
                else if (Math.Abs(_initialStartingSoundPosition - _currentSoundFieldPosition) <= EXTREME_BINARY_SEARCH_TOLERANCE
                    || Math.Abs(_initialEndingSoundPosition - _currentSoundFieldPosition) <= EXTREME_BINARY_SEARCH_TOLERANCE)
                {
                    _numberOfBadSampleVolumes = 0;
                    WriteLogFile(_sideToCalibrate, _gatheredInputLevelData);
                    InvalidCalibration = true;
                    EndProcess = true;
                }
                else if (Math.Abs(detectedInputLevel - TargetInputLevel) <= DISCOVERY_INPUT_LEVEL_TOLERANCE)
                {
                    _numberOfBadSampleVolumes = 0;
                    WriteLogFile(_sideToCalibrate, _gatheredInputLevelData);
                    InvalidCalibration = false;
                    EndProcess = true;
                }
                else if (_binarySearchCount >= MAX_BINARY_SEARCH_ITERATIONS)
                {
                    _numberOfBadSampleVolumes = 0;
                    WriteLogFile(_sideToCalibrate, _gatheredInputLevelData);
                    InvalidCalibration = true;
                    EndProcess = true;
                }
                else
                {
                    _numberOfBadSampleVolumes = 0;

                    //Adjust Search and Go
                    if (detectedInputLevel > _targetInputLevel)
                    {
                        _startingSoundPosition = _currentSoundFieldPosition;
                    }
                    else
                    {
                        _endingSoundPosition = _currentSoundFieldPosition;
                    }
                    UpdateBinarySearchBounds();

                    // Starts the settle wait, which blocks both sampling and Update until the
                    // caller clears it after its fixed delay.
                    DoVolumeLevelWait = true;
                }
            }
            _sampleIndex++;
        }

        private double GetAverageGatheredInputLevel(Side side, float soundFieldPosition)
        {
            double returnValue = 0;

            if (!_gatheredInputLevelData.ContainsKey(side))
            {
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "Invalid side in GetAverageGatheredInputLevel: {0}", side));
                return double.NaN;
            }

            if (!_gatheredInputLevelData[side].ContainsKey(soundFieldPosition))
            {
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "Invalid sound field position in GetAverageGatheredInputLevel: {0} {1}", side, soundFieldPosition));
                return double.NaN;
            }

            foreach (double value in _gatheredInputLevelData[side][soundFieldPosition])
            {
                returnValue += value;
            }

            return returnValue / _gatheredInputLevelData[side][soundFieldPosition].Count;
        }

        /// <summary>
        /// Sets the last real time input level in DB SPL.
        /// </summary>
        public override void SetLastRealTimeInputLevelInDbSpl(Side side, double inputLevelInDbSpl)
        {
            // Readings are ignored entirely before the initial delay, including the last-value
            // record for each side.
            if (!InitialDelayElapsed) return;

            //Keep track of last input level for this side
            double temp;
            if (!_lastLoggedInputLevels.TryGetValue(side, out temp))
            {
                _lastLoggedInputLevels.Add(side, inputLevelInDbSpl);
            }
            else
            {
                _lastLoggedInputLevels[side] = inputLevelInDbSpl;
            }

            //Keep track of all for the side we are testing right now
            if (side == SideToCalibrate && !DoVolumeLevelWait)
            {
                // Samples go to whatever position is current, except during the settle wait
                // after a move, so averages only include readings taken after the sound has
                // settled.
                if (!_gatheredInputLevelData[side].ContainsKey(_currentSoundFieldPosition))
                {
                    _gatheredInputLevelData[side].Add(_currentSoundFieldPosition, new List<double>(0));
                }
                _gatheredInputLevelData[side][_currentSoundFieldPosition].Add(inputLevelInDbSpl);
            }
        }

        /// <summary>
        /// Get the double value always fed from the real time display manager on each push
        /// </summary>
        /// <param name="side">current side</param>
        public double GetLastRealTimeInputLevelInDbSpl(Side side)
        {
            // The dictionary indexer throws if no reading has arrived yet for this side since the
            // initial delay elapsed.
            return _lastLoggedInputLevels[side];
        }
    }
}
