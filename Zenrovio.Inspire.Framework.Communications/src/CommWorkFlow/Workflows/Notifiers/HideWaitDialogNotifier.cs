/*
 * Internal notifier whose HideWaitDialog raises a parameterless event with a new empty EventArgs,
 * provided a handler is attached.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    class HideWaitDialogNotifier : IHideWaitDialogNotifier
    {
        #region IHideWaitDialogNotifier Members

        public event EventHandler HideWaitDialogEvent;
        public void HideWaitDialog()
        {
            //Notifier: Hide Wait Dialog
            if (this.HideWaitDialogEvent != null)
                this.HideWaitDialogEvent(this, new EventArgs());
        }

        #endregion IHideWaitDialogNotifier Members
    }
}
