namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    using System;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Interface to extend an adjustment from the instrument base to permit additional properties of an adjustment for the FittingLogic
    /// </summary>
    public interface IFittingAdjustment : IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment, IToolTipAdjustment, IDisposable
    {
        /// <summary>
        /// Occurs when the Adjustment's PositionChange has Failed.
        /// SPI's are strongly encouraged to implement MoveNoRestore/RestoreToSentPosition, otherwise only child adjustments will be able to change.
        /// </summary>
        event EventHandler<AdjustmentPositionChangeFailedEventArgs> AdjustmentPositionChangeFailed;

        /// <summary>
        /// Occurs when [adjustment position change requires cleanup].
        /// </summary>
        event EventHandler<PostAdjustmentPositionChangeCleanupRequiredEventArgs> PostAdjustmentPositionChangeCleanupRequired;

        /// <summary>
        /// Raised when the available performance strings from an adjustment have been changed.
        /// Child adjustments WAY for this relay-ability
        /// </summary>
        event EventHandler PerformanceStringListChanged;
    }
}
