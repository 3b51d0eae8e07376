namespace Zenrovio.Framework
{
    /// <summary>
    /// This enum defines the different interpolation methods that are supported by the
    /// framework.
    /// </summary>
    public enum InterpolationMethod
    {
        /// <summary>
        /// Piecewise linear interpolation.
        /// </summary>
        PiecewiseLinear = 0,

        /// <summary>
        /// Akima spline interpolation.
        /// </summary>
        AkimaSpline = 1,
    }
}
