using System;
using System.Linq;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;   
namespace Zenrovio.Hia.Audiology.Instrument
{
	/// <summary>
	/// Contains state/info to assist with the ranking of matrices.
	/// </summary>
	public class MatrixRank
	{
        #region Public Methods

        /// <summary>
        /// Rank the matrices and return the index of the chosen matrix and whether it fits the target.
        /// </summary>
        /// <param name="audiogramCurve">audiogramCurve to use to do the ranking</param> 
        /// <param name="matrices">The available matrices to choose from</param>
        /// <param name="style">The instrument style; not consulted by the ranking</param>
        /// <param name="matrixIndex">The index of the chosen matrix. If there were no matrices that could be chosen, then 0.</param>
        /// <param name="isAppropriate">Indicates whether or not they want it to actually go to the chosen index.</param> 
        public static void Rank(AudiogramCurve audiogramCurve, string[] matrices, Style style, out int matrixIndex, out bool isAppropriate)
        {
            if (matrices == null) throw new ArgumentNullException("matrices", "Param 'matrices' cannot be null within MatrixRank.RankMonaural() for matrix ranking to occur.");
            if (matrices.Length == 0) throw new ArgumentOutOfRangeException("matrices", matrices, "param 'matrices' is empty within MatrixRank.RankMonaural(). Matrix ranking cannot occur when 'matrices' are empty.");
            
            // Determine how much output is needed to fulfill this target at 2000 Hz.
            double pointAt2k = audiogramCurve != null && audiogramCurve.ContainsKey(2000) ?
                                   ExtractValue(audiogramCurve[2000]) : 40;


            FindClosestMatrixMatch(pointAt2k, matrices, out matrixIndex, out isAppropriate);

        }

        private static double ExtractValue(AudiogramPoint audiogramPoint)
        {
            // Out-of-range-high points count as 130, which lands above every band. Any other
            // non-value point counts as 0, which selects the lowest band.
            return audiogramPoint.AudiogramPointType.Equals(AudiogramPointType.Value)
                ?
                           audiogramPoint.Value
                :
                    audiogramPoint.AudiogramPointType.Equals(AudiogramPointType.OutOfRangeHigher)
                    ? 130
                    :
                        0;
        }



        /// <summary>
        /// Takes a set of matrices and the output needed at 2000 Hz and selects a gain for it, 
        /// preferring the lowest output among the matrices of that gain.
        /// Returns the index of the chosen matrix and whether it fits within the limits accepted for ranking matrices.
        /// </summary>
        private static void FindClosestMatrixMatch(double pointAt2k, string[] matrices, out int matrixIndex, out bool isAppropriate)
        {
            List<Matrix> matricesToRankList = matrices.Select(m => new Matrix(m)).ToList();

            // A single matrix is returned as is, without consulting the target.
            if (matricesToRankList.Count() == 1)
            {
                matrixIndex = 0;
            }
            else
            {
                /*
                Gain Selection Table
                ---------------------
                Target x<= 39  --> Use 35 dB Matrices if present
                39 <Target x<= 50  --> Use 40 dB Matrices if present
                50 <Target x<= 70  --> Use 50 dB Matrices if present
                70 <Target x<= 85  --> Use 60 dB Matrices if present
                85 <Target x<= 95  --> Use 70 dB Matrices if present
                Target > 95   --> Use Max Gain available
                If the matrice with that 'Gain' exist-->
                    Select one with low output
                Else -->
                    If the selected gain is above the max gain available, 
                        use the max gain matrices
                    else
                        use the min gain matrices
                    and select one with low output
                 */
                Dictionary<double, int> targetToGainMap = new Dictionary<double, int>
                {
                    { 39.99, 35 },
                    { 50, 40 },
                    { 70, 50 },
                    { 85, 60 },
                    { 95, 70 }
                };


                // Each key is the upper bound of a target band, so the smallest key at or above
                // the target names its band. With a target of 55, keys 70, 85 and 95 qualify, the
                // minimum is 70, and 50 dB is selected. Targets above 95 match no key and fall
                // back to the largest gain, 70.
                var regularTargets = targetToGainMap.Keys.Where(threshold => threshold >= pointAt2k);
                int gainSelected = regularTargets.Any() ? targetToGainMap[regularTargets.Min()] : targetToGainMap.Values.Max();

                // This query is lazy and re-evaluated on each use. It must be reassigned, not
                // mutated, when falling back to the extreme gains.
                IEnumerable<Matrix> matricesToRank = matricesToRankList.Where(matrix => matrix.Gain == gainSelected);
                //if there are no circs available for the selected gain
                if (!matricesToRank.Any())
                {
                    int minGainInList = matricesToRankList.Select(matrix => matrix.Gain).Min();
                    int maxGainInList = matricesToRankList.Select(matrix => matrix.Gain).Max();

                    // When no matrix carries the selected gain, a selection above every available
                    // gain takes the highest gain. Any other selection, including one that falls
                    // between available gains, takes the lowest.
                    if (gainSelected > maxGainInList)
                        matricesToRank = matricesToRankList.Where(matrix => matrix.Gain == maxGainInList);
                    else
                        matricesToRank = matricesToRankList.Where(matrix => matrix.Gain == minGainInList);
                }

                // Ties in output keep the input order, because OrderBy is stable. First cannot
                // throw here, because the fallback always filters on a gain that exists in the
                // list.
                Matrix chosenMatrix = matricesToRank.OrderBy(matrix => matrix.Output).First();

                // A target of exactly 85 sits on the boundary of the 60 dB band. Here a 60 dB
                // matrix with output 123 is preferred over the lowest output, if one is among the
                // candidates.
                if (pointAt2k == 85)
                {
                    if (matricesToRank.Any(matrix => matrix.Output == 123 && matrix.Gain == 60))
                    {
                        chosenMatrix = matricesToRank.Where(matrix => matrix.Output == 123 && matrix.Gain == 60).First();
                    }
                }
                // The index is found by matching the chosen matrix's string form against the
                // input. So if two entries produce the same string, the first one's index is
                // returned.
                matrixIndex = Array.IndexOf(matrices, chosenMatrix.ToString());
            }

            // This flag is always set to true, whatever matrix was chosen.
            isAppropriate = true;
        }

       

        #endregion Privates

	}
}
