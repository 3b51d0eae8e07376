/*
 * Declares StopWirelessInstrumentConnectionEvent and a same-named method taking just a bookmark
 * name and the fitting side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IStopWirelessInstrumentConnectionNotifier
	{
		event EventHandler<StopWirelessInstrumentConnectionEventArgs>
			StopWirelessInstrumentConnectionEvent;

		void StopWirelessInstrumentConnection(string bookmarkName, Side fittingSide);
	}
}
