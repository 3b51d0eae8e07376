namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// Class containing all data associated with one instance of a user using the
    /// Advanced Tuning Screen in FBC.
    /// </summary>
    public class FBCScreenData
    {
        /// <summary>
        /// Both flags start false.
        /// </summary>
        public FBCScreenData()
        {
            this.AutoGainButtonEnabled = default(bool);
            this.AutoGainButtonClicked = default(bool);
        }

        public bool AutoGainButtonEnabled { get; set; }

        public bool AutoGainButtonClicked { get; set; }
    }
}
