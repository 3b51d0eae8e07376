/*
 * Wraps a plugin session with a remote host: requests go out over a client channel as encoded
 * protocol messages, and the host's calls come back over a paired host channel and are raised as
 * events. Each outgoing call returns the host's error code, or the local code 99 when the
 * connection is already marked invalid or the call throws. A single private flag marks the
 * connection valid. Once it turns false it never returns to true for that instance, so every later
 * call short-circuits. The async connect and disconnect calls must be paired as Begin then End,
 * passing the returned IAsyncResult.
 */
using System;
using System.Linq;
using Google.ProtocolBuffers;
using Zenrovio.Rpc;
using Zenrovio.RemoteProgrammerClient;
using Zenrovio.RemoteProgrammer.Protocol.SoundPoint.Messages;

namespace Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint
{
    public class AccessPoint : IDisposable
    {
        /// <summary>
        /// Null when construction failed or after Dispose; calls that reach it then throw inside
        /// their try, which marks the connection invalid and returns 99.
        /// </summary>
        private ClientChannel _clientChannel;
        /// <summary>
        /// Receives calls that the host initiates; its handler dispatches them by operation name.
        /// </summary>
        private Zenrovio.Rpc.HostChannel _hostChannel;

        /// <summary>
        /// Returned locally, never sent by this class, whenever a call is refused or fails.
        /// </summary>
        private const int REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE = 99;
        /// <summary>
        /// Only ever assigned false after construction, through the private setter, so invalidation
        /// is permanent for this object.
        /// </summary>
        private bool _remoteConnectionValid = true;

        public AccessPoint()
        {
            try
            {
                // A failure anywhere in this block leaves _clientChannel null, so IsConnected
                // reports false instead of the constructor throwing.
                _clientChannel = RemoteProgrammerClient.PluginChannelFactory.CreateSessionChannel("SoundPointPlugin");
                // The reverse channel shares the client's address and is named from the host name
                // plus a suffix, so the host can reach this plugin.
                _hostChannel = new HostChannel(_clientChannel.Address, _clientChannel.HostName + "ReverseChannel", _clientChannel);
                // The handler is attached before Start so that no early host message arrives
                // without it.
                _hostChannel.MessageReceived += new HostMessageReceivedEventHandler(_hostChannel_MessageReceived);
                _hostChannel.Start();
            }
            catch
            {
                _clientChannel = null;
            }
        }

        public event EventHandler RemoteDisconnected;

        /// <summary>
        /// Operation names are matched exactly and case-sensitively; each branch sends back the
        /// handler's result as the response.
        /// </summary>
        void _hostChannel_MessageReceived(object sender, HostMessageReceivedEventArgs e)
        {
            if (e.Operation == "SetSoundPointUserInstruction")
            {
                e.Respond(PrivateHandleSetSoundPointUserInstruction(e.Data));
            }
            else if (e.Operation == "SoundPointRemoteDisconnected")
            {
                e.Respond(PrivateHandleSoundPointRemoteDisconnected(e.Data));
            }
            else if (e.Operation == "SoundPointRemotesDiscovered")
            {
                e.Respond(PrivateHandleSoundPointRemotesDiscovered(e.Data));
            }
            else
            {
                // Any operation name not listed here throws out of the event handler rather than
                // getting a response.
                throw new Exception(String.Format(System.Globalization.CultureInfo.InvariantCulture, "SoundPoint Channel message unhandled: {0}", e.Operation));
            }
        }

        private string PrivateHandleSoundPointRemotesDiscovered(byte[] data)
        {
            // Parsed before the subscriber check, so malformed data throws even when nobody
            // listens.
            ConnectedSoundPointRemotesRequest connectedSoundPointRemotesRequest = ConnectedSoundPointRemotesRequest.ParseFrom(data);

            if( SoundPointDiscoveredRemotesArrived != null )
            {
                string[] connectedRemotes = new string[0];
                if (connectedSoundPointRemotesRequest.ConnectedRemotesList != null)
                {
                    // Projects each remote to its ServiceName; for example, two listed remotes
                    // give a two-element array in list order.
                    connectedRemotes = (from connectedRemote in connectedSoundPointRemotesRequest.ConnectedRemotesList
                                        select connectedRemote.ServiceName).ToArray();
                }
                SoundPointDiscoveredRemotesArrived(this, new SoundPointRemotesEventArgs(connectedRemotes));
            }
            return "We got the remotes. All is good";
            
        }

