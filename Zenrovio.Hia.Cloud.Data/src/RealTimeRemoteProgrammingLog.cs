/*
 * A JSON-mapped record of one real-time session. Start and end are stored as Unix-epoch
 * milliseconds in doubles, and every time derived from them is computed on read. SessionStarted
 * and SessionEnded convert to local DateTime, Duration subtracts the raw values, and ToString
 * combines them into one log line, returning an empty string if any step throws.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class RealTimeRemoteProgrammingLog
    {
        [JsonProperty("audiologistID")]
        public string AudiologistID { get; set; }
        [JsonProperty("patientID")]
        public string PatientID { get; set; }
        [JsonProperty("id")]
        public string SessionID { get; set; }
        [JsonProperty("sessionStarted")]
        public double SessionStartedInUtcMilliseconds { get; set; }
        [JsonProperty("sessionCompleted")]
        public double SessionEndedInUtcMilliseconds { get; set; }
        [JsonProperty("organizationID")]
        public string OrganizationID { get; set; }
        [JsonProperty("audiologistUsedVideo")]
        public bool AudiologistUsedVideo { get; set; }
        [JsonProperty("patientUsedVideo")]
        public bool PatientUsedVideo { get; set; }
        [JsonProperty("deviceInfo")]
        public DeviceInfo[] DeviceInfo { get; set; }
        [JsonProperty("patientLastName")]
        public string PatientLastName { get; set; }
        [JsonProperty("patientFirstName")]
        public string PatientFirstName { get; set; }
        /// <summary>
        /// Always "Last, First" order; a null part becomes empty, for example ", First".
        /// </summary>
        public string PatientDisplayName { get => PatientLastName + ", " + PatientFirstName; }

        [JsonIgnore]
        public DateTime SessionStarted
        {
            get
            {
                // The epoch is marked Utc so that ToLocalTime applies the machine's current
                // offset; 90,000 gives the epoch plus 90 seconds, shifted to local time. Values
                // out of DateTime's range make AddMilliseconds throw.
                var sessionStartedInUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                sessionStartedInUtc = sessionStartedInUtc.AddMilliseconds(this.SessionStartedInUtcMilliseconds);
                return sessionStartedInUtc.ToLocalTime();
            }
        }
        [JsonIgnore]
        public DateTime SessionEnded
        {
            get
            {
                // Same conversion as SessionStarted, applied to the end value.
                var sessionCompletedInUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                sessionCompletedInUtc = sessionCompletedInUtc.AddMilliseconds(this.SessionEndedInUtcMilliseconds);
                return sessionCompletedInUtc.ToLocalTime();
            }
        }
        /// <summary>
        /// Raw milliseconds with no clamping: start 1,000 and end 61,000 give 60,000, and an end
        /// still at 0 gives a negative duration.
        /// </summary>
        public double Duration => SessionEndedInUtcMilliseconds - SessionStartedInUtcMilliseconds;
        /// <summary>
        /// Unlike the extended info, this also tolerates a null DeviceInfo and falls back to
        /// "Zenrovio".
        /// </summary>
        public string Manufacturer => DeviceInfo?.FirstOrDefault()?.Manufacturer ?? "Zenrovio";

        public override string ToString()
        {
            try
            {
                var retVal = new StringBuilder();
                retVal.AppendLine($"SessionID: {SessionID}");
                retVal.AppendLine($"AudiologistID: {AudiologistID}");
                retVal.AppendLine($"PatientID: {PatientID}");
                retVal.AppendLine($"OrganizationID: {OrganizationID}");
                retVal.AppendLine($"Duration in Milliseconds: {Duration}");
                // "F" with the invariant culture gives the full date and long time pattern, so the
                // text does not depend on the user's locale; the times themselves are still local.
                retVal.Append($"Session Started/Ended: {SessionStarted.ToString("F", System.Globalization.CultureInfo.InvariantCulture)} / {SessionEnded.ToString("F", System.Globalization.CultureInfo.InvariantCulture)}");

                return retVal.ToString();
            }
            catch (Exception)
            {
                // Reached, for example, when a stored millisecond value is outside DateTime's
                // range.
                return string.Empty;
            }
        }
    }
}
