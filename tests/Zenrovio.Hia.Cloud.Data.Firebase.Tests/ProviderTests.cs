using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenrovio.Hia.Cloud.Data.Firebase;

namespace Zenrovio.Hia.Cloud.Data.Firebase.Tests
{
    public class ProviderTests : IDisposable
    {
        private readonly LocalCloud _cloud = new LocalCloud();

        public void Dispose() => _cloud.Dispose();

        private void Reply(string path, int status, string body) => _cloud.Replies[path] = Tuple.Create(status, body);

        [Fact]
        public void RequestAndAidDocumentsBecomeRecordsAndTheUpdateGoesBack()
        {
            Reply("request", 200, "{\"PatientId\":\"p1\",\"AudId\":\"a1\",\"UniqueId\":\"r1\",\"Status\":14,\"DateReplied\":86400," +
                                  "\"Request\":\"Too loud\",\"Rating\":3,\"FitInOffice\":true,\"MemoriesRequested\":{\"~3\":{\"Index\":3,\"Name\":\"Restaurant\"}}}");
            Reply("aids", 200, "{\"hearingAidData\":{\"SN1\":{\"pro\":{\"m\":{\"HASerialNumber\":\"SN1\",\"MemoryIndex\":3,\"Name\":\"Restaurant\"," +
                               "\"UniqueId\":\"u3\",\"PendingFootprint\":\"pf\"}}},\"SN9\":{\"pro\":{}}}}");
            Reply("update", 200, "");
            var provider = LocalProvider.For(_cloud);

            var request = provider.GetRemoteProgrammingRequest("p1", "r1", "a1", out _);
            Assert.Equal(("p1", "a1", "r1", "Too loud"), (request.PatientID, request.AudiologistID, request.RequestID, request.RequestDetails));
            Assert.Equal(RemoteProgrammingRequestStatus.HearingAidReplaced, request.Status);
            Assert.Equal(PatientSatisfactionRating.Satisfied, request.PatientSatisfactionRating);
            Assert.True(request.WasFitInOffice);
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), request.DateReplied.ToUniversalTime());

            var aid = provider.GetHearingAidDataForPatient("p1", new[] { "SN1" }, out _).Single();
            var memory = aid.ProfessionalMemories.Single();
            Assert.Equal(("SN1", 3, "u3", "pf"), (aid.AidID, memory.MemoryIndex, memory.UniqueId, memory.PendingFootprintParametersInNextGenFormat));

            var footprints = new ConvertedNextGenFootprints
            {
                ProfessionalMemories = new Dictionary<ICloudProfessionalMemory, string> { { memory, "new" } },
                CustomMemories = new Dictionary<ICloudCustomMemory, string>(),
                GlobalParameters = new Dictionary<string, string> { { "SN1", "g" } }
            };
            Assert.True(provider.ProcessUpdateForRemoteProgrammingRequest(footprints, "note", request, out _));
            Assert.Equal(RemoteProgrammingRequestStatus.ReceivedByHA, request.Status);
            Assert.Equal(RemoteProgrammingRequestMemoryUpdateStatus.Sent, request.MemoriesUpdated["~3"].Status);

            var sent = JObject.Parse(_cloud.Posted["update"]);
            Assert.Equal((int)RemoteProgrammingRequestStatus.ReceivedByHA, (int)sent["newStatus"]);
            Assert.Equal((int)RemoteProgrammingRequestGlobalUpdateStatus.Sent, (int)sent["globalFootprintsStatus"]);
            Assert.Equal(86400, (long)sent["dateReplied"]);
            Assert.Equal("u3", (string)sent["memFootprint"][0]["MemoryID"]);
            Assert.Equal("Restaurant", (string)sent["memoriesUpdated"]["~3"]["Name"]);

