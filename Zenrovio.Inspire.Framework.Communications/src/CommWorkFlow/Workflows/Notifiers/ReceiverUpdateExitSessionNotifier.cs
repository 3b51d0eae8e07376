/*
 * Raises ReceiverUpdateExitSessionEvent with a bookmark name; it builds a new arguments object on
 * each call and stores nothing between calls.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ReceiverUpdateExitSessionEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }

        #endregion Properties

        #region Constructors

        public ReceiverUpdateExitSessionEventArgs(string bookmarkName)
        {
            this.BookmarkName = bookmarkName;
        }

        #endregion
    }

    public class ReceiverUpdateExitSessionNotifier : IReceiverUpdateExitSessionNotifier
    {
        #region IReceiverUpdateExitSessionNotifier Members

        public event EventHandler<ReceiverUpdateExitSessionEventArgs> ReceiverUpdateExitSessionEvent;
        /// <summary>
        /// Without a subscriber the call does nothing and reports nothing back to the caller.
        /// </summary>
        public void ReceiverUpdateExitSession(string bookmarkName)
        {
            //Notifier: Receiver Update Exit Session
            if(this.ReceiverUpdateExitSessionEvent != null)
                this.ReceiverUpdateExitSessionEvent(this, new ReceiverUpdateExitSessionEventArgs(bookmarkName));
        }

        #endregion IReceiverUpdateExitSessionNotifier Members
    }
}
