/*
 * Tells subscribers that setting the RF profile failed. The arguments carry a bookmark name and
 * nothing about the failure itself, so the event alone is what tells handlers which failure
 * occurred.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class DisplaySetRFProfileFailureExceptionEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }

        #endregion Properties

        #region Constructors

        public DisplaySetRFProfileFailureExceptionEventArgs(string bookmarkName)
        {
            this.BookmarkName = bookmarkName;
        }

        #endregion Constructors
    }

    public class DisplaySetRFProfileFailureExceptionNotifier : IDisplaySetRFProfileFailureExceptionNotifier
    {
        #region IDisplaySetRFProfileFailureExceptionNotifier Members

        public event EventHandler<DisplaySetRFProfileFailureExceptionEventArgs> DisplaySetRFProfileFailureExceptionEvent;
        /// <summary>
        /// Creates the arguments only after confirming a subscriber exists, so a failure no one
        /// observes costs no allocation and is dropped without a trace.
        /// </summary>
        public void DisplaySetRFProfileFailureException(string bookmarkName)
        {
            //Notifier: Display Set RF Profile Failure Exception
            if (this.DisplaySetRFProfileFailureExceptionEvent != null)
                this.DisplaySetRFProfileFailureExceptionEvent(this, new DisplaySetRFProfileFailureExceptionEventArgs(bookmarkName));
        }

        #endregion IDisplaySetRFProfileFailureExceptionNotifier Members
    }
}
