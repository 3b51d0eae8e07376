/*
 * JSON-mapped patient identifiers and names; "patientId" binds to NoahESPatientID, and the legacy
 * ID is kept in a separate field.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class NoahESPatientData
    {
        [JsonProperty("patientId")]
        public string NoahESPatientID { get; set; }
        [JsonProperty("legacyPatientId")]
        public string LegacyPatientId { get; set; }
        [JsonProperty("firstName")]
        public string FirstName { get; set; }
        [JsonProperty("lastName")]
        public string LastName { get; set; }
    }
}
