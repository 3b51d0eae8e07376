using System.Collections.Generic;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// Class to be used to track what the Fitting Targets and En/Dis settings were Before changes.
    /// </summary>
    public struct TargetsData
    {
        /// <summary>
        /// Being a struct, copying it copies the curve references, not the lists themselves.
        /// </summary>
        public int MemoryIndex { get; set; }
        public SortedList<int, double> SoftCurve { get; set; }
        public SortedList<int, double> MidCurve { get; set; }
        public SortedList<int, double> LoudCurve { get; set; }
        public SortedList<int, double> MaxCurve { get; set; }
    }
}
