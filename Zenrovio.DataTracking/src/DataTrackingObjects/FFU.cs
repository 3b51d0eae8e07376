namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// Class containing all data associated with one instance of a Field Firmware Upgrade (FFU) operation.
    /// </summary>
    public class FFU
    {
        public FFU()
        {
        }
        public string SourceVersion = string.Empty;
        public string DestinationVersion = string.Empty;
        public int ProductFamilyID = default(int);
        public int StyleID = default(int);
        /// <summary>
        /// Side alone starts null; the other strings start empty.
        /// </summary>
        public string Side;
        public string ProgrammerUsed = string.Empty;
        public string SerialNumber = string.Empty;
    }
}
