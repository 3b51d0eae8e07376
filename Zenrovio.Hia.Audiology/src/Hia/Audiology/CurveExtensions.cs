using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology
{
    public static class CurveExtensions
    {
        /// <summary>
        /// Fills the curve's missing (NO_DATA) points in place from its valid ones: log-frequency
        /// interpolation between them, the end values beyond them. Keys do not change.
        /// </summary>
        public static void ConvertFrequencySet(this Curve curve)
        {
            SpectralConverter.ConvertFrequencySet(curve, ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension);
        }
    }
}
