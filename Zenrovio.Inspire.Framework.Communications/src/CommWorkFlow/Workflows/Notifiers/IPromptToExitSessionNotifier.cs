/*
 * Declares PromptToExitSessionEvent and a method taking bookmark, the GenericPair of start-fitting
 * aids and a string override for the save prompt.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IPromptToExitSessionNotifier
    {
        event EventHandler<PromptToExitSessionEventArgs> PromptToExitSessionEvent;

        void PromptToExitSession(string bookmarkName, GenericPair<IStartFittingAid> startFittingAids, string savePromptOverride);
    }
}
