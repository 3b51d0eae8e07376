/*
 * Raises GetConnectedSideEvent with a bookmark name and fitting side. Despite the get-style name,
 * the method returns nothing, and the arguments have no writable property to carry an answer back,
 * so any result must come from what handlers do in response.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class GetConnectedSideEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side FittingSide { get; private set; }

        #endregion Properties

        #region Constructors

        public GetConnectedSideEventArgs(string bookmarkName, Side fittingSide)
        {
            this.BookmarkName = bookmarkName;
            this.FittingSide = fittingSide;
        }

        #endregion Constructors
    }

    public class GetConnectedSideNotifier : IGetConnectedSideNotifier
    {
        #region IGetConnectedSideNotifier Members

        public event EventHandler<GetConnectedSideEventArgs> GetConnectedSideEvent;
        /// <summary>
        /// Void and synchronous; with no subscriber the call has no effect.
        /// </summary>
        public void GetConnectedSide(string bookmarkName, Side fittingSide)
        {
            //Notifier: Get Connected Side
            if (this.GetConnectedSideEvent != null)
                this.GetConnectedSideEvent(this, new GetConnectedSideEventArgs(bookmarkName, fittingSide));
        }

        #endregion IGetConnectedSideNotifier Members
    }
}
