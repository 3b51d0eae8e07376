/*
 * Returns a demographic lookup's successes and failures together: patients that resolved are in
 * Results, and each failed key maps to a CloudGetPatientDemographicErrorType in Errors.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    [System.Serializable]
    public class CloudGetPatientDemographicResults
    {
        /// <summary>
        /// Both collections are stored as given, with no copy and no null check.
        /// </summary>
        public CloudGetPatientDemographicResults(IEnumerable<ICloudPatient> results, Dictionary<string, CloudGetPatientDemographicErrorType> errors)
        {
            this.Results = results;
            this.Errors = errors;
        }

        public IEnumerable<ICloudPatient> Results { get; }
        public Dictionary<string, CloudGetPatientDemographicErrorType> Errors { get; }
    }
}
