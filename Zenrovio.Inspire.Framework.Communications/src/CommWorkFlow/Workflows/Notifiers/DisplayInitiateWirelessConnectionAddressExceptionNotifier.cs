/*
 * Forwards an initiate-wireless-connection address exception to subscribers, together with a
 * bookmark name and the side on which it happened.
 * DisplayInitiateWirelessConnectionAddressException builds one arguments object per call and
 * invokes the event with it, or does nothing when no handler is attached.
 */
using System;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class DisplayInitiateWirelessConnectionAddressExceptionEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Unlike most argument types in these notifiers, the setters here are public; one instance
        /// is passed to every handler in turn, so a change made by one handler is seen by the
        /// handlers after it.
        /// </summary>
        public string BookmarkName { get; set; }
        public Side ErrorSide { get; set; }
        public InitiateWirelessConnectionAddressException AddressException { get; set; }

        #endregion Properties

        #region Constructors

        public DisplayInitiateWirelessConnectionAddressExceptionEventArgs(string bookmarkName, Side errorSide, InitiateWirelessConnectionAddressException addressException)
        {
            this.BookmarkName = bookmarkName;
            this.ErrorSide = errorSide;
            this.AddressException = addressException;
        }

        #endregion Constructors
    }

    public class DisplayInitiateWirelessConnectionAddressExceptionNotifier : IDisplayInitiateWirelessConnectionAddressExceptionNotifier
    {
        #region IDisplayInitiateWirelessConnectionAddressExceptionNotifier Members

        public event EventHandler<DisplayInitiateWirelessConnectionAddressExceptionEventArgs> DisplayInitiateWirelessConnectionAddressExceptionEvent;
        public void DisplayInitiateWirelessConnectionAddressException(string bookmarkName, Side errorSide, InitiateWirelessConnectionAddressException addressException)
        {
            //Notifier: Display Initiate Wireless Connection Address Exception
            if (this.DisplayInitiateWirelessConnectionAddressExceptionEvent != null)
                this.DisplayInitiateWirelessConnectionAddressExceptionEvent(this, new DisplayInitiateWirelessConnectionAddressExceptionEventArgs(bookmarkName, errorSide, addressException));
        }

        #endregion
    }
}
