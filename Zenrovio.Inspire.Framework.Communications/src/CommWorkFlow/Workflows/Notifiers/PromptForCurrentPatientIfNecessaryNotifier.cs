/*
 * Raises PromptForCurrentPatientIfNecessaryEvent with just a bookmark name. Whether a prompt is
 * necessary is not decided here: the event is raised on every call that has a subscriber, and that
 * judgement is left to handlers.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class PromptForCurrentPatientIfNecessaryEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }

        #endregion Properties

        #region Constructors

        public PromptForCurrentPatientIfNecessaryEventArgs(string bookmarkName)
        {
            this.BookmarkName = bookmarkName;
        }

        #endregion Constructors
    }

    public class PromptForCurrentPatientIfNecessaryNotifier : IPromptForCurrentPatientIfNecessaryNotifier
    {
        #region IPromptForCurrentPatientIfNecessaryNotifier Members

        public event EventHandler<PromptForCurrentPatientIfNecessaryEventArgs> PromptForCurrentPatientIfNecessaryEvent;
        /// <summary>
        /// A new arguments object is built for each call, so handlers never share an arguments
        /// object across calls.
        /// </summary>
        public void PromptForCurrentPatientIfNecessary(string bookmarkName)
        {
            //Notifier: Prompt For Current Patient If Necessary
            if (this.PromptForCurrentPatientIfNecessaryEvent != null)
                this.PromptForCurrentPatientIfNecessaryEvent(this, new PromptForCurrentPatientIfNecessaryEventArgs(bookmarkName));
        }

        #endregion IPromptForCurrentPatientIfNecessaryNotifier Members
    }
}
