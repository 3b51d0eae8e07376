/*
 * Declares ClearCurrentInstrumentStateEvent and a method taking an instrument side and a
 * communication agent adapter, but no bookmark name.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IClearCurrentInstrumentStateNotifier
	{
		event EventHandler<ClearCurrentInstrumentStateEventArgs> ClearCurrentInstrumentStateEvent;
		void ClearCurrentInstrumentState(Side instrumentSide, ICommunicationAgentAdapter agentAdapter);
	}
}
