/*
 * Records one sound space session: how much of the area was touched, how many pins were used,
 * whether a remote was used, and the chosen memory and point. Numbers start at 0, the flag at
 * false and the strings empty.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    ///   "Percent_Squares_Touched":100,"Number_Of_Pins_Used":2,
    /// "IPad_Used_For_Remote":false,"Memory_Environment_Name":"test name",
    /// "Memory_Index":2,
    /// "Chosen_Point_XY":"(80.6470588235294,79.8333333333333)",
    /// "Speaker_Number":4,"Distance_From_Speaker_Degrees":32.4932487716273,
    /// "Distance_From_Front_Speaker":90}
    /// </summary>
    public class SoundSpaceData
    {
        public SoundSpaceData()
        {
            PercentSquaresTouched = 0;
            NumberOfPinsUsed = 0;
            IPadRemoteUsed = false;
            MemoryEnvironmentName = "";
            MemoryIndex = 0;
            ChosenPointXY = "";
        }

        /// <summary>
        /// This is a double, so fractional percentages can be stored; the summary example shows
        /// 100.
        /// </summary>
        public double PercentSquaresTouched { get; set; }

        public int NumberOfPinsUsed { get; set; }

        public bool IPadRemoteUsed { get; set; }

        public string MemoryEnvironmentName { get; set; }

        public int MemoryIndex { get; set; }

        /// <summary>
        /// The point is stored as text rather than as two numbers. The summary example shows both
        /// coordinates in one string of the form "(x,y)".
        /// </summary>
        public string ChosenPointXY { get; set; }
    }
}
