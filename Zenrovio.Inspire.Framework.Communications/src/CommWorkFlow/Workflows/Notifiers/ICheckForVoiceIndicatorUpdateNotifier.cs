/*
 * Declares CheckForVoiceIndicatorUpdateEvent and a same-named method taking just a bookmark name
 * and the fitting side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForVoiceIndicatorUpdateNotifier
	{
		event EventHandler<CheckForVoiceIndicatorUpdateEventArgs> CheckForVoiceIndicatorUpdateEvent;

		void CheckForVoiceIndicatorUpdate(string bookmarkName, Side fittingSide);
	}
}
