/*
 * Records whether wireless diagnostics ran, along with the discovery and programming channel
 * quality scores. Both scores stay 0 until they are set; the summary example shows 8 and 7.
 */
namespace Zenrovio.DataTracking.DataTrackingObjects
{
    /// <summary>
    /// "Diagnostics_Run":true,"Discovery_Channel_Quality":8,
    /// "ProgrammingChannelQuality":7
    /// </summary>
    public class WirelessDiagnosticsData
    {
        public WirelessDiagnosticsData()
        {
            DiagnosticsRun = false;
            DiscoveryChannelQuality = 0;
            ProgrammingChannelQuality = 0;
        }

        public bool DiagnosticsRun { get; set; }

        public int DiscoveryChannelQuality { get; set; }

        public int ProgrammingChannelQuality { get; set; }
    }
}
