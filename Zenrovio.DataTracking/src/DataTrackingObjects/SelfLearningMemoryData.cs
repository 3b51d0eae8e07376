/*
 * Holds self-learning flags and a list of doubles for each side, left and right.
 */
using System.Collections.Generic;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class SelfLearningMemoryData
    {
        public bool SelfLearningEnabled;
        public bool SelfLearningOccurred;
        public List<double> SelfLearningLeft; 
        public List<double> SelfLearningRight;

        /// <summary>
        /// The flags keep their default of false. Both lists are created here, so callers can add
        /// values without checking for null first.
        /// </summary>
        public SelfLearningMemoryData()
        {
            SelfLearningLeft = new List<double>();
            SelfLearningRight = new List<double>();
        }
    }
}
