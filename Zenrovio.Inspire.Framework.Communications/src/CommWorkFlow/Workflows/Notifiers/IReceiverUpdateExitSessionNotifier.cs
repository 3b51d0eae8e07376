/*
 * Declares ReceiverUpdateExitSessionEvent and a method taking only a bookmark name.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IReceiverUpdateExitSessionNotifier
	{
		event EventHandler<ReceiverUpdateExitSessionEventArgs> ReceiverUpdateExitSessionEvent;
		void ReceiverUpdateExitSession(string bookmarkName);
	}
}
