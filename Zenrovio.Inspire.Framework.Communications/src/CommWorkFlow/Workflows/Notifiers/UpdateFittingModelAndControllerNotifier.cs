/*
 * Asks subscribers to update the fitting model and controller for a bookmark name, fitting side
 * and view type. UpdateFittingModelAndController wraps these in new read-only arguments and raises
 * the event synchronously; the updating is done by handlers.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class UpdateFittingModelAndControllerEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side FittingSide { get; private set; }
        /// <summary>
        /// Uses the same NavigateViewType as the navigation notifiers, so a view value can be
        /// passed from one event to the other unchanged.
        /// </summary>
        public NavigateViewType ViewType { get; private set; }
        
        #endregion Properties

        #region Constructors

        public UpdateFittingModelAndControllerEventArgs(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            this.BookmarkName = bookmarkName;
            this.FittingSide = fittingSide;
            this.ViewType = viewType;
        }

        #endregion Constructors
    }

    public class UpdateFittingModelAndControllerNotifier : IUpdateFittingModelAndControllerNotifier
    {
        #region IUpdateFittingModelAndControllerNotifier Members

        public event EventHandler<UpdateFittingModelAndControllerEventArgs> UpdateFittingModelAndControllerEvent;
        /// <summary>
        /// If nothing subscribes, no update happens and the caller gets no sign of it.
        /// </summary>
        public void UpdateFittingModelAndController(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            //Notifier: Update Fitting Model And Controller
            if (this.UpdateFittingModelAndControllerEvent != null)
                this.UpdateFittingModelAndControllerEvent(this, new UpdateFittingModelAndControllerEventArgs(bookmarkName, fittingSide, viewType));
        }

        #endregion IUpdateFittingModelAndControllerNotifier Members
    }
}
