using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Holds one side's samples keyed by sound position and derives, per target level, the position
    /// where the level first exceeds it.
    /// </summary>
    internal class SpeechMappingCalibrationResult
    {
        private SideHelper _calibratedSides;
        private FittingModel _model;
        private Side _side;
        private int[] _inputLevels;

        /// <summary>
        /// Keys are float positions widened to double; lookups pass floats, which widen to the same
        /// value.
        /// </summary>
        private Dictionary<double, LevelData> _scaleToLevelData = new Dictionary<double, LevelData>();
        private float _cachedPosition = float.NaN;
        
        public SpeechMappingCalibrationResult(Side side, int[] inputLevels, FittingModel model)
        {
            _side = side;
            _inputLevels = inputLevels;
            _model = model;
        }

        public SideHelper CalibratedSides
        {
            get { return _calibratedSides; }
            set { _calibratedSides = value; }
        }

        public List<int> GetDiscoveredInputLevels()
        {
            List<int> calibratedLevels = new List<int>(4);

            DiscoveredInputLevelsReason reason;
            Dictionary<int, float> levelsDictionary = CalculateDiscoveredInputLevels(out reason);
            foreach (int level in levelsDictionary.Keys)
            {
                float value;
                if (levelsDictionary.TryGetValue(level, out value))
                {
                    if(!float.IsNaN(value))
                        calibratedLevels.Add(level);
                }
            }
            return calibratedLevels;
        }

        public Dictionary<int, float> CalculateDiscoveredInputLevels(out DiscoveredInputLevelsReason reason)
        {
            // Every target level is present; those never crossed stay NaN.
            Dictionary<int, float> returnDictionary = new Dictionary<int, float>(_inputLevels.Length);
            // To be polite, return some default values....
            foreach (int level in _inputLevels)
                returnDictionary.Add(level, float.NaN);


            // Preparing the data for processing

            // Get positions from dictionary
            List<double> positions = new List<double>(20);

            //1st pass

            foreach (var position in _scaleToLevelData.Keys)
                positions.Add(position);

            // Maybe not needed, but, given a chaotic data structure, we
            // sort the key values here, so we are guaranteed of (preparing) 
            // the data properly.  The naming convention is to revert: Static values have a larger dB SPL (in general).
            // Downfields don't rely on the direction of the sort, just assumes ascending order.
            positions.Sort();
            // Descending order means far to near, so levels are expected to rise along the list.
            positions.Reverse();


            // Validate the data is monotonic
            // 2nd Pass
            int invalidCount = 0;

            double previousValue = double.MinValue;
            int i = 0;
            foreach (double position in positions)
            {
                 // The next nearer position's average, or the current one at the end of the list.
                 double followAverageLevel = (i + 1 < positions.Count) ? _scaleToLevelData[positions[i + 1]].AverageLevel : _scaleToLevelData[positions[i]].AverageLevel;

                if (_scaleToLevelData[position].AverageLevel >= previousValue)
                {
                    // valid data continue as normal
                    previousValue = _scaleToLevelData[position].AverageLevel;
                }
                else
                {
                    // invalid data
                    invalidCount++;
                    // More than 70% of points falling below the running maximum discards
                    // everything; e.g. with 10 points the 8th fall returns all NaN.
                    if (invalidCount > (_scaleToLevelData.Count * .7))
                    {
                        // If invalid data points to more than 70% of the collected points - need to discard the entire data lot because the entire
                        // data picture is causing a bogus final result
                        reason = DiscoveredInputLevelsReason.NonLinearProgression;
                        return returnDictionary;
                    }

                    // If data is processed / interpolated everywhere except the last point - the spikes at the end are the result of gathering 
                    // a callibration input level that was never captured in any of the individual scales.

                    // Here we are running the filtering function to smooth the data - but for the problem data point (invalid input) we use an 
                    // an average of the range where invalid was discovered instead of taking the lowest valid average input level for the invalid data level.

                    if (followAverageLevel >= previousValue)
                        _scaleToLevelData[position].SetAverageLevelOverride(previousValue + ((followAverageLevel - previousValue) / 2));
                    else
                        _scaleToLevelData[position].SetAverageLevelOverride(previousValue);
                }

                i++;
            }

            // Preparing the data for processing - cleaning the data
            // 3rd Pass

            for (int j = 1; j < positions.Count; j++)
            {
                double currentPosition = positions[j];
                double previousPosition = positions[j - 1];

                foreach (var inputLevel in _inputLevels)
                {
                    // A level is found where it is first exceeded going nearer; a later crossing
                    // of the same level overwrites an earlier one.
                    if (_scaleToLevelData[currentPosition].AverageLevel > inputLevel && _scaleToLevelData[previousPosition].AverageLevel <= inputLevel)
                    {
                            returnDictionary[inputLevel] = (float)_scaleToLevelData[currentPosition].Position;
                    }
                }
            }
            
            reason = DiscoveredInputLevelsReason.ValidDiscovery;
            return returnDictionary;
        }

        /// <summary>
        /// reports the last gathered average input level that corresponds to the last position (aka sound "distance" in Feet)
        /// It uses that "cachedPosition" and does a lookup in the _scaleToLevelData dictionary.
        /// We need an "average input level" to progress the SpeechMappingLikelyCalibrationValueEventArgs.AverageLikelyCalibrationValues 
        /// (so the user is not just staring at some bouncing meters - there is actually data being loaded as it progresses) as the process is going along...
        /// </summary>
        public double LastGatheredAverageInputLevel
        {
            get
            {
                // Comparing with NaN via != is always true, so only the key lookup decides.
                if(_cachedPosition != float.NaN && _scaleToLevelData.ContainsKey(_cachedPosition))
                    return _scaleToLevelData[_cachedPosition].AverageLevel;
                return double.NaN;
            }
        }

        public LevelData Log(float position, double inputLevelDBSPL, int targetInputLevel)
        {
            // Remembered for LastGatheredInputLevel, which reports this position's running
            // average.
            this._cachedPosition = position;
            LevelData levelData;
            if (!_scaleToLevelData.TryGetValue(position, out levelData))
            {
                levelData = new LevelData();
                levelData.Position = position;
                _scaleToLevelData.Add(position, levelData);
            }
            PopulateLevelData(ref levelData, inputLevelDBSPL);
            return levelData;
        }

        public void WriteLogFile()
        {
            if (_scaleToLevelData == null)
                return;

            StringBuilder csvBuilder = new StringBuilder();
            csvBuilder.Append("SoundPosition,MinLevel,MaxLevel,AverageLevel,");

            // Append headers - the the "1" 2" "3" etc -- identifies the nth value that was recorded per P value
            double smallestKey = double.MaxValue;
            // Header columns come from the nearest position's sample count, so rows with more
            // samples run past the header.
            foreach (var position in _scaleToLevelData.Keys)
                if (position < smallestKey)
                    smallestKey = position;

            if (_scaleToLevelData.ContainsKey(smallestKey))
            {
                for (int i = 1; i <= _scaleToLevelData[smallestKey].AllRecordedLevelsInSequence.Count; i++)
                {
                    csvBuilder.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "P{0},", i));
                }
            }
            csvBuilder.Append("\r\n");

            foreach (LevelData data in _scaleToLevelData.Values)
            {
                // log a lot of trace in case there is an issue               
               
                    BasicLogManager.GetLogger(this.GetType()).Debug(string.Format(CultureInfo.InvariantCulture, "^%^% LevelData -  Position:{0} - Min:{1} - Max:{2}",
                                                                                                  data.Position,
                                                                                                  data.MinLevel,
                                                                                                  data.MaxLevel));
                    csvBuilder.Append(data.Position);
                    csvBuilder.Append(",");

                    csvBuilder.Append(data.MinLevel);
                    csvBuilder.Append(",");

                    csvBuilder.Append(data.MaxLevel);
                    csvBuilder.Append(",");

                    csvBuilder.Append(data.AverageLevel);
                    csvBuilder.Append(",");
                    for (int i = 0; i < data.AllRecordedLevelsInSequence.Count; i++)
                    {
                        csvBuilder.Append(data.AllRecordedLevelsInSequence[i]);
                        csvBuilder.Append(",");
                    }
                    csvBuilder.Append("\r\n");
                
            }

            DiscoveredInputLevelsReason reason;
            Dictionary<int, float> likelyInputLevels = CalculateDiscoveredInputLevels(out reason);
            csvBuilder.Append("\r\n");
            csvBuilder.Append("TargetInputLevel,SoundPosition,");
            csvBuilder.Append("\r\n");

            foreach (var targetInputLevel in likelyInputLevels.Keys)
            {
                csvBuilder.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},\r\n", targetInputLevel, likelyInputLevels[targetInputLevel]));
            }

            // CreateNew with a fresh counter name keeps earlier dumps; e.g.
            // InputLevelRangeDataLeft0.csv exists, so the next is ...Left1.csv.
            FileStream fileStream = new FileStream(this.GetNextDumpPath(), FileMode.CreateNew, FileAccess.Write, FileShare.None);
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(csvBuilder.ToString());
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();


        }


        private string GetNextDumpPath()
        {
            int counter = 0;
            string filename = Path.Combine(AppSettings.LocalApplicationDataDirectory, string.Format(System.Globalization.CultureInfo.InvariantCulture, "InputLevelRangeData{0}{1}.csv", _side, counter));

            while (File.Exists(filename))
            {
                counter++;
                filename = Path.Combine(AppSettings.LocalApplicationDataDirectory, string.Format(System.Globalization.CultureInfo.InvariantCulture, "InputLevelRangeData{0}{1}.csv", _side, counter));
            }
            return filename;
        }


        private void PopulateLevelData(ref LevelData levelData, double inputLevelDBSPL)
        {


            if (levelData.MaxLevel <= inputLevelDBSPL)
                levelData.MaxLevel = inputLevelDBSPL;

            if (levelData.MinLevel > inputLevelDBSPL)
                levelData.MinLevel = inputLevelDBSPL;

            levelData.AddRecordedLevelToSequence(inputLevelDBSPL);
        }

        public void SaveToModel()
        {
            DiscoveredInputLevelsReason reason;
            // Overwrites the model's map with the derived values, including NaN for levels never
            // reached.
            Dictionary<int, float> calibrationValueDict = CalculateDiscoveredInputLevels(out reason);
            _model.SetSpeechMappingSoundCalibrationData(_side, calibrationValueDict);
        }

        /// <summary>
        /// Saves this side's derived data under another side's entry in the model.
        /// </summary>
        public void SaveToSpecificModelSide(Side side)
        {
            if (side != Side.Left && side != Side.Right)
                throw new System.Exception("Can only use SaveToSpecificModelSide to save to left or right");
            
            DiscoveredInputLevelsReason reason;
            Dictionary<int, float> calibrationValueDict = CalculateDiscoveredInputLevels(out reason);
            _model.SetSpeechMappingSoundCalibrationData(side, calibrationValueDict);
        }

    }
}
