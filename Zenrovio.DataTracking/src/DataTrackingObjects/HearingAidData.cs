/*
 * Holds identifying strings for a hearing aid. Every field starts as an empty string rather than
 * null, and IsEmpty treats the object as empty only when its three identifying fields are still
 * blank.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// Example: "Audiology_Instrument":"707-00J"
    /// Example: "Data_Log":"17120015"
    /// </summary>
    public class HearingAidData
    {
        public HearingAidData()
        {
            AudiologyInstrument = "" ;
            DataLog = "" ;
            SerialNumber = "";
            ProductFamilyName = "";
            PairedAccessories = "";
        }

        public string AudiologyInstrument { get; set; }

        public string DataLog { get; set; }

        public string SerialNumber { get; set; }
        public string ProductFamilyName { get; set; }
        public string PairedAccessories { get; set; }

        internal bool IsEmpty()
        {
            // ProductFamilyName and PairedAccessories are ignored, so an object with only those
            // set still counts as empty. A field later set to null is not equal to "", so that
            // field no longer counts as blank.
            if ((this.AudiologyInstrument == "") && (this.DataLog == "") && (this.SerialNumber==""))
                return true;
            return false;
        }
    }
}
