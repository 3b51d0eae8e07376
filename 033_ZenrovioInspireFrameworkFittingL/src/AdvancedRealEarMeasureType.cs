namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Kind of advanced real-ear measurement.
    /// </summary>
    public enum AdvancedRealEarMeasureType
    {
        REM,
        Verification,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        Match
    }
}
