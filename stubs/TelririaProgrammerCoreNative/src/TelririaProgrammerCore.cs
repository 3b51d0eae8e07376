// Stand-in for the programmer's native peer-connection core (C++/CLI driver), which no registry serves: it has no native engine, so it fails to initialise and reaches no programmer.
using System;

namespace TelririaProgrammerCoreNative
{
    public delegate void OnSetLoggingCallbackDelegate(string message);
    public delegate void OnLocalOfferReadyDelegate(string sdp);
    public delegate void OnLocalCandidatesGeneratedDelegate(IceCandidate candidate);
    public delegate void OnDataChannelStateChangeDelegate(bool isOpened);
    public delegate void OnDataChannelMessageDelegate(byte[] data);
    public delegate void OnPeerConnectionStateChangeDelegate(IceState state);
    public delegate void OnStatisticsAvailableDelegate(string statisticsJson);

    public enum LoggingLevel
    {
        Trace
    }

    /// <summary>
    /// ICE connection states; the values follow the native engine's numbering.
    /// </summary>
    public enum IceState
    {
        kIceStateConnected = 2,
        kIceStateCompleted = 3,
        kIceStateDisconnected = 5
    }

    public struct IceCandidate
    {
        public int label;
        public string id;
        public string candidate;
    }

    public struct IceServer
    {
        public string urls;
        public string username;
        public string credential;
    }

    /// <summary>
    /// The core without its native engine: it loads and keeps what it is given, but no peer
    /// connection can be created, so no programmer is ever reached and nothing is sent.
    /// </summary>
    public sealed class TelririaProgrammerCore : IDisposable
    {
        private IceServer[] _iceServers = new IceServer[0];
        private OnSetLoggingCallbackDelegate _log;
        private OnLocalOfferReadyDelegate _onLocalOfferReady;
        private OnLocalCandidatesGeneratedDelegate _onLocalCandidatesGenerated;
        private OnDataChannelStateChangeDelegate _onDataChannelStateChange;
        private OnDataChannelMessageDelegate _onDataChannelMessage;
        private OnPeerConnectionStateChangeDelegate _onPeerConnectionStateChange;
        private OnStatisticsAvailableDelegate _onStatisticsAvailable;

        public string GetVersion() => typeof(TelririaProgrammerCore).Assembly.GetName().Name + " " + typeof(TelririaProgrammerCore).Assembly.GetName().Version + " (no native engine)";

        // Without the native engine there is nothing to initialise, so the caller takes its not-initialised path.
        public bool Initialize()
        {
            _log?.Invoke("No native engine: the programmer core cannot be initialised.");
            return false;
        }

        public void SetLoggingCallbackDelegate(LoggingLevel level, OnSetLoggingCallbackDelegate callback) => _log = callback;
        public void SetOnLocalOfferReadyDelegate(OnLocalOfferReadyDelegate callback) => _onLocalOfferReady = callback;
        public void SetOnLocalCandidatesGeneratedDelegate(OnLocalCandidatesGeneratedDelegate callback) => _onLocalCandidatesGenerated = callback;
        public void SetOnDataChannelStateChangeDelegate(OnDataChannelStateChangeDelegate callback) => _onDataChannelStateChange = callback;
        public void SetOnDataChannelMessageDelegate(OnDataChannelMessageDelegate callback) => _onDataChannelMessage = callback;
        public void SetOnPeerConnectionStateChangeDelegate(OnPeerConnectionStateChangeDelegate callback) => _onPeerConnectionStateChange = callback;
        public void SetOnStatisticsAvailableDelegate(OnStatisticsAvailableDelegate callback) => _onStatisticsAvailable = callback;

        public void SetIceServers(IceServer[] servers) => _iceServers = (IceServer[])(servers ?? new IceServer[0]).Clone();

        public bool CreatePeerConnection()
        {
            _log?.Invoke("No native engine: cannot create a peer connection through " + _iceServers.Length + " ICE server(s).");
            return false;
        }

        // Without a peer connection there is no offer, remote description, candidate or data channel.
        public bool CreateOffer() => false;
        public bool SetRemoteDescription(string sdp) => false;
        public bool SetRemoteIceCandidate(IceCandidate candidate) => false;
        public bool SendData(byte[] data) => false;

        // Statistics come from a peer connection; without one there is nothing to report.
        public void RequestStatistics()
        {
        }

        public void Shutdown()
        {
        }

        public void Dispose()
        {
            _log = null;
            _onLocalOfferReady = null;
            _onLocalCandidatesGenerated = null;
            _onDataChannelStateChange = null;
            _onDataChannelMessage = null;
            _onPeerConnectionStateChange = null;
            _onStatisticsAvailable = null;
        }
    }
}
