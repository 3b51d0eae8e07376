using System;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding
{
    /// <summary>
    /// Represents a socket client that talks to the remote control server
    /// </summary>
    internal interface IRemoteControlSocketClient
    {
        /// <summary>
        /// Starts the client against the given address and port
        /// </summary>
        /// <param name="address">Server address</param>
        /// <param name="port">Server port</param>
        void StartClient(string address, int port);

        /// <summary>
        /// Ends the client
        /// </summary>
        void EndClient();

        /// <summary>
        /// Sends a single code
        /// </summary>
        /// <param name="code">Byte code</param>
        void SendData(byte code);

        /// <summary>
        /// Sends raw data
        /// </summary>
        /// <param name="data">Data</param>
        void SendData(byte[] data);

        /// <summary>
        /// Occurs when a response is received
        /// </summary>
        event EventHandler<StateObjectEventArgs> ResponseReceived;

        /// <summary>
        /// Occurs when the client disconnects
        /// </summary>
        event EventHandler Disconnected;
    }
}
