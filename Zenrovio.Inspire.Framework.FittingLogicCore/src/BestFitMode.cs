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
        ExitTestModeDuringRead,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        TargetMatch = 8,
        Synchronize = 9,
        BestFitTinnitus = 10,
        SetLevels = 11,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Default = 12,
        // Names that Zenrovio.Inspire.Main uses.
        DSLIO = 13,
        OneClick = 14,
        RealEar = 15,
        Traditional = 16,
        UserScenario = 17,
    }
}
