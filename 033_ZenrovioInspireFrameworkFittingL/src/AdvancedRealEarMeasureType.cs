namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Kind of advanced real-ear measurement.
    /// </summary>
    public enum AdvancedRealEarMeasureType
    {
        REM,
        Verification
    }
}
