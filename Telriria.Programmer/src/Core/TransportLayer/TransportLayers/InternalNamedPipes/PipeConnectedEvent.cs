/*
 * Event arguments that carry a single string in a public, settable PipeName field, with no other
 * members.
 */
using System;

namespace Telriria.Programmer.Core.TransportLayer.TransportLayers.InternalNamedPipes
{
	class PipeConnectedEvent : EventArgs
	{
		public string PipeName;
	}
}
