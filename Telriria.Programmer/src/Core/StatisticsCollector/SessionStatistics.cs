using System;
using System.Text.Json;
using Telriria.Programmer.Core.TransportLayer;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Telriria.Programmer.Core.StatisticsCollector
{
    /// <summary>
    /// Identifying details of one session, serialized alongside its statistics.
    /// </summary>
    struct SessionInfo
    {
        public string PeerID                { get; set; }

        public string OtohubRTCID           { get; set; }

        public string DoctorRTCID           { get; set; }

        public string PatientRTCID          { get; set; }

        public string SDKVersion            { get; set; }

        public string ProgrammerVersion     { get; set; }

        public string Edition               { get; set; }

        public string CoreIdentity          { get; set; }

        public bool AreVersionsCompatible   { get; set; }

        public string RemoteAppPlatform     { get; set; }
    }

    struct StatsSession
    {
        /// <summary>
        /// The serializer skips fields by default, so JsonInclude is needed to emit this one.
        /// </summary>
        [JsonInclude]
        public SessionInfo Info;

        /// <summary>
        /// Start time of the session
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End time of the session
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Display-only text summary, kept out of the JSON.
        /// </summary>
        [JsonIgnore]
        public string ReadableStats;

        /// <summary>
        /// DO NOT USE IT
        /// 
        /// This property must stay public to be serializable
        /// </summary>
        public Dictionary<string, JsonElement> Sources { get; set; }
    }
}
