using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud.Logging;
using Zenrovio.Inspire.Cloud.Properties;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Cloud
{
    /// <summary>
    /// Class containing service functions for the cloud implementation.
    /// </summary>
    public static class CloudServiceFunctions
    {
        /// <summary>
        /// The salt to use for securing the refresh token.
        /// </summary>
        private static readonly byte[] Salt = Encoding.Unicode.GetBytes("Adding salt is redundant");

        /// <summary>
        /// Tries to automatically login using the refresh token.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="refreshToken">The user refresh token.</param>
        /// <returns>Whether the login attempt was successful.</returns>
        public static CloudUserLogInAttemptResult TryAutoLogin(ICloudServiceProvider serviceProvider, string refreshToken)
        {
            // The out value is discarded; only the returned user and error decide the outcome, and
            // a missing user means the auto-login failed.
            var attemptResult = serviceProvider.SignInAuthenticatedUser(refreshToken, out _);
            if(attemptResult.User == null)
            {
                CloudLogger.Info($"Failed to auto-login using refresh token");
                // Only an expired password is told apart here; every other refresh-token failure
                // is reported as an unexpected error.
                return attemptResult.Error == AuthenticateUserError.PasswordExpired ?
                    CloudUserLogInAttemptResult.PasswordExpired :
                    CloudUserLogInAttemptResult.UnexpectedError;
            }

            CloudLogger.Info($"Successful auto-login for {attemptResult.User.UserID}");
            // The result of LoginWithUser is returned, so a failure in the later login steps is
            // reported to the caller.
            return LoginWithUser(serviceProvider, attemptResult.User);
        }

        /// <summary>
        /// Tries to login with a username and password.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="username">The username.</param>
        /// <param name="password">The password.</param>
        /// <returns>Whether the login attempt was successful.</returns>
        public static CloudUserLogInAttemptResult TryLoginWithUsernameAndPassword(
            ICloudServiceProvider serviceProvider,
            string username,
            string password)
        {
            CloudLogger.Info($"Attempting manual login for {username}");

            // Attempt to login, log it to the file logger if there are some errors, and map the error to a login result
            var attemptResult = serviceProvider.AuthenticateUserWithEmailAndPassword(username, password, out _);
            if(attemptResult.User == null)
            {
                CloudLogger.Info($"Failed to login {attemptResult.Error}");
                // Each service error maps to one login result; any error not listed, including new
                // enum values, becomes UnexpectedError.
                switch(attemptResult.Error)
                {
                    case AuthenticateUserError.TooManyLoginAttempts:
                        return CloudUserLogInAttemptResult.TooManyLoginAttempts;
                    case AuthenticateUserError.InvalidCredentials:
                        return CloudUserLogInAttemptResult.CloudUserNotAuthenticated;
                    case AuthenticateUserError.PasswordExpired:
                        return CloudUserLogInAttemptResult.PasswordExpired;
                    case AuthenticateUserError.UnverifiedAccount:
                        return CloudUserLogInAttemptResult.EmailNotVerified;
                    case AuthenticateUserError.PasswordChangeRequired:
                        return CloudUserLogInAttemptResult.PasswordChangeRequired;
                    case AuthenticateUserError.NoahMigrationInProgress:
                        return CloudUserLogInAttemptResult.NoahMigrationInProgress;
                    case AuthenticateUserError.NoahMigrationInProgressAdmin:
                        return CloudUserLogInAttemptResult.NoahMigrationInProgressAdmin;
                    case AuthenticateUserError.NoahMigrationCompleted:
                        return CloudUserLogInAttemptResult.NoahMigrationCompleted;
                    default:
                        return CloudUserLogInAttemptResult.UnexpectedError;
                }
            }

            // The typed username overwrites the user's email address before the shared login steps
            // run.
            attemptResult.User.EmailAddress = username;
            var loginResult = LoginWithUser(serviceProvider, attemptResult.User);
            if(loginResult == CloudUserLogInAttemptResult.CloudUserLogInAttemptSuccessful)
            {
                // The email is remembered only after a fully successful login, and it is stored
                // encrypted for the current Windows user.
                SaveToConfigFile(nameof(Settings.LastLoggedEmailAddress), EncryptString(username));
            }
            return loginResult;
        }

        /// <summary>
        /// Tries to complete the process of SSO login with Himsa.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="himsaLoginResponse">The Authorization Code object from Himsa.</param>
        /// <returns>Whether the login attempt was successful.</returns>
        public async static Task<CloudUserLogInAttemptResult> TryLoginWithHimsaSingleSignOn(
            ICloudServiceProvider serviceProvider,
            HimsaLoginResponse himsaLoginResponse)
        {
            CloudLogger.Info($"Attempting Himsa SSO login with ID: {himsaLoginResponse?.LoginResponseId}");

            // With no login response ID, the error text decides the result; a null response or one
            // with no error counts as a cancelled sign-on.
            if(string.IsNullOrEmpty(himsaLoginResponse?.LoginResponseId))
            {
                if(string.IsNullOrEmpty(himsaLoginResponse?.Error))
                {
                    return CloudUserLogInAttemptResult.HimsaSignOnCancelled;
                }

                // These error strings are compared exactly and case-sensitively, so any other
                // spelling falls through to UnexpectedError.
                if(himsaLoginResponse.Error.Equals("noah_migration_in_progress"))
                {
                    return CloudUserLogInAttemptResult.NoahMigrationInProgress;
                }
                else if(himsaLoginResponse.Error.Equals("himsa_admin_required"))
                {
                    return CloudUserLogInAttemptResult.UserNotConnectedToTelehear;
                }
                else if(himsaLoginResponse.Error.Equals("himsa_sso_user_belongs_to_different_organization"))
                {
                    return CloudUserLogInAttemptResult.HimsaUserInAnotherOrg;
                }
                else
                {
                    return CloudUserLogInAttemptResult.UnexpectedError;
                }
            }

            var attemptResult = await serviceProvider.GetAudiologistTokenWithHimsaSsoAsync(himsaLoginResponse.LoginResponseId).ConfigureAwait(false);
            // A null attempt result passes a null user, which LoginWithUser turns into
            // CloudUserNotAuthenticated.
            return LoginWithUser(serviceProvider, attemptResult?.User);
        }

        /// <summary>
        /// Shared portion of logging in once a user has been authenticated (different for each login method)
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="cloudUser">The user object that was created by the service provider</param>
        /// <returns>Whether the login attempt was successful.</returns>
        public static CloudUserLogInAttemptResult LoginWithUser(ICloudServiceProvider serviceProvider, ICloudUser cloudUser)
        {
            if(cloudUser == null)
            {
                return CloudUserLogInAttemptResult.CloudUserNotAuthenticated;
            }

            if(cloudUser.IsHimsaSsoUser)
            {
                // This blocks on the async call with .Result, so the calling thread waits until
                // the connection status returns.
                var appConnectionStatus = serviceProvider.GetNoahEsAppConnectionStatusAsync(cloudUser.NoahEsOrganizationId, cloudUser.AuthServiceToken).Result;
                var isOrgAdmin = NoahEsRole.IsAdministratorRole(cloudUser.NoahEsRole);

                // Confirm everything is still as expected after Himsa
                if(appConnectionStatus.Error == "invalid_authorization")
                {
                    HimsaSsoServiceFunctions.SignOutOfHimsa(serviceProvider);
                    return CloudUserLogInAttemptResult.AuthenticationTimeout;
                }

                // Missing permissions are checked before the connection status, so they take
                // priority over every status value.
                if(appConnectionStatus.MissingPermissions?.Count() > 0)
                {
                    return isOrgAdmin ?
                       CloudUserLogInAttemptResult.HimsaSsoAdminMissingTelehearPermissions :
                       CloudUserLogInAttemptResult.HimsaSsoMissingTelehearPermissions;
                }

                // Any status not listed here, including new values, is treated as an unexpected
                // error.
                switch(appConnectionStatus.HimsaAppConnectionStatus)
                {
                    // These are all valid to continue
                    case HimsaAppConnectionStatusMessage.Connected:
                    case HimsaAppConnectionStatusMessage.PendingMigration:
                        break;

                    // Invalid but unexpected
                    case HimsaAppConnectionStatusMessage.InvalidStatus:
                        return CloudUserLogInAttemptResult.UnexpectedError;

                    // Only valid for himsa admin users at this point
                    case HimsaAppConnectionStatusMessage.PendingAppConnection:
                    case HimsaAppConnectionStatusMessage.NotConnected:
                        // Missing mappings or Noah connections block non-admins only; an org admin
                        // continues so the setup can be completed.
                        if(!isOrgAdmin)
                        {
                            return CloudUserLogInAttemptResult.NoahMigrationInProgress;
                        }
                        break;

                    default:
                        return CloudUserLogInAttemptResult.UnexpectedError;
                }
            }

            var emailVerifiedNullable = serviceProvider.CheckIfEmailAddressIsVerifiedForUser(cloudUser);
            // An unknown verification state (null) is treated the same as not verified.
            if(emailVerifiedNullable == null || emailVerifiedNullable == false)
            {
                return CloudUserLogInAttemptResult.EmailNotVerified;
            }

            // The current user must be set before the initial steps, because those steps write to
            // serviceProvider.CurrentUser.
            SetCurrentUser(serviceProvider, cloudUser);

            var initialCallsResult = PerformInitialLoginSteps(serviceProvider, cloudUser);
            if(initialCallsResult != CloudUserLogInAttemptResult.CloudUserLogInAttemptSuccessful)
            {
                // If a later step fails, the user set above is cleared again so no half-logged-in
                // user is left behind.
                ClearCurrentUser(serviceProvider);
                return initialCallsResult;
            }

            // The logged-in flag, the saved token, polling and the change event are handled only
            // after every check has passed.
            ProcessUserLoggedIn(cloudUser);
            return CloudUserLogInAttemptResult.CloudUserLogInAttemptSuccessful;
        }

        /// <summary>
        /// Sets a variable on the CloudManager singleton indicating that a user has been logged in,
        /// fires the produces refresh token event to save it for later, and fires the user changed event.
        /// </summary>
        /// <param name="cloudUser">The user object gotten from the service provider</param>
        public static void ProcessUserLoggedIn(ICloudUser cloudUser)
        {
            CloudManager.Instance.IsUserLoggedIn = true;
            // The token is saved before polling starts and before listeners hear of the change.
            UpdateStoredRefreshToken(cloudUser.AuthenticationRefreshToken);
            CloudManager.Instance.StartBackgroundDataPolling();
            CurrentUserChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Saves a refresh token for later use
        /// </summary>
        /// <param name="refreshToken">The refresh token from the service provider for the given user</param>
        public static void UpdateStoredRefreshToken(string refreshToken) => SaveToConfigFile(nameof(Settings.RefreshToken), EncryptString(refreshToken));

        /// <summary>
        /// Removes all references to the current user
        /// </summary>
        /// <param name="serviceProvider">The service provider in use</param>
        public static void ProcessUserLoggedOut(ICloudServiceProvider serviceProvider)
        {
            // The provider is signed out first, then the local state, the saved token and polling
            // are cleared, and listeners are told last.
            serviceProvider.SignOut();
            CloudManager.Instance.IsUserLoggedIn = false;
            ClearCurrentUser(serviceProvider);
            ClearSavedRefreshToken();
            CloudManager.Instance.StopBackgroundDataPolling();
            CurrentUserChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Blank out the saved refresh token to clear Inspire's memory of the last login session's credentials
        /// </summary>
        public static void ClearSavedRefreshToken() => SaveToConfigFile(nameof(Settings.RefreshToken), string.Empty);

        /// <summary>
        /// Gets the last email address that was typed into the form on the cloud login dialog
        /// </summary>
        /// <returns>The decrypted last email address</returns>
        public static string GetLastLoggedEmailAddress()
        {
            var encryptedData = GetConfigValue(nameof(Settings.LastLoggedEmailAddress));
            // An empty stored value yields an empty string without trying to decrypt; a value that
            // fails to decrypt also yields an empty string.
            return string.IsNullOrEmpty(encryptedData) ? string.Empty : DecryptString(encryptedData);
        }

        /// <summary>
        /// When you first login, there are some final steps before it should be considered successful.
        /// There are a couple of service calls which either need to be done before anything else or are likely to
        /// cause problems if done later, or the user experience is degraded if they aren't done before displaying the Inspire interface.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="cloudUser">The user object that was created by the service provider</param>
        /// <returns>Whether the logged in steps were successfully completed</returns>
        private static CloudUserLogInAttemptResult PerformInitialLoginSteps(ICloudServiceProvider serviceProvider, ICloudUser cloudUser)
        {
            // Need to get the users audiologist object, because in the cloud implementation this will contain the org id of the user.
            var cloudAudiologist = serviceProvider.GetAudiologist(cloudUser.UserID, out var statusCode);
            if(cloudAudiologist == null)
            {
                // A null audiologist with an OK status means the call worked but gave no details;
                // any other status is unexpected.
                switch(statusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        return CloudUserLogInAttemptResult.GettingAudiologistDetailsFailed;

                    default:
                        return CloudUserLogInAttemptResult.UnexpectedError;
                }
            }

            // The current translation locale is what gets sent to the cloud as the email
            // notification language.
            var englishLocale = TranslationManager.Locale;

            // The cloud is written only when its language differs, which saves a call on most
            // logins.
            if(cloudAudiologist.Public.EmailNotificationLanguage != englishLocale)
            {
                // Update the web cloud if its different.
                serviceProvider.SetAudiologistEmailNotificationLanguage(
                   cloudUser.UserID,
                   englishLocale,
                   out statusCode);

                if(statusCode != System.Net.HttpStatusCode.OK)
                {
                    return CloudUserLogInAttemptResult.UnexpectedError;
                }
            }

            var audiologistsLinkedToCurrentUser = serviceProvider.GetAudiologistsThisUserHasAccessToAsAdmin(
                 cloudAudiologist.Public.OrganizationID,
                 out statusCode);

            // A null list is skipped, so login still succeeds without any extra accessible
            // audiologists; entries are keyed by ID, so later duplicates overwrite earlier ones.
            if(audiologistsLinkedToCurrentUser != null)
            {
                foreach(var audiologist in audiologistsLinkedToCurrentUser)
                {
                    CloudManager.Instance.DataCache.AccessibleAudiologists[audiologist.AudiologistID] = audiologist;
                }
            }

            serviceProvider.CurrentUser.Audiologist = cloudAudiologist;
            // The organization ID from the user wins; the audiologist's ID is used only when the
            // user has none.
            serviceProvider.CurrentUser.OrganizationId = cloudUser.OrganizationId ?? cloudAudiologist.Public.OrganizationID;

            return CloudUserLogInAttemptResult.CloudUserLogInAttemptSuccessful;
        }

        /// <summary>
        /// Simple function to determine if the current user in serviceProvider's AuthenticationStatus is fine indicating a refresh is necessary.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <returns>if the current user is authenticated and their status is OK.</returns>
        public static bool IsAuthenticationValid(ICloudServiceProvider serviceProvider) =>
            (serviceProvider != null) &&
            (serviceProvider.CurrentUser != null) &&
            !string.IsNullOrEmpty(serviceProvider.CurrentUser.UserID) &&
            (serviceProvider.CurrentUser.AuthenticationStatus == CloudAuthenticationStatus.Ok);

        /// <summary>
        /// Generates a custom access token to send to the cloud when creating a new office system install bundle.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use</param>
        /// <param name="tokenGenerationMetadata">The details to send.</param>
        /// <returns>A new access token.</returns>
        public static string GenerateNewProviderAccessToken(ICloudServiceProvider serviceProvider,
            CloudTokenGenerationOfficeSystemMetadata tokenGenerationMetadata)
        {
            var statusCode = new System.Net.HttpStatusCode();
            // Up to 5 attempts are made with no delay between them; the last status code is kept
            // but not returned.
            for(var attemptCount = 0; attemptCount < 5; attemptCount++)
            {
                var response = serviceProvider.GetAudiologistToken(tokenGenerationMetadata, out statusCode);
                if(!string.IsNullOrEmpty(response))
                {
                    return response;
                }
            }

            // An empty string means all 5 attempts returned nothing.
            return string.Empty;
        }

        /// <summary>
        /// Gets the patient attached to the currently selected cloud enabled office system client (the Noah Bridge in cloud mode).
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="cloudOfficeSystem">The office system root object for the currently selected office system client.</param>
        /// <returns>The patient object</returns>
        public static ConnectedPatientExtendedInfo GetPatientFromCurrentlySelectedOfficeSystemClient(ICloudServiceProvider serviceProvider, ICloudOfficeSystemRoot cloudOfficeSystem) =>
            GetPatientByOfficeSystemIdentifier(serviceProvider, cloudOfficeSystem.CloudClient.GetRemoteProgrammingIdentifier(), cloudOfficeSystem.CloudOfficeSystemName);

        /// <summary>
        /// Returns an object of ConnectedPatientExtendedInfo for a given remote programming code and office system name.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="officeSystemIdentifier">The remote programming code.</param>
        /// <param name="officeSystemType">The office system name.</param>
        /// <returns>The connected audiologist.</returns>
        public static ConnectedPatientExtendedInfo GetPatientByOfficeSystemIdentifier(ICloudServiceProvider serviceProvider, string officeSystemIdentifier, string officeSystemType)
        {
            // Patient may belong to a different Audiologist in the organization, so get all the patients that the user has access to.
            var basicPatientListForLinkedAudiologists = serviceProvider.GetBasicPatientInfoForAudiologists(
                CloudManager.Instance.DataCache.AccessibleAudiologists.Keys,
                out var statusCode);

            // The patient lookup is limited to patients of the audiologists cached at login, so it
            // relies on PerformInitialLoginSteps having filled that cache.
            if(statusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }

            var patientExtendedInfo = serviceProvider.GetPatientInfoFromOfficeSystemIdentifier(
                basicPatientListForLinkedAudiologists.Select(basicInfo => basicInfo.PatientID),
                officeSystemIdentifier,
                officeSystemType,
                out statusCode);

            // Any status other than OK gives null, even if a patient object came back.
            if(statusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }

            return patientExtendedInfo;
        }

        /// <summary>
        /// Returns a object of GeneratedRemoteProgrammingCode for a given remote programming code and office system name.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="officeSystemIdentifier">The remote programming code.</param>
        /// <param name="officeSystemType">The office system name.</param>
        /// <returns>The remote programming code owner object.</returns>
        public static GeneratedRemoteProgrammingCode GetRemoteProgrammingCodeByOfficeSystemIdentifier(ICloudServiceProvider serviceProvider, string officeSystemIdentifier, string officeSystemType)
        {
            var remoteProgrammingCodeOwner = serviceProvider.GetRemoteProgrammingCodeFromOfficeSystemIdentifier(officeSystemIdentifier, officeSystemType, out var statusCode);
            // Any status other than OK gives null, whatever the call returned.
            if(statusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }

            return remoteProgrammingCodeOwner;
        }

        /// <summary>
        /// Set the current user.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <param name="user">The user object to set</param>
        public static void SetCurrentUser(ICloudServiceProvider serviceProvider, ICloudUser user) => serviceProvider.SetCurrentUser(user);

        /// <summary>
        /// Clears User and Audiologist. Part of the logout process.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        public static void ClearCurrentUser(ICloudServiceProvider serviceProvider) => serviceProvider.ClearCurrentUser();

        /// <summary>
        /// Returns a string with the current logged-in audiologists name.
        /// </summary>
        /// <param name="serviceProvider">The service provider in use.</param>
        /// <returns>The audiologist's full name</returns>
        public static string GetCurrentAudiologistName(ICloudServiceProvider serviceProvider) =>
            serviceProvider.CurrentUser?.Audiologist is ICloudAudiologist audiologist ? audiologist.Public.FullName : string.Empty;

        /// <summary>
        /// Encrypts a given string for storage in the config file
        /// </summary>
        /// <param name="input">The string to encrypt</param>
        /// <returns>The encrypted string</returns>
        private static string EncryptString(string input)
        {
            try
            {
                // DPAPI CurrentUser scope ties the stored value to this Windows account; Salt is
                // passed as extra entropy and must match in DecryptString.
                return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(input), Salt, DataProtectionScope.CurrentUser));
            }
            catch
            {
                // Any failure, including a null input, is stored as an empty string, which the
                // readers treat as "nothing saved".
                return string.Empty;
            }
        }

        /// <summary>
        /// Decrypts a given string from for storage in the config file
        /// </summary>
        /// <param name="encryptedData">The string to decrypt</param>
        /// <returns>The decrypted string</returns>
        private static string DecryptString(string encryptedData)
        {
            try
            {
                // This needs the same Salt and scope as EncryptString; data saved by another
                // Windows user or that is not valid Base64 lands in the catch.
                byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), Salt, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(decryptedData);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Common code to write a string to the config file
        /// </summary>
        /// <param name="key">The configuration key</param>
        /// <param name="value">The value to save in the key</param>
        private static void SaveToConfigFile(string key, string value)
        {
            Settings.Default[key] = value;
            // Save writes the user-scoped settings to disk at once, so the value survives a
            // restart.
            Settings.Default.Save();
        }

        /// <summary>
        /// Common code for reading a config file key, with a check to return an empty string if it doesn't exist, rather than crash
        /// </summary>
        /// <param name="key">The config file key</param>
        /// <returns>The configuration value</returns>
        private static string GetConfigValue(string key)
        {
            try
            {
                // An unknown key or a null value throws here and is turned into an empty string.
                return Settings.Default[key].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Event invoked when the current user changes.
        /// </summary>
        public static event EventHandler<EventArgs> CurrentUserChanged;

        /// <summary>
        /// Checks if the current user object needs a refresh and tells the current service provider object to refresh it, then updates the stored refresh stoken
        /// </summary>
        /// <param name="serviceProvider">The current service provider</param>
        /// <returns>Result of the refresh token attempt</returns>
        public static AuthenticationRefreshResult RefreshAuthenticationIfNeeded(ICloudServiceProvider serviceProvider)
        {
            var user = serviceProvider.CurrentUser;
            // CurrentUser is dereferenced without a null check, so this must only be called while
            // a provider user object exists.
            var refreshToken = user.AuthenticationRefreshToken;

            // Don't refresh if not logged in
            if(string.IsNullOrEmpty(refreshToken) || string.IsNullOrEmpty(user.UserID))
            {
                CloudLogger.Info("Couldn't refresh because we aren't logged in");
                return AuthenticationRefreshResult.NoRefreshNeeded;
            }

            // The time left is measured in local time against ExpirationDateTime.
            var timeLeftUntilRefresh = user.ExpirationDateTime - DateTime.Now;

            // Exit if it doesn't need to be refreshed yet
            if(timeLeftUntilRefresh.TotalSeconds > 1800)
            {
                return AuthenticationRefreshResult.NoRefreshNeeded;
            }
            else
            { // Credentials are about to expire
                var statusCode = serviceProvider.RefreshAuthentication(out _);

                switch(statusCode)
                {
                    // Success!
                    case RefreshAuthenticationResponse.OK:
                        break;

                    // Expired
                    case RefreshAuthenticationResponse.InvalidRefreshToken:
                        // An expired refresh token cannot be recovered, so a logout is requested.
                        CloudManager.Instance.OnUserLogOutRequested(LogoutRequestedReason.RefreshCredentialsExpired);
                        return AuthenticationRefreshResult.CredentialsInvalid;

                    case RefreshAuthenticationResponse.PasswordExpired:
                        CloudManager.Instance.OnUserLogOutRequested(LogoutRequestedReason.PasswordExpired);
                        return AuthenticationRefreshResult.CredentialsInvalid;

                    // Any failure
                    case RefreshAuthenticationResponse.CommunicationsError:
                        // Emit a message indicating that we need to refresh but we failed. Hopefully the credentials are not yet expired.
                        if(timeLeftUntilRefresh.TotalSeconds < 120)
                        {
                            CloudLogger.Info("We attempted to refresh and we need to refresh but we failed.");
                            return AuthenticationRefreshResult.CredentialsExpiring;
                        }
                        else
                        {
                            return AuthenticationRefreshResult.CommunicationsError;
                        }
                }
            }

            // Only Success reaches this point; a response value not listed in the switch also ends
            // up here and is logged and reported as successful.
            CloudLogger.Info("Successfully refreshed authentication");
            return AuthenticationRefreshResult.RefreshSuccessful;
        }

        /// <summary>
        /// Compares two lists of audiologist IDs. Returns true if they are the same, false if they are not. Assumes each list is unique.
        /// </summary>
        /// <param name="listOne">A list of Audiologist IDs.</param>
        /// <param name="listTwo">A list of Audiologist IDs.</param>
        /// <returns>True if the lists match, false if not</returns>
        public static bool AudiologistListsMatch(IEnumerable<string> listOne, IEnumerable<string> listTwo)
        {
            if(listOne == null && listTwo == null)
            {
                return true;
            }

            if(listOne == null || listTwo == null)
            {
                return false;
            }

            // Count() and Contains() may enumerate each sequence more than once, so lazy sources
            // are evaluated again.
            if(listOne.Count() != listTwo.Count())
            {
                return false;
            }

            // Equal counts plus containment prove a match only if the lists hold no duplicates;
            // for example, {a,a,b} and {a,b,b} would count as equal.
            if(listOne.Any(x => !listTwo.Contains(x)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends debugging information to the title bar of the Inspire to let you know what database environment you are using. Does nothing when using production.
        /// </summary>
        /// <param name="dialogTitle">The title before it has been appended to.</param>
        /// <returns>The new title</returns>
        public static string AppendDebugInfoToDialogTitleIfNecessary(string dialogTitle)
        {
            var serviceProvider = CloudManager.Instance.ServiceProvider;
            if(!serviceProvider.DatabaseEnvironment.IsProduction())
            {
                // The environment and auth provider are added only outside production, so
                // production titles stay unchanged.
                dialogTitle += $" - Database Environment: {serviceProvider.DatabaseEnvironment}, {serviceProvider.AuthenticationProviderDescriptor} Auth";
            }

            return dialogTitle;
        }

        /// <summary>
        /// Opens a process to Zenrovio's WebPortal password change page with the provided email address
        /// </summary>
        /// <param name="emailAddress">Email address to populate the password change form with</param>
        public static void LaunchPasswordChangeWebPage(string emailAddress)
        {
            var startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = true;
            startInfo.FileName = string.Format(
              CultureInfo.InvariantCulture,
              "{0}/login?passwordExpired=true&emailAddress={1}",
              CloudManager.Instance.ServiceProvider.TeleHearPortalUrl,
              Uri.EscapeDataString(emailAddress ?? string.Empty));

            Process.Start(startInfo);
        }
    }
}
