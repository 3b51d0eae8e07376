using System;
using Zenrovio.Hia;

namespace Zenrovio.Hia.Engineering
{
	/// <summary>
	/// This static class provides a few utility functions that are used in audiology.
	/// Given that for many audiological computations, its common to work in dB SPL
	/// which is a log function of sound pressure, it often times necessary to convert
	/// between dB (which is a log value) and a simple ratio value. 
    /// 
    /// NOTE: This class should be used for all dB SPL and dB HL calculations. However 
    /// the linear (not logarithmic) functions provided here are based on 20 * Log[x] 
    /// conversions. Only power or energy signals/values should be convert using only the 
    /// Log10 conversion - which is the equivalent to the non-power signal case.
	/// 
	/// Engineering SDK
	/// </summary>
	public class AudiologicalNumber
	{
		/// <summary>
		/// Amplitude-style conversion: a ratio of 10 gives 20 dB, a ratio of 2 gives about 6.02 dB.
		/// Zero gives negative infinity and a negative value gives NaN.
		/// </summary>
		public static double ConvertLinearToLogarithmic(double dLinearValue)
		{
			return 20 * Math.Log10(dLinearValue);
		}

		/// <summary>
		/// Inverse of the 20 * Log10 form: 6 dB gives about 1.995, and 0 dB gives 1.
		/// </summary>
		public static double ConvertLogarithmicToLinear(double dLogarithmicValue)
		{
			return Math.Pow(10, (dLogarithmicValue / 20));
		}


		/// <summary>
		/// Uses 10 * Log10, so a ratio of 10 gives 10 dB and a ratio of 2 gives about 3.01 dB.
		/// </summary>
		public static double ConvertNonPowerLinearToLogarithmic(double dLinearValue)
		{
            return 10 * Math.Log10(dLinearValue);
		}

		/// <summary>
		/// Inverse of the 10 * Log10 form: 3 dB gives about 1.995.
		/// </summary>
		public static double ConvertNonPowerLogarithmicToLinear(double dLogarithmicValue)
		{
			return Math.Pow(10, (dLogarithmicValue / 10));
		}
	}
}
