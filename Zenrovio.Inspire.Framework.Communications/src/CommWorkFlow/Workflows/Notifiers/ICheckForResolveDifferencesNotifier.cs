/*
 * Declares CheckForResolveDifferencesEvent and a method taking bookmark and side; the matching
 * constant in StartFittingBookmarkNames adds Wireless.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForResolveDifferencesNotifier
	{
		event EventHandler<CheckForResolveDifferencesEventArgs> CheckForResolveDifferencesEvent;
		void CheckForResolveDifferences(string bookmarkName, Side fittingSide);
	}
}
