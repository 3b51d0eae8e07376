/*
 * Event arguments that carry a byte list in a public, settable Data field, with no other members.
 */
using System;
using System.Collections.Generic;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes
{
	class DataAvailableEventArgs : EventArgs
	{
		public IList<byte> Data;
	}
}
