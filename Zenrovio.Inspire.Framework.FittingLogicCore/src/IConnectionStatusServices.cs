/*
 * Publishes four events: initial read complete, read complete, live-disconnected mode and
 * connection status. It can read a wireless instrument at a node address for a side, stop status
 * work for every side or for one, and wait for a side's status workflow to finish.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IConnectionStatusServices
    {
        event InitialReadCompleteChangedEventHandler InitialReadCompleteChanged;
        event ReadCompleteChangedEventHandler ReadCompleteChanged;
        event LiveDisconnectedModeChangedEventHandler LiveDisconnectedModeChanged;
        event InstrumentConnectionStatusChangedEventHandler InstrumentConnectionStatusChanged;
        void ReadWirelessInstrument(string nodeAddress, Side side, bool mustConnectUnsecured, bool isPublicAddress);
        void StopInstrumentConnectionStatus();
        void StopInstrumentConnectionStatus(Side side);
        void WaitForInstrumentConnectionStatusWorkflowFinished(Side side);
    }
}
