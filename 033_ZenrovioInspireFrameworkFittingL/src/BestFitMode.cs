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
        // Named by the framework MVC (130) of another version of the program; no file gives their numbers.
        TargetMatch = 8,
        Synchronize = 9,
        BestFitTinnitus = 10,
        SetLevels = 11,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        Default = 12,
        // Other-version names that 063 uses; no file gives their meaning or values.
        DSLIO = 13,
        OneClick = 14,
        RealEar = 15,
        Traditional = 16,
        UserScenario = 17,
    }
}
