/*
 * Declares ShowCompatibleAndSwapFittableSessionsEvent and a method taking bookmark, side and a
 * flag choosing whether swap-fit sessions are shown.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IShowCompatibleAndSwapFittableSessionsNotifier
	{
		event EventHandler<ShowCompatibleAndSwapFittableSessionsEventArgs> ShowCompatibleAndSwapFittableSessionsEvent;
		void ShowCompatibleAndSwapFittableSessions(string bookmarkName, Side fittingSide, bool showSwapFitSessions);
	}
}
