/*
 * Declares RefreshExitTestModeEvent and a method taking only a bookmark name.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IRefreshExitTestModeNotifier
	{
		event EventHandler<RefreshExitTestModeEventArgs> RefreshExitTestModeEvent;
		void RefreshExitTestMode(string bookmarkName);
	}
}
