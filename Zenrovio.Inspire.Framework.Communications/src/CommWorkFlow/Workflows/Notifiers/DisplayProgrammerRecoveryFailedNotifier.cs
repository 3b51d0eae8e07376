/*
 * Signals that programmer recovery failed, passing only a bookmark name.
 * DisplayProgrammerRecoveryFailed wraps it in DisplayProgrammerRecoveryFailedEventArgs and raises
 * the event if any handler is attached, and otherwise returns without effect.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class DisplayProgrammerRecoveryFailedEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }

        #endregion Properties

        #region Constructors

        public DisplayProgrammerRecoveryFailedEventArgs(string bookmarkName)
        {
            this.BookmarkName = bookmarkName;
        }

        #endregion Constructors
    }

    public class DisplayProgrammerRecoveryFailedNotifier : IDisplayProgrammerRecoveryFailedNotifier
    {
        #region IDisplayProgrammerRecoveryFailedNotifier Members

        public event EventHandler<DisplayProgrammerRecoveryFailedEventArgs> DisplayProgrammerRecoveryFailedEvent;
        /// <summary>
        /// The bookmark name is not checked, so null reaches handlers as given.
        /// </summary>
        public void DisplayProgrammerRecoveryFailed(string bookmarkName)
        {
            //Notifier: Display Programmer Recovery Failed
            if (this.DisplayProgrammerRecoveryFailedEvent != null)
                this.DisplayProgrammerRecoveryFailedEvent(this, new DisplayProgrammerRecoveryFailedEventArgs(bookmarkName));
        }

        #endregion IDisplayProgrammerRecoveryFailedNotifier Members
    }
}
