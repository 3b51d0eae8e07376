using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// CheckReceiverRID event notifier.
    /// </summary>
    public class CheckReceiverRIDNotifier : ICheckReceiverRIDNotifier
    {
        /// <summary>
        /// Occurs when [CheckReceiverRID].
        /// </summary>
        public event EventHandler<CheckReceiverRIDEventArgs> CheckReceiverRIDEvent;

        /// <summary>
        /// Checks the receiver rid.
        /// </summary>
        /// <param name="bookmarkName">Name of the Bookmark.</param>
        /// <param name="side">The ear side.</param>
        public void CheckReceiverRID(string bookmarkName, Side side)
        {
            // With no subscribers the receiver RID check does nothing.
            if (CheckReceiverRIDEvent != null)
            {
                // Handlers share this single arguments instance, and because its setters are
                // public, changes made by one handler are visible to the next.
                CheckReceiverRIDEvent(this, new CheckReceiverRIDEventArgs(bookmarkName, side));
            }
        }
    }
}
