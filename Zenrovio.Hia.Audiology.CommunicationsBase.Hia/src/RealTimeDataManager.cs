using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Holds the firmware measurements of one instrument for its real-time data; the programming
    /// service keeps one per measurements object.
    /// </summary>
    internal class RealTimeDataManager
    {
        private readonly IFirmwareMeasurements _firmwareMeasurements;

        public RealTimeDataManager(IFirmwareMeasurements firmwareMeasurements)
        {
            _firmwareMeasurements = firmwareMeasurements;
        }
    }
}
