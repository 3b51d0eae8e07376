namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary> 
    /// Example: "Run_From":"Professional Mode"
    /// Example: "Routine":"Wearer to Wearer Evaluation Routine"
    /// </summary>
    public class SelfCheckData
    {
        /// <summary>
        /// Starts empty so a self-check record serializes with "" fields until the run source and
        /// routine are set.
        /// </summary>
        public SelfCheckData()
        {
            RunFrom = "";
            Routine = "";
        }

        public string RunFrom { get; set; }

        public string Routine { get; set; }
    }
}
