using System;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event to set restore cursor.
    /// </summary>
    public class RestoreFromCursorNotifier : IRestoreFromCursorNotifier
    {
        /// <summary>
        /// Occurs when [RestoreFromCursor].
        /// </summary>
        public event EventHandler<RestoreFromCursorEventArgs> RestoreFromCursorEvent;

        /// <summary>
        /// Restores the cursor to previous.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        public void RestoreFromCursor(CursorType cursorType)
        {
            // With no subscribers the cursor is not restored, so a cursor set earlier stays in
            // place.
            if (RestoreFromCursorEvent != null)
            {
                // A WPF cursor change in a handler must run on the dispatcher thread, because this
                // raise happens on the caller's thread.
                RestoreFromCursorEvent(this, new RestoreFromCursorEventArgs(cursorType));
            }
        }
    }
}
