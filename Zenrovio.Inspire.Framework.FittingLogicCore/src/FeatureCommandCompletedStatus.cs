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
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        FailedSwapFit,
        Noop,
        Unflashed,
        UnknownError,
        // Names that Zenrovio.Inspire.Main uses.
        Cancelled,
        OperationComplete,
        PartialCancel,
        Succeeded,
        Success,
        Successful,
    }
}
