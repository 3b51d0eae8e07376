/*
 * Declares CheckForInvalidAudiogramEvent and a method taking only a bookmark name, with no side
 * argument.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForInvalidAudiogramNotifier
	{
		event EventHandler<CheckForInvalidAudiogramEventArgs> CheckForInvalidAudiogramEvent;
		void CheckForInvalidAudiogram(string bookmarkName);
	}
}
