using System;
using System.Globalization;
using System.Text;

namespace Zenrovio.Hia.Audiology
{
	/// <summary>Provides the behaviour for a <c>FittingRange</c>.</summary>
	public class FittingRange : IDisposable
	{
		#region Member fields

		private Curve					m_upperCurve;
		private Curve					m_lowerCurve;

		#endregion

		#region Public methods

		public FittingRange()
		{
			m_lowerCurve = new Curve();
			m_upperCurve = new Curve();
		}

		public FittingRange(Curve upperCurve, Curve lowerCurve)
		{
			// Neither curve may be null, so ToString and UnionAllFittings can read both without
			// checks.
			if (null == upperCurve || null == lowerCurve)
			{
				throw new AudiologyException("Both Upper and Lower Curves can't be null");
			}
			m_upperCurve = upperCurve;
			m_lowerCurve = lowerCurve;
		}
		/// <summary>Gets the upper curve.</summary>
		public Curve	UpperCurve
		{
			get { return m_upperCurve; }
		}

		/// <summary>Gets the lower curve.</summary>
		public Curve	LowerCurve
		{
			get { return m_lowerCurve; }
		}

		/// <summary>Returns string representation of this class.</summary>
		public override string ToString()
		{
			StringBuilder strBuilder = new StringBuilder();

			strBuilder.AppendFormat(CultureInfo.CurrentCulture, "Upper Curve \n");

			for (int i = 0; i < m_upperCurve.Count; i++)
			{
				strBuilder.AppendFormat(CultureInfo.CurrentCulture, "Key={0} Value={1} \n", m_upperCurve.GetKey(i), m_upperCurve.GetByIndex(i));
			}

			strBuilder.AppendFormat(CultureInfo.CurrentCulture, "Lower Curve \n");

			for (int i = 0; i < m_lowerCurve.Count; i++)
			{
				strBuilder.AppendFormat(CultureInfo.CurrentCulture, "Key={0} Value={1} \n", m_lowerCurve.GetKey(i), m_lowerCurve.GetByIndex(i));
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Combine all fitting ranges by getting the max of the uppercurve and min of the lower curve for every frequency present. 
		/// </summary>
		/// <returns>A single fitting range.</returns>
		public static FittingRange UnionAllFittings(FittingRange[] fittingRanges)
		{
			Curve lowerCurve = null;
			Curve upperCurve = null;
			// These counters are always reassigned before use; the -1 values are never read.
			int fittingInformationCount = -1;
			int i = -1;
			int freq = -1;
			int index = -1;
            

			// There must be at least one fitting range.
			if (fittingRanges.Length == 0)
			{
				throw new AudiologyException("There must be at least one FittingRange.");
			}

			// The result starts as clones of the first range's curves, so the merge below never
			// changes any input range; a single-element array returns a copy of that range.
			lowerCurve = (Curve)fittingRanges[0].LowerCurve.Clone();
			upperCurve = (Curve)fittingRanges[0].UpperCurve.Clone();
			fittingInformationCount = 1;

			// Starts at index 1 because element 0 already seeded both curves.
			for(; fittingInformationCount < fittingRanges.Length; fittingInformationCount++)
			{
                //Find the lowest lower curve.
                i = 0;
                for (; i < fittingRanges[fittingInformationCount].LowerCurve.Count; i++)
                {
                    freq = fittingRanges[fittingInformationCount].LowerCurve.GetKey(i);
                    if (lowerCurve.ContainsKey(freq))
                    {
                        index = lowerCurve.IndexOfKey(freq);
                        double lowerthreshhold = fittingRanges[fittingInformationCount].LowerCurve.GetByIndex(i);

                        // The lower curve keeps the minimum per frequency: existing 40 and
                        // incoming 35 gives 35, incoming 45 leaves 40.
                        if (lowerCurve.GetByIndex(index) > lowerthreshhold)
                        {
                            lowerCurve.SetByIndex(index, lowerthreshhold);
                        }
                    }
                    else
                    {
                        // This particular frequency doesn't exist in the lower Curve.  
                        // Add it with the associated value.  
                        lowerCurve.Add(freq, fittingRanges[fittingInformationCount].LowerCurve.GetByIndex(i));
                    }
                }

                //Find the Largest UpperCurve
				i = 0;
				for (; i < fittingRanges[fittingInformationCount].UpperCurve.Count; i++)
				{
					freq = fittingRanges[fittingInformationCount].UpperCurve.GetKey(i);

					if (upperCurve.ContainsKey(freq))
					{
						index = upperCurve.IndexOfKey(freq);
						double upperthreshhold = fittingRanges[fittingInformationCount].UpperCurve.GetByIndex(i);

						// The upper curve keeps the maximum per frequency: existing 90 and
						// incoming 95 gives 95.
						if (upperCurve.GetByIndex(index) < upperthreshhold)
						{
							upperCurve.SetByIndex(index, upperthreshhold);
						}
					}
					else
					{
						// This particular frequency doesn't exist in the upper Curve.  
						// Add it with the associated value.
                        upperCurve.Add(freq, fittingRanges[fittingInformationCount].UpperCurve.GetByIndex(i));
					}
				}
			}			
			return new FittingRange(upperCurve, lowerCurve);
		}

        /// <summary>
        /// This Clean up's the curves and frees them for GC.
        /// </summary>
        public void Dispose()
        {
            // After Dispose both curves are null, so UpperCurve and LowerCurve return null and
            // ToString would throw.
            if (m_upperCurve != null)
            {
                m_upperCurve.Clear();
                m_upperCurve = null;
            }

            if (m_lowerCurve != null)
            {
                m_lowerCurve.Clear();
                m_lowerCurve = null;
            }
        }
		#endregion //Public methods
	}
}
