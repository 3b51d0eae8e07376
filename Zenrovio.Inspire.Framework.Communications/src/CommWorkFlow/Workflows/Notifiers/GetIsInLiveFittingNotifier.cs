using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Get is in live fitting event notifier.
    /// </summary>
    public class GetIsInLiveFittingNotifier : IGetIsInLiveFittingNotifier
    {
        /// <summary>
        /// Occurs when [Get is in live fitting].
        /// </summary>
        public event EventHandler<GetIsInLiveFittingEventArgs> GetIsInLiveFittingEvent;

        /// <summary>
        /// Checks for GetIsInLiveFitting.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        public void GetIsInLiveFitting(string bookmarkName)
        {
            // With no subscribers no live fitting state is queried, and the caller gets no answer.
            if (GetIsInLiveFittingEvent != null)
            {
                // Handlers run synchronously on the caller's thread before this returns.
                GetIsInLiveFittingEvent(this, new GetIsInLiveFittingEventArgs(bookmarkName));
            }
        }
    }
}
