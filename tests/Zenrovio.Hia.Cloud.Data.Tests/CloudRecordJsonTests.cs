/*
 * Checks that cloud records keep their camel-case JSON names through Json.NET in both directions,
 * and that duration and display name are derived from the fields read. Also checks that the
 * request-status extension methods sort statuses into serviced, savable and needing action.
 */
using System;
using Newtonsoft.Json;
using Zenrovio.Hia.Cloud.Data;
using Xunit;

namespace Zenrovio.Hia.Cloud.Data.Tests
{
    public class CloudRecordJsonTests
    {
        [Fact]
        public void SessionLogRoundTripsUnderItsJsonNames()
        {
            // Times are milliseconds since the epoch, so Duration is 1700000090000 minus
            // 1700000000000, or 90000; a null deviceInfo is accepted.
            const string json = "{\"id\":\"s1\",\"patientID\":\"p9\",\"sessionStarted\":1700000000000,\"sessionCompleted\":1700000090000," +
                                "\"patientLastName\":\"Doe\",\"patientFirstName\":\"Ann\",\"deviceInfo\":null}";
            var log = JsonConvert.DeserializeObject<RealTimeRemoteProgrammingLog>(json);
            Assert.Equal("s1", log.SessionID);
            Assert.Equal(90000, log.Duration);
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), log.SessionStarted.ToUniversalTime());
            Assert.Equal("Doe, Ann", log.PatientDisplayName);
            Assert.Equal("Zenrovio", log.Manufacturer);

            string back = JsonConvert.SerializeObject(log);
            Assert.Contains("\"sessionCompleted\":1700000090000", back);
            // Only the JSON names are written, so the PascalCase property name must not appear.
            Assert.DoesNotContain("SessionStarted", back);
            Assert.Equal("p9", JsonConvert.DeserializeObject<RealTimeRemoteProgrammingLog>(back).PatientID);

            var keys = JsonConvert.DeserializeObject<RealTimeRemoteProgrammingAccessKeys>(
                JsonConvert.SerializeObject(new RealTimeRemoteProgrammingAccessKeys { SessionID = "x", APIKey = "k" }));
            Assert.Equal("k", keys.APIKey);
            // The patientId object becomes a dictionary from identifier to number.
            Assert.Equal(2, JsonConvert.DeserializeObject<CloudGetPatientIdentifierResult>("{\"patientId\":{\"u-1\":2}}").PatientIds["u-1"]);
        }

        [Fact]
        public void RequestStatusRules()
        {
            Assert.True(RemoteProgrammingRequestStatus.HearingAidReplaced.IsServiced());
            Assert.False(RemoteProgrammingRequestStatus.New.IsServiced());
            Assert.True(RemoteProgrammingRequestStatus.PatientReturnedToOffice.CanBeSaved());
            Assert.False(RemoteProgrammingRequestStatus.Pending.CanBeSaved());
            Assert.True(RemoteProgrammingRequestStatus.New.NeedsAction());
            // The feature's API argument differs from its enum name.
            Assert.Equal("osAssociationLink", TeleHearFeature.OfficeSystemAssociationLink.ToApiArgument());
        }
    }
}
