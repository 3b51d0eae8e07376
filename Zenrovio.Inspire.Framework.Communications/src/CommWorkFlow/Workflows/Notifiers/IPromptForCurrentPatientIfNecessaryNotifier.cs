/*
 * Declares PromptForCurrentPatientIfNecessaryEvent and a same-named method taking only a bookmark
 * name.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IPromptForCurrentPatientIfNecessaryNotifier
    {
        event EventHandler<PromptForCurrentPatientIfNecessaryEventArgs> PromptForCurrentPatientIfNecessaryEvent;

        void PromptForCurrentPatientIfNecessary(string bookmarkName);
    }
}
