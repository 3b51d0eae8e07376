/*
 * Drives the cloud service provider, built by the program's factory for the QA environment,
 * against the shared local endpoint and checks both directions of each exchange. Each test first
 * stores the status and body a path should answer with. It then calls the provider and checks the
 * records or error values the provider makes, and reads back the last body it posted to that path.
 * Dispose clears those replies and posts, so no test sees what an earlier one left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zenrovio.Hia.Cloud.Data.Firebase;

namespace Zenrovio.Hia.Cloud.Data.Firebase.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, which is what ties the
    /// clearing in Dispose to every test.
    /// </summary>
    public class ProviderTests : IDisposable
    {
        /// <summary>
        /// Keys match the request path with its leading and trailing slashes removed, as the
        /// endpoint stores them; a path with no stored reply answers 404 with an empty body.
        /// </summary>
        private const string SignIn = "api/v2/Accounts/SignIn", Refresh = "api/v2/Accounts/RefreshToken", Password = "api/v2/Accounts/ChangePassword",
            Reset = "v2/ForgotPassword", Aids = "v1/inspireGetHearingAidDataForPatient", Request = "v1/inspireGetRemoteProgrammingRequest",
            Update = "v1/inspireProcessRemoteProgrammingRequestUpdate";

        /// <summary>
        /// Reading the instance here starts the listener and registers its settings file before any
        /// test builds a provider.
        /// </summary>
        private readonly LocalCloud _cloud = LocalCloud.Instance;

        public void Dispose() => _cloud.Clear();

        /// <summary>
        /// Overwrites any earlier reply for the path, which is how one test switches answers
        /// between calls, as the password checks below do.
        /// </summary>
        private void Reply(string path, int status, string body) => _cloud.Replies[path] = Tuple.Create(status, body);

        // The provider as the program's cloud manager builds it.
        private static GoogleCloudServiceProvider Provider() =>
            (GoogleCloudServiceProvider)new CloudServiceProviderFactory(LogManager.GetLogger(typeof(ProviderTests)), DatabaseEnvironment.QA).CreateServiceProvider();

        [Fact]
        public void RequestAndAidDocumentsBecomeRecordsAndTheUpdateGoesBack()
        {
            // Status 14 is expected back as HearingAidReplaced and Rating 3 as Satisfied.
            // DateReplied 86400 is read as seconds since the epoch, one day in. The key ~3 of
            // MemoriesRequested is the key later looked up in MemoriesUpdated.
            Reply(Request, 200, "{\"PatientId\":\"p1\",\"AudId\":\"a1\",\"UniqueId\":\"r1\",\"Status\":14,\"DateReplied\":86400," +
                                  "\"Request\":\"Too loud\",\"Rating\":3,\"FitInOffice\":true,\"MemoriesRequested\":{\"~3\":{\"Index\":3,\"Name\":\"Restaurant\"}}}");
            // Aids are keyed by serial number; SN9 has an empty pro map and is not among the
            // serials asked for, and the Single below expects only SN1 back.
            Reply(Aids, 200, "{\"hearingAidData\":{\"SN1\":{\"pro\":{\"m\":{\"HASerialNumber\":\"SN1\",\"MemoryIndex\":3,\"Name\":\"Restaurant\"," +
                               "\"UniqueId\":\"u3\",\"PendingFootprint\":\"pf\"}}},\"SN9\":{\"pro\":{}}}}");
            // The update path must answer 200: with 500 the provider reports failure and leaves
            // the status unchanged, as the next test shows.
            Reply(Update, 200, "");
            var provider = Provider();

            var request = provider.GetRemoteProgrammingRequest("p1", "r1", "a1", out _);
            Assert.Equal(("p1", "a1", "r1", "Too loud"), (request.PatientID, request.AudiologistID, request.RequestID, request.RequestDetails));
            Assert.Equal(RemoteProgrammingRequestStatus.HearingAidReplaced, request.Status);
            Assert.Equal(PatientSatisfactionRating.Satisfied, request.PatientSatisfactionRating);
            Assert.True(request.WasFitInOffice);
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), request.DateReplied.ToUniversalTime());

            var aid = provider.GetHearingAidDataForPatient("p1", new[] { "SN1" }, out _).Single();
            var memory = aid.ProfessionalMemories.Single();
            Assert.Equal(("SN1", 3, "u3", "pf"), (aid.AidID, memory.MemoryIndex, memory.UniqueId, memory.PendingFootprintParametersInNextGenFormat));

            // The only global value is the non-empty g for SN1, and the post is expected to mark
            // global footprints Sent; with an empty value the next test expects NotSent.
            var footprints = new ConvertedNextGenFootprints
            {
                ProfessionalMemories = new Dictionary<ICloudProfessionalMemory, string> { { memory, "new" } },
                CustomMemories = new Dictionary<ICloudCustomMemory, string>(),
                GlobalParameters = new Dictionary<string, string> { { "SN1", "g" } }
            };
            // A 200 answer makes the provider move the request it was given to ReceivedByHA and
            // mark its requested memory ~3 as Sent.
            Assert.True(provider.ProcessUpdateForRemoteProgrammingRequest(footprints, "note", request, out _));
            Assert.Equal(RemoteProgrammingRequestStatus.ReceivedByHA, request.Status);
            Assert.Equal(RemoteProgrammingRequestMemoryUpdateStatus.Sent, request.MemoriesUpdated["~3"].Status);

            // Posted keeps the last body sent to each path, here the update just made. dateReplied
            // goes back as the same 86400 seconds, and memFootprint names the memory by its
            // UniqueId u3.
            var sent = JObject.Parse(_cloud.Posted[Update]);
            Assert.Equal((int)RemoteProgrammingRequestStatus.ReceivedByHA, (int)sent["newStatus"]);
            Assert.Equal((int)RemoteProgrammingRequestGlobalUpdateStatus.Sent, (int)sent["globalFootprintsStatus"]);
            Assert.Equal(86400, (long)sent["dateReplied"]);
            Assert.Equal("u3", (string)sent["memFootprint"][0]["MemoryID"]);
            Assert.Equal("Restaurant", (string)sent["memoriesUpdated"]["~3"]["Name"]);

            // The record written back uses the cloud's field names and reads back the same.
            string back = JsonConvert.SerializeObject(request);
            // Serializing uses the cloud's names, UniqueId for the request ID and DateReplied in
            // seconds, and the copy read back from that text must match the fields below.
            Assert.Contains("\"UniqueId\":\"r1\"", back);
            Assert.Contains("\"DateReplied\":86400", back);
            var again = JsonConvert.DeserializeObject<FirebaseRemoteProgrammingRequest>(back);
            Assert.Equal((request.Status, request.AudiologistID, request.WasFitInOffice), (again.Status, again.AudiologistID, again.WasFitInOffice));
            Assert.Equal("Restaurant", again.MemoriesRequestedSorted.Single().Value.Name);
        }

        [Fact]
        public void FailedOrMalformedCloudRepliesLeaveTheRecordsAlone()
        {
            var provider = Provider();
            Reply(Request, 404, "");
            // A 404 gives a null request rather than an exception, and the status reaches the
            // caller through the out parameter.
            Assert.Null(provider.GetRemoteProgrammingRequest("p1", "r1", "a1", out var status));
            Assert.Equal(HttpStatusCode.NotFound, status);

            // Built locally rather than fetched; the update body is still posted even though the
            // cloud answers 500.
            var request = new FirebaseRemoteProgrammingRequest { Status = RemoteProgrammingRequestStatus.New };
            var footprints = new ConvertedNextGenFootprints
            {
                ProfessionalMemories = new Dictionary<ICloudProfessionalMemory, string>(),
                CustomMemories = new Dictionary<ICloudCustomMemory, string>(),
                GlobalParameters = new Dictionary<string, string> { { "SN1", "" } }
            };
            Reply(Update, 500, "");
            Assert.False(provider.ProcessUpdateForRemoteProgrammingRequest(footprints, "note", request, out _));
            Assert.Equal(RemoteProgrammingRequestStatus.New, request.Status);
            Assert.Equal((int)RemoteProgrammingRequestGlobalUpdateStatus.NotSent, (int)JObject.Parse(_cloud.Posted[Update])["globalFootprintsStatus"]);

            // A JSON null body yields a null result. A hearingAidData that is an array instead of
            // an object throws CloudDataException, which carries the raw body unchanged.
            Reply(Aids, 200, "null");
            Assert.Null(provider.GetHearingAidDataForPatient("p1", new[] { "SN1" }, out _));
            Reply(Aids, 200, "{\"hearingAidData\":[1]}");
            var error = Assert.Throws<CloudDataException>(() => provider.GetHearingAidDataForPatient("p1", new[] { "SN1" }, out _));
            Assert.Equal("{\"hearingAidData\":[1]}", error.RawData);
        }

        /// <summary>
        /// The same error code maps by status: the migration-in-progress code gives the admin
        /// reason under 405, the plain reason under 403 and Unknown under 500. A 403 with a
        /// different code still gives the plain reason. A body that is not JSON gives Unknown
        /// without an exception.
        /// </summary>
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
            Reply(SignIn, status, error == null ? "<html>" : "{\"error\":\"" + error + "\"}");
            var response = Provider().AuthenticateUserWithEmailAndPassword("a@b.c", "pw", out _);
            Assert.Null(response.User);
            Assert.Equal(expected, response.Error);
            // The email is posted in the body's email field even when sign-in fails.
            Assert.Equal("a@b.c", (string)JObject.Parse(_cloud.Posted[SignIn])["email"]);
        }

        [Fact]
        public void PasswordAndRefreshErrorsMapToTheirResults()
        {
            var provider = Provider();
            // The minimumLength field of the error body becomes PasswordMinimumLength.
            Reply(Password, 400, "{\"error\":\"password_requirements_not_met\",\"minimumLength\":12}");
            var change = provider.ChangePasswordForUser("a@b.c", "old", "new", out _);
            Assert.Equal((PasswordChangeError.NewPasswordNotSecure, 12), (change.Error, change.PasswordMinimumLength));
            Reply(Password, 400, "{\"error\":\"password_previously_used\"}");
            Assert.Equal(PasswordChangeError.NewPasswordRecentlyUsed, provider.ChangePasswordForUser("a@b.c", "old", "new", out _).Error);
            Reply(Password, 400, "{\"error\":\"invalid_credentials\"}");
            Assert.Equal(PasswordChangeError.InvalidCredentials, provider.ChangePasswordForUser("a@b.c", "old", "new", out _).Error);

            Reply(Reset, 200, "");
            Assert.Equal(PasswordResetResponse.OK, provider.SendPasswordResetEmail("a@b.c", "en", out _));
            // A 404 gives EmailNotFound although its error code reads invalid_credentials, and a
            // 500 with any other code gives OtherError.
            Reply(Reset, 404, "{\"error\":\"invalid_credentials\"}");
            Assert.Equal(PasswordResetResponse.EmailNotFound, provider.SendPasswordResetEmail("a@b.c", "en", out _));
            Reply(Reset, 500, "{\"error\":\"other\"}");
            Assert.Equal(PasswordResetResponse.OtherError, provider.SendPasswordResetEmail("a@b.c", "en", out _));

            Reply(Refresh, 401, "{\"error\":\"invalid_refresh_token\"}");
            Assert.Equal(RefreshAuthenticationResponse.InvalidRefreshToken, provider.RefreshAuthentication(out _));
            // A body that is not JSON gives CommunicationsError, and after these failed refreshes
            // the current user is marked Invalid.
            Reply(Refresh, 500, "not json");
            Assert.Equal(RefreshAuthenticationResponse.CommunicationsError, provider.RefreshAuthentication(out _));
            Assert.Equal(CloudAuthenticationStatus.Invalid, provider.CurrentUser.AuthenticationStatus);
        }
    }
}
