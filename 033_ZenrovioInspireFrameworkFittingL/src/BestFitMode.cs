namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// How a best fit or target fit is applied.
    /// </summary>
    public enum BestFitMode
    {
        BestFitAll,
        BestFitSingle,
        BestFitThisProgram,
        BestFitInitialize,
        TargetFitAll,
        TargetFitSingle,
        TargetFitTinnitus,
        ExitTestModeDuringRead
    }
}
