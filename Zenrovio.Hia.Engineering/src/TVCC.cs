//TVCC Params
using System;

namespace Zenrovio.Hia.Engineering
{
	/// <summary>
	/// Looks up two 17 by 17 tables indexed [low, high] and turns each valid pair of entries into
	/// the slope and intercept of a straight line; the constructor holds no state, since every
	/// other member is static.
	/// </summary>
	public class TVCC
	{
		public TVCC () {}

		/// <summary>
		/// Accepts only 0 &lt;= freqIndexLow &lt; freqIndexHigh &lt;= 16, so diagonal entries and
		/// the zero-filled lower triangle are never returned; for example, (0, 1) gives 0.69.
		/// </summary>
		public static double GetTVCCLow(int freqIndexLow, int freqIndexHigh)
		{
			if ((freqIndexLow < 0) || (freqIndexLow > 16) ||
				(freqIndexHigh <= freqIndexLow) || (freqIndexHigh > 16))
			{
				// A reversed or out-of-range pair, including equal indices, throws instead of
				// returning a table zero.
				throw new EngineeringException("TVCC.GetTVCCLow: TVCC Frequency Range Specification error");
			}
			double tvccLow = m_noisetvcchi64_0[freqIndexLow, freqIndexHigh];
			return(tvccLow);
		}


		/// <summary>
		/// Uses the same index rule as GetTVCCLow but reads the second table; (0, 1) gives 1.6.
		/// </summary>
		public static double GetTVCCHigh(int freqIndexLow, int freqIndexHigh)
		{
			if ((freqIndexLow < 0) || (freqIndexLow > 16) ||
				(freqIndexHigh <= freqIndexLow) || (freqIndexHigh > 16))
			{
				throw new EngineeringException("TVCC.GetTVCCHigh: TVCC Frequency Range Specification error");
			}
			double tvccHigh = m_noisetvcchi64_m10[freqIndexLow, freqIndexHigh];
			return(tvccHigh);
		}


		/// <summary>
		/// Both getters check the indices, so a bad pair throws before any division.
		/// </summary>
		public static double GetTVCCSlope(int freqIndexLow, int freqIndexHigh)
		{
			double tvccLow  = GetTVCCLow(freqIndexLow, freqIndexHigh);
			double tvccHigh = GetTVCCHigh(freqIndexLow, freqIndexHigh);


			// For every valid pair the high entry (at least 1.52) exceeds the low entry (at most
			// 1.17), so the divisor is negative and never zero; (0, 1) gives 1 / (0.69 - 1.6),
			// about -1.099.
			double tvccSlope = 1.0 / (tvccLow - tvccHigh);
			return(tvccSlope);
		}


		/// <summary>
		/// Nothing in the class assigns m_TVCCSlopeScale after it is initialized, so this returns
		/// 2.0; GetTVCCSlope does not multiply by it.
		/// </summary>
		public static double SlopeScale
		{
			get
			{
				return(m_TVCCSlopeScale);
			}
		}


		/// <summary>
		/// Likewise returns 4.0, which GetTVCCIntercept does not apply.
		/// </summary>
		public static double InterceptScale
		{
			get
			{
				return(m_TVCCInterceptScale);
			}
		}


		/// <summary>
		/// With this slope and intercept, slope * x + intercept equals 1 when x is the low entry
		/// and 0 when x is the high entry; (0, 1) gives -1.6 * -1.099, about 1.758.
		/// </summary>
		public static double GetTVCCIntercept(int freqIndexLow, int freqIndexHigh)
		{
			double tvccHigh  = GetTVCCHigh(freqIndexLow, freqIndexHigh);
			// GetTVCCSlope fetches the high entry again and repeats the index check.
			double tvccSlope = GetTVCCSlope(freqIndexLow, freqIndexHigh);

			//tvccIntercept = -tvccHigh * tvccSlope
			double tvccIntercept = -1.0 * tvccHigh * tvccSlope;

			return(tvccIntercept);
		}

