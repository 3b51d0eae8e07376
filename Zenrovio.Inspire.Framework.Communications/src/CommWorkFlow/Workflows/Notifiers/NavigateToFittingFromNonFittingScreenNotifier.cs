/*
 * Requests navigation to the fitting screen from a non-fitting screen.
 * NavigateToFittingFromNonFittingScreen wraps the bookmark name and fitting side in read-only
 * arguments and raises the event; the navigation itself is left to the handlers.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class NavigateToFittingFromNonFittingScreenEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side FittingSide { get; private set; }

        #endregion Properties

        #region Constructors

        public NavigateToFittingFromNonFittingScreenEventArgs(string bookmarkName, Side fittingSide)
        {
            this.BookmarkName = bookmarkName;
            this.FittingSide = fittingSide;
        }

        #endregion Constructors
    }

    public class NavigateToFittingFromNonFittingScreenNotifier : INavigateToFittingFromNonFittingScreenNotifier
    {
        #region INavigateToFittingFromNonFittingScreenNotifier Members

        public event EventHandler<NavigateToFittingFromNonFittingScreenEventArgs> NavigateToFittingFromNonFittingScreenEvent;
        /// <summary>
        /// Returns only after all handlers finish, so a handler that navigates synchronously has
        /// done so before the caller continues; with no subscriber, no navigation happens.
        /// </summary>
        public void NavigateToFittingFromNonFittingScreen(string bookmarkName, Side fittingSide)
        {
            //Notifier: Navigate To Fitting From Non-Fitting Screen
            if (this.NavigateToFittingFromNonFittingScreenEvent != null)
                this.NavigateToFittingFromNonFittingScreenEvent(this, new NavigateToFittingFromNonFittingScreenEventArgs(bookmarkName, fittingSide));
        }

        #endregion INavigateToFittingFromNonFittingScreenNotifier Members
    }
}
