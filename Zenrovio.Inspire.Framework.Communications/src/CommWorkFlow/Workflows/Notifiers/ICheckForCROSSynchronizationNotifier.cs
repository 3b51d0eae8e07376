/*
 * Declares CheckForCROSSynchronizationEvent with a method of the same name taking bookmark name,
 * fitting side and NavigateViewType.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForCROSSynchronizationNotifier
	{
		event EventHandler<CheckForCROSSynchronizationEventArgs> CheckForCROSSynchronizationEvent;
		void CheckForCROSSynchronization(string bookmarkName, Side fittingSide, NavigateViewType viewType);
	}
}
