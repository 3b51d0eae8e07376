/*
 * Runs CloudServiceFunctions against a GoogleCloudServiceProvider built by the cloud provider
 * factory for the QA environment. LocalCloud.Instance answers each request with a status and body
 * looked up by path, and records what was posted. The refresh tests sign in a user whose token has
 * a chosen number of minutes left, then check whether a refresh is attempted and what its result
 * means. The login theory maps sign-in failures to CloudUserLogInAttemptResult values.
 */
using System;
using log4net;
using Xunit;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Cloud.Data.Firebase;
using Zenrovio.Hia.Cloud.Data.Firebase.Tests;

namespace Zenrovio.Inspire.Cloud.Tests
{
    /// <summary>
    /// The cloud client's steps over the provider that the program's cloud manager builds, with the cloud's answers
    /// served from this machine.
    /// </summary>
    public class CloudServiceFunctionsTests : IDisposable
    {
        /// <summary>
        /// Request paths as LocalCloud keys them, for password sign-in, token refresh and the
        /// access-token exchange.
        /// </summary>
        private const string SignIn = "api/v2/Accounts/SignIn", Refresh = "api/v2/Accounts/RefreshToken", Exchange = "v1/tokens/access-token";

        /// <summary>
        /// One shared LocalCloud serves every test; Dispose clears it after each test, so replies
        /// and posts do not carry over.
        /// </summary>
        private readonly LocalCloud _cloud = LocalCloud.Instance;

        public void Dispose() => _cloud.Clear();

        /// <summary>
        /// A later reply for the same path replaces the earlier one.
        /// </summary>
        private void Reply(string path, int status, string body) => _cloud.Replies[path] = Tuple.Create(status, body);

        private static GoogleCloudServiceProvider Provider() =>
            (GoogleCloudServiceProvider)new CloudServiceProviderFactory(LogManager.GetLogger(typeof(CloudServiceFunctionsTests)), DatabaseEnvironment.QA).CreateServiceProvider();

        // A signed-in user whose cloud-core token runs out in the given number of minutes.
        private static GoogleCloudServiceProvider SignedIn(double minutesLeft)
        {
            GoogleCloudServiceProvider provider = Provider();
            // Minutes become whole seconds of token lifetime: 10 minutes is 600 and 1 minute is
            // 60.
            provider.SetCurrentUser(new FirebaseUser("user-1", "core-token", "refresh-token", (int)(minutesLeft * 60)));
            return provider;
        }

        // The job: before a cloud call the client refreshes credentials that are about to expire,
        // and the call may go ahead.
        [Fact]
        public void ExpiringCredentialsAreRefreshedAndCountAsAuthenticated()
        {
            // The refresh answer gives auth-2, and the exchange gives core-2 with expiresIn 3600.
            Reply(Refresh, 200, "{\"accessToken\":\"auth-2\"}");
            Reply(Exchange, 200, "{\"accessToken\":\"core-2\",\"expiresIn\":3600}");
            GoogleCloudServiceProvider provider = SignedIn(10);

            // Ten minutes left is close enough to expiry to trigger a refresh.
            var result = CloudServiceFunctions.RefreshAuthenticationIfNeeded(provider);

            Assert.Equal(AuthenticationRefreshResult.RefreshSuccessful, result);
            Assert.True(result.IsAuthenticated());
            // The refresh request body carries the user's refresh token, and the exchanged core
            // token replaces the old one.
            Assert.Contains("refresh-token", _cloud.Posted[Refresh]);
            Assert.Equal("core-2", provider.CurrentUser.CloudCoreAuthenticationToken);
        }

        [Fact]
        public void RefreshIsSkippedWhileValidAndAFailedRefreshIsExpiringOnlyInTheLastTwoMinutes()
        {
            // Every refresh attempted in this test fails with status 500.
            Reply(Refresh, 500, "not json");
            // An hour left needs no refresh, so nothing is posted to the refresh path and the
            // failing reply is never used.
            var skipped = CloudServiceFunctions.RefreshAuthenticationIfNeeded(SignedIn(60));
            Assert.Equal(AuthenticationRefreshResult.NoRefreshNeeded, skipped);
            Assert.True(skipped.IsAuthenticated());
            Assert.False(_cloud.Posted.ContainsKey(Refresh));

            // With 10 minutes left, a failed refresh is a communications error and does not count
            // as authenticated.
            var failedEarly = CloudServiceFunctions.RefreshAuthenticationIfNeeded(SignedIn(10));
            Assert.Equal(AuthenticationRefreshResult.CommunicationsError, failedEarly);
            Assert.False(failedEarly.IsAuthenticated());

            // With 1 minute left, the same failure is reported as CredentialsExpiring instead.
            var failedLate = CloudServiceFunctions.RefreshAuthenticationIfNeeded(SignedIn(1));
            Assert.Equal(AuthenticationRefreshResult.CredentialsExpiring, failedLate);
        }

        [Theory]
        [InlineData(401, "{\"error\":\"invalid_credentials\"}", CloudUserLogInAttemptResult.CloudUserNotAuthenticated)]
        [InlineData(500, "<html>", CloudUserLogInAttemptResult.UnexpectedError)]
        public void FailedPasswordLoginMapsTheServiceError(int status, string body, CloudUserLogInAttemptResult expected)
        {
            // Sign-in answers with the row's status and body: a 401 with invalid_credentials means
            // not authenticated, while a 500 with an HTML body is unexpected.
            Reply(SignIn, status, body);

            Assert.Equal(expected, CloudServiceFunctions.TryLoginWithUsernameAndPassword(Provider(), "a@b.c", "pw"));
        }
    }
}
