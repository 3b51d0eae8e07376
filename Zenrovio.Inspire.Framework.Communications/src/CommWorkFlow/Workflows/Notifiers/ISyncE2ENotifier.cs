/*
 * Declares SyncE2EDuringPairingEvent, whose name differs from that of the SyncE2E method, which
 * takes a bookmark and a side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ISyncE2ENotifier
	{
		event EventHandler<SyncE2EEventArg> SyncE2EDuringPairingEvent;
        void SyncE2E(string bookmarkName, Side fittingSide);
	}
}
