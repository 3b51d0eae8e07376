/*
 * Reports the read-complete state and live-on-wire status, and can force live-disconnected mode.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public interface IFittingInstrumentConnectionStatusServices
    {
        ReadCompleteState GetReadCompleteState();
        bool IsInstrumentCurrentlyLiveOnWire { get; }
        void ForceLiveDisconnectedModeIfCurrentlyNotLiveOnWire();
    }
}
