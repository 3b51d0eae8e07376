/*
 * Raises NavigateToViewEvent carrying a bookmark name and a view type; it has the same shape as
 * the starting-view notifier, without the fitting type.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class NavigateToViewEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public NavigateViewType ViewType { get; private set; }

        #endregion Properties

        #region Constructors

        public NavigateToViewEventArgs(string bookmarkName, NavigateViewType viewType)
        {
            this.BookmarkName = bookmarkName;
            this.ViewType = viewType;
        }

        #endregion Constructors
    }

    public class NavigateToViewNotifier : INavigateToViewNotifier
    {
        #region INavigateToViewNotifier Members

        public event EventHandler<NavigateToViewEventArgs> NavigateToViewEvent;
        /// <summary>
        /// When nobody has subscribed the call does nothing; otherwise each handler runs in turn on
        /// the calling thread.
        /// </summary>
        public void NavigateToView(string bookmarkName, NavigateViewType viewType)
        {
            //Notifier: Navigate To View
            if (this.NavigateToViewEvent != null)
                this.NavigateToViewEvent(this, new NavigateToViewEventArgs(bookmarkName, viewType));
        }

        #endregion INavigateToViewNotifier Members
    }
}
