namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// An adjustment with this interface will result in changes to the behavior of the VolumeControl when the underlying parameters it manages to exhausted.
    /// </summary>
    [System.Obsolete("Use IUserControlEnabledAdjustment instead.")]
    public interface IVolumeControlEnabledAdjustment : IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment
    {
        #region Properties

        /// <summary>
        /// Kept for existing callers. New code should use
        /// IUserControlEnabledAdjustment.IsVolumeControlEnabled.
        /// </summary>
        bool IsVolumeControlEnabled { get; }

        #endregion Properties
    }
}
