/*
 * Asks subscribers to prompt for leaving the session, passing a bookmark name, the pair of aids in
 * the fitting and a save prompt override string, all stored read-only in a new
 * PromptToExitSessionEventArgs.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class PromptToExitSessionEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public GenericPair<IStartFittingAid> StartFittingAids { get; private set; }
        /// <summary>
        /// Stored as given, null included; the notifier substitutes no default, so handlers must
        /// deal with a null or empty value themselves.
        /// </summary>
        public string SavePromptOverride { get; private set; }

        #endregion Properties

        #region Constructors

        public PromptToExitSessionEventArgs(string bookmarkName, GenericPair<IStartFittingAid> startFittingAids, string savePromptOverride)
        {
            this.BookmarkName = bookmarkName;
            this.StartFittingAids = startFittingAids;
            this.SavePromptOverride = savePromptOverride;
        }

        #endregion Constructors
    }

    public class PromptToExitSessionNotifier : IPromptToExitSessionNotifier
    {
        #region IPromptToExitSessionNotifier Members

        public event EventHandler<PromptToExitSessionEventArgs> PromptToExitSessionEvent;
        /// <summary>
        /// Raised synchronously, and only when a handler is attached; otherwise the request is
        /// dropped.
        /// </summary>
        public void PromptToExitSession(string bookmarkName, GenericPair<IStartFittingAid> startFittingAids, string savePromptOverride)
        {
            //Notifier: Prompt to Exit Session Notifier
            if (this.PromptToExitSessionEvent != null)
                this.PromptToExitSessionEvent(this, new PromptToExitSessionEventArgs(bookmarkName, startFittingAids, savePromptOverride));
        }

        #endregion IPromptToExitSessionNotifier Members
    }
}
