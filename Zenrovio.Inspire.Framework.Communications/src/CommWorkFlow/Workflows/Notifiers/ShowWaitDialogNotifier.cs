/*
 * Raises ShowWaitDialogEvent with the message to display. It is the counterpart of the
 * hide-wait-dialog notifier, and neither one tracks whether a dialog is currently shown, so show
 * and hide calls are not matched against each other.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class ShowWaitDialogEventArgs : EventArgs
    {
        public string DialogMessage { get; private set; }

        public ShowWaitDialogEventArgs(string dialogMessage)
        {
            this.DialogMessage = dialogMessage;
        }
    }

    public class ShowWaitDialogNotifier : IShowWaitDialogNotifier
    {
        public event EventHandler<ShowWaitDialogEventArgs> ShowWaitDialogEvent;
        public void ShowWaitDialog(string dialogMessage)
        {
            //Notifier: Show Wait Dialog
            if (this.ShowWaitDialogEvent != null)
                this.ShowWaitDialogEvent(this, new ShowWaitDialogEventArgs(dialogMessage));
        }
    }
}
