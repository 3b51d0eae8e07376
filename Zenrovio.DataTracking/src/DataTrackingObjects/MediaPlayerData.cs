/*
 * Records which media file was played and where it was played from. Both strings start empty
 * rather than null.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    ///  Example: "File_Played":"",
    /// Example: "Data_Log":,"Play_Location":""
    /// </summary>
    public class MediaPlayerData
    {
        public MediaPlayerData()
        {
            FilePlayed = "" ;
            PlayLocation = "";
        }

        public string FilePlayed { get; set; }

        public string PlayLocation { get; set; }
    }
}
