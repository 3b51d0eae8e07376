/*
 * Asks subscribers to show a wireless recovery popup for one side, with a bookmark name and a flag
 * telling whether this is the initial recovery. DisplayWirelessRecoveryPopup bundles the three
 * values into read-only arguments and raises the event synchronously.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class DisplayWirelessRecoveryPopupEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side RecoverySide { get; private set; }
        /// <summary>
        /// Carried as given; the notifier keeps no record of earlier calls, so the caller alone
        /// decides whether a recovery counts as initial.
        /// </summary>
        public bool IsInitialRecovery { get; private set; }

        #endregion Properties

        #region Constructors

        public DisplayWirelessRecoveryPopupEventArgs(string bookmarkName, Side recoverySide, bool isInitialRecovery)
        {
            this.BookmarkName = bookmarkName;
            this.RecoverySide = recoverySide;
            this.IsInitialRecovery = isInitialRecovery;
        }

        #endregion Constructors
    }

    public class DisplayWirelessRecoveryPopupNotifier : IDisplayWirelessRecoveryPopupNotifier
    {
        #region IDisplayWirelessRecoveryPopupNotifier Members

        public event EventHandler<DisplayWirelessRecoveryPopupEventArgs> DisplayWirelessRecoveryPopupEvent;
        /// <summary>
        /// With no handler attached, the request is dropped without error.
        /// </summary>
        public void DisplayWirelessRecoveryPopup(string bookmarkName, Side recoverySide, bool isInitialRecovery)
        {
            //Notifier: Display Wireless Recovery popup
            if (this.DisplayWirelessRecoveryPopupEvent != null)
                this.DisplayWirelessRecoveryPopupEvent(this, new DisplayWirelessRecoveryPopupEventArgs(bookmarkName, recoverySide, isInitialRecovery));
        }

        #endregion IDisplayWirelessRecoveryPopupNotifier Members
    }
}
