using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Check will open Hearing aid lock code notifier.
    /// </summary>
    public class CheckHearingAidLockCodeNotifier : ICheckHearingAidLockCodeNotifier
    {
        /// <summary>
        /// Occurs when [check hearing aid lock code].
        /// </summary>
        public event EventHandler<CheckHearingAidLockCodeEventArgs> CheckHearingAidLockCodeEvent;

        /// <summary>
        /// Checks for hearing aid lock code.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        /// <param name="viewType">The Navigation view type.</param>
        public void CheckHearingAidLockCode(string bookmarkName, Side fittingSide, NavigateViewType viewType)
        {
            // With no subscribers the lock code check does nothing, and the fitting continues.
            if (CheckHearingAidLockCodeEvent != null)
            {
                // Invocation is synchronous on the caller's thread, and handler exceptions
                // propagate back.
                CheckHearingAidLockCodeEvent(this, new CheckHearingAidLockCodeEventArgs(bookmarkName, fittingSide, viewType));
            }
        }
    }
}