        public event EventHandler<SoundPointRemotesEventArgs> SoundPointDiscoveredRemotesArrived;

        private string PrivateHandleSoundPointRemoteDisconnected(byte[] data)
        {
            // Assigned unconditionally, so each such host message raises RemoteDisconnected again,
            // even after the first.
            RemoteConnectionValid = false;
            return "It rubs the lotion on its skin, dude!";
        }

        private byte[] PrivateHandleSetSoundPointUserInstruction(byte[] data)
        {
            SoundPointUserActionsRequest request = SoundPointUserActionsRequest.ParseFrom(data);
            if (SoundPointUserInstructionArrived != null)
            {
                SoundPointUserInstructionArrived(this, new SoundPointUserInstructionEventArgs(request.UserActions));
            }
            // An empty response acknowledges the instruction once all subscribers have returned.
            SoundPointUserActionsResponse response = SoundPointUserActionsResponse.CreateBuilder().Build();

            return response.ToByteArray();
        }

        public event EventHandler<SoundPointUserInstructionEventArgs> SoundPointUserInstructionArrived;

        public bool IsConnected
        {
            get
            {
                // Checks the local flag first, then the channel's presence, and queries the host
                // link only when both pass.
                return RemoteConnectionValid && (_clientChannel != null) &&
                    _clientChannel.IsHostConnected(_clientChannel.HostName);
            }
        }

        private bool RemoteConnectionValid
        {
            get { return _remoteConnectionValid; }
            // Handlers run before the field is stored, so during the first RemoteDisconnected the
            // getter and IsConnected still see the old true value.
            set
            {
                // Every false assignment raises the event, not only the first transition.
                if (!value && (RemoteDisconnected != null))
                {
                    RemoteDisconnected(this, EventArgs.Empty);
                }
                _remoteConnectionValid = value;
            }
        }

        public int StartSession()
        {
            if (!RemoteConnectionValid)
            {
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }

            try
            {
                StartSessionRequest startSessionRequest = StartSessionRequest.CreateBuilder().Build();
                byte[] result = _clientChannel.SendToHost("StartSession", startSessionRequest.ToByteArray());
                StartSessionResponse response = StartSessionResponse.ParseFrom(result);
                // The host's code is passed through unchanged; only local failures produce 99.
                return response.ErrorCode;
            }
            catch
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }
        }

