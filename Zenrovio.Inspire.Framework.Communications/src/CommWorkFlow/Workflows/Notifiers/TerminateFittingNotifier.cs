using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// TerminateFitting event notifier.
    /// </summary>
    public class TerminateFittingNotifier : ITerminateFittingNotifier
    {
        /// <summary>
        /// Occurs when [TerminateFitting].
        /// </summary>
        public event EventHandler<TerminateFittingEventArgs> TerminateFittingEvent;

        /// <summary>
        /// terminates fitting.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="fittingSide">The fitting side.</param>
        public void TerminateFitting(string bookmarkName, Side fittingSide)
        {
            // With no subscribers the fitting is not terminated.
            if (TerminateFittingEvent != null)
            {
                // Invocation is synchronous in subscription order, and handler exceptions reach
                // this caller.
                TerminateFittingEvent(this, new TerminateFittingEventArgs(bookmarkName, fittingSide));
            }
        }
    }
}
