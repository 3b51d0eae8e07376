/*
 * Holds the unit label strings for curves; as static readonly fields, not constants, they cannot
 * serve as switch case labels.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
	public static class CurveUnits
	{
		public static readonly string dB = "dB";
		public static readonly string dB_V_re_74_dB_SPL_in = "dB V re 74 dB SPL in";
		/// <summary>
		/// Differs from the label above only by the minus before 74, so string comparisons must use
		/// the exact field.
		/// </summary>
		public static readonly string dB_V_re_minus_74_dB_SPL_in = "dB V re -74 dB SPL in";
		public static readonly string dB_FS_re_dB_V_in = "dB FS re dB V in";
		public static readonly string dB_SPL = "dB SPL";
		public static readonly string dB_V = "dB V";
		public static readonly string dB_FS = "dB FS";
	}
}
