/*
 * Transport event payloads: the bytes received, and the ID of a connected peer.
 */
using System;

namespace Telriria.Programmer.Core.TransportLayer
{
	internal class TLDataEvent : EventArgs
	{
		public byte[] Data;
	}

	internal class TLPeerConnectionEvent : EventArgs
	{
		public string PeerId;
	}

}
