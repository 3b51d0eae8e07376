using System;

namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// EventArgs for Adjustment pattern 
    /// </summary>
    public class AdjustmentEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the inner adjustment associated with a parent adjustment
        /// </summary>
        public readonly string adjustmentName;

        /// <summary>
        /// Constructor that takes adjustment name
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment</param>
        public AdjustmentEventArgs(string adjustmentName)
        {
            // The name may be null; it is stored as given.
            this.adjustmentName = adjustmentName;
        }
    }
}
