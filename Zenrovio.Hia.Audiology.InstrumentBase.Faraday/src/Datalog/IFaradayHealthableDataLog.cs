/*
 * Counts and clears the fall-detection and emergency-alert records in a version 4 data log,
 * covering detected, manual, cancelled and failed alerts.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Datalog
{
    using Zenrovio.Hia.Audiology.Instrument;

    public interface IFaradayHealthableDataLog : IDataLogV4
    {
        int AutomaticFallsDetectedCount { get; }

        int ManualEmergencyAlertCount { get; }

        int CancelledAutomaticFallAlertCount { get; }

        int CancelledManualEmergencyAlertCount { get; }

        int CommunicationFailureCount { get; }

        void ClearAutomaticFallData();

        void ClearManualEmergencyData();
    }
}
