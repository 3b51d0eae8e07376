/*
 * Connects a TCP client to a host and port, waits up to 15 seconds for the connect, then reads the
 * stream in a loop and raises ResponseReceived once the text received so far holds a semicolon.
 * ConnectCallback runs on another thread and reports back to StartClient through the reset event
 * and the IsConnectionSuccessful flag. On success it stores the client and starts the first read
 * before StartClient wakes. Read and send failures surface as Disconnected.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding
{
    internal class TcpClientLibrary : IRemoteControlSocketClient
    {
        /// <summary>
        /// Written by ConnectCallback before the event is set, then read by StartClient after
        /// waking and by EndClient and SendData as a guard.
        /// </summary>
        private bool IsConnectionSuccessful;

        public event EventHandler<StateObjectEventArgs> ResponseReceived;
        public event EventHandler Disconnected;

        /// <summary>
        /// This event is reset before each connect, so a second StartClient on the same instance
        /// waits for its own connect.
        /// </summary>
        private ManualResetEvent _timeoutObject = new ManualResetEvent(false);
        private TcpClient _client;
        private StateObject _state;

        public void StartClient(string address, int port)
        {
            TcpClient client = new TcpClient();
            _timeoutObject.Reset();
            client.BeginConnect(address, port, ConnectCallback, client);
            
            // If the 15000 ms wait times out, neither branch runs and no event is raised; a
            // connect that fails within the wait raises Disconnected instead.
            if (_timeoutObject.WaitOne(15000, false))
            {
                //Start up
                if (this.IsConnectionSuccessful)
                {
                    _client = client;
                }
                else
                {
                    if (Disconnected != null)
                    {
                        Disconnected(this, EventArgs.Empty);
                    }
                }
            }
            
        }

        private void ConnectCallback(IAsyncResult ar)
        {
            try
            {
                // Cleared first so a connect that throws or is skipped leaves it false.
                IsConnectionSuccessful = false;
                TcpClient tcpClient = ar.AsyncState as TcpClient;
                
                // A closed TcpClient has no socket, so EndConnect is only reached while one
                // exists.
                if (tcpClient.Client != null)
                {
                    tcpClient.EndConnect(ar);

                    IsConnectionSuccessful = true;
                    
                    _client = tcpClient;
                    StartReceive();
                }
            }
            catch (Exception)
            {
                IsConnectionSuccessful = false;
            }
            finally
            {
                // Set in finally so StartClient wakes whether the connect succeeded or threw.
                _timeoutObject.Set();
            }
        }

        private void StartReceive()
        {
            if (_state == null)
            {
                _state = new StateObject();
            }

            // The same state object is reused for every read, so text appended to its builder
            // carries over between reads.
            _client.GetStream().BeginRead(_state.buffer, 0, 256, ReceiveCallback, _state);
        }

        void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                StateObject so = (StateObject)ar.AsyncState;
                int bytesRead = _client.GetStream().EndRead(ar);
                if (bytesRead > 0)
                {
                    
                    so.sb.Append(Encoding.UTF8.GetString(so.buffer, 0, bytesRead));
                }

                // For chunks "ab" then "c;", the first read leaves "ab" and reads again, and the
                // second makes "abc;", raises ResponseReceived and starts a new read. A zero-byte
                // read counts as a disconnect only when no semicolon is buffered.
                if (so.sb.ToString().Contains(";"))
                {
                    if (ResponseReceived != null)
                    {
                        ResponseReceived.Invoke(this, new StateObjectEventArgs(so));
                    }
                    StartReceive();
                }
                else if (bytesRead == 0)
                {
                    if (Disconnected != null)
                    {
                        Disconnected.Invoke(this, EventArgs.Empty);
                    }
                }
                else if (_client.Connected)
                {
                    _client.GetStream().BeginRead(so.buffer, 0, 256, ReceiveCallback, so);
                }
             
            }
            catch (Exception err)
            {
                // A read failure is only written to the console, and the read loop stops.
                Console.WriteLine(err.ToString());
            }
        }

        public void EndClient()
        {
            if (_client != null && IsConnectionSuccessful)
            {
                _client.Close();
            }
        }

        public void SendData(byte code)
        {
            try
            {
                // Nothing is sent unless the connect succeeded and the socket is still connected;
                // a failed write ends the client and raises Disconnected.
                if (_client != null && IsConnectionSuccessful && _client.Connected)
                {
                    _client.GetStream().Write(new byte[] { code }, 0, 1);
                }
            }
            catch
            {
                EndClient();

                if (Disconnected != null)
                {
                    Disconnected.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void SendData(byte[] data)
        {
            try
            {
                if (_client != null && IsConnectionSuccessful && _client.Connected)
                {
                    _client.GetStream().Write(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                EndClient();

                if (Disconnected != null)
                {
                    Disconnected.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}
