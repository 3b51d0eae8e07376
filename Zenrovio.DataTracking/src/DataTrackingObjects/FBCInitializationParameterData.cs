/*
 * Serializable record of FBC initialization for both sides. It holds each side's serialized
 * instrument data, its initialized state before and after, the side itself, and each side's memory
 * environment names.
 */
using System.Collections.Generic;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    [System.Serializable]
    public class FBCInitializationParameterData
    {
        public FBCInitializationParameterData()
        {
        }

        public string LeftInstrumentSerializedData;
        public string RightInstrumentSerializedData;
        public string LeftFBCInitializedState_Before { get; set; }
        public string LeftFBCInitializedState_After { get; set; }
        public string RightFBCInitializedState_After { get; set; }
        public string RightFBCInitializedState_Before { get; set; }
        public string Side;
        public List<string> LeftMemoryEnvironments;
        public List<string> RightMemoryEnvironments;
    }
}