		//Member Data
		private static double[,] m_noisetvcchi64_0 = 
		{{0.47 ,0.69 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71 ,0.71}, 
		{0.00 ,0.70 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72 ,0.72}, 
		{0.00 ,0.00 ,0.75 ,0.77 ,0.77 ,0.77 ,0.77 ,0.77 ,0.78 ,0.78 ,0.78 ,0.78 ,0.78 ,0.78 ,0.78 ,0.78 ,0.78}, 
		{0.00 ,0.00 ,0.00 ,0.71 ,0.73 ,0.76 ,0.79 ,0.80 ,0.81 ,0.81 ,0.81 ,0.81 ,0.81 ,0.81 ,0.81 ,0.81 ,0.81}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.44 ,0.57 ,0.79 ,0.86 ,0.86 ,0.86 ,0.87 ,0.87 ,0.87 ,0.87 ,0.87 ,0.87 ,0.87}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.56 ,0.95 ,1.03 ,1.04 ,1.04 ,1.04 ,1.04 ,1.04 ,1.03 ,1.03 ,1.03 ,1.03}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.09 ,1.17 ,1.16 ,1.16 ,1.16 ,1.16 ,1.16 ,1.15 ,1.15 ,1.15 ,1.15}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.92 ,0.95 ,0.94 ,0.94 ,0.94 ,0.95 ,0.94 ,0.94 ,0.94 ,0.94}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.75 ,0.81 ,0.87 ,0.89 ,0.90 ,0.90 ,0.90 ,0.90 ,0.90}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.81 ,0.95 ,0.97 ,0.99 ,0.99 ,0.99 ,0.99 ,0.99}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.86 ,0.91 ,0.96 ,0.96 ,0.97 ,0.96 ,0.96}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.70 ,0.84 ,0.86 ,0.88 ,0.88 ,0.88}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.72 ,0.78 ,0.83 ,0.83 ,0.83}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.61 ,0.74 ,0.76 ,0.76}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.64 ,0.70 ,0.71}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.53 ,0.59}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.40}  }; 


		/// <summary>
		/// Indexed [low, high] like the table GetTVCCLow reads; each row holds zeros left of the
		/// diagonal, and the index check keeps them out of reach.
		/// </summary>
		private static double[,] m_noisetvcchi64_m10 = 
		{{1.07,1.6 ,1.67,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68}, 
		{0.00 ,1.47,1.57,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58,1.58}, 
		{0.00 ,0.00 ,1.56,1.61,1.61,1.61,1.62,1.62,1.62,1.62,1.62,1.62,1.62,1.62,1.62,1.62,1.62}, 
		{0.00 ,0.00 ,0.00 ,1.46,1.54,1.59,1.64,1.67,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68,1.68}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,1.50,1.80,2.11,2.24,2.27,2.28,2.29,2.29,2.30,2.30,2.30,2.30,2.30}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.46,1.95,2.16,2.21,2.23,2.23,2.24,2.25,2.25,2.25,2.25,2.25}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.69,1.99,2.04,2.07,2.09,2.10,2.11,2.11,2.11,2.11,2.11}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.62,1.77,1.84,1.87,1.90,1.92,1.93,1.93,1.93,1.93}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.51,1.80,1.93,2.02,2.09,2.13,2.15,2.15,2.15}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.54,1.85,2.02,2.15,2.22,2.26,2.26,2.27}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.58,1.94,2.14,2.23,2.29,2.30,2.31}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.56,1.89,2.04,2.13,2.16,2.16}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.58,1.85,1.99,2.03,2.04}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.50,1.80,1.87,1.89}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.43,1.62,1.67}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.34,1.52}, 
		{0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,0.00 ,1.12}}; 

 
		/// <summary>
		/// These fields are private and assigned only here, so SlopeScale and InterceptScale report
		/// these values unchanged.
		/// </summary>
		private static double m_TVCCSlopeScale     = 2.0;
		private static double m_TVCCInterceptScale = 4.0;
	}
}
