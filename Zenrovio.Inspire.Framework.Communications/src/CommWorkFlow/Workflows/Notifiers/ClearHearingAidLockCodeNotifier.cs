using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Clear Hearing aid lock code event notifier.
    /// </summary>
    public class ClearHearingAidLockCodeNotifier : IClearHearingAidLockCodeNotifier
    {
        /// <summary>
        /// Occurs when [clear hearing aid lock code].
        /// </summary>
        public event EventHandler<ClearHearingAidLockCodeEventArgs> ClearHearingAidLockCodeEvent;

        /// <summary>
        /// Clears hearing aid lock code.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void ClearHearingAidLockCode(string bookmarkName, Side fittingSide)
        {
            // With no subscribers the lock code is not cleared, because the clearing happens only
            // in the handlers.
            if (ClearHearingAidLockCodeEvent != null)
            {
                // Handlers complete before this returns, and an exception from one propagates to
                // the caller.
                ClearHearingAidLockCodeEvent(this, new ClearHearingAidLockCodeEventArgs(bookmarkName, fittingSide));
            }
        }
    }
}
