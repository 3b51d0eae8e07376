/*
 * Turns audiogram arrays into 19-entry gain and output curves through one shared NL1DLL instance:
 * insertion, aided, coupler and ear-simulator gain, input/output sweeps, speech and
 * aided-threshold displays, crossover and centre indices, compression thresholds and ratios, and
 * maximum output. Most calculations follow one path. convertAC_BC derives AC0, BC0, AC1000 and
 * AC2000, and RMA is a truncated mean of AC0 at indices 6, 9 and 12. Each reir or rear result is
 * then offset, capped by a resr or sspl ceiling and floored at zero. The Set methods store REUR,
 * RECD and REDD values on the shared instance, so they must run before the calculations that read
 * them. Apart from GetAgeIndex, the int results are always 0, and the real output goes into caller
 * arrays.
 */
using System;
using System.Linq;

using Zenrovio.Hia.Audiology.Nl1Wrapper;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
	/// <summary>
	/// Has no state of its own beyond m_objNl1. Every method except CenterFrequencies reads or
	/// writes that instance's tables, and once Dispose has nulled it, any such call throws
	/// NullReferenceException.
	/// </summary>
	class NALNL1 : IDisposable
	{

		#region Get_data_from_NALNL1
		/// <summary>
		/// Packs today's local date as year*10000 + month*100 + day and subtracts nDateOfBirth, so
		/// the caller must pass the birth date packed the same way. ageIndex turns the raw
		/// difference into the value that callers use as the first index into RECDvalues and
		/// REURvalues. The result depends on the clock, so calls made on either side of midnight
		/// can pick different rows.
		/// </summary>
		public int GetAgeIndex(int nDateOfBirth)
		{
			DateTime now = DateTime.Now;

			int day = now.Day;
			int month = now.Month;
			int year = now.Year;

			long nDateTime = year * 10000 + month * 100 + day;
			long nDifference = nDateTime - nDateOfBirth;

			return m_objNl1.ageIndex(nDifference);
		}

		/// <summary>
		/// Returns a new 19-entry array. valueUse 0 takes the RECDvalues row for the age index,
		/// valueUse 1 always takes row 5, and any other value uses the stored RECDindiv. For the
		/// table rows, aidType 0 adds RECDcic. measType 2 adds the Ventout row for vent, plus the
		/// Tubing row for tubing when aidType is 3.
		/// </summary>
		public double[] GetRECDindiv(int measType, int valueUse, int dateOfBirth, int aidType, int tubing, int vent)
		{
			double[] RECD = new double[19];
			int i, j;

			switch (valueUse)
			{
				case 0:
					// The row depends on today's date through GetAgeIndex, so the same birth date
					// can select a different row on a later day.
					i = GetAgeIndex(dateOfBirth);
					for (j = 0; j < 19; j++)
					{
						if (aidType == 0)
						{
							RECD[j] = m_objNl1.RECDvalues[i, j] + m_objNl1.RECDcic[j];
						}
						else
						{
							RECD[j] = m_objNl1.RECDvalues[i, j];
						}
						if (measType == 2)
						{
							if (aidType != 3)
							{
								RECD[j] = RECD[j] + m_objNl1.Ventout[vent, j];
							}
							else
							{
								RECD[j] = RECD[j] + m_objNl1.Ventout[vent, j] + m_objNl1.Tubing[tubing, j];
							}
						}
					}
					break;
				case 1:
					i = 5;
					for (j = 0; j < 19; j++)
					{
						if (aidType == 0)
						{
							RECD[j] = m_objNl1.RECDvalues[i, j] + m_objNl1.RECDcic[j];
						}
						else
						{
							RECD[j] = m_objNl1.RECDvalues[i, j];
						}
						if (measType == 2)
						{
							if (aidType != 3)
							{
								RECD[j] = RECD[j] + m_objNl1.Ventout[vent, j];
							}
							else
							{
								RECD[j] = RECD[j] + m_objNl1.Ventout[vent, j] + m_objNl1.Tubing[tubing, j];
							}
						}
					}
					break;
				// In the stored-value branch, measType 2 returns RECDindiv unchanged. The vent and
				// tubing rows are added only when measType is not 2, which is the reverse of the
				// test in the two table branches.
				default:
					if (measType == 2)
					{
						for (j = 0; j < 19; j++)
						{
							RECD[j] = m_objNl1.RECDindiv[j];
						}
					}
					else
					{
						for (j = 0; j < 19; j++)
						{
							if (aidType != 3)
							{
								RECD[j] = m_objNl1.RECDindiv[j] + m_objNl1.Ventout[vent, j];
							}
							else
							{
								RECD[j] = m_objNl1.RECDindiv[j] + m_objNl1.Ventout[vent, j] + m_objNl1.Tubing[tubing, j];
							}
						}
					}
					break;
			}
			return RECD;
		}

		/// <summary>
		/// Builds the same 19-entry curve as GetRECDindiv into a local array, then condenses it
		/// into the first nine entries of the caller's RECD. Indices 3, 6, 9, 12, 15 and 18 are
		/// copied, and the pairs 10/11, 13/14 and 16/17 are blended with fixed weights. RECD must
		/// already hold at least nine entries, and only those nine are written.
		/// </summary>
		public int GetRECDindiv9(ref double[] RECD, int measType, int valueUse, int dateOfBirth, int aidType, int tubing, int vent)
		{
			int i, j;
			double[] REC = new double[19];

			if (valueUse == 0)
			{
				i = GetAgeIndex(dateOfBirth);
				for (j = 0; j < 19; j++)
				{
					if (aidType == 0)
					{
						REC[j] = m_objNl1.RECDvalues[i, j] + m_objNl1.RECDcic[j];
					}
					else
					{
						REC[j] = m_objNl1.RECDvalues[i, j];
					}
					if (measType == 2)
					{
						if (aidType != 3)
						{
							REC[j] = REC[j] + m_objNl1.Ventout[vent, j];
						}
						else
						{
							REC[j] = REC[j] + m_objNl1.Ventout[vent, j] + m_objNl1.Tubing[tubing, j];
						}
					}
				}
			}
			else if (valueUse == 1)
			{
				i = 5;
				for (j = 0; j < 19; j++)
				{
					if (aidType == 0)
					{
						REC[j] = m_objNl1.RECDvalues[i, j] + m_objNl1.RECDcic[j];
					}
					else
					{
						REC[j] = m_objNl1.RECDvalues[i, j];
					}
					if (measType == 2)
					{
						if (aidType != 3)
						{
							REC[j] = REC[j] + m_objNl1.Ventout[vent, j];
						}
						else
						{
							REC[j] = REC[j] + m_objNl1.Ventout[vent, j] + m_objNl1.Tubing[tubing, j];
						}
					}
				}
			}
			else
			{
				if (measType == 2)
				{
					for (j = 0; j < 19; j++)
					{
						REC[j] = m_objNl1.RECDindiv[j];
					}
				}
				else
				{
					for (j = 0; j < 19; j++)
					{
						if (aidType != 3)
						{
							REC[j] = m_objNl1.RECDindiv[j] + m_objNl1.Ventout[vent, j];
						}
						else
						{
							REC[j] = m_objNl1.RECDindiv[j] + m_objNl1.Ventout[vent, j] + m_objNl1.Tubing[tubing, j];
						}
					}
				}
			}

			RECD[0] = REC[3];
			RECD[1] = REC[6];
			RECD[2] = REC[9];
			// Weighted blend: REC[10] = 10 and REC[11] = 20 give 0.285*10 + 0.715*20 = 17.15. The
			// 13/14 and 16/17 pairs use 0.23 and 0.77 instead.
			RECD[3] = 0.285 * REC[10] + 0.715 * REC[11];
			RECD[4] = REC[12];
			RECD[5] = 0.23 * REC[13] + 0.77 * REC[14];
			RECD[6] = REC[15];
			RECD[7] = 0.23 * REC[16] + 0.77 * REC[17];
			RECD[8] = REC[18];

			return 0;
		}
		#endregion

		#region Calculations_from_NALNL1
		/// <summary>
		/// Fills REIR with insertion gain at input level L for each of the 19 indices. reir gives
		/// the raw gain, which is moved onto an output scale by adding L and the REURaa row for the
		/// direction/mic offset. That output is capped at the resr ceiling in SSPL and then moved
		/// back, so the cap limits output level rather than gain. Indices whose AC0 is 999 stay
		/// 999.
		/// </summary>
		public int RealEarInsertionGain(ref double[] REIR, ref int[] AC, ref int[] BC, int L, int limiting, int channels, int direction, int mic, ref int[] ACother, int noOfAids)
		{
			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double RMA;
			int adj;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			// The sum is divided as integers before conversion, so the mean is truncated:
			// thresholds 40, 50 and 61 give 151/3 = 50, not 50.33. The same expression recurs in
			// every calculation below.
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.resr(ref SSPL, ref AC0, ref BC0, channels, limiting);
			adj = m_objNl1.getDirMicOffset(direction, mic);
			for (i = 0; i < 19; i++)
			{
				// UCT is rebuilt on each call from the current uCT and BWC tables and is passed to
				// reir or rear as a single per-index argument.
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			for (i = 0; i < 19; i++)
			{
				if (AC0[i] == 999)
				{
					REIR[i] = 999;
				}
				else
				{
					double x;
					x = m_objNl1.reir(i, AC0[i], RMA, L, UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
					x = x + L + m_objNl1.REURaa[adj, i]; //sound field to coupler TF so that REIR has simulator level as its base
					// Example: reir 30, L 65 and REURaa 2 give 97. With SSPL at 90 the cap yields
					// 90, and subtracting 67 leaves a gain of 23 instead of 30.
					REIR[i] = Math.Min(x, SSPL[i]);
					REIR[i] = REIR[i] - L - m_objNl1.REURaa[adj, i]; // make REIR free field
				}
			}
			for (i = 0; i < 19; i++)
			{
				// Floors every entry at zero; 999 entries pass through unchanged because they are
				// already above 0.
				REIR[i] = Math.Max(0, REIR[i]);
			}

			return 0;
		}

		/// <summary>
		/// Follows the same flow as RealEarInsertionGain but uses rear, which takes direction and
		/// mic itself, and applies no REURaa offset. Before comparing with SSPL the code adds
		/// either level (when useLevel is true) or L, and it subtracts the same amount afterwards.
		/// This lets GainAt compute gain at a shifted level while capping against the plain input
		/// level.
		/// </summary>
		public int RealEarAidedGain(ref double[] REAG, ref int[] AC, ref int[] BC, int L, int direction, int mic, int limiting, int channels, ref int[] ACother, int noOfAids, bool useLevel, int level)
		{
			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double RMA;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.resr(ref SSPL, ref AC0, ref BC0, channels, limiting);
			for (i = 0; i < 19; i++)
			{
				if (AC0[i] == 999)
				{
					REAG[i] = 999;
				}
				else if (useLevel)
				{
					double x;
					x = m_objNl1.rear(i, AC0[i], RMA, L, UCT[i], BC0[i], direction, mic, AC1000[i], AC2000[i], noOfAids) + level;
					// Example: rear 25 plus level 50 gives 75; with SSPL at 70 this is capped to
					// 70, leaving 20.
					REAG[i] = Math.Min(x, SSPL[i]) - level;
				}
				else
				{
					double x;
					x = m_objNl1.rear(i, AC0[i], RMA, L, UCT[i], BC0[i], direction, mic, AC1000[i], AC2000[i], noOfAids) + L;
					REAG[i] = Math.Min(x, SSPL[i]) - L;
				}
			}
			for (i = 0; i < 19; i++)
			{
				REAG[i] = Math.Max(0, REAG[i]);
			}
			return 0;
		}

		/// <summary>
		/// Fills TccCG with coupler gain and lineType with a 0/1 flag per index. The input level
		/// passed to reir or rear is L minus the MLE entry for aidType and the direction/mic
		/// offset, truncated to int. target 0 starts from reir and adds REURindiv, so the stored
		/// REUR values must be set first; any other target starts from rear. Both paths subtract
		/// MLE and the REC correction from getRECDuse, and both are capped by sspl rather than
		/// resr.
		/// </summary>
		public int TccCouplerGain(ref double[] TccCG, ref int[] AC, ref int[] BC, int L, int direction, int mic, int limiting, int channels, int target, int aidType, ref int[] ACother, int noOfAids, bool useLevel, int level, int tubing, int vent, int RECDmeasType, ref int[] lineType)
		{

			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double[] REC = new double[19];

			double RMA;
			double[] reir = new double[19];

			double vout;

			vout = 2;     // REIR=vout at voice freqs.

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.sspl(ref SSPL, ref AC0, ref BC0, channels, limiting);
			int adj = m_objNl1.getDirMicOffset(direction, mic);
			m_objNl1.getRECDuse(ref REC, RECDmeasType, aidType, vent, tubing);

			if (target == 0)  // REIG target
			{
				for (i = 0; i < 19; i++)
				{

					// reir is computed for every index, including those whose AC0 is 999, because
					// the lineType loop below reads it whichever gain branch runs.
					reir[i] = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
					if (AC0[i] == 999)
					{
						TccCG[i] = 999;
					}
					else if (useLevel)
					{
						double x;
						x = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
						// Example with level as the offset: reir 20, REURindiv 3, MLE 2, REC 10
						// and level 65 give 76. With SSPL at 110 the result is 76 - 65 = 11.
						x = x + m_objNl1.REURindiv[i] - m_objNl1.MLE[aidType, adj, i] - REC[i] + level;
						TccCG[i] = Math.Min(x, SSPL[i]) - level;
					}
					else
					{
						double x;
						x = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
						x = x + m_objNl1.REURindiv[i] - m_objNl1.MLE[aidType, adj, i] - REC[i] + L;
						TccCG[i] = Math.Min(x, SSPL[i]) - L;
					}
				}
			}
			else
			{
				for (i = 0; i < 19; i++)
				{
					reir[i] = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
					if (AC0[i] == 999)
					{
						TccCG[i] = 999;
					}
					else if (useLevel)
					{
						double x;
						x = m_objNl1.rear(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], direction, mic, AC1000[i], AC2000[i], noOfAids);
						x = x - m_objNl1.MLE[aidType, adj, i] - REC[i] + level;
						TccCG[i] = Math.Min(x, SSPL[i]) - level;
					}
					else
					{
						double x;
						x = m_objNl1.rear(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], direction, mic, AC1000[i], AC2000[i], noOfAids);
						x = x - m_objNl1.MLE[aidType, adj, i] - REC[i] + L;
						TccCG[i] = Math.Min(x, SSPL[i]) - L;
					}
				}
			}
			for (i = 0; i < 19; i++)
			{
				TccCG[i] = Math.Max(0, TccCG[i]);
			}

			// An index gets 1 only when its raw insertion gain is below vout and the VentIn entry
			// for this vent is above -vout; otherwise it gets 0. lineType needs at least 19
			// entries.
			for (i = 0; i < 19; i++)
			{

				// linetype is supplied to harmonise targets with new Gain and
				// Output forms.
				if (reir[i] < 2 && m_objNl1.VentIn[vent, i] > -(vout))
				{
					lineType[i] = 1;
				}
				else
				{
					lineType[i] = 0;
				}
			}

			return 0;
		}

		/// <summary>
		/// Works like TccCouplerGain with L always used as the cap offset, except that ESCD is
		/// added after the SSPL cap. The ear-simulator value can therefore exceed the sspl ceiling
		/// by the ESCD amount before the zero floor is applied.
		/// </summary>
		public int EarSimulatorGain(ref double[] ESG, ref int[] AC, ref int[] BC, int L, int direction, int mic, int limiting, int channels, int target, int aidType, ref int[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, ref int[] lineType)
		{
			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double[] REC = new double[19];

			double RMA;
			double[] reir = new double[19];

			double vout;

			vout = 2;     // REIR=vout at voice freqs.
			int adj;
			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.sspl(ref SSPL, ref AC0, ref BC0, channels, limiting);
			adj = m_objNl1.getDirMicOffset(direction, mic);
			m_objNl1.getRECDuse(ref REC, RECDmeasType, aidType, vent, tubing);

			if (target == 0)  // REIG target
			{
				for (i = 0; i < 19; i++)
				{

					reir[i] = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
					if (AC0[i] == 999)
					{
						ESG[i] = 999;
					}
					else
					{
						double x;
						x = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
						x = x + m_objNl1.REURindiv[i] - m_objNl1.MLE[aidType, adj, i] - REC[i] + L;
						// Example: a capped value of 90, L 65 and ESCD 4 give 90 - 65 + 4 = 29.
						ESG[i] = Math.Min(x, SSPL[i]) - L + m_objNl1.ESCD[i];
					}
				}
			}
			else
			{
				for (i = 0; i < 19; i++)
				{
					reir[i] = m_objNl1.reir(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
					if (AC0[i] == 999)
					{
						ESG[i] = 999;
					}
					else
					{
						double x;
						x = m_objNl1.rear(i, AC0[i], RMA, (int)(L - m_objNl1.MLE[aidType, adj, i]), UCT[i], BC0[i], direction, mic, AC1000[i], AC2000[i], noOfAids);
						x = x - m_objNl1.MLE[aidType, adj, i] - REC[i] + L;
						ESG[i] = Math.Min(x, SSPL[i]) - L + m_objNl1.ESCD[i];
					}
				}
			}
			for (i = 0; i < 19; i++)
			{
				ESG[i] = Math.Max(0, ESG[i]);
			}


			for (i = 0; i < 19; i++)
			{

				// linetype is supplied to harmonise targets with new Gain and
				// Output forms.
				if (reir[i] < 2 && m_objNl1.VentIn[vent, i] > -(vout))
				{
					lineType[i] = 1;
				}
				else
				{
					lineType[i] = 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// Sweeps the input level from startLevel to finishLevel inclusive in steps of 1 at the
		/// single index graphFreq. It writes finishLevel - startLevel + 1 entries to both outputs,
		/// so 40 to 90 gives 51. REIOunl holds the output level without the cap, and REIO is the
		/// same value capped by the resr ceiling. If finishLevel is below startLevel, nothing is
		/// written.
		/// </summary>
		public int RealEarInputOutputCurve(ref double[] REIO, ref double[] REIOunl, ref int[] AC, ref int[] BC, int graphFreq, int startLevel, int finishLevel, int direction, int mic, int limiting, int channels, int target, ref int[] ACother, int noOfAids)
		{
			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double RMA;
			int level;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.resr(ref SSPL, ref AC0, ref BC0, channels, limiting);
			level = startLevel;
			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				if (target == 0)	// REIG output
				{
					if (AC0[graphFreq] == 999)
					{
						REIOunl[i] = 999;
					}
					else
					{
						// The level handed to reir or rear is the sweep level plus BWC minus CF at
						// graphFreq, the same shift that CompressionRatio and AidedThreshold use.
						REIOunl[i] = m_objNl1.reir(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF, UCT[graphFreq], BC0[graphFreq], AC1000[graphFreq], AC2000[graphFreq], noOfAids);
						// target 0 turns insertion gain into an output level by adding REURindiv
						// and the sweep level; the rear branch below adds only the level.
						REIOunl[i] = REIOunl[i] + m_objNl1.REURindiv[graphFreq] + level;
					}
				}
				else // RECDG output
				{
					if (AC0[graphFreq] == 999)
					{
						REIOunl[i] = 999;
					}
					else
					{
						REIOunl[i] = m_objNl1.rear(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF, UCT[graphFreq], BC0[graphFreq], direction, mic, AC1000[graphFreq], AC2000[graphFreq], noOfAids);
						REIOunl[i] = REIOunl[i] + level;
					}
				}
				// 999 entries bypass the cap so the marker survives. Both arrays are then floored
				// at zero.
				REIO[i] = (AC0[graphFreq] == 999) ? 999 : Math.Min(REIOunl[i], SSPL[graphFreq]);
				level = level + 1;
			}
			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				REIO[i] = Math.Max(0, REIO[i]);
				REIOunl[i] = Math.Max(0, REIOunl[i]);
			}

			return 0;
		}

		/// <summary>
		/// Runs a coupler-level input/output sweep at graphFreq, built like RealEarInputOutputCurve
		/// with three changes. MLE is subtracted from both the level passed to reir or rear and the
		/// output, REC is subtracted, and the sspl ceiling is used. The local REIO buffer holds 100
		/// entries, so a sweep of more than 100 levels throws IndexOutOfRangeException. TccIO,
		/// TccIOunl and lineType each need one entry per level.
		/// </summary>
		public int TccInputOutputCurve(ref double[] TccIO, ref double[] TccIOunl, ref int[] AC, ref int[] BC, int graphFreq, int startLevel, int finishLevel, int direction, int mic, int limiting, int channels, int target, int aidType, ref int[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, ref int[] lineType)
		{

			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			int level;
			double[] REIO = new double[100];
			int adj;
			double[] REC = new double[19];

			double RMA;
			double vout;
			vout = 2;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.sspl(ref SSPL, ref AC0, ref BC0, channels, limiting);
			adj = m_objNl1.getDirMicOffset(direction, mic);
			m_objNl1.getRECDuse(ref REC, RECDmeasType, aidType, vent, tubing);
			level = startLevel;

			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				// REIO here holds the raw reir result at each sweep level and feeds only the
				// lineType test; it is never returned.
				REIO[i] = m_objNl1.reir(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF - m_objNl1.MLE[aidType, adj, graphFreq], UCT[graphFreq], BC0[graphFreq], AC1000[graphFreq], AC2000[graphFreq], noOfAids);
				if (target == 0)
				{
					if (AC0[graphFreq] == 999)
					{
						TccIOunl[i] = 999;
					}
					else
					{
						TccIOunl[i] = m_objNl1.reir(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF - m_objNl1.MLE[aidType, adj, graphFreq], UCT[graphFreq], BC0[graphFreq], AC1000[graphFreq], AC2000[graphFreq], noOfAids);
						TccIOunl[i] = TccIOunl[i] + m_objNl1.REURindiv[graphFreq] + level - m_objNl1.MLE[aidType, adj, graphFreq] - REC[graphFreq];
					}
				}
				else
				{
					if (AC0[graphFreq] == 999)
					{
						TccIOunl[i] = 999;
					}
					else
					{
						TccIOunl[i] = m_objNl1.rear(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF - m_objNl1.MLE[aidType, adj, graphFreq], UCT[graphFreq], BC0[graphFreq], direction, mic, AC1000[graphFreq], AC2000[graphFreq], noOfAids);
						TccIOunl[i] = TccIOunl[i] + level - m_objNl1.MLE[aidType, adj, graphFreq] - REC[graphFreq];
					}
				}
				TccIO[i] = (AC0[graphFreq] == 999) ? 999 : Math.Min(TccIOunl[i], SSPL[graphFreq]);
				level = level + 1;
			}
			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				TccIO[i] = Math.Max(0, TccIO[i]);
				TccIOunl[i] = Math.Max(0, TccIOunl[i]);
			}

			// Here lineType is indexed by sweep level rather than by frequency index, and the
			// VentIn test always reads the graphFreq column.
			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				// linetype is supplied to harmonise targets with new Gain and
				// Output forms.
				if (REIO[i] < 2 && m_objNl1.VentIn[vent, graphFreq] > -(vout))
				{
					lineType[i] = 1;
				}
				else
				{
					lineType[i] = 0;
				}
			}

			return 0;
		}

		/// <summary>
		/// Repeats the TccInputOutputCurve computation into local buffers: reir for the flag, and
		/// REIOunl and REIO for the coupler curves. It then adds ESCD at graphFreq to both the
		/// capped and the uncapped results. The 100-entry locals limit the sweep to 100 levels.
		/// </summary>
		public int EarSimulatorInputOutputCurve(ref double[] ESIO, ref double[] ESIOunl, ref int[] AC, ref int[] BC, int graphFreq, int startLevel, int finishLevel, int direction, int mic, int limiting, int channels, int target, int aidType, ref int[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType, ref int[] lineType)
		{

			int i;
			double[] UCT = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];

			int level;
			double[] REIO = new double[100];
			double[] REIOunl = new double[100];
			double[] reir = new double[100];
			double RMA;

			int adj;
			double[] REC = new double[19];

			double vout;
			vout = 2;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			m_objNl1.sspl(ref SSPL, ref AC0, ref BC0, channels, limiting);
			adj = m_objNl1.getDirMicOffset(direction, mic);
			m_objNl1.getRECDuse(ref REC, RECDmeasType, aidType, vent, tubing);
			level = startLevel;

			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				reir[i] = m_objNl1.reir(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF - m_objNl1.MLE[aidType, adj, graphFreq], UCT[graphFreq], BC0[graphFreq], AC1000[graphFreq], AC2000[graphFreq], noOfAids);
				if (target == 0)
				{
					if (AC0[graphFreq] == 999)
					{
						REIOunl[i] = 999;
					}
					else
					{
						REIOunl[i] = m_objNl1.reir(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF - m_objNl1.MLE[aidType, adj, graphFreq], UCT[graphFreq], BC0[graphFreq], AC1000[graphFreq], AC2000[graphFreq], noOfAids);
						REIOunl[i] = REIOunl[i] + m_objNl1.REURindiv[graphFreq] + level - m_objNl1.MLE[aidType, adj, graphFreq] - REC[graphFreq];
					}
				}
				else
				{
					if (AC0[graphFreq] == 999)
					{
						REIOunl[i] = 999;
					}
					else
					{
						REIOunl[i] = m_objNl1.rear(graphFreq, AC0[graphFreq], RMA, level + m_objNl1.BWC[graphFreq] - m_objNl1.CF - m_objNl1.MLE[aidType, adj, graphFreq], UCT[graphFreq], BC0[graphFreq], direction, mic, AC1000[graphFreq], AC2000[graphFreq], noOfAids);
						REIOunl[i] = REIOunl[i] + level - m_objNl1.MLE[aidType, adj, graphFreq] - REC[graphFreq];
					}
				}
				if ((AC0[graphFreq] == 999))
				{
					ESIO[i] = 999;
					ESIOunl[i] = 999;
				}
				else
				{
					REIO[i] = Math.Min(REIOunl[i], SSPL[graphFreq]);
					// ESCD is added after the cap, as in EarSimulatorGain. Example: REIOunl 105,
					// SSPL 100 and ESCD 4 give an ESIO of 104 and an ESIOunl of 109.
					ESIO[i] = REIO[i] + m_objNl1.ESCD[graphFreq];
					ESIOunl[i] = REIOunl[i] + m_objNl1.ESCD[graphFreq];
				}
				level = level + 1;
			}
			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				ESIO[i] = Math.Max(0, ESIO[i]);
				ESIOunl[i] = Math.Max(0, ESIOunl[i]);
			}

			for (i = 0; i < finishLevel + 1 - startLevel; i++)
			{
				// linetype is supplied to harmonise targets with new Gain and
				// Output forms.
				if (reir[i] < 2 && m_objNl1.VentIn[vent, graphFreq] > -(vout))
				{
					lineType[i] = 1;
				}
				else
				{
					lineType[i] = 0;
				}
			}

			return 0;
		}

		/// <summary>
		/// Fills four 19-entry arrays in place; arrays are references, so no ref is needed. Each
		/// rms value is S plus the rear gain at level L plus L minus 70, and max and min sit 15
		/// above and below it. thresh is AC1000 plus REDDindiv, so the stored REDD values must be
		/// set first. Example: S 60, rear 20 and L 65 give 75, a max of 90 and a min of 60.
		/// </summary>
		public int Speech_o_Gram(double[] Speech_rms, double[] Speech_max, double[] Speech_min, double[] Speech_thresh, int[] AC, int[] BC, double L, int direction, int mic, int[] ACother, int noOfAids)
		{
			int i;
			double[] UCT = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double RMA;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			for (i = 0; i < 19; i++)
			{
				if (AC0[i] == 999)
				{
					// Chained assignments set all four arrays to 999 at this index.
					Speech_rms[i] = Speech_max[i] = 999;
					Speech_thresh[i] = Speech_min[i] = 999;
				}
				else
				{
					Speech_rms[i] = m_objNl1.S[i] + m_objNl1.rear(i, AC0[i], RMA, L, UCT[i], BC0[i], direction, mic, AC1000[i], AC2000[i], noOfAids) + L - 70;
					Speech_max[i] = Speech_rms[i] + 15;
					Speech_min[i] = Speech_rms[i] - 15;
					Speech_thresh[i] = AC1000[i] + m_objNl1.REDDindiv[i];
				}
			}
			for (i = 0; i < 19; i++)
			{
				Speech_rms[i] = Math.Max(0, Speech_rms[i]);
				Speech_max[i] = Math.Max(0, Speech_max[i]);
				Speech_min[i] = Math.Max(0, Speech_min[i]);
				Speech_thresh[i] = Math.Max(0, Speech_thresh[i]);
			}
			return 0;
		}
		/// <summary>
		/// Estimates an aided threshold per index as AC1000 plus delta minus the insertion gain.
		/// The first estimate calls reir with UCT as the input level. If that estimate is above CT
		/// plus CF, AT is raised by 1 at a time while it is still below AC1000 + delta minus the
		/// gain evaluated at AT + BWC - CF. Because the gain is evaluated at a level tied to AT
		/// itself, the loop stops at the first AT that is not below that value.
		/// </summary>
		public int AidedThreshold(ref double[] AT, ref int[] AC, ref int[] BC, ref double[] CT, int dbOption, ref int[] ACother, int noOfAids)
		{
			int i;
			double[] UCT = new double[19];
			double[] delta = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			double RMA;
			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (i = 0; i < 19; i++)
			{
				UCT[i] = m_objNl1.uCT[i] + m_objNl1.BWC[i];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			for (i = 0; i < 19; i++)
			{
				// dbOption 1 adds REDDindiv minus REURindiv to every index; any other value leaves
				// delta at zero.
				if (dbOption == 1)
				{
					delta[i] = m_objNl1.REDDindiv[i] - m_objNl1.REURindiv[i];
				}
				else
				{
					delta[i] = 0;
				}
			}
			for (i = 0; i < 19; i++)
			{
				// Unlike the other calculations, the 999 test here is on AC1000 rather than AC0.
				if (AC1000[i] == 999)
				{
					AT[i] = 999;
				}
				else
				{
					AT[i] = AC1000[i] + delta[i] - m_objNl1.reir(i, AC0[i], RMA, UCT[i], UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids);
					if (AT[i] > CT[i] + m_objNl1.CF)
					{
						while (AT[i] < AC1000[i] + delta[i] - m_objNl1.reir(i, AC0[i], RMA, AT[i] + m_objNl1.BWC[i] - m_objNl1.CF, UCT[i], BC0[i], AC1000[i], AC2000[i], noOfAids))
						{
							AT[i] = AT[i] + 1;
						}
					}
				}
			}
			for (i = 0; i < 19; i++)
			{
				AT[i] = Math.Max(0, AT[i]);
			}
			return 0;
		}

		/// <summary>
		/// defValues 0 copies the caller's 19 values into REURindiv. Any other value loads the
		/// default row for the current age index and direction/mic offset and ignores REUR.
		/// GetREURindiv uses the reverse test, where 1 means defaults, so a value such as 2 loads
		/// defaults here but reads the stored values there.
		/// </summary>
		public int SetREURindiv(double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			int i;
			if (defValues == 0)
			{
				for (i = 0; i < 19; i++)
				{
					m_objNl1.REURindiv[i] = REUR[i];
				}
			}
			else
			{
				int age = GetAgeIndex(dateOfBirth);
				int adj = m_objNl1.getDirMicOffset(direction, mic);
				for (i = 0; i < 19; i++)
				{
					m_objNl1.REURindiv[i] = m_objNl1.REURvalues[age, adj, i];
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns the default table row when defValues is 1 and the stored REURindiv otherwise; it
		/// never changes the stored values.
		/// </summary>
		public int GetREURindiv(ref double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			int i;
			if (defValues == 1)
			{
				int age = GetAgeIndex(dateOfBirth);
				int adj = m_objNl1.getDirMicOffset(direction, mic);
				for (i = 0; i < 19; i++)
				{
					REUR[i] = m_objNl1.REURvalues[age, adj, i];
				}
			}
			else
			{
				for (i = 0; i < 19; i++)
				{
					REUR[i] = m_objNl1.REURindiv[i];
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns nine entries, from either the default row or the stored values, condensed with
		/// the same index picks and weights as GetRECDindiv9.
		/// </summary>
		public int GetREURindiv9(ref double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			int age, adj;

			if (defValues == 1)
			{
				age = GetAgeIndex(dateOfBirth);
				adj = m_objNl1.getDirMicOffset(direction, mic);
				REUR[0] = m_objNl1.REURvalues[age, adj, 3];
				REUR[1] = m_objNl1.REURvalues[age, adj, 6];
				REUR[2] = m_objNl1.REURvalues[age, adj, 9];
				REUR[3] = 0.285 * m_objNl1.REURvalues[age, adj, 10] + 0.715 * m_objNl1.REURvalues[age, adj, 11];
				REUR[4] = m_objNl1.REURvalues[age, adj, 12];
				REUR[5] = 0.23 * m_objNl1.REURvalues[age, adj, 13] + 0.77 * m_objNl1.REURvalues[age, adj, 14];
				REUR[6] = m_objNl1.REURvalues[age, adj, 15];
				REUR[7] = 0.23 * m_objNl1.REURvalues[age, adj, 16] + 0.77 * m_objNl1.REURvalues[age, adj, 17];
				REUR[8] = m_objNl1.REURvalues[age, adj, 18];
			}
			else
			{
				REUR[0] = m_objNl1.REURindiv[3];
				REUR[1] = m_objNl1.REURindiv[6];
				REUR[2] = m_objNl1.REURindiv[9];
				REUR[3] = 0.285 * m_objNl1.REURindiv[10] + 0.715 * m_objNl1.REURindiv[11];
				REUR[4] = m_objNl1.REURindiv[12];
				REUR[5] = 0.23 * m_objNl1.REURindiv[13] + 0.77 * m_objNl1.REURindiv[14];
				REUR[6] = m_objNl1.REURindiv[15];
				REUR[7] = 0.23 * m_objNl1.REURindiv[16] + 0.77 * m_objNl1.REURindiv[17];
				REUR[8] = m_objNl1.REURindiv[18];
			}

			return 0;
		}

		/// <summary>
		/// Stores the 19 values that the stored-value branch of GetRECDindiv reads; RECD must have
		/// at least 19 entries.
		/// </summary>
		public void SetRECDindiv(double[] RECD)
		{
			for (int i = 0; i < 19; i++)
			{
				m_objNl1.RECDindiv[i] = RECD[i];
			}
		}
		/// <summary>
		/// Maps each of the 19 indices to a 1-based channel number. Index j gets channel i when
		/// F[j] lies in the half-open range from arrCrossOverFreq[i-1] up to, but not including,
		/// arrCrossOverFreq[i]. The method first writes 10000 into arrCrossOverFreq[nChannelCount],
		/// which changes the caller's array, so that array must hold nChannelCount + 1 entries.
		/// Indices that fall in no range keep whatever freqInCh already held.
		/// </summary>
		public void BuildCFInChannel(ref int[] freqInCh, double[] arrCrossOverFreq, int nChannelCount)
		{
			arrCrossOverFreq[nChannelCount] = 10000;
			for (int i = 1; i <= nChannelCount; i++)
			{
				for (int j = 0; j < 19; j++)
				{
					if (m_objNl1.F[j] >= arrCrossOverFreq[i - 1] && m_objNl1.F[j] < arrCrossOverFreq[i])
					{
						freqInCh[j] = i;
					}
				}
			}
		}

		/// <summary>
		/// Places channels - 1 crossover points in CFArray[1..channels-1] by finding where the
		/// AC1000 curve crosses target levels. For 2 to 4 channels, meanMaxMin supplies RMA and two
		/// limits, and the targets are spread around RMA. Each crossing is converted to 125 times 2
		/// to the power of a third of its fractional index. The points are then sorted, clamped
		/// into per-channel ranges and pushed apart if they are too close. Finally, FreqInCh is
		/// filled in the same way as BuildCFInChannel.
		/// </summary>
		public int CrossOverFrequencies(ref double[] CFArray, int channels, ref int[] AC, ref int[] BC, ref int[] FreqInCh)
		{
			double[] XOver = new double[19];
			double RMA = 0d;
			int FLimPMax = 0;
			int FLimPMin = 0;

			// ACother is a new zero array here, so convertAC_BC receives zeros rather than caller
			// data for it.
			int[] ACother = new int[9];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];

			int p;
			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			for (p = 0; p < channels; p++)
			{
				CFArray[p] = 0;
			}
			if (channels != 1)
			{
				m_objNl1.meanMaxMin(ref RMA, ref FLimPMax, ref FLimPMin, ref AC1000);
			}
			if (channels == 2)
			{
				CFArray[1] = RMA;
			}
			if (channels == 3)
			{
				// Example: RMA 50, FLimPMin 20 and FLimPMax 80 give targets (100 + 20)/3 = 40 and
				// (100 + 80)/3 = 60.
				CFArray[1] = (2 * RMA + FLimPMin) / 3;
				CFArray[2] = (2 * RMA + FLimPMax) / 3;
			}
			if (channels == 4)
			{
				CFArray[1] = (RMA + FLimPMin) / 2;
				CFArray[2] = RMA;
				CFArray[3] = (RMA + FLimPMax) / 2;
			}

			double FFreq;
			for (int n = 1; n < channels; n++)
			{
				int Nfound = 0;
				double Nx = 0;

				// Scans the adjacent pairs starting at index 3 through 17 for a change across the
				// target in either direction; pairs whose lower entry is 999 are skipped.
				for (int k = 3; k < 18; k++)
				{
					if (AC1000[k] != 999)
					{
						if ((AC1000[k] <= CFArray[n] && AC1000[k + 1] > CFArray[n]) || (AC1000[k] >= CFArray[n] && AC1000[k + 1] < CFArray[n]))
						{
							double NN;

							if (AC1000[k + 1] == AC1000[k])
							{
								NN = Convert.ToDouble(k) + 0.5;
							}
							else
							{
								// Linear interpolation gives a fractional index: a target of 50
								// between AC1000[9] = 40 and AC1000[10] = 60 gives (50 - 40 +
								// 9*20)/20 = 9.5. Equal neighbours take k + 0.5, which avoids
								// dividing by zero.
								NN = Convert.ToDouble((CFArray[n] - AC1000[k] + k * (AC1000[k + 1] - AC1000[k])) / (AC1000[k + 1] - AC1000[k]));
							}

							if (Nfound == 0)
							{
								// An NN of 9.5 gives about 1122. A later crossing for the same
								// target replaces this with the point at the mean of the current
								// and previous crossing indices. With no crossing, XOver[n] stays
								// 0 until the clamp below lifts it.
								XOver[n] = 125 * Math.Pow(2, (NN / 3));
							}
							else
							{
								XOver[n] = 125 * Math.Pow(2, ((NN + Nx) / 6));
							}
							Nx = NN;
							Nfound = 1;
						}
					}
				}
			}
			m_objNl1.sort(ref XOver, channels);

			if (channels == 2)
			{
				XOver[1] = Math.Max(XOver[1], 700);
				XOver[1] = Math.Min(XOver[1], 2000);
				CFArray[1] = XOver[1];
			};

			if (channels == 3)
			{
				XOver[1] = Math.Max(XOver[1], 500);
				XOver[1] = Math.Min(XOver[1], 1500);
				XOver[2] = Math.Max(XOver[2], 1000);
				XOver[2] = Math.Min(XOver[2], 3000);
				{
					FFreq = 2;
					// If the two points are closer than a ratio of FFreq, both move apart
					// geometrically by the square root of the shortfall. For example, 1000 and
					// 1500 (ratio 1.5) become about 866 and 1732, an exact ratio of 2. This runs
					// after clamping, so the results can leave the clamp ranges.
					double YRatio = XOver[2] / XOver[1];
					if (YRatio < FFreq)
					{
						XOver[1] = XOver[1] / Math.Pow((FFreq / YRatio), 0.5);
						XOver[2] = XOver[2] * Math.Pow((FFreq / YRatio), 0.5);
					};
					CFArray[1] = XOver[1];
					CFArray[2] = XOver[2];
				}
			};
			if (channels == 4)
			{
				XOver[1] = Math.Max(XOver[1], 500);
				XOver[1] = Math.Min(XOver[1], 1000);
				XOver[2] = Math.Max(XOver[2], 1000);
				XOver[2] = Math.Min(XOver[2], 2000);
				XOver[3] = Math.Max(XOver[3], 2000);
				XOver[3] = Math.Min(XOver[3], 4000);
				{
					// With four channels, each neighbouring ratio must reach 2^(2/3), about 1.587,
					// and the outer pair must reach its square, about 2.52. When the outer pair is
					// widened, the middle point is reset to the geometric mean of the outer two.
					FFreq = Math.Pow(2, 2.0 / 3.0);
					double YRatio = XOver[2] / XOver[1];
					if (YRatio < FFreq)
					{
						XOver[1] = XOver[1] / Math.Pow((FFreq / YRatio), 0.5);
						XOver[2] = XOver[2] * Math.Pow((FFreq / YRatio), 0.5);
					};
					YRatio = XOver[3] / XOver[2];
					if (YRatio < FFreq)
					{
						XOver[2] = XOver[2] / Math.Pow((FFreq / YRatio), 0.5);
						XOver[3] = XOver[3] * Math.Pow((FFreq / YRatio), 0.5);
					};
					YRatio = XOver[3] / XOver[1];
					if (YRatio < Math.Pow(FFreq, 2))
					{
						XOver[1] = XOver[1] / (FFreq / Math.Pow(YRatio, 0.5));
						XOver[3] = XOver[3] * (FFreq / Math.Pow(YRatio, 0.5));
						XOver[2] = Math.Pow(XOver[1] * XOver[3], 0.5);
					};
					CFArray[1] = XOver[1];
					CFArray[2] = XOver[2];
					CFArray[3] = XOver[3];
				}
			};

			// This method never writes XOver[0], which starts at 0. 10000 closes the top channel,
			// and this index must be below 19, so at most 18 channels fit.
			XOver[channels] = 10000;
			for (int n = 1; n <= channels; n++)
			{
				for (int k = 0; k < 19; k++)
				{
					if (m_objNl1.F[k] >= XOver[n - 1] && m_objNl1.F[k] < XOver[n])
					{
						FreqInCh[k] = n;
					}
				}
			}
			return 0;
		}
		public int[] GetAllFrequncies()
		{
			return m_objNl1.F;
		}

		/// <summary>
		/// Converts crossovers into channel centre indices on a third-octave scale above 125. Each
		/// centre is the geometric mean of a channel's edges; 3.321928 times log10 approximates
		/// log2, and the result is truncated to int. The lowest lower edge is 250 and the highest
		/// upper edge is 8000, and one channel always gets 11. Example: CFArray[1] = 2000 gives
		/// sqrt(500000) ≈ 707.1, divided by 125 ≈ 5.657, log2 ≈ 2.5, times 3 = 7.5, which is stored
		/// as 7.
		/// </summary>
		public int CenterFrequencies(ref double[] centerF, ref double[] CFArray, int channels)
		{
			if (channels == 1)
			{
				centerF[1] = 11;
			}
			else
			{
				centerF[1] = (int)(3 * (3.321928 * Math.Log10(Math.Sqrt(CFArray[1] * 250) / 125) + 0));
				int g;
				for (g = 2; g < channels; g++)
				{
					centerF[g] = (int)(3 * (3.321928 * Math.Log10(Math.Sqrt(CFArray[g - 1] * CFArray[g]) / 125) + 0));
				}
				// After the loop g equals channels, so this fills the top channel. With two
				// channels the loop is skipped and centerF[2] uses CFArray[1] and 8000.
				centerF[g] = (int)(3 * (3.321928 * Math.Log10(Math.Sqrt(CFArray[g - 1] * 8000) / 125) + 0));
			}
			return 0;
		}

		/// <summary>
		/// Calls calcUCT with the selection inputs, then overwrites every CT entry from uCT.
		/// bandWidth 0 adds BWC and any other bandWidth adds CF; selection 2 or 3 also adds MLE for
		/// aidType and the direction/mic offset. Values strictly within half a unit of zero become
		/// exactly 0, so -0.3 becomes 0 but -0.5 stays.
		/// </summary>
		public int CompressionThreshold(double[] CT, int bandWidth, int selection, int WBCT, int aidType, int direction, int mic, bool[] calcCh)
		{
			int freq;
			int adj = m_objNl1.getDirMicOffset(direction, mic);
			m_objNl1.calcUCT(ref calcCh, ref CT, WBCT, bandWidth, selection, aidType, mic, direction);
			for (freq = 0; freq < 19; freq++)
			{
				if (bandWidth == 0)
				{
					if ((selection == 2) || (selection == 3)) // TFS
					{
						CT[freq] = m_objNl1.uCT[freq] + m_objNl1.BWC[freq] + m_objNl1.MLE[aidType, adj, freq];
					}
					else
					{
						CT[freq] = m_objNl1.uCT[freq] + m_objNl1.BWC[freq];
					}
				}
				else
				{
					if ((selection == 2) || (selection == 3)) // TFS
					{
						CT[freq] = m_objNl1.uCT[freq] + m_objNl1.MLE[aidType, adj, freq] + m_objNl1.CF;
					}
					else
					{
						CT[freq] = m_objNl1.uCT[freq] + m_objNl1.CF;
					}
				}
				if (CT[freq] > -0.5 && CT[freq] < 0.5)
				{
					CT[freq] = 0;
				}
			}
			return 0;
		}

		/// <summary>
		/// At each channel's centre index, walks the input level upward in steps of 1, recording
		/// the input level and the aided output (rear plus level). It continues while the output
		/// stays below the resr ceiling and the level is under 91. The reciprocal of the
		/// least-squares slope of those points is the ratio, and fewer than two points yields 999.
		/// XOver holds five entries, so more than 4 channels throws.
		/// </summary>
		public int CompressionRatio(ref double[] CR, int channels, ref double[] crossOver, ref int[] centreFreq, ref int[] AC, ref int[] BC, int direction, int mic, int limiting, ref int[] ACother, int noOfAids)
		{
			double[] XOver = new double[5];
			double[] REIR = new double[19];
			double[] X = new double[1000];
			double[] Y = new double[1000];
			double[] UCT = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			int freq, chan;
			int level;
			int count;
			double Sumx;
			double Sumy;
			double SumXY;
			double SumX2;
			int X1;
			int X2;
			double RMA;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			XOver[0] = 0;
			for (chan = 1; chan < channels; chan++)
			{
				XOver[chan] = crossOver[chan];
			}
			XOver[chan] = 8000;
			m_objNl1.sort(ref XOver, chan);
			m_objNl1.resr(ref REIR, ref AC0, ref BC0, channels, limiting);
			for (freq = 0; freq < 19; freq++)
			{
				UCT[freq] = m_objNl1.uCT[freq] + m_objNl1.BWC[freq];
			}
			RMA = Convert.ToDouble((AC0[6] + AC0[9] + AC0[12]) / 3);
			for (chan = 1; chan <= channels; chan++)
			{
				freq = centreFreq[chan];
				// The walk starts at uCT, truncated to int, plus CF, and rear then receives level
				// + BWC - CF, so the shift cancels back to the uCT-based level plus BWC.
				level = (int)m_objNl1.uCT[freq] + m_objNl1.CF;
				count = 0;
				double Yresult = m_objNl1.rear(freq, AC0[freq], RMA, level + m_objNl1.BWC[freq] - m_objNl1.CF, UCT[freq], BC0[freq], direction, mic, AC1000[freq], AC2000[freq], noOfAids) + level;
				// level < 91 caps the walk at fewer than 100 samples in practice, well inside the
				// 1000-entry X and Y buffers.
				while ((Yresult < REIR[freq]) && (level < 91))
				{
					Y[count] = Yresult;
					X[count] = level;
					level = level + 1;
					count = count + 1;
					Yresult = m_objNl1.rear(freq, AC0[freq], RMA, level + m_objNl1.BWC[freq] - m_objNl1.CF, UCT[freq], BC0[freq], direction, mic, AC1000[freq], AC2000[freq], noOfAids) + level;
				}
				if (count < 2)
				{
					CR[chan] = 999;
				}
				else
				{
					Sumx = 0;
					Sumy = 0;
					SumXY = 0;
					SumX2 = 0;
					X1 = 0;
					X2 = count;
					// freq is reused here as the sample index. It is reassigned from centreFreq at
					// the start of each channel, so the reuse does not carry over between
					// channels.
					for (freq = X1; freq < X2; freq++)
					{
						Sumx = Sumx + X[freq];
						SumX2 = SumX2 + Math.Pow(X[freq], 2);
						Sumy = Sumy + Y[freq];
						SumXY = SumXY + X[freq] * Y[freq];
					}
					// This is the usual slope (nΣxy - ΣxΣy)/(nΣx² - (Σx)²) with both signs
					// flipped. Example: points (50, 70) and (51, 70.5) give -0.5 / -1 = 0.5, so CR
					// is 2.
					double Sumresult = (Sumx * Sumy - (count * SumXY)) / (Math.Pow(Sumx, 2) - (count * SumX2));
					CR[chan] = 1 / Sumresult;
				}
			}

			return 0;
		}

		/// <summary>
		/// Fills Gain[1..channels] with the gain at each channel's centre index, recomputing a full
		/// 19-index curve for every channel. A bandWidth other than 0 shifts the computation level
		/// by BWC minus CF at that index. selection picks the curve: 0 insertion gain, 1 aided
		/// gain, 2 coupler gain, 3 coupler gain plus ESCD. For selections 1 to 3, useLevel makes
		/// the cap refer to the unshifted level. Any other selection leaves Gain untouched.
		/// </summary>
		public int GainAt(ref double[] Gain, int level, int channels, int bandWidth, int selection, ref int[] centreFreq, ref int[] AC, ref int[] BC, int direction, int mic, int limiting, int target, int aidType, ref int[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType)
		{

			double[] REIR = new double[19];
			double[] REAG = new double[19];
			double[] SSPL = new double[19];
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];

			int[] lineType = new int[19];

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			m_objNl1.resr(ref SSPL, ref AC0, ref BC0, channels, limiting);

			for (int chan = 1; chan <= channels; chan++)
			{
				int freq = centreFreq[chan];
				int custLevel;
				if (bandWidth == 0)
				{ custLevel = level; }
				else { custLevel = (int)(level + m_objNl1.BWC[freq] - m_objNl1.CF); }
				if (selection == 0)  // this is display gain IGOLD, fig 2, slide 7
				{			// Input to the function is free field level
					RealEarInsertionGain(ref REIR, ref AC, ref BC, custLevel, limiting, channels, direction, mic, ref ACother, noOfAids);
					Gain[chan] = REIR[freq];
				}
				if (selection == 1) // this is display gain REIG, fig 3, slide 7
				{
					RealEarAidedGain(ref REAG, ref AC, ref BC, custLevel, direction, mic, limiting, channels, ref ACother, noOfAids, true, level);
					Gain[chan] = REAG[freq];
				}
				if (selection == 2 || selection == 3) // this is display gain TFS, fig 4, slide 7
				{
					// The lineType filled by TccCouplerGain goes into a local array and is dropped
					// when GainAt returns.
					TccCouplerGain(ref REAG, ref AC, ref BC, custLevel, direction, mic, limiting, channels, target, aidType, ref ACother, noOfAids, true, level, tubing, vent, RECDmeasType, ref lineType);
					Gain[chan] = REAG[freq];
					if (selection == 3)
					{
						Gain[chan] = Gain[chan] + m_objNl1.ESCD[freq];
					}

				}
			}
			return 0;
		}

		/// <summary>
		/// Truncates the first five centreFreq values to int indices, so centreFreq needs five
		/// entries and channels can be at most 4. It then delegates to GainAt at level 50.
		/// </summary>
		public int Gain50(double[] G50, int channels, int bandWidth, int selection, ref double[] centreFreq, ref int[] AC, ref int[] BC, int direction, int mic, int limiting, int target, int aidType, ref int[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType)
		{

			int[] CentreF = new int[5];
			for (int i = 0; i < 5; i++)
			{
				CentreF[i] = (int)centreFreq[i];
			}

			GainAt(ref G50, 50, channels, bandWidth, selection, ref CentreF, ref AC, ref BC, direction, mic, limiting, target, aidType, ref ACother, noOfAids, tubing, vent, RECDmeasType);
			return 0;
		}

		/// <summary>
		/// Same as Gain50, but at level 80.
		/// </summary>
		public int Gain80(ref double[] G80, int channels, int bandWidth, int selection, ref double[] centreFreq, ref int[] AC, ref int[] BC, int direction, int mic, int limiting, int target, int aidType, ref int[] ACother, int noOfAids, int tubing, int vent, int RECDmeasType)
		{

			int[] CentreF = new int[5];
			for (int i = 0; i < 5; i++)
			{
				CentreF[i] = (int)centreFreq[i];
			}

			GainAt(ref G80, 80, channels, bandWidth, selection, ref CentreF, ref AC, ref BC, direction, mic, limiting, target, aidType, ref ACother, noOfAids, tubing, vent, RECDmeasType);
			return 0;
		}

		/// <summary>
		/// Makes the same call on the shared instance as the setBWC method below.
		/// </summary>
		public int intsetBWC(int channels, ref double[] crossOver)
		{
			m_objNl1.setBWC(channels, ref crossOver);
			return 0;
		}

		/// <summary>
		/// type 0 takes the resr ceiling and any other type the sspl ceiling. Entries whose AC0 is
		/// 999 are then forced to 999. As in CrossOverFrequencies, ACother is all zeros.
		/// </summary>
		public int getMPO(ref double[] MPO, int type, ref int[] AC, ref int[] BC, int channels, int limiting)
		{
			int[] AC0 = new int[19];
			int[] BC0 = new int[19];
			int[] AC1000 = new int[19];
			int[] AC2000 = new int[19];
			int[] ACother = new int[9];
			int i;

			m_objNl1.convertAC_BC(ref AC0, ref BC0, ref AC1000, ref AC2000, ref AC, ref BC, ref ACother);
			if (type == 0)
			{
				m_objNl1.resr(ref MPO, ref AC0, ref BC0, channels, limiting);
			}
			else
			{
				m_objNl1.sspl(ref MPO, ref AC0, ref BC0, channels, limiting);
			}
			for (i = 0; i < 19; i++)
			{
				if (AC0[i] == 999)
				{
					MPO[i] = 999;
				}
			}
			return 0;
		}

		/// <summary>
		/// defValues 1 returns the default REDDvalues, and any other value returns the stored
		/// REDDindiv.
		/// </summary>
		public int GetREDDindiv(ref double[] REDD, int defValues)
		{
			int i;
			if (defValues == 1)
			{
				for (i = 0; i < 19; i++)
				{
					REDD[i] = m_objNl1.REDDvalues[i];
				}
			}
			else
			{
				for (i = 0; i < 19; i++)
				{
					REDD[i] = m_objNl1.REDDindiv[i];
				}
			}
			return 0;
		}

		public int GetREDDindiv9(ref double[] REDD, int defValues)
		{
			if (defValues == 1)
			{
				REDD[0] = m_objNl1.REDDvalues[3];
				REDD[1] = m_objNl1.REDDvalues[6];
				REDD[2] = m_objNl1.REDDvalues[9];
				REDD[3] = 0.285 * m_objNl1.REDDvalues[10] + 0.715 * m_objNl1.REDDvalues[11];
				REDD[4] = m_objNl1.REDDvalues[12];
				REDD[5] = 0.23 * m_objNl1.REDDvalues[13] + 0.77 * m_objNl1.REDDvalues[14];
				REDD[6] = m_objNl1.REDDvalues[15];
				REDD[7] = 0.23 * m_objNl1.REDDvalues[16] + 0.77 * m_objNl1.REDDvalues[17];
				REDD[8] = m_objNl1.REDDvalues[18];
			}
			else
			{
				REDD[0] = m_objNl1.REDDindiv[3];
				REDD[1] = m_objNl1.REDDindiv[6];
				REDD[2] = m_objNl1.REDDindiv[9];
				REDD[3] = 0.285 * m_objNl1.REDDindiv[10] + 0.715 * m_objNl1.REDDindiv[11];
				REDD[4] = m_objNl1.REDDindiv[12];
				REDD[5] = 0.23 * m_objNl1.REDDindiv[13] + 0.77 * m_objNl1.REDDindiv[14];
				REDD[6] = m_objNl1.REDDindiv[15];
				REDD[7] = 0.23 * m_objNl1.REDDindiv[16] + 0.77 * m_objNl1.REDDindiv[17];
				REDD[8] = m_objNl1.REDDindiv[18];
			}
			return 0;
		}

		/// <summary>
		/// defValues 1 resets REDDindiv to the defaults and ignores REDD; otherwise the 19 caller
		/// values are stored. Speech_o_Gram and AidedThreshold read the stored values.
		/// </summary>
		public int SetREDDindiv(double[] REDD, int defValues)
		{
			int i;
			if (defValues == 1)
			{
				for (i = 0; i < 19; i++)
				{
					m_objNl1.REDDindiv[i] = m_objNl1.REDDvalues[i];
				}
			}
			else
			{
				for (i = 0; i < 19; i++)
				{
					m_objNl1.REDDindiv[i] = REDD[i];
				}
			}
			return 0;
		}

		/// <summary>
		/// Expands nine values to 19. Entry 0 fills indices 0 to 3, and indices 4, 5, 7 and 8 take
		/// thirds between their neighbours. 10/11, 13/14 and 16/17 use 0.47/0.53 and 0.83/0.17
		/// weights truncated to int, while 6, 9, 12, 15 and 18 are copied directly.
		/// </summary>
		public int SetREDDindiv9(ref double[] REDD, int defValues)
		{
			if (defValues == 1)
			{
				int i;
				for (i = 0; i < 19; i++)
				{
					m_objNl1.REDDindiv[i] = m_objNl1.REDDvalues[i];
				}
			}
			else
			{
				m_objNl1.REDDindiv[0] = REDD[0];
				m_objNl1.REDDindiv[1] = REDD[0];
				m_objNl1.REDDindiv[2] = REDD[0];
				m_objNl1.REDDindiv[3] = REDD[0];
				// Example: REDD[0] = 9 and REDD[1] = 12 give (18 + 12)/3 = 10 and (9 + 24)/3 = 11.
				m_objNl1.REDDindiv[4] = (2 * REDD[0] + REDD[1]) / 3;
				m_objNl1.REDDindiv[5] = (REDD[0] + 2 * REDD[1]) / 3;
				m_objNl1.REDDindiv[6] = REDD[1];
				m_objNl1.REDDindiv[7] = (2 * REDD[1] + REDD[2]) / 3;
				m_objNl1.REDDindiv[8] = (REDD[1] + 2 * REDD[2]) / 3;
				m_objNl1.REDDindiv[9] = REDD[2];
				// The cast truncates toward zero: 0.47*10 + 0.53*20 = 15.3 is stored as 15, and
				// -15.3 would be stored as -15. The thirds entries above keep their fractions.
				m_objNl1.REDDindiv[10] = (int)(0.47 * REDD[2] + 0.53 * REDD[3]);
				m_objNl1.REDDindiv[11] = (int)(0.83 * REDD[3] + 0.17 * REDD[4]);
				m_objNl1.REDDindiv[12] = REDD[4];
				m_objNl1.REDDindiv[13] = (int)(0.47 * REDD[4] + 0.53 * REDD[5]);
				m_objNl1.REDDindiv[14] = (int)(0.83 * REDD[5] + 0.17 * REDD[6]);
				m_objNl1.REDDindiv[15] = REDD[6];
				m_objNl1.REDDindiv[16] = (int)(0.47 * REDD[6] + 0.53 * REDD[7]);
				m_objNl1.REDDindiv[17] = (int)(0.83 * REDD[7] + 0.17 * REDD[8]);
				m_objNl1.REDDindiv[18] = REDD[8];
			}
			return 0;
		}

		/// <summary>
		/// Performs the same nine-to-19 expansion as SetREDDindiv9, writing into REURindiv. Here
		/// defValues 1 selects defaults for the age index and direction/mic offset, whereas
		/// SetREURindiv copies caller values only when defValues is 0.
		/// </summary>
		public int SetREURindiv9(ref double[] REUR, int defValues, int dateOfBirth, int direction, int mic)
		{
			int age, adj, i;

			if (defValues == 1)
			{
				age = GetAgeIndex(dateOfBirth);
				adj = m_objNl1.getDirMicOffset(direction, mic);
				for (i = 0; i < 19; i++)
				{
					m_objNl1.REURindiv[i] = m_objNl1.REURvalues[age, adj, i];
				}
			}
			else
			{
				m_objNl1.REURindiv[0] = REUR[0];
				m_objNl1.REURindiv[1] = REUR[0];
				m_objNl1.REURindiv[2] = REUR[0];
				m_objNl1.REURindiv[3] = REUR[0];
				m_objNl1.REURindiv[4] = (2 * REUR[0] + REUR[1]) / 3;
				m_objNl1.REURindiv[5] = (REUR[0] + 2 * REUR[1]) / 3;
				m_objNl1.REURindiv[6] = REUR[1];
				m_objNl1.REURindiv[7] = (2 * REUR[1] + REUR[2]) / 3;
				m_objNl1.REURindiv[8] = (REUR[1] + 2 * REUR[2]) / 3;
				m_objNl1.REURindiv[9] = REUR[2];
				m_objNl1.REURindiv[10] = (int)(0.47 * REUR[2] + 0.53 * REUR[3]);
				m_objNl1.REURindiv[11] = (int)(0.83 * REUR[3] + 0.17 * REUR[4]);
				m_objNl1.REURindiv[12] = REUR[4];
				m_objNl1.REURindiv[13] = (int)(0.47 * REUR[4] + 0.53 * REUR[5]);
				m_objNl1.REURindiv[14] = (int)(0.83 * REUR[5] + 0.17 * REUR[6]);
				m_objNl1.REURindiv[15] = REUR[6];
				m_objNl1.REURindiv[16] = (int)(0.47 * REUR[6] + 0.53 * REUR[7]);
				m_objNl1.REURindiv[17] = (int)(0.83 * REUR[7] + 0.17 * REUR[8]);
				m_objNl1.REURindiv[18] = REUR[8];
			}
			return 0;
		}

		/// <summary>
		/// Performs the same nine-to-19 expansion into RECDindiv, with no default option.
		/// Condensing the result with GetRECDindiv9 does not reproduce the blended inputs exactly,
		/// because the weights differ and the casts truncate.
		/// </summary>
		public int SetRECDindiv9(ref double[] RECD)
		{
			m_objNl1.RECDindiv[0] = RECD[0];
			m_objNl1.RECDindiv[1] = RECD[0];
			m_objNl1.RECDindiv[2] = RECD[0];
			m_objNl1.RECDindiv[3] = RECD[0];
			m_objNl1.RECDindiv[4] = (2 * RECD[0] + RECD[1]) / 3;
			m_objNl1.RECDindiv[5] = (RECD[0] + 2 * RECD[1]) / 3;
			m_objNl1.RECDindiv[6] = RECD[1];
			m_objNl1.RECDindiv[7] = (2 * RECD[1] + RECD[2]) / 3;
			m_objNl1.RECDindiv[8] = (RECD[1] + 2 * RECD[2]) / 3;
			m_objNl1.RECDindiv[9] = RECD[2];
			m_objNl1.RECDindiv[10] = (int)(0.47 * RECD[2] + 0.53 * RECD[3]);
			m_objNl1.RECDindiv[11] = (int)(0.83 * RECD[3] + 0.17 * RECD[4]);
			m_objNl1.RECDindiv[12] = RECD[4];
			m_objNl1.RECDindiv[13] = (int)(0.47 * RECD[4] + 0.53 * RECD[5]);
			m_objNl1.RECDindiv[14] = (int)(0.83 * RECD[5] + 0.17 * RECD[6]);
			m_objNl1.RECDindiv[15] = RECD[6];
			m_objNl1.RECDindiv[16] = (int)(0.47 * RECD[6] + 0.53 * RECD[7]);
			m_objNl1.RECDindiv[17] = (int)(0.83 * RECD[7] + 0.17 * RECD[8]);
			m_objNl1.RECDindiv[18] = RECD[8];
			return 0;
		}

		/// <summary>
		/// aidType selects the first dimension and the direction/mic offset the second; the local
		/// named adj here holds aidType, not the offset.
		/// </summary>
		public int GetMLE(ref double[] MLE, int aidType, int direction, int mic)
		{
			int i;
			int adj = aidType;
			int mea = m_objNl1.getDirMicOffset(direction, mic);
			for (i = 0; i < 19; i++)
			{
				MLE[i] = m_objNl1.MLE[adj, mea, i];
			}
			return 0;
		}

		/// <summary>
		/// MAF is REDDvalues minus the REURaa row for the direction/mic offset; BWC and ESCD are
		/// copied as they are.
		/// </summary>
		public int ReturnValues(ref double[] MAF, ref double[] BWC, ref double[] ESCD, int direction, int mic)
		{
			int mea = m_objNl1.getDirMicOffset(direction, mic);
			for (int i = 0; i < 19; i++)
			{
				MAF[i] = m_objNl1.REDDvalues[i] - m_objNl1.REURaa[mea, i];
				BWC[i] = m_objNl1.BWC[i];
				ESCD[i] = m_objNl1.ESCD[i];
			}
			return 0;
		}

		public int GetTubing(ref double[] Tubing, int tubing)
		{
			for (int i = 0; i < 19; i++)
			{
				Tubing[i] = m_objNl1.Tubing[tubing, i];
			}
			return 0;
		}

		/// <summary>
		/// Condenses the Tubing row with the index picks and weights used by GetRECDindiv9; Tubing
		/// must hold nine entries.
		/// </summary>
		public int GetTubing9(ref double[] Tubing, int tubing)
		{
			Tubing[0] = m_objNl1.Tubing[tubing, 3];
			Tubing[1] = m_objNl1.Tubing[tubing, 6];
			Tubing[2] = m_objNl1.Tubing[tubing, 9];
			Tubing[3] = 0.285 * m_objNl1.Tubing[tubing, 10] + 0.715 * m_objNl1.Tubing[tubing, 11];
			Tubing[4] = m_objNl1.Tubing[tubing, 12];
			Tubing[5] = 0.23 * m_objNl1.Tubing[tubing, 13] + 0.77 * m_objNl1.Tubing[tubing, 14];
			Tubing[6] = m_objNl1.Tubing[tubing, 15];
			Tubing[7] = 0.23 * m_objNl1.Tubing[tubing, 16] + 0.77 * m_objNl1.Tubing[tubing, 17];
			Tubing[8] = m_objNl1.Tubing[tubing, 18];
			return 0;
		}

		public int GetVentOut(ref double[] Ventout, int vent)
		{
			for (int i = 0; i < 19; i++)
			{
				Ventout[i] = m_objNl1.Ventout[vent, i];
			}
			return 0;
		}

		/// <summary>
		/// Condenses the Ventout row in the same way as GetTubing9.
		/// </summary>
		public int GetVentOut9(ref double[] Ventout, int vent)
		{
			Ventout[0] = m_objNl1.Ventout[vent, 3];
			Ventout[1] = m_objNl1.Ventout[vent, 6];
			Ventout[2] = m_objNl1.Ventout[vent, 9];
			Ventout[3] = 0.285 * m_objNl1.Ventout[vent, 10] + 0.715 * m_objNl1.Ventout[vent, 11];
			Ventout[4] = m_objNl1.Ventout[vent, 12];
			Ventout[5] = 0.23 * m_objNl1.Ventout[vent, 13] + 0.77 * m_objNl1.Ventout[vent, 14];
			Ventout[6] = m_objNl1.Ventout[vent, 15];
			Ventout[7] = 0.23 * m_objNl1.Ventout[vent, 16] + 0.77 * m_objNl1.Ventout[vent, 17];
			Ventout[8] = m_objNl1.Ventout[vent, 18];
			return 0;
		}

		/// <summary>
		/// Forwards channels and crossOver to the shared instance; intsetBWC makes the same call.
		/// </summary>
		public int setBWC(int channels, ref double[] crossOver)
		{
			m_objNl1.setBWC(channels, ref crossOver);
			return 0;
		}

		/// <summary>
		/// Only drops the reference, so any method called afterwards throws NullReferenceException
		/// when it reaches m_objNl1.
		/// </summary>
		public void Dispose()
		{
			m_objNl1 = null;
		}

		#endregion

		/// <summary>
		/// Created along with the object and shared by every calculation, so stored REUR, RECD and
		/// REDD values persist between calls until they are set again.
		/// </summary>
		public NL1DLL m_objNl1 = new NL1DLL();
	}
}
