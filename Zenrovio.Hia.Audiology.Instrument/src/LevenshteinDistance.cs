using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public static class LevenshteinDistance
    {
        /// <summary>
        /// Returns the Levenshtein distance between two strings. This is the minimum number of edits (insertions, deletions or substitutions) required to change one string into the other.
        /// </summary>
        /// <remarks>{https://www.dotnetperls.com/levenshtein}</remarks>
        /// <param name="thisString">The lexicographically first string in the evaluation.</param>
        /// <param name="otherString">The lexicographically second string in the evaluation.</param>
        /// <returns>The Levenshtein distance of the two strings.</returns>
        public static int GetLevenshteinDistance(this string thisString, string otherString)
        {
            // A null string on either side throws NullReferenceException when its length is read;
            // there is no argument check.
            int n = thisString.Length;
            int m = otherString.Length;
            int[,] d = new int[n + 1, m + 1];
            // The matrix is allocated before the empty checks, so an empty string still allocates
            // one row or column.
            if (n == 0) return m;
            if (m == 0) return n;

            // The first column and first row hold the cost of deleting or inserting every
            // character up to that point.
            for (int i = 0; i <= n; d[i, 0] = i++) ;
            for (int j = 0; j <= m; d[0, j] = j++) ;
            for (int i = 1; i <= n; i++)
            {
                for (int j = 1; j <= m; j++)
                {
                    int cost = (otherString[j - 1] == thisString[i - 1]) ? 0 : 1;
                    // Each cell takes the cheapest of deletion, insertion or substitution; for
                    // example "kitten" to "sitting" gives 3.
                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[n, m];
        }

        /// <summary>
        /// Returns the Levenshtein distance of two double arrays. This is the minimum number of edits (insertions, deletions or substitutions) required to change one array into the other using a specific tolerance.
        /// </summary>
        /// <remarks>{https://www.dotnetperls.com/levenshtein}</remarks>
        /// <param name="thisArray">The first double array in the evaluation.</param>
        /// <param name="otherArray">The second double array in the evaluation.</param>
        /// <param name="tolerance">The tolerance used to check double values.</param>
        /// <returns>The Levenshtein distance of two double arrays.</returns>
        public static int GetLevenshteinDistance(this double[] thisArray, double[] otherArray, double tolerance)
        {
            var n = thisArray.Length;
            var m = otherArray.Length;
            var d = new int[n + 1, m + 1];

            if (n == 0)
                return m;

            if (m == 0)
                return n;

            for (var i = 0; i <= n; d[i, 0] = i++) { }
            for (var j = 0; j <= m; d[0, j] = j++) { }

            for (var i = 1; i <= n; i++)
            {
                for (var j = 1; j <= m; j++)
                {
                    // Values within the tolerance count as equal; with tolerance 0.5, 1.0 and 1.4
                    // match while 1.0 and 1.6 do not.
                    var cost = (Math.Abs(otherArray[j - 1] - thisArray[i - 1]) <= tolerance) ? 0 : 1;

                    d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
                }
            }

            return d[n, m];
        }

        /// <summary>
        /// Returns the index of the closest matching array within a list of double arrays.
        /// </summary>
        /// <param name="thisDoubleArray">The individual double array to be evaluated relative to other double arrays.</param>
        /// <param name="listOfDoubleArrays">A list of double arrays to be evaluated.</param>
        /// <param name="tolerance">The tolerance acceptable for double matching.</param>
        /// <returns>The index of the closest matching double array to the individual being evaluated, or -1 if the list is empty.</returns>
        public static int FindIndexOfClosestMatchingArray(this double[] thisDoubleArray, IList<double[]> listOfDoubleArrays, double tolerance)
        {
            // Starting at int.MaxValue makes the first array always win; an empty list returns -1.
            var levenshteinDistance = int.MaxValue;
            var closestIndex = -1;

            for (var i = 0; i < listOfDoubleArrays.Count; i++)
            {
                var tempDistance = thisDoubleArray.GetLevenshteinDistance(listOfDoubleArrays[i], tolerance);
                // The strict comparison keeps the earliest index when several arrays tie on
                // distance.
                if (tempDistance < levenshteinDistance)
                {
                    levenshteinDistance = tempDistance;
                    closestIndex = i;
                }
            }
            return closestIndex;
        }
    }
}
