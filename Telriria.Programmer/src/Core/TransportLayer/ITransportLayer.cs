/*
 * Abstract contract for a transport. Subclasses connect to a peer by ID, send JSON messages or raw
 * bytes, and report received data, connection and disconnection through events. The base class
 * keeps the statistics collector given at construction and the capabilities set on it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
using Telriria.Programmer.Core.StatisticsCollector;
using Telriria.Programmer.Core.RPC.Model;

namespace Telriria.Programmer.Core.TransportLayer
{
	internal abstract class ITransportLayer
	{
		public abstract TransportLayerType Type { get; protected set; }

		public abstract bool IsConnected { get; set; }
		public abstract bool Initialized { get; set; }

		public abstract event EventHandler<TLDataEvent> OnReceiveDataEvent;
		public abstract event EventHandler OnDisconnectionEvent;

		public abstract void InitializeTransportLayer();
		public abstract Task ConnectWithPeerID(string PeerID, CancellationToken cancellationToken = default);
		public abstract Task Disconnect();

		/// <summary>
		/// The bool result reports whether the send succeeded, and each subclass decides what
		/// counts as failure.
		/// </summary>
		public abstract Task<bool> SendMessage(JsonElement message);
		public abstract Task<bool> SendData(byte[] DataToSend);

		public TelririaProgrammerCapabilities Capabilities { get; set; }

		public ITransportLayer(StatsCollector sc)
		{
			this.StatisticsCollector = sc;
		}

		/// <summary>
		/// These are virtual rather than abstract, so subclasses that never raise them need not
		/// override them.
		/// </summary>
		public virtual event EventHandler<TLPeerConnectionEvent> OnConnectionEvent;
		public virtual event EventHandler<JsonElement> OnReceiveMessageEvent;

		protected StatsCollector StatisticsCollector;
	}
}
