namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    /// <summary>
    /// Shared lifecycle of REM operations: Reset, Start and Stop move State, and each change raises
    /// StateUpdated.
    /// </summary>
    public interface IRemOperation
    {
        # region Properties

        RemOperationType Operation { get; }

        string Status { get; }

        RemOperationState State { get; }

        /// <summary>
        /// Holds the failure once State is Error.
        /// </summary>
        RemToolError Error { get; }

        /// <summary>
        /// Gets a value indicating whether the active operation can be stopped.
        /// </summary>
        bool CanStop { get; }

        # endregion

        # region Events

        event RemOperationEventHandler StatusUpdated;

        event RemOperationEventHandler StateUpdated;

        # endregion

        void Reset();

        /// <summary>
        /// Stop is only meaningful while CanStop is true.
        /// </summary>
        void Start();

        void Stop();
    }
}
