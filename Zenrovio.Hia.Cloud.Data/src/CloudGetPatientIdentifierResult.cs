using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Maps each patient's UniqueId to an integer id, read from the "patientId" JSON field.
    /// </summary>
    public class CloudGetPatientIdentifierResult
    {
        /// <summary>
        /// The key of this dictionary represents the UniqueId of the patient
        /// </summary>
        [JsonProperty("patientId")]
        public IDictionary<string, int> PatientIds { get; set; }
    }
}
