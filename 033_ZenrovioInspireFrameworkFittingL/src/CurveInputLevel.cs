namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Input level of a displayed response curve.
    /// </summary>
    public enum CurveInputLevel
    {
        None,
        Soft,
        Medium,
        Loud,
        MaxOutput
    }
}
