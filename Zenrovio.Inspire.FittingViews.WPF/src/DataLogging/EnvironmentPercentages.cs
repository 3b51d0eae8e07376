/*
 * Converts the data log's fractional environment shares into whole percentages keyed by
 * environment type. For the types flagged for inclusion, it adjusts the largest one so their total
 * is exactly 100. The constructor does all the work. GetPercentage only reads the stored results
 * and returns null for a type that was not in the mapping, or for every type when no data log was
 * given.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class EnvironmentPercentages
    {
        private readonly Dictionary<EnvironmentType, int> _percentages = new Dictionary<EnvironmentType, int>();

        public EnvironmentPercentages(IDataLogMemoryV1 dataLogMemory, IDictionary<EnvironmentType, bool> typesWithSumInclusionMapping)
        {
            if (dataLogMemory == null) { return; }

            int sumOfIncludedPercents = 0;
            foreach (KeyValuePair<EnvironmentType, bool> kvPair in typesWithSumInclusionMapping)
            {
                EnvironmentType environmentType = kvPair.Key;
                // Each mapped type must be a key of EnvironmentPercentage, which must be a
                // Dictionary<EnvironmentType, double>, or the cast or lookup throws. Example:
                // 0.125 becomes 12.5, which rounds away from zero to 13.
                double flatPercent = ((Dictionary<EnvironmentType, double>)dataLogMemory.EnvironmentPercentage)[environmentType];
                this._percentages.Add(environmentType, Convert.ToInt32(Math.Round(flatPercent * 100, MidpointRounding.AwayFromZero)));
                if (kvPair.Value) { sumOfIncludedPercents += this._percentages[environmentType]; }
            }

            // A total of 100 needs no fix, and a total of 0 has no share to adjust, so both are
            // left as they are.
            if ((sumOfIncludedPercents != 100) && (sumOfIncludedPercents != 0))
            {
                CorrectPercentageRounding(this._percentages, typesWithSumInclusionMapping);
            }
        }

        public int? GetPercentage(EnvironmentType environmentType)
        {
            return this._percentages.ContainsKey(environmentType) ? this._percentages[environmentType] : (int?)null;
        }

        /// <summary>
        /// The whole rounding error goes to the included type with the largest value, the first one
        /// enumerated on ties. Example: included values 34, 33 and 34 sum to 101, so the first 34
        /// becomes 33. If every included value is 0, no type is picked and nothing changes.
        /// </summary>
        private static void CorrectPercentageRounding(IDictionary<EnvironmentType, int> percentages, IDictionary<EnvironmentType, bool> typesWithSumInclusionMapping)
        {
            EnvironmentType? environmentTypeToCorrect = null;

            int maxForRounding = 0;
            int sum = 0;
            foreach (KeyValuePair<EnvironmentType, int> kvPair in percentages)
            {
                if (typesWithSumInclusionMapping[kvPair.Key])
                {
                    if (kvPair.Value > maxForRounding)
                    {
                        maxForRounding = kvPair.Value;
                        environmentTypeToCorrect = kvPair.Key;
                    }
                    sum += kvPair.Value;
                }
            }

            if (environmentTypeToCorrect != null)
            {
                percentages[(EnvironmentType)environmentTypeToCorrect] += 100 - sum;
            }
        }
    }
}
