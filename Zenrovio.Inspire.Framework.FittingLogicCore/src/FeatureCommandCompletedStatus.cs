namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// How a feature command ended.
    /// </summary>
    public enum FeatureCommandCompletedStatus
    {
        None,
        Complete,
        Completed,
        SuccessfullyCompleted,
        Canceled,
        Failed,
        VariesBetweenSides,
        // Named by the fitting views (123).
        FailedSwapFit,
        Noop,
        Unflashed,
        UnknownError,
        // Names that 063 uses.
        Cancelled,
        OperationComplete,
        PartialCancel,
        Succeeded,
        Success,
        Successful,
    }
}
