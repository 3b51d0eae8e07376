/*
 * Holds the samples logged at one sound position. The caller updates MaxLevel and MinLevel per
 * sample and appends each value to the sequence, and AverageLevel reports the mean of that
 * sequence unless an override has been set.
 */
using System.Collections.Generic;

namespace Zenrovio.Inspire.Main.SpeechMapping
{
    /// <summary>
    /// Provides level data for speech mapping sound settings.
    /// </summary>
    internal class LevelData
    {
        public float Position;
        /// <summary>
        /// These start at opposite extremes so the first sample passed in replaces both MaxLevel
        /// and MinLevel.
        /// </summary>
        public double MaxLevel = double.MinValue;
        public double MinLevel = double.MaxValue;
        
        public double AverageLevel
        {
            get
            {
                // NaN means no override; any other value wins over the computed mean.
                if (!double.IsNaN(this._averageLevelOverride))
                    return _averageLevelOverride;

                double sum = 0;
                foreach (double recordedLevel in AllRecordedLevelsInSequence)
                {
                    sum += recordedLevel;
                }
                // With no samples recorded this is 0/0, so NaN is returned.
                return sum / AllRecordedLevelsInSequence.Count;

            }
        }

        private List<double> _allRecordedLevelsInSequence = new List<double>(10);

        public List<double> AllRecordedLevelsInSequence
        {
            get
            {
                // Returns a new copy on each call, so callers cannot change the stored sequence.
                List<double> result = new List<double>(_allRecordedLevelsInSequence);
                return result;
            }
        }

        private double _averageLevelOverride = double.NaN;

        public void AddRecordedLevelToSequence(double recordedLevel)
        {
            this._allRecordedLevelsInSequence.Add(recordedLevel);
        }
        public void SetAverageLevelOverride(double averageLevelToOverride)
        {
           this._averageLevelOverride = averageLevelToOverride;
        }

       public void ResetAverageLevelOverride()
        {
             this._averageLevelOverride = double.NaN;
        }


    }
}
