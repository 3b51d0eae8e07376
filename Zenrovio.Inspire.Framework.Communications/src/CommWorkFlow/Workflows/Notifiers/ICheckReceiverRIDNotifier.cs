/*
 * Declares CheckReceiverRIDEvent and a method taking a bookmark name and a parameter simply named
 * side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public interface ICheckReceiverRIDNotifier
	{
		event EventHandler<CheckReceiverRIDEventArgs> CheckReceiverRIDEvent;
        void CheckReceiverRID(string bookmarkName, Side side);
	}
}
