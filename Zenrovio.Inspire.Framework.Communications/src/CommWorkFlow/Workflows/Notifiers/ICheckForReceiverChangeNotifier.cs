/*
 * Declares CheckForReceiverChangeEvent with a method of the same name taking bookmark name,
 * fitting side and view type.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForReceiverChangeNotifier
	{
		event EventHandler<CheckForReceiverChangeEventArgs> CheckForReceiverChangeEvent;
		void CheckForReceiverChange(string bookmarkName, Side fittingSide, NavigateViewType viewType);
	}
}
