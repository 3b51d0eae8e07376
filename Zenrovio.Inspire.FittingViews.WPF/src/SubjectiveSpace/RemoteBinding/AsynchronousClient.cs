namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding
{
    using System;
    using System.Text;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Diagnostics.CodeAnalysis;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    
    /// <summary>
    /// The asynchronous client for connecting to the iPad
    /// </summary>
    public class AsynchronousClient: IRemoteControlSocketClient
    {
        /// <summary>
        /// The client socket 
        /// </summary>
        private Socket client;

        /// <summary>
        /// The supposed to be connected. Used for synchronization only -- not the raw "connected" property of the sockets, 
        /// because context can cause that value to change automatically behind the scenes.
        /// </summary>
        private bool _supposedToBeConnected = false;

        /// <summary>
        /// Manages the current reception state
        /// </summary>
        private StateObject _state;
        /// <summary>
        /// Checks if the connection is still valid.
        /// Connection is altered by other applications aggregating data.  Connections may drop off by opening a browser, chrome, anti-virus etc.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </returns>
        private bool IsConnected()
        {
            try
            {
                // Poll returning readable with nothing available means the peer closed the
                // connection. A SocketException also counts as disconnected.
                return !client.Poll(1, SelectMode.SelectRead) || client.Available != 0;
            }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// Starts the client.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="port">The port.</param>
        public void StartClient(string hostName, int port)
        {

            // Could use DNS.Resolve, but many network connections just give the ip address.
            // Additionally, the hostName is provided privately through the zero config advertisement. - don't need to resolve again.

            try
            {
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient -- Begin StartClient -- {0} at port {1}", hostName, port));
                // Connect to a remote device.
                _state = null;
                // The host must be a literal IP address; a name makes Parse throw, which the catch
                // turns into a disconnect.
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(hostName), port);
                client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                // The connect is started asynchronously and then waited on, so StartClient blocks
                // the caller until ConnectCallback has run.
                connectDone.Reset();
                client.BeginConnect(remoteEP, new System.AsyncCallback(ConnectCallback), client);
                // connectDone is reset before each connect, so the wait returns only after the
                // new connect has finished.
                connectDone.WaitOne(); //return control of the locking mechanism to the connection, and return only after connection, thereby blocking.
                // Connected is read only after the callback has signalled, so it reflects the
                // result of EndConnect.
                if (client.Connected)
                {
                    _supposedToBeConnected = true;
                    Receive(client);
                }
                else
                {
                    OnDisconnect();
                }   
            }
            catch (/* N O T E : NOT Catchable Exceptions (See SendData) : */ Exception)
            {
                Logger.LogInfoEntry("AsynchronousClient -- StartClient -- throwing exception");
                OnDisconnect();
            }
        }

        /// <summary>
        /// Provide subscribers to the Disconnected event 
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Disconnects the observation client.
        /// </summary>
        private void OnDisconnect()
        {
            // The flag is cleared first so that SendData no longer treats the socket as one that
            // has dropped.
            _supposedToBeConnected = false;
            // Disconnect is called only on a socket that is still connected; otherwise only the
            // shutdown in EndClient runs.
            if (client != null && client.Connected)
            {
                client.Disconnect(false); //reuse=false
            }
            EndClient();

            // Alert subscribers that we have disconnected
            if (Disconnected != null)
            {
                // Subscribers are notified on every call, including a failed connect and any
                // repeated disconnect.
                Disconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Ends the client.
        /// </summary>
        public void EndClient()
        {
            if (client != null)
            {
                try
                {
                    // Shutdown on a socket that is already closed throws, and that exception is
                    // only logged.
                    client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception ex) // N O T E :  Exceptions acceptable, because exist private to protected client only - do not expose.
                {
                    Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient -- Error during EndClient - {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// When each event of the remote is interacted with a byte code is sent to the connected iPad
        /// </summary>
        /// <param name="code">byte code</param>
        /// 
        public void SendData(byte code)
        {

            // A socket that was meant to be connected but has dropped triggers the disconnect path
            // once, and the data is discarded.
            if ((client != null) &&
                (_supposedToBeConnected == true) &&
                (!client.Connected))
            {
                this.OnDisconnect();
                return;
            }

            if (client != null && client.Connected)
            {
                // The send is synchronous, and exceptions from it are not caught here and reach
                // the caller.
                client.Send(new byte[] { code });
            }
        }

        /// <summary>
        /// The Data send to the paired iPad
        /// </summary>
        /// <param name="data">list of codes to send to the iPad</param>
        public void SendData(byte[] data)
        {
            if ((client != null) &&
                (_supposedToBeConnected == true) &&
                (!client.Connected))
            {
                this.OnDisconnect();
                return;
            }

            // With no socket, or one that is not connected, the data is dropped without any error.
            if (client != null)
            {
                if (client.Connected)
                {
                    client.Send(data);
                }
            }
        }

        /// <summary>
        /// Triggers System network monitoring, notifications.
        /// </summary>
        /// <param name="ar">Asynchronous state of the client / remote communications.</param>
        /// Catches all exceptions here, and establishes a Diagnostic Output of the timeout
        /// exception type connects.
        private void ConnectCallback(IAsyncResult ar)
        {
            // All failures are logged and swallowed, and the finally block always releases the
            // thread blocked in StartClient.
            try
            {
                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                // Complete the connection.
                client.EndConnect(ar);
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient -- Socket connected to {0}", client.RemoteEndPoint.ToString()));
            }
            catch (/* N O T E : NOT Catchable Exceptions (See: SendData) : */ Exception ex)
            {
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient -- Exception in ConnectCallback: {0}", ex.Message));
            }
            finally
            {
                // Signal that the connection has been made.
                connectDone.Set();
            }
        }

        /// <summary>
        /// Provides a StateObject when data is received from the iPad
        /// </summary>
        public event EventHandler<StateObjectEventArgs> ResponseReceived;

        /// <summary>
        /// Receives the specified client.
        /// </summary>
        /// <param name="client">The client.</param>
        private void Receive(Socket client)
        {
            try
            {
                // One StateObject is reused for every receive on this client, so its text keeps
                // growing across messages.
                if (_state == null)
                {
                _state = new StateObject();
                }
                _state.workSocket = client;
                if (client.Connected)
                {

                    // Only one receive is outstanding at a time; the callback issues the next one.
                    client.BeginReceive(_state.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), _state);
                }
            }
            catch (/* N O T E : NOT Catchable Exceptions (See SendData) : */ Exception ex)
            {
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture,"AsynchronousClient -- Exception during receive start - {0}",ex.Message));
                OnDisconnect();
            }
   
        }
              
        /// <summary>
        /// Callback to handle receipt of data from the paired iPad
        /// </summary>
        /// <param name="ar">listener for the data</param>
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                StateObject so = (StateObject)ar.AsyncState;
                Socket socket = so.workSocket;

                int bytesRead = socket.EndReceive(ar);

                if (bytesRead > 0)
                {
                    // Each chunk of up to 256 bytes is decoded on its own, so a multi-byte UTF-8
                    // character split across two reads is decoded wrongly.
                    so.sb.Append(System.Text.Encoding.UTF8.GetString(so.buffer, 0, bytesRead));
                }

                // A ";" marks a complete response. The accumulated text is passed on as it is and
                // is never cleared here, so handlers see all earlier text as well.
                if (so.sb.ToString().Contains(";"))
                {
                    // receiveDone is set and reset around the event but is not waited on anywhere
                    // in this class.
                    receiveDone.Set();
                    if (this.ResponseReceived != null)
                    {
                        this.ResponseReceived(this, new StateObjectEventArgs(so));
                    }

                    receiveDone.Reset();
                    Receive(so.workSocket);
                }
                else if (bytesRead == 0)
                {
                    // A zero-byte read with no pending terminator means the peer closed the
                    // connection.
                    OnDisconnect();
                }
                else
                {
                    if (socket.Connected)
                    {
                        // A partial message is kept in sb and reading continues with the same
                        // state object.
                        socket.BeginReceive(so.buffer, 0, StateObject.BufferSize, 0, new AsyncCallback(ReceiveCallback), so);
                    }
                }
            }
            catch (/* N O T E : NOT Catchable Exceptions (See SendData) : */ Exception ex)
            {
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient - Error in ReceiveCallback : {0}", ex.Message));
                OnDisconnect();
            }
        }

        /// <summary>
        /// Sends data to the client
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="data">The data.</param>
        private void Send(Socket client, String data)
        {
            // This helper encodes as ASCII, while received data is decoded as UTF-8.
            byte[] byteData = Encoding.ASCII.GetBytes(data);

            // Begin sending the data to the remote device.
            client.BeginSend(byteData, 0, byteData.Length, 0, new AsyncCallback(SendCallback), client);
        }

        /// <summary>
        /// Callback to handle transmission of data to the remote iPad
        /// </summary>
        /// <param name="ar">[The wait for confirmation listener]</param>
        private void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                // Complete sending the data to the remote device.
                int bytesSent = client.EndSend(ar);

                // sendDone is signalled after every completed send but is not waited on in this
                // class.
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient -- Sent {0} bytes to server.", bytesSent));

                // Signal that all bytes have been sent.
                sendDone.Set();
            }
            catch (/* N O T E : NOT Catchable Exceptions (See SendData) : */ Exception ex)
            {
                Logger.LogInfoEntry(string.Format(System.Globalization.CultureInfo.InvariantCulture, "AsynchronousClient -- Exception in SendCallback: {0}", ex.Message));
                OnDisconnect();
            }
        }

        /// <summary>
        /// Waits until the client and sever are connected and then unlocks for usage if available.
        /// </summary>
        private ManualResetEvent connectDone = new ManualResetEvent(false);

        /// <summary>
        /// Waits until the Send operation is complete
        /// </summary>
        private ManualResetEvent sendDone = new ManualResetEvent(false);

        /// <summary>
        /// Wait until the Receive operation is complete
        /// </summary>
        private ManualResetEvent receiveDone = new ManualResetEvent(false);
    }

    /// <summary>
    /// Meta event argument for reception of a response.
    /// </summary>
    public class StateObjectEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateObjectEventArgs"/> class.
        /// </summary>
        /// <param name="so">The so.</param>
        public StateObjectEventArgs(StateObject so)
        {
            // The handler gets the shared, still-growing StateObject itself, which receives keep
            // appending to.
            this.StateObject = so;
        }

        /// <summary>
        /// Gets the state object.
        /// </summary>
        public StateObject StateObject { get; private set; }
    }

    /// <summary>
    /// State object for reading client data asynchronously
    /// </summary>
    public class StateObject
    {
        // Client socket.

        /// <summary>
        /// The work socket
        /// </summary>
        public Socket workSocket = null;

        /// <summary>
        /// Size of receive buffer.
        /// </summary>
        /// <remarks>
        /// Fixed at 256, because it is a state buffer.
        /// </remarks>
        public const int BufferSize = 256;

        /// <summary>
        /// Receive buffer
        /// </summary>
        public byte[] buffer = new byte[BufferSize];

        /// <summary>
        /// Received data string.
        /// </summary>
        public StringBuilder sb = new StringBuilder();
    }
}
