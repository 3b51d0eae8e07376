/*
 * Patient record mapping the keys PatientId, firstName and lastName, with a derived display name.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{

    [Serializable]
    public class FirebasePatient : ICloudPatient
    {
        [JsonProperty("PatientId")]
        public string PatientID { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Not serialized; null parts become empty, so lastName "Smith" with no first name gives
        /// "Smith, ".
        /// </summary>
        [JsonIgnore()]
        public string PatientDisplayName { get { return LastName + ", " + FirstName; } }
    }
}
