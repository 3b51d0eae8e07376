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
        VariesBetweenSides
    }
}
