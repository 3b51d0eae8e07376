/*
 * Signs users in and out against a remote authentication service, and turns each successful
 * sign-in into a user object that also carries an access token from the core API. Initialize
 * builds the endpoint addresses from a base URL and a version segment. The public methods post
 * JSON, deserialize the reply into one of the small response classes at the end, and map the
 * service's error strings onto the caller's error enums. Each successful sign-in or refresh passes
 * the service access token to a private exchange method, and only a non-empty exchanged token
 * counts as success. RefreshAuthentication, SignOut, ChangePasswordForUser and the calls that send
 * the stored tokens read the current user held by the base class, so a user must be signed in
 * first. The SSO sign-in paths share one response-processing method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using Zenrovio.Hia.Audiology;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    public class GoogleZenrovioAuthServiceProvider : GoogleCloudServiceProvider
    {
        /// <summary>
        /// Address of the profile-update call, used only by
        /// SetAudiologistEmailNotificationLanguage; it stays null until Initialize runs.
        /// </summary>
        private string _cloudAuthenticationSetAudiologistAccountLanguageEndpoint;

        /// <summary>
        /// Address of the core API call that trades an auth-service access token for a core API
        /// token; set in Initialize and read by the exchange method.
        /// </summary>
        private string _cloudCoreApiExchangeZenrovioAuthForGoogleAuth;

        /// <summary>
        /// Address of the sign-in call that accepts a refresh token and returns the user's profile
        /// with a fresh access token.
        /// </summary>
        private string _cloudAuthenticationSignInAuthenticatedUser;

        /// <summary>
        /// All endpoint setup happens in the Initialize override, not here.
        /// </summary>
        public GoogleZenrovioAuthServiceProvider(ILog logger, DatabaseEnvironment database)
            : base(logger, database)
        {
        }

        public override string AuthenticationProviderDescriptor => "Zenrovio";

        /// <summary>
        /// The base class runs first, so its environment prefix and core API root are ready before
        /// the addresses below are built from them.
        /// </summary>
        protected override void Initialize(DatabaseEnvironment database)
        {
            base.Initialize(database);

            // Changing this one value moves every versioned auth-service route together, except
            // the token exchange, which has its own fixed version.
            const string apiVersion = "2";

            // A CloudAuthenticationServiceUrl setting points the auth-service calls at another address.
            string baseAuthenticationServiceUrl = SDKAppSettings.GetAppSettingFromAnywhere("CloudAuthenticationServiceUrl")
                ?? string.Format(CultureInfo.InvariantCulture, "https://{0}audiologist-auth.service.example/", _cloudAuthServiceEnvPrefix);
            // With apiVersion "2" this gives "v2/", and coreApiRoot becomes "api/v2/", so the
            // sign-in route ends in "api/v2/Accounts/SignIn".
            string apiVersionUrlSegment = string.Format(CultureInfo.InvariantCulture, "v{0}/", apiVersion);
            string coreApiRoot = "api/" + apiVersionUrlSegment;
            string coreApiAccountsRoot = coreApiRoot + "Accounts/";
            const string noahEsResource = "noahes/";
            // Portal-connection calls sit under "api/v2/noahes/" instead of the Accounts routes.
            string noahEsApiRoot = "api/" + apiVersionUrlSegment + noahEsResource;

            _cloudAuthenticationLoginRoot = baseAuthenticationServiceUrl + coreApiRoot + "Accounts/SignIn";
            _cloudAuthenticationRefreshRoot = baseAuthenticationServiceUrl + coreApiRoot + "Accounts/RefreshToken";
            _cloudAuthenticationChangePasswordRoot = baseAuthenticationServiceUrl + coreApiRoot + "Accounts/ChangePassword";
            _cloudAuthenticationSetAudiologistAccountLanguageEndpoint = baseAuthenticationServiceUrl + coreApiRoot + "Accounts/UpdateProfileInformation";
            _cloudAuthenticationSignOutRoot = baseAuthenticationServiceUrl + coreApiRoot + "Accounts/SignOut";
            // The password-reset route is built from the version segment alone and has no "api/"
            // prefix, unlike its neighbours, so it ends in "v2/ForgotPassword".
            _cloudSendPasswordResetRoot = baseAuthenticationServiceUrl + apiVersionUrlSegment + "ForgotPassword";
            _cloudAuthenticationSignInAuthenticatedUser = baseAuthenticationServiceUrl + coreApiRoot + "Accounts/SignInAuthenticatedUser";

            // The SSO sign-in, sign-out and refresh routes below reuse the Accounts root and add
            // fixed sub-paths.
            _signInWithHimsaSsoTokenEndpoint = baseAuthenticationServiceUrl + coreApiAccountsRoot + "SignIn/himsa/fittingSoftware";
            _signInWithHimsaSsoLoginResponseIdEndpoint = baseAuthenticationServiceUrl + coreApiAccountsRoot + "SignIn/himsa-login-response";
            _himsaSignInEndpoint = baseAuthenticationServiceUrl + coreApiAccountsRoot + "SignIn/himsa";
            _himsaSignOutEndpoint = baseAuthenticationServiceUrl + coreApiAccountsRoot + "SignOut/himsa";
            _refreshHimsaTokenEndpoint = baseAuthenticationServiceUrl + coreApiAccountsRoot + "RefreshToken/himsa";
            _getHimsaAppConnectionEndpoint = baseAuthenticationServiceUrl + noahEsApiRoot + "getAppConnection";
            // Kept as a format string with a placeholder; GetNoahEsPortalUrl fills in the region
            // later, so no base URL is prepended here.
            _noahEsPortalUrl = "https://portal.{0}.noah-es.com";

            // This route sits on the core API root from the base class, not on the auth-service
            // URL, and uses its own version segment.
            _cloudCoreApiExchangeZenrovioAuthForGoogleAuth = BaseCloudCoreApiUrl + "v1/tokens/access-token";
        }

        /// <summary>
        /// Refreshes the signed-in user in place. It posts the stored refresh token, maps a failed
        /// refresh to an enum, exchanges the new access token, and only then overwrites the user's
        /// tokens. The out status code is the refresh call's, not the exchange's.
        /// </summary>
        public override RefreshAuthenticationResponse RefreshAuthentication(out HttpStatusCode httpStatusCode)
        {
            // Reads the refresh token from the base class's current user, so a user must already
            // be signed in.
            string jsonData = JsonConvert.SerializeObject(new { refreshToken = _currentUser.AuthenticationRefreshToken });

            string responseData = PerformHttpPostRequestWithJsonWithErrorsReturned(_cloudAuthenticationRefreshRoot, jsonData, null, out httpStatusCode);
            ZenrovioAuthRefreshAuthenticationResponse authenticationResponse = null;
            try
            {
                // The body is parsed before the status check so that error replies can still be
                // read for their error code.
                authenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthRefreshAuthenticationResponse>(responseData);
            }
            catch (Exception e)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name.ToString(CultureInfo.InvariantCulture)} - Failed to parse response. {e}");
                // A body that cannot be parsed ends the refresh as a communications error,
                // whatever the status code was.
                return RefreshAuthenticationResponse.CommunicationsError;
            }

            if (httpStatusCode != HttpStatusCode.OK)
            {
                // A non-OK reply with an empty body deserializes to null and is reported as a
                // communications error, not as a token problem.
                if (authenticationResponse == null)
                {
                    return RefreshAuthenticationResponse.CommunicationsError;
                }

                if (authenticationResponse.error == "invalid_refresh_token")
                {
                    return RefreshAuthenticationResponse.InvalidRefreshToken;
                }

                if (authenticationResponse.error == "password_expired")
                {
                    return RefreshAuthenticationResponse.PasswordExpired;
                }

                return RefreshAuthenticationResponse.CommunicationsError;
            }

            _log?.Info($"Refreshing authentication for {CurrentUser.UserID}");

            // Blocks the calling thread until the asynchronous exchange finishes, so this method
            // stays synchronous for its callers.
            ZenrovioAuthExchangeAuthForGoogleAuthResponse cloudCoreAuthenticationResponse = ExchangeZenrovioAuthForCloudCoreAuth(authenticationResponse.accessToken).Result;
             
            // The exchange returns null on any non-OK status. The null-conditional folds that case
            // and an empty token together, and both are reported as an invalid refresh token.
            if (string.IsNullOrEmpty(cloudCoreAuthenticationResponse?.accessToken))
            {
                return RefreshAuthenticationResponse.InvalidRefreshToken;
            }

            // These three updates happen only after both calls succeed, so a failed refresh leaves
            // the previous tokens and expiry untouched.
            _currentUser.AuthServiceToken = authenticationResponse.accessToken;
            _currentUser.CloudCoreAuthenticationToken = cloudCoreAuthenticationResponse.accessToken;
            // The expiry comes from the exchanged token's lifetime, not from the auth-service
            // reply.
            _currentUser.SetExpirationTime(cloudCoreAuthenticationResponse.expiresIn);

            _log.Info($"{MethodInfo.GetCurrentMethod().Name.ToString(CultureInfo.InvariantCulture)} - Success");

            _currentUser.AuthenticationStatus= CloudAuthenticationStatus.Ok;
            return RefreshAuthenticationResponse.OK;
        }

        /// <summary>
        /// Builds a new user from a saved refresh token without touching the current user. The new
        /// user keeps the refresh token that was passed in, because the refresh reply carries no
        /// new one. On any failure the user in the response is null.
        /// </summary>
        public override AuthenticateUserResponse AuthenticateWithRefreshToken(string refreshToken, out HttpStatusCode httpStatusCode)
        {
            _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Attempting to authenticate with refresh token");
            string jsonData = JsonConvert.SerializeObject(new { refreshToken });

            string responseData = PerformHttpPostRequestWithJsonWithErrorsReturned(_cloudAuthenticationRefreshRoot, jsonData, null, out httpStatusCode);
            ZenrovioAuthRefreshAuthenticationResponse authenticationResponse = null;
            try
            {
                // Unlike RefreshAuthentication, a parse failure here is only logged, and the
                // status-code check below decides the result.
                authenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthRefreshAuthenticationResponse>(responseData);
            }
            catch (Exception e)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed - {e}");
            }

            if (httpStatusCode != HttpStatusCode.OK)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed");

                // A failed call with no readable body becomes Unknown. The only error code picked
                // out here is an expired password.
                if (authenticationResponse == null)
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
                }

                if (authenticationResponse.error == "password_expired")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.PasswordExpired);
                }

                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // Only the access token from the refresh reply is used for the exchange; the user id
            // comes from the reply's userId field.
            ZenrovioAuthExchangeAuthForGoogleAuthResponse cloudCoreAuthenticationResponse = ExchangeZenrovioAuthForCloudCoreAuth(authenticationResponse.accessToken).Result;
            if (string.IsNullOrEmpty(cloudCoreAuthenticationResponse?.accessToken))
            {
                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // The account is marked verified without asking the service, and the auth-service
            // token is stored so that later calls needing it, such as SignOut, can send it.
            return new AuthenticateUserResponse(new FirebaseUser(authenticationResponse.userId, cloudCoreAuthenticationResponse.accessToken, refreshToken, cloudCoreAuthenticationResponse.expiresIn)
            {
                AccountVerified = true,
                AuthServiceToken = authenticationResponse.accessToken
            }, AuthenticateUserError.None);
        }

        /// <summary>
        /// Same flow as AuthenticateWithRefreshToken, but against the sign-in-authenticated-user
        /// route. Its reply carries the user's id and email, and both are copied onto the new user.
        /// </summary>
        public override AuthenticateUserResponse SignInAuthenticatedUser(string refreshToken, out HttpStatusCode httpStatusCode)
        {
            _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Attempting to authenticate with refresh token");
            string jsonData = JsonConvert.SerializeObject(new { refreshToken });

            string responseData = PerformHttpPostRequestWithJsonWithErrorsReturned(
                _cloudAuthenticationSignInAuthenticatedUser,
                jsonData,
                null,
                out httpStatusCode);

            ZenrovioAuthSignInAuthenticatedUserResponse authenticationResponse = null;
            try
            {
                // Parse failures are only logged here; a non-OK status still reaches the error
                // mapping below with a null response.
                authenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthSignInAuthenticatedUserResponse>(responseData);
            }
            catch (Exception e)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed - {e}");
            }

            if (httpStatusCode != HttpStatusCode.OK)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed");

                if (authenticationResponse == null)
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
                }

                if (authenticationResponse.error == "password_expired")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.PasswordExpired);
                }

                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            ZenrovioAuthExchangeAuthForGoogleAuthResponse cloudCoreAuthenticationResponse =
                ExchangeZenrovioAuthForCloudCoreAuth(authenticationResponse.accessToken).Result;
            if (string.IsNullOrEmpty(cloudCoreAuthenticationResponse?.accessToken))
            {
                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // The user id comes from the reply's id field here, where the refresh route uses
            // userId.
            return new AuthenticateUserResponse(new FirebaseUser(
                authenticationResponse.id,
                cloudCoreAuthenticationResponse.accessToken,
                refreshToken,
                cloudCoreAuthenticationResponse.expiresIn)
            {
                AccountVerified = true,
                AuthServiceToken = authenticationResponse.accessToken,
                EmailAddress = authenticationResponse.email
            }, AuthenticateUserError.None);
        }

        /// <summary>
        /// Signs in with email and password and maps each known error code from the service to an
        /// AuthenticateUserError. On success it returns a user holding the exchanged core token and
        /// the service's own access and refresh tokens.
        /// </summary>
        public override AuthenticateUserResponse AuthenticateUserWithEmailAndPassword(string email, string password, out HttpStatusCode httpstatusCode)
        {
            _log?.Info($"{MethodInfo.GetCurrentMethod().Name} - {email}");

            string json = JsonConvert.SerializeObject(new
            {
                email = email,
                password = password
            });

            // Since we are signing in with email and password, it means that this user is signing in directly through the AudiologistApp
            // and not through HimsaSSO. In some scenarios, a user can have both a himsa and audiologist credentials and we want
            // to avoid the situation where if they sign in with just their email and password, we want them to be an AudiologistApp user
            // so we specify that this user is preventing himsa sso users.
            var customHeaders = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("preventHimsaSsoUsers", "true")
            };

            // The custom header is sent alongside the JSON body; the status code comes back
            // through the out parameter.
            string result = PerformHttpPostRequestWithJsonWithErrorsReturned(_cloudAuthenticationLoginRoot, json, customHeaders, out httpstatusCode);
            ZenrovioAuthEmailPassSignInResponse authenticationResponse = null;
            try
            {
                authenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthEmailPassSignInResponse>(result);
            }
            catch (Exception e)
            {
                _log?.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed to parse ZenrovioAuthEmailPassSignInResponse {e}");
            }

            // The null check comes before the status check, so an unreadable or empty body gives
            // Unknown even when the status is OK.
            if (authenticationResponse == null)
            {
                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            if (httpstatusCode != HttpStatusCode.OK)
            {
                if (authenticationResponse.error == "invalid_credentials")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.InvalidCredentials);
                }

                if (authenticationResponse.error == "email_not_confirmed")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.UnverifiedAccount);
                }

                if (authenticationResponse.error == "account_lockout")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.TooManyLoginAttempts);
                }

                if (authenticationResponse.error == "password_expired")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.PasswordExpired);
                }

                if (authenticationResponse.error == "reset_password_required")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.PasswordChangeRequired);
                }

                // The migration-in-progress and admin-required codes map to the migration error
                // only on a 403. For example, admin-required with a 405 passes both tests and
                // falls through to Unknown.
                if (authenticationResponse.error == "noah_migration_in_progress" ||
                    authenticationResponse.error == "himsa_admin_required")
                {
                    if (httpstatusCode == HttpStatusCode.Forbidden)
                    {
                        return new AuthenticateUserResponse(null, AuthenticateUserError.NoahMigrationInProgress);
                    }
                }

                // Migration-in-progress with a 405 selects the admin variant. Other statuses with
                // this code fall through to Unknown.
                if (authenticationResponse.error == "noah_migration_in_progress" &&
                    httpstatusCode == HttpStatusCode.MethodNotAllowed)
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.NoahMigrationInProgressAdmin);
                }

                if (authenticationResponse.error == "noah_migrated_user")
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.NoahMigrationCompleted);
                }

                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // The exchange is awaited synchronously through Result, as in the other synchronous
            // sign-in paths.
            ZenrovioAuthExchangeAuthForGoogleAuthResponse cloudCoreAuthenticationResponse = ExchangeZenrovioAuthForCloudCoreAuth(authenticationResponse.accessToken).Result;
            if (string.IsNullOrEmpty(cloudCoreAuthenticationResponse?.accessToken))
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed to get Google access token");
                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // The verified flag comes from the service's accountValidated field instead of being
            // forced to true.
            return new AuthenticateUserResponse(new FirebaseUser(authenticationResponse.id, cloudCoreAuthenticationResponse?.accessToken, authenticationResponse.refreshToken, cloudCoreAuthenticationResponse.expiresIn)
            {
                AccountVerified = authenticationResponse.accountValidated,
                AuthServiceToken = authenticationResponse.accessToken
            }, AuthenticateUserError.None);
        }

        /// <summary>
        /// Trades SSO tokens from the fitting software for an account session by posting both
        /// tokens. The reply is handed to the shared processor. A body that is not valid JSON is
        /// not caught here, so the deserializer's exception reaches the caller.
        /// </summary>
        public override async Task<AuthenticateUserResponse> GetAudiologistTokenWithHimsaSsoTokenAsync(string himsaSsoAuthenticationToken, string himsaRefreshToken)
        {
            string json = JsonConvert.SerializeObject(new
            {
                himsaToken = himsaSsoAuthenticationToken,
                himsaRefreshToken = himsaRefreshToken
            });

            StringHttpResponse response = await PerformHttpPostRequestWithJsonWithErrorsReturnedAsync(
                _signInWithHimsaSsoTokenEndpoint,
                json).ConfigureAwait(false);

            var zenrovioAuthenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthSignInAuthenticatedUserResponse>(response.Data);

            return await ProcessZenrovioAuthenticationResponseAsync(zenrovioAuthenticationResponse, response.HttpStatusCode).ConfigureAwait(false);
        }

        /// <summary>
        /// Completes a browser-based SSO sign-in by fetching the stored login response, with the id
        /// appended as a path segment. The reply's region is recorded before any status check, and
        /// a null reply sets the region to null.
        /// </summary>
        public override async Task<AuthenticateUserResponse> GetAudiologistTokenWithHimsaSsoAsync(string loginResponseId)
        {
            string requestUrl = _signInWithHimsaSsoLoginResponseIdEndpoint + "/" + loginResponseId;

            StringHttpResponse response = await PerformHttpGetRequestWithErrorsReturnedAsync(requestUrl).ConfigureAwait(false);

            var zenrovioAuthenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthSignInAuthenticatedUserResponse>(response.Data);
            // GetNoahEsPortalUrl reads this region, so the portal address follows the most recent
            // SSO sign-in.
            NoahEsPortalRegion = zenrovioAuthenticationResponse?.himsaRegion;

            return await ProcessZenrovioAuthenticationResponseAsync(zenrovioAuthenticationResponse, response.HttpStatusCode).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the service whether the organization has a portal connection, posting an empty body
        /// to the org-specific route with the given token as authorization.
        /// </summary>
        public override async Task<HimsaAppConnectionResponse> GetNoahEsAppConnectionStatusAsync(string orgId, string authToken)
        {
            string jsonData = string.Empty;
            var result = JsonConvert.DeserializeObject<HimsaAppConnectionResponseData>(PerformHttpPostRequestWithJsonAndAuthorizationHeader($"{_getHimsaAppConnectionEndpoint}/{orgId}", jsonData, authToken, out HttpStatusCode httpStatusCode));

            if (httpStatusCode != HttpStatusCode.OK)
            {
                // On failure it reports no connection, an empty permission list and an empty
                // status, and passes through whatever error and message the body held, or null
                // when the body did not parse.
                return new HimsaAppConnectionResponse(false, new List<string>(), string.Empty, result?.error, result?.message);
            }

            return new HimsaAppConnectionResponse(result.connectionExists, result.missingPermissions, result.himsaConnectionStatus);
        }

        /// <summary>
        /// Looks up the patient by legacy id through the base class, then requests an invite code
        /// for that patient from the core API with the current user's core token.
        /// </summary>
        public override GeneratedRemoteProgrammingCode GetInviteCodeFromNoahEsUserId(string legacyPatientId)
        {
            var patientData = GetNoahEsPatientWithLegacyPatientId(legacyPatientId);

            // If the patient lookup returns null, a null id is formatted into the route and the
            // request is still sent.
            var requestUri = string.Format(CultureInfo.InvariantCulture, _cloudCoreApiGetTelehearInviteCodeFromNoahEsUserIdEndpoint, patientData?.NoahESPatientID);
            var response = PerformHttpGetRequestWithAuthorizationHeader(requestUri, _currentUser.CloudCoreAuthenticationToken);
            var responseModel = JsonConvert.DeserializeObject<ZenrovioAuthGetInviteCodeFromNoahEsUserIdResponse>(response.Data);

            // Returns null unless the call succeeded and the reply held a non-empty token. The
            // second constructor argument is always null here.
            return response.HttpStatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(responseModel?.token)
                ? null
                : new GeneratedRemoteProgrammingCode(responseModel.token, null);
        }

        /// <summary>
        /// Refreshes an SSO session. Both arguments are optional, and Json.NET writes any null one
        /// as an explicit null property. The reply goes through the same processor as the sign-in
        /// paths, so a new user object is returned.
        /// </summary>
        public override async Task<AuthenticateUserResponse> RefreshHimsaAuthenticationAsync(string himsaRefreshToken = null, string email = null)
        {
            string json = JsonConvert.SerializeObject(new
            {
                emailAddress = email,
                himsaRefreshToken = himsaRefreshToken
            });

            StringHttpResponse response = await PerformHttpPostRequestWithJsonWithErrorsReturnedAsync(_refreshHimsaTokenEndpoint, json).ConfigureAwait(false);

            var zenrovioAuthenticationResponse = JsonConvert.DeserializeObject<ZenrovioAuthSignInAuthenticatedUserResponse>(response.Data);

            return await ProcessZenrovioAuthenticationResponseAsync(zenrovioAuthenticationResponse, response.HttpStatusCode).ConfigureAwait(false);
        }

        /// <summary>
        /// The port is appended as a query parameter; for example, port 5000 gives the sign-in
        /// route followed by "?port=5000".
        /// </summary>
        public override string GetHimsaSignInUrl(int port)
        {
            return $"{_himsaSignInEndpoint}?port={port}";
        }

        public override string GetHimsaSignOutUrl()
        {
            return _himsaSignOutEndpoint;
        }

        /// <summary>
        /// Fills the region into the portal format string and uses "us" when no SSO sign-in has set
        /// a region.
        /// </summary>
        public override string GetNoahEsPortalUrl()
        {
            return string.Format(CultureInfo.InvariantCulture, _noahEsPortalUrl, NoahEsPortalRegion ?? "us");
        }

        /// <summary>
        /// Shared by the three SSO paths. It maps a failed reply to an error, or exchanges the
        /// access token and builds a user carrying every SSO field from the reply. A null reply is
        /// Unknown whatever the status.
        /// </summary>
        private async Task<AuthenticateUserResponse> ProcessZenrovioAuthenticationResponseAsync(ZenrovioAuthSignInAuthenticatedUserResponse zenrovioAuthenticationResponse, HttpStatusCode responseStatusCode)
        {
            if (zenrovioAuthenticationResponse == null)
            {
                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            if (responseStatusCode != HttpStatusCode.OK)
            {
                // Once the status is not OK, these checks call Equals on error. A failure with no
                // error field is treated as an empty error string.
                zenrovioAuthenticationResponse.error = zenrovioAuthenticationResponse.error ?? string.Empty;
                if (zenrovioAuthenticationResponse.error.Equals("invalid_credentials"))
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.InvalidCredentials);
                }

                if (zenrovioAuthenticationResponse.error.Equals("password_expired"))
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.PasswordExpired);
                }
                
                if (zenrovioAuthenticationResponse.error.Equals("reset_password_required"))
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.PasswordChangeRequired);
                }

                // This 405 check must stay ahead of the 403 check below; both test the same
                // migration code, and the order keeps the admin variant reachable.
                if (zenrovioAuthenticationResponse.error.Equals("noah_migration_in_progress") &&
                    responseStatusCode == HttpStatusCode.MethodNotAllowed)
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.NoahMigrationInProgressAdmin);
                }

                if (zenrovioAuthenticationResponse.error.Equals("noah_migration_in_progress") ||
                    zenrovioAuthenticationResponse.error.Equals("himsa_admin_required"))
                {
                    if (responseStatusCode == HttpStatusCode.Forbidden)
                    {
                        return new AuthenticateUserResponse(null, AuthenticateUserError.NoahMigrationInProgress);
                    }
                }

                if (zenrovioAuthenticationResponse.error.Equals("noah_migrated_user"))
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.NoahMigrationCompleted);
                }

                // Status-only tests come after the named error codes. So a 400 carrying invalid
                // credentials still maps to InvalidCredentials, while any other unmatched 400
                // becomes UnverifiedAccount.
                if (responseStatusCode == HttpStatusCode.BadRequest ||
                    zenrovioAuthenticationResponse.error.Equals("email_not_confirmed"))
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.UnverifiedAccount);
                }

                // Any 401 not matched by an earlier error code is reported as too many login
                // attempts.
                if (responseStatusCode == HttpStatusCode.Unauthorized ||
                    zenrovioAuthenticationResponse.error.Equals("account_lockout"))
                {
                    return new AuthenticateUserResponse(null, AuthenticateUserError.TooManyLoginAttempts);
                }

                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // This path is fully asynchronous and awaits the exchange instead of blocking on
            // Result.
            ZenrovioAuthExchangeAuthForGoogleAuthResponse cloudCoreAuthenticationResponse = await ExchangeZenrovioAuthForCloudCoreAuth(zenrovioAuthenticationResponse.accessToken).ConfigureAwait(false);
            if (string.IsNullOrEmpty(cloudCoreAuthenticationResponse?.accessToken))
            {
                _log.Info("Failed to get Google access token with audiologist authentication token");
                return new AuthenticateUserResponse(null, AuthenticateUserError.Unknown);
            }

            // The organization id fills both organization properties, and a missing role becomes
            // an empty string rather than null.
            return new AuthenticateUserResponse(new FirebaseUser(zenrovioAuthenticationResponse.id, cloudCoreAuthenticationResponse.accessToken, zenrovioAuthenticationResponse.refreshToken, cloudCoreAuthenticationResponse.expiresIn)
            {
                AccountVerified = zenrovioAuthenticationResponse.accountValidated,
                AuthServiceToken = zenrovioAuthenticationResponse.accessToken,
                EmailAddress = zenrovioAuthenticationResponse.email,
                HimsaLoginResponseId = zenrovioAuthenticationResponse.loginResponseId,
                HimsaRefreshToken = zenrovioAuthenticationResponse.himsaRefreshToken,
                HimsaToken = zenrovioAuthenticationResponse.himsaToken,
                HimsaIdToken = zenrovioAuthenticationResponse.himsaIdToken,
                HimsaTenantId = zenrovioAuthenticationResponse.himsaTenantId,
                NoahEsRole = zenrovioAuthenticationResponse.noahRoleId ?? string.Empty,
                NoahEsOrganizationId = zenrovioAuthenticationResponse.organizationId,
                NoahEsUserId = zenrovioAuthenticationResponse.noahUserId,
                OrganizationId = zenrovioAuthenticationResponse.organizationId,
                HimsaRegion = zenrovioAuthenticationResponse.himsaRegion
            }, AuthenticateUserError.None);
        }

        /// <summary>
        /// Posts an empty JSON object to the sign-out route, authorized with the auth-service token
        /// and not the core token. Failure is only logged, and no local user state is changed here.
        /// </summary>
        public override void SignOut()
        {
            _log.Info($"{MethodInfo.GetCurrentMethod().Name}");
            string sendData = JsonConvert.SerializeObject(new { });

            string responseData = PerformHttpPostRequestWithJsonAndAuthorizationHeader(_cloudAuthenticationSignOutRoot, sendData, _currentUser.AuthServiceToken, out HttpStatusCode httpStatusCode);

            if (httpStatusCode != HttpStatusCode.OK)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Failed to sign out - Error code: {httpStatusCode}");
            }
        }

        /// <summary>
        /// No network call: it returns the verified flag already stored on the user at sign-in.
        /// </summary>
        public override bool? CheckIfEmailAddressIsVerifiedForUser(ICloudUser cloudUser)
        {
            return cloudUser.AccountVerified;
        }

        /// <summary>
        /// Changes the password through the service and returns the new tokens on success. The
        /// current user is read only for the log line, so it must be set.
        /// </summary>
        public override ChangePasswordForUserResponse ChangePasswordForUser(string emailAddress, string oldPassword, string newPassword, out HttpStatusCode httpStatusCode)
        {
            _log.Info($"{MethodInfo.GetCurrentMethod().Name} - {_currentUser.UserID}");

            string jsonData = JsonConvert.SerializeObject(new { email = emailAddress, currentPassword = oldPassword, newPassword });

            string responseData = PerformHttpPostRequestWithJsonWithErrorsReturned(_cloudAuthenticationChangePasswordRoot, jsonData, null, out httpStatusCode);
            ZenrovioAuthChangePasswordResponse changePasswordResponse = null;
            try
            {
                changePasswordResponse = JsonConvert.DeserializeObject<ZenrovioAuthChangePasswordResponse>(responseData);
            }
            catch (Exception e)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Unknown error {e}");
                // A body that cannot be parsed is a communications error even when the status was
                // OK.
                return new ChangePasswordForUserResponse(PasswordChangeError.CommunicationsError);
            }

            if (httpStatusCode == HttpStatusCode.OK)
            {
                // On success the response is built from the new refresh and access tokens in the
                // reply.
                return new ChangePasswordForUserResponse(changePasswordResponse.refreshToken, changePasswordResponse.accessToken);
            }

            if (changePasswordResponse == null)
            {
                return new ChangePasswordForUserResponse(PasswordChangeError.CommunicationsError);
            }

            if (changePasswordResponse.error == "invalid_credentials")
            {
                return new ChangePasswordForUserResponse(PasswordChangeError.InvalidCredentials);
            }

            if (changePasswordResponse.error == "password_requirements_not_met")
            {
                // An unmet password rule returns the service's minimum length through a separate
                // constructor, so the caller can show the required length.
                return new ChangePasswordForUserResponse(changePasswordResponse.minimumLength);
            }

            if (changePasswordResponse.error == "password_previously_used")
            {
                return new ChangePasswordForUserResponse(PasswordChangeError.NewPasswordRecentlyUsed);
            }

            return new ChangePasswordForUserResponse(PasswordChangeError.CommunicationsError);
        }

        /// <summary>
        /// Requests a reset email. An OK status returns at once without reading the body; otherwise
        /// the body's error code decides the result.
        /// </summary>
        public override PasswordResetResponse SendPasswordResetEmail(string emailAddress, string languageCode, out HttpStatusCode httpStatusCode)
        {
            _log.Info($"{MethodInfo.GetCurrentMethod().Name} - {emailAddress}");

            string jsonData = JsonConvert.SerializeObject(new { email = emailAddress });

            string responseData = PerformHttpPostRequestWithJsonWithErrorsReturned(_cloudSendPasswordResetRoot, jsonData, null, out httpStatusCode);
            if (httpStatusCode == HttpStatusCode.OK)
            {
                return PasswordResetResponse.OK;
            }

            ZenrovioAuthSendPasswordResetEmailResponse resetResponse = null;
            try
            {
                resetResponse = JsonConvert.DeserializeObject<ZenrovioAuthSendPasswordResetEmailResponse>(responseData);
            }
            catch (Exception e)
            {
                _log.Info($"{MethodInfo.GetCurrentMethod().Name} - Unknown error {e}");
                return PasswordResetResponse.OtherError;
            }

            if (resetResponse == null)
            {
                return PasswordResetResponse.OtherError;
            }

            // The service reports an unknown address with the invalid-credentials code, which is
            // surfaced here as EmailNotFound.
            if (resetResponse.error == "invalid_credentials")
            {
                return PasswordResetResponse.EmailNotFound;
            }

            return PasswordResetResponse.OtherError;
        }

        /// <summary>
        /// Trades an auth-service access token for a core API token. It returns null on any non-OK
        /// status, and callers treat null or an empty token as failure.
        /// </summary>
        private async Task<ZenrovioAuthExchangeAuthForGoogleAuthResponse> ExchangeZenrovioAuthForCloudCoreAuth(string zenrovioAuthToken)
        {
            string jsonData = JsonConvert.SerializeObject(new { authServiceToken = zenrovioAuthToken });

            StringHttpResponse response = await PerformHttpPostRequestWithJsonWithErrorsReturnedAsync(_cloudCoreApiExchangeZenrovioAuthForGoogleAuth, jsonData).ConfigureAwait(false);
            return response.HttpStatusCode != HttpStatusCode.OK
                ? null
                : JsonConvert.DeserializeObject<ZenrovioAuthExchangeAuthForGoogleAuthResponse>(response.Data);
        }

        /// <summary>
        /// Fetches an audiologist record from the core API with the current user's core token. It
        /// returns null on a non-OK status or an empty body.
        /// </summary>
        public override ICloudAudiologist GetAudiologist(string audiologistID, out HttpStatusCode httpStatusCode)
        {
            var sendData = JsonConvert.SerializeObject(new { AudiologistID = audiologistID });

            string responseData = PerformHttpPostRequestWithJsonAndAuthorizationHeader(_cloudCoreApiGetAudiologistEndpoint, sendData, _currentUser.CloudCoreAuthenticationToken, out httpStatusCode);

            if (httpStatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(responseData))
            {
                return null;
            }

            var audiologistFields = JsonConvert.DeserializeObject<FirebaseAudiologist>(responseData);
            if (audiologistFields != null)
            {
                // The requested id is written onto the parsed record, so the returned object
                // always carries the id it was fetched by.
                audiologistFields.AudiologistID = audiologistID;
            }

            return audiologistFields;
        }

        /// <summary>
        /// Compares the passed language with the current translation locale. When the locale is
        /// unset or already equal, it reports OK without a request. Otherwise it sends the locale
        /// as the notification language, authorized with the auth-service token, and returns true
        /// only on an OK status.
        /// </summary>
        public override bool SetAudiologistEmailNotificationLanguage(string audiologistID, string language, out HttpStatusCode httpStatusCode)
        {
            string localeLanguage = TranslationManager.Locale;
            if (localeLanguage == null || language == localeLanguage)
            {
                // no need to update enabled language
                httpStatusCode = HttpStatusCode.OK;
                return true;
            }

            var sendData = JsonConvert.SerializeObject(new { EmailNotificationLanguage = localeLanguage, AudiologistID = audiologistID });
            _ = PerformHttpPostRequestWithJsonAndAuthorizationHeader(_cloudAuthenticationSetAudiologistAccountLanguageEndpoint, sendData, CurrentUser.AuthServiceToken, out httpStatusCode);

            return httpStatusCode == HttpStatusCode.OK;
        }
    }

    /// <summary>
    /// Reply to email-and-password sign-in. The lower-case field names are the JSON property names
    /// Json.NET binds to.
    /// </summary>
    class ZenrovioAuthEmailPassSignInResponse
    {
        public string accessToken;

        public string refreshToken;

        public string id;

        public string email;

        public string languageCode;

        /// <summary>
        /// Copied onto the user's AccountVerified flag after sign-in.
        /// </summary>
        public bool accountValidated;

        public int expiresIn;

        /// <summary>
        /// Error code string compared against fixed values by the sign-in error mapping; it is
        /// meaningful only on non-OK replies.
        /// </summary>
        public string error;

        public string message;
    }

    /// <summary>
    /// Reply to the refresh-token call. It carries a new access token and the user id but no new
    /// refresh token.
    /// </summary>
    class ZenrovioAuthRefreshAuthenticationResponse
    {
        public string accessToken;

        public string userId;

        public string error;

        public string message;
    }

    /// <summary>
    /// Reply shared by SignInAuthenticatedUser and the SSO paths. The SSO fields are copied one to
    /// one onto the user built by the shared processor.
    /// </summary>
    class ZenrovioAuthSignInAuthenticatedUserResponse
    {
        public string accessToken;

        public string refreshToken;

        public string id;

        public string email;

        public string languageCode;

        public bool accountValidated;

        /// <summary>
        /// Held as a string here, while the token lifetime the code uses comes from the exchange
        /// reply.
        /// </summary>
        public string expiresIn;

        public string name;

        public string targetAudience;

        public string himsaToken;

        public string himsaIdToken;

        public string noahUserId;

        public string himsaTenantId;

        public string himsaRefreshToken;

        /// <summary>
        /// Also recorded as the portal region by the login-response SSO path.
        /// </summary>
        public string himsaRegion;

        /// <summary>
        /// A null role is stored on the user as an empty string.
        /// </summary>
        public string noahRoleId;

        public string loginResponseId;

        /// <summary>
        /// Used for both the general and the portal organization id on the user.
        /// </summary>
        public string organizationId;

        public string error;

        public string message;
    }

    /// <summary>
    /// Reply from the core API token exchange. The expiry in seconds is passed to the user object
    /// or to SetExpirationTime.
    /// </summary>
    class ZenrovioAuthExchangeAuthForGoogleAuthResponse
    {
        public string accessToken;

        public int expiresIn;
    }

    /// <summary>
    /// Reply to the password change: new tokens on success, and on a password-rule failure the
    /// minimum length the service requires.
    /// </summary>
    class ZenrovioAuthChangePasswordResponse
    {
        public string accessToken;

        public string refreshToken;

        public string userId;

        public int expiresIn;

        public string error;

        public string message;

        public int minimumLength;
    }

    /// <summary>
    /// Error reply from the reset-email call; only the error code is read, and only when the status
    /// is not OK.
    /// </summary>
    class ZenrovioAuthSendPasswordResetEmailResponse
    {
        public string error;

        public string message;
    }
}
