/*
 * Carries raw byte packets over a local named pipe, acting as either the server end or the client
 * end depending on a role flag that must be set before connecting. ConnectWithPeerID creates the
 * pipe, subscribes handlers that turn the pipe's data and close events into this layer's events,
 * and sets the capabilities. SendData writes through that same pipe, optionally dropping or
 * delaying each packet. Disconnect closes and clears the pipe, then raises the disconnection event
 * itself.
 */
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.StatisticsCollector;
using Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers
{
  /// <summary>
  /// Transportation Layer Abstraction - Mock for Cypress Fitting Cable (used when you have no Hardware)
  /// </summary>
  internal class NamedPipeTransportLayer : ITransportLayer
  {
    public override TransportLayerType Type { get => TransportLayerType.LocalMockupTransport; protected set => throw new NotImplementedException(); }
    public override bool IsConnected { get; set; }
    public override bool Initialized { get; set; }

    /// <summary>
    /// Created by ConnectWithPeerID and set to null by Disconnect; SendData and OnDataAvailable
    /// read Pipe.Id without a check, so they depend on a prior connect.
    /// </summary>
    private BasicPipe Pipe;

    public override event EventHandler<TLDataEvent> OnReceiveDataEvent;
    public override event EventHandler<TLPeerConnectionEvent> OnConnectionEvent;
    public override event EventHandler OnDisconnectionEvent;

    /// <summary>
    /// When true, SendData logs and discards each packet but still returns true, so callers see the
    /// same result as a real send.
    /// </summary>
    public bool DropPackets { get; set; }

    /// <summary>
    /// Read only inside ConnectWithPeerID, so changing the role after connecting does not affect
    /// the pipe already created.
    /// </summary>
    private bool IsServer = false;

    public TimeSpan ThrottlePackets { get; set; } = TimeSpan.Zero;

    public NamedPipeTransportLayer(StatsCollector sc):
      base(sc)
    {

    }

    public void SetServerRole(bool isServer)
    {
      IsServer = isServer;
    }

    /// <summary>
    /// The client branch of ConnectWithPeerID also calls this directly, so both roles raise
    /// OnConnectionEvent from here.
    /// </summary>
    private void OnClientConnected(object sender, PipeConnectedEvent e)
    {
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: New client connected to server pipe with ID {0}.", Pipe.Id);
      IsConnected = true;
      OnConnectionEvent?.Invoke(this, new TLPeerConnectionEvent()
      {
        PeerId = e.PipeName
      });
    }

    private void OnDisconnection(object sender, EventArgs c)
    {
      // Pipe may already be null at this point, because Disconnect clears it before calling this
      // handler; the fallback text covers that case.
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: Disconnection event received from pipe with id {0}.", (this.Pipe != null) ? this.Pipe.Id : "no pipe id (closed)");
      IsConnected = false;
      OnDisconnectionEvent?.Invoke(this, null);
    }

    private void OnDataAvailable(object sender, DataAvailableEventArgs e)
    {
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: New data available on pipe {1} with length of {0} bytes", e.Data.Count, this.Pipe.Id);
      // ToArray gives the event its own new array rather than the pipe's collection.
      OnReceiveDataEvent(this, new TLDataEvent()
      {
        Data = e.Data.ToArray()
      });
    }

    public override async Task ConnectWithPeerID(string PeerID, CancellationToken ct = default)
    {
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: Connecting with PeerID (on pipe) {0}", PeerID);
      // In the server role, IsConnected is set as soon as the pipe exists, before any client
      // attaches; the connection event comes later through OnClientConnected.
      if (IsServer) 
      { 
        Pipe = new ServerPipe(PeerID);
        ServerPipe serverPipe = Pipe as ServerPipe;
        serverPipe.OnPipeConnectedEvent += OnClientConnected;   
        IsConnected = true;
      } else 
      {
        Pipe = new ClientPipe(".", PeerID);
        ClientPipe clientPipe = Pipe as ClientPipe;
        // The boolean result of Connect alone decides IsConnected for the client role.
        IsConnected = clientPipe.Connect(5);
        if (!IsConnected) 
        {
          LogManager.InternalLogger.ErrorFormat("NamedPipeTransportLayer: Client connection failed! Remote pipe not opened.");
        } 
        else 
        {
          OnClientConnected(this, new PipeConnectedEvent()
          {
            PipeName = PeerID
          });
        } 
      }
      // These handlers are attached even when the client connect failed, before the exception
      // below is thrown.
      Pipe.DataAvailableEvent += OnDataAvailable;
      Pipe.PipeClosedEvent += OnDisconnection;
      Capabilities = new TelririaProgrammerCapabilities
      {
        AreFastRPCsEnabled = true
      };
      if (!IsConnected) 
      {
        throw new TelririaProgrammerException("Unable to connect remote pipe.");
      }
    }

    public override Task Disconnect()
    {
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: Disconnecting Named Pipe Transport Layer.");
      IsConnected = false;
      if (this.Pipe != null) 
      {
        this.Pipe.Close();
      }
      this.Pipe = null;
      this.OnDisconnection(this, null);
      // Returns a short delay task instead of a completed one, so awaiting callers yield briefly.
      return Task.Delay(10);
    }

    public override void InitializeTransportLayer()
    {
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: Named Pipe Transport Layer initialization.");
    }

    public override async Task<bool> SendData(byte[] DataToSend)
    {
      LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: Sending {0} bytes to on pipe with Id {1}", DataToSend.Length, Pipe.Id);
      if (!DropPackets)
      {
        if (this.ThrottlePackets != TimeSpan.Zero)
        {
          // With a nonzero throttle, the send runs on a background task and the method returns
          // true at once. For example, with 200 ms the caller continues immediately and the bytes
          // reach the pipe about 200 ms later, through whatever Pipe holds at that moment.
          _ = Task.Run(async () =>
          {
            await Task.Delay(ThrottlePackets).ConfigureAwait(false);
            await Pipe.SendData(DataToSend).ConfigureAwait(false);
          });
          return true;
        }
        await Pipe.SendData(DataToSend).ConfigureAwait(false);
      } 
      else 
      {
        LogManager.InternalLogger.DebugFormat("NamedPipeTransportLayer: Dropped a packet of {0} bytes", DataToSend.Length);
      }
      return true;
    }

    public override Task<bool> SendMessage(JsonElement message)
    {        
      throw new NotImplementedException();
    }
  }
}
