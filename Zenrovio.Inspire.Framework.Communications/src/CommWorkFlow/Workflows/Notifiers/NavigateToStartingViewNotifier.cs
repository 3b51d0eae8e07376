/*
 * Raises NavigateToStartingViewEvent with a bookmark name, a view type and a fitting type, each
 * copied into read-only properties of a new arguments object on every call.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class NavigateToStartingViewEventArgs : EventArgs
    {
        public string BookmarkName { get; private set; }
        public NavigateViewType ViewType { get; private set; }
        public FittingType FittingType { get; private set; }

        public NavigateToStartingViewEventArgs(string bookmarkName, NavigateViewType viewType, FittingType fittingType)
        {
            this.BookmarkName = bookmarkName;
            this.ViewType = viewType;
            this.FittingType = fittingType;
        }
    }

    public class NavigateToStartingViewNotifier : INavigateToStartingViewNotifier
    {
        public event EventHandler<NavigateToStartingViewEventArgs> NavigateToStartingViewEvent;
        /// <summary>
        /// Passes the enum values through without checking them, so a value cast into either enum
        /// that it does not define still reaches handlers unchanged.
        /// </summary>
        public void NavigateToStartingView(string bookmarkName, NavigateViewType viewType, FittingType fittingType)
        {
            //Notifier: Navigate To Starting View
            if (this.NavigateToStartingViewEvent != null)
                this.NavigateToStartingViewEvent(this, new NavigateToStartingViewEventArgs(bookmarkName, viewType, fittingType));
        }
    }
}
