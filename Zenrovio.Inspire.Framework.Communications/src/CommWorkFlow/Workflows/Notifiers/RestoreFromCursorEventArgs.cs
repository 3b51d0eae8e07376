using System;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for restoring the cursor.
    /// </summary>
    public class RestoreFromCursorEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the type of the cursor.
        /// </summary>
        public CursorType CursorType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreFromCursorEventArgs"/> class.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        public RestoreFromCursorEventArgs(CursorType cursorType)
        {
            // The cursor type is stored as given, and any enum value is accepted.
            CursorType = cursorType;
        }
    }
}
