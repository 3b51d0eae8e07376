/*
 * Declares begin and complete reconnect events: BeginReconnect takes a bookmark name, and
 * CompleteReconnect takes a flag for whether the instrument was rebooted.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IReconnectNotifier
	{
		event EventHandler<BookmarkNameEventArgs> BeginReconnectEvent;
		event EventHandler<CompleteReconnectEventArgs> CompleteReconnectEvent;

		void BeginReconnect(string bookmarkName);
		void CompleteReconnect(bool wasInstrumentRebooted);
	}
}
