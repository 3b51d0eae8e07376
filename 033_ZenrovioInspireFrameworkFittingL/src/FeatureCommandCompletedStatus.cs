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
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        FailedSwapFit,
        Noop,
        Unflashed,
        UnknownError,
        // Other-version names that 063 uses; no file gives their meaning or values.
        Cancelled,
        OperationComplete,
        PartialCancel,
        Succeeded,
        Success,
        Successful,
    }
}
