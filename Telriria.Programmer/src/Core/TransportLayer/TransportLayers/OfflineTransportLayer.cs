/*
 * Simulates a link entirely in memory by passing each sent packet or message straight to a linked
 * instance's receive events. SetReceiver links one direction only, so two-way traffic needs two
 * instances that each point at the other. Connecting only sets the connected flag and the
 * capabilities. No peer is contacted.
 */
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.StatisticsCollector;
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers
{
  /// <summary>
  /// Transportation Layer Abstraction - Mock for Cypress Fitting Cable (used when you have no Hardware)
  /// </summary>
  internal class OfflineTransportLayer : ITransportLayer
  {
    /// <summary>
    /// When null, SendData still reports success but the data goes nowhere.
    /// </summary>
    public OfflineTransportLayer otherLayer;

    public override TransportLayerType Type { get => TransportLayerType.LocalMockupTransport; protected set => throw new NotImplementedException(); }
    public override bool IsConnected { get; set; }
    public override bool Initialized { get; set; }

    public override event EventHandler<TLDataEvent> OnReceiveDataEvent;
    public override event EventHandler<JsonElement> OnReceiveMessageEvent;
    public override event EventHandler OnDisconnectionEvent;
    public override event EventHandler<TLPeerConnectionEvent> OnConnectionEvent;

    public bool DropPackets { get; set; }

    public TimeSpan ThrottlePackets { get; set; } = TimeSpan.Zero;

    public OfflineTransportLayer(StatsCollector sc):
      base(sc)
    {

    }

    /// <summary>
    /// PeerID is only logged; every call succeeds.
    /// </summary>
    public override async Task ConnectWithPeerID(string PeerID, CancellationToken ct = default)
    {
      LogManager.InternalLogger.Debug("ConnectWithPeerID - [PeerId:" + PeerID + "]");
      IsConnected = true;
      Capabilities = new TelririaProgrammerCapabilities
      {
        AreFastRPCsEnabled = true
      };
    }

    public override Task Disconnect()
    {
      LogManager.InternalLogger.Debug(" Disconnecting Transport Layer.");
      // Unlike connecting, this does not raise OnDisconnectionEvent.
      IsConnected = false;
      return Task.Delay(10);
    }

    public override void InitializeTransportLayer()
    {
      LogManager.InternalLogger.Debug("Initialization of Transport Layer.");
    }

    public override Task<bool> SendData(byte[] DataToSend)
    {
      LogManager.InternalLogger.Debug("Sending " + DataToSend.Length.ToString() + " bytes to the other linked transport layer if any.");
      if (this.otherLayer != null)
      {
        if (!DropPackets)
        {
          if (this.ThrottlePackets != TimeSpan.Zero)
          {
            // A nonzero throttle delivers on a background task after the delay, while the caller
            // gets true immediately.
            _ = Task.Run(async () => 
            {
              await Task.Delay(this.ThrottlePackets);
              // Raising another instance's event works here because the event is declared in this
              // same class. The receiver gets the sender's array itself, not a copy.
              this.otherLayer.OnReceiveDataEvent(this, new TLDataEvent() { 
                Data = DataToSend
              });
            });
            return Task.FromResult(true);
          }
          otherLayer.OnReceiveDataEvent(this, new TLDataEvent()
          {
            Data = DataToSend
          });
        } else 
        {
          LogManager.InternalLogger.Debug("Dropped a packet with " + DataToSend.Length.ToString() + " bytes!");
        }

      }
      // Returns true on every path, including dropped packets and a missing receiver.
      return Task.FromResult(true);
    }

    public void SetReceiver(OfflineTransportLayer receiver)
    {
      this.otherLayer = receiver;
    }

    public override Task<bool> SendMessage(JsonElement message)
    {
      // Messages bypass DropPackets and ThrottlePackets and are delivered synchronously.
      otherLayer.OnReceiveMessageEvent(this, message);    
      return Task.FromResult(true);
    }
  }
}
