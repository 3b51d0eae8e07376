/*
 * Announces a successful wireless recovery on one side. DisplayWirelessRecoverySucceeded takes the
 * bookmark name and side, stores them in DisplayWirelessRecoverySucceededEventArgs and invokes the
 * event once per call; the notifier holds no state other than its subscriber list.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class DisplayWirelessRecoverySucceededEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side RecoverySide { get; private set; }

        #endregion Properties

        #region Constructors

        public DisplayWirelessRecoverySucceededEventArgs(string bookmarkName, Side recoverySide)
        {
            this.BookmarkName = bookmarkName;
            this.RecoverySide = recoverySide;
        }

        #endregion Constructors
    }

    public class DisplayWirelessRecoverySucceededNotifier : IDisplayWirelessRecoverySucceededNotifier
    {
        #region IDisplayWirelessRecoverySucceededNotifier Members

        public event EventHandler<DisplayWirelessRecoverySucceededEventArgs> DisplayWirelessRecoverySucceededEvent;
        /// <summary>
        /// Every handler receives the same arguments instance; when none is attached, the call
        /// returns without building it.
        /// </summary>
        public void DisplayWirelessRecoverySucceeded(string bookmarkName, Side recoverySide)
        {
            //Notifier: Display Wireless Recovery Succeeded
            if (this.DisplayWirelessRecoverySucceededEvent != null)
                this.DisplayWirelessRecoverySucceededEvent(this, new DisplayWirelessRecoverySucceededEventArgs(bookmarkName, recoverySide));
        }

        #endregion IDisplayWirelessRecoverySucceededNotifier Members
    }
}
