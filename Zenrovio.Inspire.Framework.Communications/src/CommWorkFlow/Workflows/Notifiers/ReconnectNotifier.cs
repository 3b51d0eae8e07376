/*
 * Brackets a reconnect with two events: BeginReconnect raises BeginReconnectEvent with a bookmark
 * name, and CompleteReconnect raises CompleteReconnectEvent with a flag saying whether the
 * instrument was rebooted. The class does not track whether a reconnect is open, so the order of
 * calls is not checked, and either event may be raised alone or repeatedly.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// A general carrier for a bookmark name; nothing in it ties it to a single event.
    /// </summary>
    public class BookmarkNameEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }

        #endregion Properties

        #region Constructors

        public BookmarkNameEventArgs(string bookmarkName)
        {
            this.BookmarkName = bookmarkName;
        }

        #endregion Constructors
    }

    public class CompleteReconnectEventArgs : EventArgs
    {
        #region Properties

        public bool WasInstrumentRebooted { get; private set; }

        #endregion Properties

        #region Constructors

        public CompleteReconnectEventArgs(bool wasInstrumentRebooted)
        {
            this.WasInstrumentRebooted = wasInstrumentRebooted;
        }

        #endregion Constructors
    }

    public class ReconnectNotifier : IReconnectNotifier
    {
        #region IReconnectNotifier Members

        public event EventHandler<BookmarkNameEventArgs> BeginReconnectEvent;
        public void BeginReconnect(string bookmarkName)
        {
            //Notifier: Begin Reconnect
            if (this.BeginReconnectEvent != null)
                this.BeginReconnectEvent(this, new BookmarkNameEventArgs(bookmarkName));
        }

        public event EventHandler<CompleteReconnectEventArgs> CompleteReconnectEvent;
        /// <summary>
        /// Carries only the reboot flag and no bookmark name, so nothing in the arguments links it
        /// to a particular BeginReconnect call.
        /// </summary>
        public void CompleteReconnect(bool wasInstrumentRebooted)
        {
            //Notifier: Complete Reconnect
            if (this.CompleteReconnectEvent != null)
                this.CompleteReconnectEvent(this, new CompleteReconnectEventArgs(wasInstrumentRebooted));
        }

        #endregion IReconnectNotifier Members
    }
}
