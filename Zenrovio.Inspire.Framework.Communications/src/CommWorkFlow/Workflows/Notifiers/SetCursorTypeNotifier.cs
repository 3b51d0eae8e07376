using System;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event to set a cursor.
    /// </summary>
    public class SetCursorTypeNotifier : ISetCursorTypeNotifier
    {
        /// <summary>
        /// Occurs when [SetCursorType].
        /// </summary>
        public event EventHandler<SetCursorTypeEventArgs> SetCursorTypeEvent;

        /// <summary>
        /// Sets the type of the cursor.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        public void SetCursorType(CursorType cursorType)
        {
            // With no subscribers the cursor does not change.
            if (SetCursorTypeEvent != null)
            {
                // Handlers run synchronously on the calling thread, so a handler that touches WPF
                // must marshal to the dispatcher when called from elsewhere.
                SetCursorTypeEvent(this, new SetCursorTypeEventArgs(cursorType));
            }
        }
    }
}
