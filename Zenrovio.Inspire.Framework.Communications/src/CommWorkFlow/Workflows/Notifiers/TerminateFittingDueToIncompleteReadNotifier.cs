/*
 * Announces that a fitting is being terminated because a read was incomplete, with a flag telling
 * handlers whether to display the terminate-fitting dialog.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class TerminateFittingDueToIncompleteReadEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// The event is raised either way; this flag only tells handlers whether to show the
        /// dialog.
        /// </summary>
        public bool ShouldDisplayTerminateFittingDialog { get; private set; }

        #endregion Properties

        #region Constructors

        public TerminateFittingDueToIncompleteReadEventArgs(bool shouldDisplayTerminateFittingDialog)
        {
            this.ShouldDisplayTerminateFittingDialog = shouldDisplayTerminateFittingDialog;
        }

        #endregion Constructors
    }

    public class TerminateFittingDueToIncompleteReadNotifier : ITerminateFittingDueToIncompleteReadNotifier
    {
        #region ITerminateFittingDueToIncompleteReadNotifier Members

        public event EventHandler<TerminateFittingDueToIncompleteReadEventArgs> FittingTerminatedDueToIncompleteRead;
        /// <summary>
        /// The method name and the event name differ, but a call raises exactly this event, and
        /// only when a subscriber exists.
        /// </summary>
        public void TerminateFittingDueToIncompleteRead(bool shouldDisplayTerminateFittingDialog)
        {
            //Notifier: Fitting Terminated Due To Incomplete Read
            if (this.FittingTerminatedDueToIncompleteRead != null)
                this.FittingTerminatedDueToIncompleteRead(this, new TerminateFittingDueToIncompleteReadEventArgs(shouldDisplayTerminateFittingDialog));
        }

        #endregion
    }
}
