/*
 * Asks subscribers to show compatible sessions and, depending on a flag, swap-fittable sessions
 * for a bookmark name and fitting side. ShowCompatibleAndSwapFittableSessions puts the three
 * values into read-only arguments and raises the event once per call.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ShowCompatibleAndSwapFittableSessionsEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side FittingSide { get; private set; }
        /// <summary>
        /// Only a flag; the notifier filters no sessions, and which list is shown is up to the
        /// handlers that read it.
        /// </summary>
        public bool ShowSwapFitSessions { get; private set; }

        #endregion Properties

        #region Constructors

        public ShowCompatibleAndSwapFittableSessionsEventArgs(string bookmarkName, Side fittingSide, bool showSwapFitSessions)
        {
            this.BookmarkName = bookmarkName;
            this.FittingSide = fittingSide;
            this.ShowSwapFitSessions = showSwapFitSessions;
        }

        #endregion Constructors
    }

    public class ShowCompatibleAndSwapFittableSessionsNotifier : IShowCompatibleAndSwapFittableSessionsNotifier
    {
        #region IShowCompatibleAndSwapFittableSessionsNotifier Members

        public event EventHandler<ShowCompatibleAndSwapFittableSessionsEventArgs> ShowCompatibleAndSwapFittableSessionsEvent;
        /// <summary>
        /// Nothing happens when no handler is attached; otherwise handlers run synchronously in the
        /// order they subscribed.
        /// </summary>
        public void ShowCompatibleAndSwapFittableSessions(string bookmarkName, Side fittingSide, bool showSwapFitSessions)
        {
            //Notifier: Show Compatible And Swap Fittable Sessions
            if (this.ShowCompatibleAndSwapFittableSessionsEvent != null)
                this.ShowCompatibleAndSwapFittableSessionsEvent(this, new ShowCompatibleAndSwapFittableSessionsEventArgs(bookmarkName, fittingSide, showSwapFitSessions));
        }

        #endregion IShowCompatibleAndSwapFittableSessionsNotifier Members
    }
}
