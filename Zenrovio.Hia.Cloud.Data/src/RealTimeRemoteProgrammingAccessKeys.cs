/*
 * Implements IRealTimeRemoteProgrammingAccessKeys with JSON bindings, mapping connectionToken,
 * sessionId and apiKey onto these properties.
 */
using Newtonsoft.Json;
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class RealTimeRemoteProgrammingAccessKeys : IRealTimeRemoteProgrammingAccessKeys
    {
        [JsonProperty("connectionToken")]
        public string ConnectionToken { get; set; }
        [JsonProperty("sessionId")]
        public string SessionID { get; set; }
        [JsonProperty("apiKey")]
        public string APIKey { get; set; }
    }
}