        public int EndSession()
        {
            if (!RemoteConnectionValid)
            {
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }

            try
            {
                var localRequest = EndSessionRequest.CreateBuilder().Build();
                byte[] localResult = _clientChannel.SendToHost("EndSession", localRequest.ToByteArray());
                EndSessionResponse localResponse = EndSessionResponse.ParseFrom(localResult);
                // Even a successful end invalidates this instance, so StartSession on it
                // afterwards returns 99 and RemoteDisconnected fires here.
                RemoteConnectionValid = false;
                return localResponse.ErrorCode;
            }
            catch
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }
        }

        public IAsyncResult BeginConnectToRemote(AsyncCallback callback, string remoteName)
        {
            if (!RemoteConnectionValid)
            {
                // A null result means the request was never sent; callers must check before
                // calling EndConnectToRemote.
                return null;
            }

            try
            {
                var request = ConnectToRemoteRequest.CreateBuilder();
                request.SetName(remoteName);
                var localRequest = request.Build();
                // No async state object is passed, so the callback receives null as AsyncState.
                return _clientChannel.BeginSendToHost("ConnectToRemote", localRequest.ToByteArray(), callback, null);
            }
            catch
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                return null;
            }
        }

        public int EndConnectToRemote(IAsyncResult result)
        {
            if (!RemoteConnectionValid)
            {
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }

            try
            {
                // Blocks until the host answers the request started by BeginConnectToRemote.
                byte[] vcsResult = _clientChannel.EndSendToHost(result);
                ConnectToRemoteResponse response = ConnectToRemoteResponse.ParseFrom(vcsResult);
                return response.ErrorCode;
            }
            catch
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }
        }

        public IAsyncResult BeginDisconnectFromRemote(AsyncCallback callback)
        {
            if (!RemoteConnectionValid)
            {
                return null;
            }
            try
            {
                var request = DisconnectRemoteRequest.CreateBuilder();
                // An empty name is always sent; no particular remote is named.
                request.Name = string.Empty; // Backwards compatibility
                var localRequest = request.Build();
                return _clientChannel.BeginSendToHost("DisconnectRemote", localRequest.ToByteArray(), callback, null);
            }
            catch
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                // Returns null both when already invalid and when sending fails, and only the
                // latter changes the flag.
                return null;
            }
        }

        public int EndDisconnectFromRemote(IAsyncResult result)
        {

            if(!RemoteConnectionValid)
            {
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }

            try
            {
                // Expects the IAsyncResult from BeginDisconnectFromRemote; the reply is decoded as
                // a disconnect response.
                byte[] vcsResult = _clientChannel.EndSendToHost(result);
                DisconnectRemoteResponse response = DisconnectRemoteResponse.ParseFrom(vcsResult);
                return response.ErrorCode;
            }
            catch
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }
        }

        public int SendCodeWithData( byte code, byte[] data )
        {
            if (!RemoteConnectionValid)
            {
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }

            try
            {
                SendCodeWithDataRequest.Builder builder = SendCodeWithDataRequest.CreateBuilder();
                // Widened without sign, so code 0xFF is sent as 255.
                builder.Code = Convert.ToInt32(code);
                // A null payload is sent as an empty byte string, so the request always carries
                // data.
                if (data == null) { data = new byte[0]; }
                builder.Data = ByteString.CopyFrom(data);
                SendCodeWithDataRequest request = builder.Build();
                byte[] result = _clientChannel.SendToHost("SendCodeWithData", request.ToByteArray());
                SendCodeWithDataResponse sendCodeWithDataResponse = SendCodeWithDataResponse.ParseFrom(result);
                return sendCodeWithDataResponse.ErrorCode;
            }
            catch (Exception)
            {
                // Connection issues occur when the HostSite is not available
                RemoteConnectionValid = false;
                return REMOTE_SOUNDPOINT_DISCONNECT_ERROR_CODE;
            }
        }

        public void Dispose()
        {
            // Disposes the host channel before the client channel it was built from; nulling both
            // makes a second Dispose do nothing.
            if (_hostChannel != null)
            {
                _hostChannel.Dispose();
            }
            _hostChannel = null;
            if (_clientChannel != null)
            {
                _clientChannel.Dispose();
            }
            _clientChannel = null;
        }
    }

    /// <summary>
    /// Carries the discovered remotes' service names, which is an empty array when the host's list
    /// is null.
    /// </summary>
    public class SoundPointRemotesEventArgs : EventArgs
    {
        public SoundPointRemotesEventArgs(string[] discoveredRemotes)
        {
            this.DiscoveredRemotes = discoveredRemotes;
        }

        /// <summary>
        /// Publicly settable, so any subscriber can replace the array that later subscribers see.
        /// </summary>
        public string[] DiscoveredRemotes { get; set; }
    }

    /// <summary>
    /// Carries the UserActions text from the host request, which is fixed once constructed.
    /// </summary>
    public class SoundPointUserInstructionEventArgs : EventArgs
    {
        public SoundPointUserInstructionEventArgs( string userInstruction )
        {
            this.UserInstruction = userInstruction;
        }

        public string UserInstruction { get; private set; }
    }
}
