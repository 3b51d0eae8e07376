using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Moq;
using Xunit;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.Cloud.Tests
{
    public class CloudServiceFunctionsTests
    {
        private static Mock<ICloudServiceProvider> ProviderWithUser(double minutesLeft, RefreshAuthenticationResponse refreshResponse)
        {
            var user = new Mock<ICloudUser>();
            user.SetupGet(u => u.AuthenticationRefreshToken).Returns("refresh-token");
            user.SetupGet(u => u.UserID).Returns("user-1");
            user.SetupGet(u => u.ExpirationDateTime).Returns(DateTime.Now.AddMinutes(minutesLeft));
            var provider = new Mock<ICloudServiceProvider>();
            provider.SetupGet(p => p.CurrentUser).Returns(user.Object);
            HttpStatusCode status;
            provider.Setup(p => p.RefreshAuthentication(out status)).Returns(refreshResponse);
            return provider;
        }

        // The job: before a cloud call the client refreshes credentials that are about to expire,
        // and the call may go ahead.
        [Fact]
        public void ExpiringCredentialsAreRefreshedAndCountAsAuthenticated()
        {
            var provider = ProviderWithUser(10, RefreshAuthenticationResponse.OK);

            var result = CloudServiceFunctions.RefreshAuthenticationIfNeeded(provider.Object);

            Assert.Equal(AuthenticationRefreshResult.RefreshSuccessful, result);
            Assert.True(result.IsAuthenticated());
            HttpStatusCode status;
            provider.Verify(p => p.RefreshAuthentication(out status), Times.Once());
        }

        [Fact]
        public void RefreshIsSkippedWhileValidAndAFailedRefreshIsExpiringOnlyInTheLastTwoMinutes()
        {
            var fresh = ProviderWithUser(60, RefreshAuthenticationResponse.CommunicationsError);
            var skipped = CloudServiceFunctions.RefreshAuthenticationIfNeeded(fresh.Object);
            Assert.Equal(AuthenticationRefreshResult.NoRefreshNeeded, skipped);
            Assert.True(skipped.IsAuthenticated());
            HttpStatusCode status;
            fresh.Verify(p => p.RefreshAuthentication(out status), Times.Never());

            var failedEarly = CloudServiceFunctions.RefreshAuthenticationIfNeeded(ProviderWithUser(10, RefreshAuthenticationResponse.CommunicationsError).Object);
            Assert.Equal(AuthenticationRefreshResult.CommunicationsError, failedEarly);
            Assert.False(failedEarly.IsAuthenticated());

            var failedLate = CloudServiceFunctions.RefreshAuthenticationIfNeeded(ProviderWithUser(1, RefreshAuthenticationResponse.CommunicationsError).Object);
            Assert.Equal(AuthenticationRefreshResult.CredentialsExpiring, failedLate);
        }

        [Theory]
        [InlineData(AuthenticateUserError.InvalidCredentials, CloudUserLogInAttemptResult.CloudUserNotAuthenticated)]
        [InlineData(AuthenticateUserError.TooManyLoginAttempts, CloudUserLogInAttemptResult.TooManyLoginAttempts)]
        [InlineData(AuthenticateUserError.UnverifiedAccount, CloudUserLogInAttemptResult.EmailNotVerified)]
        [InlineData(AuthenticateUserError.HimsaAdminRequired, CloudUserLogInAttemptResult.UnexpectedError)]
        public void FailedPasswordLoginMapsTheServiceError(AuthenticateUserError error, CloudUserLogInAttemptResult expected)
        {
            var provider = new Mock<ICloudServiceProvider>();
            HttpStatusCode status;
            provider.Setup(p => p.AuthenticateUserWithEmailAndPassword("a@b.c", "pw", out status))
                .Returns(new AuthenticateUserResponse(null, error));

            Assert.Equal(expected, CloudServiceFunctions.TryLoginWithUsernameAndPassword(provider.Object, "a@b.c", "pw"));
        }

        [Theory]
        [InlineData("PendingAppConnection", "Clinician", CloudUserLogInAttemptResult.NoahMigrationInProgress)]
        [InlineData("PendingAppConnection", "TechnicalAdministration", CloudUserLogInAttemptResult.EmailNotVerified)]
        [InlineData("Connected", "Clinician", CloudUserLogInAttemptResult.EmailNotVerified)]
        [InlineData("Disconnected", "Clinician", CloudUserLogInAttemptResult.UnexpectedError)]
        [InlineData("NoSuchStatus", "Clinician", CloudUserLogInAttemptResult.UnexpectedError)]
        public void HimsaUserLoginFollowsTheAppConnectionStatus(string status, string role, CloudUserLogInAttemptResult expected)
        {
            var user = new Mock<ICloudUser>();
            user.SetupGet(u => u.IsHimsaSsoUser).Returns(true);
            user.SetupGet(u => u.NoahEsRole).Returns(role);
            var provider = new Mock<ICloudServiceProvider>();
            provider.Setup(p => p.GetNoahEsAppConnectionStatusAsync(It.IsAny<string>(), It.IsAny<string>()))
                .Returns(Task.FromResult(new HimsaAppConnectionResponse(true, new List<string>(), status)));
            // Users who pass the status check stop at the next step: the unverified email.
            provider.Setup(p => p.CheckIfEmailAddressIsVerifiedForUser(user.Object)).Returns(false);

            Assert.Equal(expected, CloudServiceFunctions.LoginWithUser(provider.Object, user.Object));
        }
    }
}
