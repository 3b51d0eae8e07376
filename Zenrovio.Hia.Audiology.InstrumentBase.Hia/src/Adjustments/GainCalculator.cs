using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	/// <summary>
	/// Does Gain Calculations around Manual Adjustments (WED, Q Adjust, PSF)
	/// </summary>
	public class GainCalculator
	{
		/// <summary>
		/// Sentinel for a missing input level. An input equal to it leaves its output at 0.
		/// </summary>
		private const int NO_DATA = -32767;

		/// <summary>
		/// Calculate the gain adjustment based on the memory parameters for a given input level.
		///
		/// Prior to D430 firmware, the hearing aid could remember only one noise management threshold.This threshold
		/// is used differently in Milo and Trumpet and so our calculation algorithm that depended on this threshold 
		/// was also pretty convoluted. With D430 firmware a new parameter was added - a noise management threshold.
		/// </summary>
		public static void CalculateAdjustmentsFromParams(double compressionThreshold, double noiseManagementThreshold, double gLO, double gHI, double softInput, double loudInput, out double gSoft, out double gLoud)
		{
			// A missing input leaves its output at 0.0.
			gSoft = 0.0;
			gLoud = 0.0;
			double a, b;
			b = a = 0.0;

			if (softInput != NO_DATA)
			{
				// Below the compression threshold the gain is flat at gLO. At or above it, the
				// gain follows the line through (TK, gLO) with slope (gLO - gHI) / (TK - NMT).
				if (softInput < compressionThreshold)
				{
					gSoft = gLO;
				}
				else
				{
					// Example: TK 50, NMT 80, gLO 30, gHI 20 gives b = 10 / -30 ≈ -0.333 and a ≈
					// 46.67, so input 65 yields gain 25. If TK equals NMT the division yields
					// infinity or NaN.
					b = (gLO - gHI) / (compressionThreshold - noiseManagementThreshold);
					a = gLO - b * compressionThreshold;
					gSoft = b * softInput + a;
				}
			}

			// The loud gain always uses the line, even below the compression threshold.
			if (loudInput != NO_DATA)
			{
				b = (gLO - gHI) / (compressionThreshold - noiseManagementThreshold);
				a = gLO - b * compressionThreshold;
				gLoud = b * loudInput + a;
			}
		}

		/// <summary>
		/// Get compression ratio as a decimal number.
		/// </summary>
		public static double GetCompressionRatio(double TKLO, double TKHI, double GLO, double GHI)
		{
			// Input range divided by output range. Example: TK 50 to 80, gain 30 to 20 gives 30 /
			// (100 - 80) = 1.5. Equal output levels divide by zero.
			return (TKHI - TKLO) / (GHI + TKHI - (GLO + TKLO));
		}
	}
}
