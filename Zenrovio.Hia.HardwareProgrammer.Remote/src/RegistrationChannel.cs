using System;
using System.Collections.Generic;
using Zenrovio.Rpc;
using Google.ProtocolBuffers;
using Zenrovio.RemoteProgrammer.Protocol.Messages;
using Zenrovio.RemoteProgrammer.Protocol;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Provides access to the Zenrovio.Hia.RegistrationService service operations.
    /// </summary>
    internal class RegistrationChannel : IDisposable
    {
        /// <summary>
        /// Created in the constructor and never replaced. After Dispose, calls go to a disposed
        /// channel.
        /// </summary>
        private ClientChannel _clientChannel;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationChannel"/> class.
        /// </summary>
        public RegistrationChannel()
        {
            _clientChannel = ChannelFactory.CreateClientChannel("RegistrationChannel");
        }

        /// <summary>
        /// Sends the specified data through the registration channel.
        /// </summary>
        /// <remarks>Routes the data to the server.</remarks>
        /// <param name="operation">The operation name.</param>
        /// <param name="data">The data to send.</param>
        /// <returns>The server response to the client request.</returns>
        private byte[] Send(string operation, byte[] data)
        {
            // Goes to the server with SendToServer, not to a programmer host as in SessionChannel.
            return _clientChannel.SendToServer(operation, data);
        }
        
        /// <summary>
        /// Calls the service operation GetLocationInfo.
        /// </summary>
        public IList<LocationInfo> GetLocationInfo(IList<string> locationCodes)
        {
            GetLocationInfoRequest request = GetLocationInfoRequest.Create(locationCodes);
            GetLocationInfoResponse response = GetLocationInfoResponse.ParseFrom(Send("GetLocationInfo", request.ToByteArray()));
            // Returns the parsed message's list directly rather than a copy.
            return response.LocationInfosList;
        }

        /// <summary>
        /// Calls the service operation LogProgrammingSession.
        /// </summary>
        public void LogProgrammingSession(string locationCode,
            string machineName, string clientApplicationName, string clientVersion,
            string clientTargetAudience, string clientLocale, ProgrammingServer programmingServer)
        {
            LogProgrammingSessionRequest request = LogProgrammingSessionRequest.Create(locationCode,
                machineName, clientApplicationName, clientVersion,
                clientTargetAudience, clientLocale, programmingServer);
            // The reply is ignored. Only an exception from the channel signals failure.
            Send("LogProgrammingSession", request.ToByteArray());
        }

        /// <summary>
        /// Releases all the resources.
        /// </summary>
        public void Dispose()
        {
            // Has no null guard or disposed flag, so a second call disposes the channel again.
            _clientChannel.Dispose();
        }
    }
}
