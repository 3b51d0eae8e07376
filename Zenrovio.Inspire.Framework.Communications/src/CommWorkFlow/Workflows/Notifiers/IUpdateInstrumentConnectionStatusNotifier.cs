/*
 * Declares UpdateInstrumentConnectionStatusEvent and a method taking the
 * InstrumentConnectionStatus before the instrument side, with no bookmark name.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IUpdateInstrumentConnectionStatusNotifier
	{
		event EventHandler<UpdateInstrumentConnectionStatusEventArgs> UpdateInstrumentConnectionStatusEvent;
		void UpdateInstrumentConnectionStatus(InstrumentConnectionStatus instrumentConnectionStatus, Side instrumentSide);
	}
}
