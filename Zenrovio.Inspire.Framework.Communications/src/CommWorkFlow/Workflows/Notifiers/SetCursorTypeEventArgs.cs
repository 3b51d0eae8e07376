using System;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Event arguments for setting the cursor.
    /// </summary>
    public class SetCursorTypeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the type of the cursor.
        /// </summary>
        public CursorType CursorType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetCursorTypeEventArgs"/> class.
        /// </summary>
        /// <param name="cursorType">Type of the cursor.</param>
        public SetCursorTypeEventArgs(CursorType cursorType)
        {
            // The cursor type is stored as given, and its value is fixed after construction.
            CursorType = cursorType;
        }
    }
}
