namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// Says which settings need tidying after an adjustment moves, so a cleanup can be matched to
    /// its trigger.
    /// </summary>
    public enum PostAdjustmentPositionChangeType
    {
        CapSwitchSettings,
        PushButtonSettings
    }

    /// <summary>
    /// Cleanup runs after a position change; the boolean result reports whether it succeeded, and
    /// ChangeType lets callers route it.
    /// </summary>
    public interface IPostAdjustmentPositionChangeProvider
    {
        /// <summary>
        /// Performs the clean up.
        /// </summary>
        /// <returns></returns>
        bool PerformPostAdjustmentPositionChangeCleanup();

        /// <summary>
        /// Gets the type of the change.
        /// </summary>
        /// <value>
        /// The type of the change.
        /// </value>
        PostAdjustmentPositionChangeType ChangeType { get; }
    }
}
