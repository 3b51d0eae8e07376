/*
 * Declares DisplayProgrammerRecoveryFailedEvent and a method taking only a bookmark name, with no
 * side.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayProgrammerRecoveryFailedNotifier
	{
		event EventHandler<DisplayProgrammerRecoveryFailedEventArgs> DisplayProgrammerRecoveryFailedEvent;
		void DisplayProgrammerRecoveryFailed(string bookmarkName);
	}
}
