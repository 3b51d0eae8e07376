/*
 * Carries a new central state, typed as the RPC model's BLECentralState through the inner using.
 */
using System;

namespace Telriria.Programmer.Core.InternalEvents
{
	using Telriria.Programmer.Core.RPC.Model;

	internal class InternalCentralStateUpdateEvent : EventArgs
	{
		public BLECentralState NewState;
	}
}
