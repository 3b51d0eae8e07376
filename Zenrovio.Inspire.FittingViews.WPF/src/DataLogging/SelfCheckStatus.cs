using System;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Enum to represent the current waxguard self-check status.  
    /// </summary>
    public enum SelfCheckStatus
    {
        /// <summary>
        /// Undefined means no self-check status has been read.
        /// </summary>
        Undefined,
        PerformingToBaseline,
        CheckForDebris,
        RepairRecommended
    }
}
