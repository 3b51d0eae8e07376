/*
 * Declares ForceLiveDisconnectModeEvent, using the shared CommSideEventArgs, and a method taking
 * just a side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IForceLiveDisconnectModeNotifier
	{
		event EventHandler<CommSideEventArgs> ForceLiveDisconnectModeEvent;
		void ForceLiveDisconnectMode(Side side);
	}
}