            // The record written back uses the cloud's field names and reads back the same.
            string back = JsonConvert.SerializeObject(request);
            Assert.Contains("\"UniqueId\":\"r1\"", back);
            Assert.Contains("\"DateReplied\":86400", back);
            var again = JsonConvert.DeserializeObject<FirebaseRemoteProgrammingRequest>(back);
            Assert.Equal((request.Status, request.AudiologistID, request.WasFitInOffice), (again.Status, again.AudiologistID, again.WasFitInOffice));
            Assert.Equal("Restaurant", again.MemoriesRequestedSorted.Single().Value.Name);
        }

        [Fact]
        public void FailedOrMalformedCloudRepliesLeaveTheRecordsAlone()
        {
            var provider = LocalProvider.For(_cloud);
            Reply("request", 404, "");
            Assert.Null(provider.GetRemoteProgrammingRequest("p1", "r1", "a1", out var status));
            Assert.Equal(HttpStatusCode.NotFound, status);

            var request = new FirebaseRemoteProgrammingRequest { Status = RemoteProgrammingRequestStatus.New };
            var footprints = new ConvertedNextGenFootprints
            {
                ProfessionalMemories = new Dictionary<ICloudProfessionalMemory, string>(),
                CustomMemories = new Dictionary<ICloudCustomMemory, string>(),
                GlobalParameters = new Dictionary<string, string> { { "SN1", "" } }
            };
            Reply("update", 500, "");
            Assert.False(provider.ProcessUpdateForRemoteProgrammingRequest(footprints, "note", request, out _));
            Assert.Equal(RemoteProgrammingRequestStatus.New, request.Status);
            Assert.Equal((int)RemoteProgrammingRequestGlobalUpdateStatus.NotSent, (int)JObject.Parse(_cloud.Posted["update"])["globalFootprintsStatus"]);

            Reply("aids", 200, "null");
            Assert.Null(provider.GetHearingAidDataForPatient("p1", new[] { "SN1" }, out _));
            Reply("aids", 200, "{\"hearingAidData\":[1]}");
            var error = Assert.Throws<CloudDataException>(() => provider.GetHearingAidDataForPatient("p1", new[] { "SN1" }, out _));
            Assert.Equal("{\"hearingAidData\":[1]}", error.RawData);
        }

        [Theory]
        [InlineData(405, "noah_migration_in_progress", AuthenticateUserError.NoahMigrationInProgressAdmin)]
        [InlineData(403, "noah_migration_in_progress", AuthenticateUserError.NoahMigrationInProgress)]
        [InlineData(403, "himsa_admin_required", AuthenticateUserError.NoahMigrationInProgress)]
        [InlineData(500, "noah_migration_in_progress", AuthenticateUserError.Unknown)]
        [InlineData(401, "invalid_credentials", AuthenticateUserError.InvalidCredentials)]
        [InlineData(401, "account_lockout", AuthenticateUserError.TooManyLoginAttempts)]
        [InlineData(400, "email_not_confirmed", AuthenticateUserError.UnverifiedAccount)]
        [InlineData(400, "reset_password_required", AuthenticateUserError.PasswordChangeRequired)]
        [InlineData(410, "noah_migrated_user", AuthenticateUserError.NoahMigrationCompleted)]
        [InlineData(500, null, AuthenticateUserError.Unknown)]
        public void SignInErrorsMapToTheirReasons(int status, string error, AuthenticateUserError expected)
        {
            Reply("signin", status, error == null ? "<html>" : "{\"error\":\"" + error + "\"}");
            var response = LocalProvider.For(_cloud).AuthenticateUserWithEmailAndPassword("a@b.c", "pw", out _);
            Assert.Null(response.User);
            Assert.Equal(expected, response.Error);
            Assert.Equal("a@b.c", (string)JObject.Parse(_cloud.Posted["signin"])["email"]);
        }

        [Fact]
        public void PasswordAndRefreshErrorsMapToTheirResults()
        {
            var provider = LocalProvider.For(_cloud);
            Reply("password", 400, "{\"error\":\"password_requirements_not_met\",\"minimumLength\":12}");
            var change = provider.ChangePasswordForUser("a@b.c", "old", "new", out _);
            Assert.Equal((PasswordChangeError.NewPasswordNotSecure, 12), (change.Error, change.PasswordMinimumLength));
            Reply("password", 400, "{\"error\":\"password_previously_used\"}");
            Assert.Equal(PasswordChangeError.NewPasswordRecentlyUsed, provider.ChangePasswordForUser("a@b.c", "old", "new", out _).Error);
            Reply("password", 400, "{\"error\":\"invalid_credentials\"}");
            Assert.Equal(PasswordChangeError.InvalidCredentials, provider.ChangePasswordForUser("a@b.c", "old", "new", out _).Error);

            Reply("reset", 200, "");
            Assert.Equal(PasswordResetResponse.OK, provider.SendPasswordResetEmail("a@b.c", "en", out _));
            Reply("reset", 404, "{\"error\":\"invalid_credentials\"}");
            Assert.Equal(PasswordResetResponse.EmailNotFound, provider.SendPasswordResetEmail("a@b.c", "en", out _));
            Reply("reset", 500, "{\"error\":\"other\"}");
            Assert.Equal(PasswordResetResponse.OtherError, provider.SendPasswordResetEmail("a@b.c", "en", out _));

            Reply("refresh", 401, "{\"error\":\"invalid_refresh_token\"}");
            Assert.Equal(RefreshAuthenticationResponse.InvalidRefreshToken, provider.RefreshAuthentication(out _));
            Reply("refresh", 500, "not json");
            Assert.Equal(RefreshAuthenticationResponse.CommunicationsError, provider.RefreshAuthentication(out _));
            Assert.Equal(CloudAuthenticationStatus.Invalid, provider.CurrentUser.AuthenticationStatus);
        }
    }
}
