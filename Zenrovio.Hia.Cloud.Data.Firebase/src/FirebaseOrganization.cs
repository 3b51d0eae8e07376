/*
 * Organization record whose JsonProperty attributes map JSON keys onto differently named
 * properties, such as practiceName to Name, with two flags computed from the mode string.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{

    [Serializable]
    public class FirebaseOrganization : ICloudOrganization
    {
        public string OrganizationID { get; set; }

        [JsonProperty("accountNumber")]
        public string AccountNumber { get; set; }

        [JsonProperty("practiceName")]
        public string Name { get; set; }

        [JsonProperty("practiceAddress")]
        public string Address { get; set; }

        [JsonProperty("phoneNumber1")]
        public string PhoneNumber { get; set; }

        [JsonProperty("phoneNumber2")]
        public string PhoneNumber2 { get; set; }

        [JsonProperty("remoteProgrammingMode")]
        public string RemoteProgrammingMode { get; set; }

        /// <summary>
        /// Exact, case-sensitive match: "Both" or "Synchronous" gives true, while null,
        /// "Asynchronous" or "both" gives false.
        /// </summary>
        public bool AllowSynchronousProgramming => RemoteProgrammingMode == "Both" || RemoteProgrammingMode == "Synchronous";

        /// <summary>
        /// Mirror of the flag above, so "Asynchronous" gives true here.
        /// </summary>
        public bool AllowAsynchronousProgramming => RemoteProgrammingMode == "Both" || RemoteProgrammingMode == "Asynchronous";
    }
}
