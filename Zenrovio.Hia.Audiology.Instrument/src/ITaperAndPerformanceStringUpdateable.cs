using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Implemented by adjustments whose taper and performance string depends on a child adjustment.
    /// </summary>
    public interface ITaperAndPerformanceStringUpdateable
    {
        #region Methods

        /// <summary>
        /// Informs the adjustment that affects taper and performance that it should
        /// update its taper and performance string
        /// </summary>
        /// <param name="childAdjustmentEnabled">
        /// The enabled state of the child adjustment that
        /// is causing this method to be called. May be null if
        /// there is no child.
        /// </param>
        void UpdateTaperAndPerformanceString(Boolean? childAdjustmentEnabled);

        #endregion Methods
    }
}
