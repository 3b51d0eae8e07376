using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Connection and read state of one side.
    /// </summary>
    public interface ISideConnectionStatusServices
    {
        event EventHandler InitialReadCompleteChanged;
        bool LastInstrumentConnectionStatus { get; }
        InstrumentContentTypes GetInitialReadComplete { get; }
        bool IsInstrumentCurrentlyLiveOnWire { get; }
        bool IsInLiveDisconnectedMode { get; }
        // The fitting views (Zenrovio.Inspire.FittingViews.WPF) ask it, as SideCommunicationsAdapter implements it.
        bool IsInLiveFitting { get; }
        // The fitting views (Zenrovio.Inspire.FittingViews.WPF) ask it (false during a remote fitting), as SideCommunicationsAdapter implements it.
        bool IsLocalFitting { get; }
        event EventHandler LiveDisconnectedModeChanged;
        void DisconnectAid();
        void ForceLiveDisconnectedMode();
        IAsyncResult StartBeginGetInstrumentConnectionStatus();
        event EventHandler ReadCompleteChanged;
        bool InstrumentIsConnected { get; }
        void ForcePermanentLiveDisconnectedMode();
        bool HasPendingChangesToWrite { get; }
        event EventHandler HasPendingChangesToWriteChanged;
    }
}
