/*
 * Sends this program's cloud requests for one environment and turns the replies into domain
 * objects. Initialize chooses the base addresses from the environment and builds each endpoint
 * field from them. Most public calls serialize an anonymous object, post it through one of the
 * PerformHttp* wrappers with the current user's token, and return null or false on a non-OK
 * status. Otherwise they pass the body to a private parser. The two conversion calls gzip their
 * payload and unzip the reply. Every wrapper times its request with one shared stopwatch and logs
 * the result. Many authentication members throw NotImplementedException until a derived class
 * overrides them.
 */
namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    // Asset/Libraries
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.IO.Compression;
    using System.IO;
    using System.Text;
    using System.Reflection;
    using System.Web;

    // Third Party
    using log4net;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    // Zenrovio
    using Audiology;
    using Zenrovio.Hia.Cloud.Data;

    /// <summary>
    /// This provider sends all cloud-core, storage-proxy and conversion calls for one environment.
    /// Methods marked virtual that throw NotImplementedException are meant to be overridden before
    /// use.
    /// </summary>
    public class GoogleCloudServiceProvider : ICloudServiceProvider
	{
        /// <summary>
        /// Set by the constructor before Initialize runs. The HTTP wrappers write one Info line per
        /// request to it.
        /// </summary>
        protected ILog _log;
        /// <summary>
        /// Assigned in every branch of Initialize. It is also returned as DatabaseID, and the
        /// default branches of the web-admin and metrics getters use it as part of the host.
        /// </summary>
        protected String _cloudProjectName;
        protected String _cloudAuthServiceEnvPrefix;
        /// <summary>
        /// Every Initialize branch assigns this, and the portal and admin URL getters switch on it.
        /// The default branch stores Development, so an unrecognized input acts as Development in
        /// those getters.
        /// </summary>
        public DatabaseEnvironment DatabaseEnvironment { get; private set; }
        /// <summary>
        /// Read-only view of the project name that Initialize chose for the environment.
        /// </summary>
        public String DatabaseID { get { return _cloudProjectName; } }

        /// <summary>
        /// Prefix for every cloud-core endpoint. It comes from the environment switch unless the
        /// CloudCoreApiUrl setting replaces it.
        /// </summary>
        protected String BaseCloudCoreApiUrl { get; private set; }
        /// <summary>
        /// Prefix for the two conversion endpoints only. The CloudCoreApiUrl setting does not
        /// change it.
        /// </summary>
        protected string BaseWebApiURL { get; private set; }

        /// <summary>
        /// The provider always starts with an empty user, so the token getters are never reached
        /// through a null user until SetCurrentUser replaces it.
        /// </summary>
        protected FirebaseUser _currentUser = new FirebaseUser();
        /// <summary>
        /// Some endpoints reply with the literal text "null" when there is no data, and the parsers
        /// treat that the same as an empty body.
        /// </summary>
        protected const string CloudNullResponse = "null";
        private const string CloudAuthenticationRefreshData = "grant_type=refresh_token&refresh_token=";
        /// <summary>
        /// These dataType values tell the storage proxy what kind of record to return: demographics
        /// in GetPatientDemographics and serializations in AddCurrentGenAndNextGenSerializations.
        /// </summary>
        private const string GoogleCloudStorageDataTypeDemographics = "demographics";
        private const string GoogleCloudStorageDataTypeSerialization = "serialization";

        /// <summary>
        /// Each wrapper restarts this before its request and stops it afterwards. The elapsed
        /// milliseconds become the Runtime value in the log line.
        /// </summary>
        private Stopwatch _httpStopwatch = new Stopwatch();

        protected string _cloudAuthenticationLoginRoot;
        protected string _cloudAuthenticationRefreshRoot;

        protected string _cloudCreateNewAccountRoot;

        protected string _cloudGetUserInfoRoot;

        protected string _cloudSendPasswordResetRoot;
        protected string _cloudAccountManagementRoot;
        protected string _webApiConvertCurrentGenParametersToNextGenformatEndpoint;
        protected string _webApiConvertAidAndMemoryfootPrintSerializationsEndpoint;

        protected string _cloudAuthenticationChangePasswordRoot;
        protected string _cloudAuthenticationSignOutRoot;



        /// <summary>
        /// Initialize fills most of these by appending a fixed path to BaseCloudCoreApiUrl. Any
        /// field it does not assign stays null in this class.
        /// </summary>
        protected string _cloudCoreApiGetGoogleCloudDataEndpoint;
        protected string _cloudCoreApiGetAudiologistTokenEndpoint;
        protected string _cloudCoreApiGetHearingAidDataForPatientEndpoint;
        protected string _cloudCoreApiGetRemoteProgrammingRequestEndpoint;
        protected string _cloudCoreApiProcessCustomMemoryUpdatesForLiveFittingEndpoint;
        protected string _cloudCoreApiProcessRemoteProgrammingRequestUpdateEndpoint;
        protected string _cloudCoreApiGetAudiologistEndpoint;
        protected string _cloudCoreApiGetPatientIdentifiersForSerialNumberEndpoint;
        protected string _cloudCoreApiGetAudiologistsThisUserHasAccessToAsAdminEndpoint;
        protected string _cloudCoreApiGetPatientByOfficeSystemPatientIdentifierEndpoint;
        protected string _cloudCoreApiGetRemoteProgrammingCodeByOfficeSystemPatientIdentifierEndpoint;
        protected string _cloudCoreApiTeleHearFeatureFlagEndpoint;
        protected string _cloudCoreApiProcessUpdateForRealTimeRemoteProgrammingSessionEndpoint;
        protected string _cloudCoreApiGetRealTimeRemoteProgrammingAccessKeysEndpoint;
        protected string _cloudCoreApiGetConnectedPatientsForAudiologistsEndpoint;
        protected string _cloudCoreApiGetOrganizationEndpoint;
        protected string _getNoahESPatientDataEndpoint;
        protected string _signInWithHimsaSsoTokenEndpoint;
        protected string _signInWithHimsaSsoLoginResponseIdEndpoint;
        protected string _himsaSignInEndpoint;
        protected string _himsaSignOutEndpoint;
        protected string _refreshHimsaTokenEndpoint;
        protected string _getHimsaAppConnectionEndpoint;
        protected string _noahEsPortalUrl;
        protected string _telehearHimsaEnrollmentEndpoint;
        protected string _teleHearPortalHimsaLoginEndpoint;
        protected string _cloudCoreApiGetTelehearInviteCodeFromNoahEsUserIdEndpoint;





        /// <summary>
        /// The logger is stored before Initialize runs. Initialize is virtual and is called from
        /// this constructor, so an override runs before the body of a derived class's constructor.
        /// </summary>
        public GoogleCloudServiceProvider(ILog logger, DatabaseEnvironment database)
        {
            _log = logger;
            this.Initialize(database);
        }

        /// <summary>
        /// Field names here become JSON keys in the update request, so renaming a field changes
        /// what the server receives.
        /// </summary>
        private class MemoryUpdateForRemoteProgrammingRequest
        {
            public string SerialNumber;
            public string MemoryID;
            public string PendingFootprint;
        }

        /// <summary>
        /// One entry per aid serial. The caller turns a null global footprint into an empty string
        /// before it is placed here.
        /// </summary>
        private class GlobalUpdateForRemoteProgrammingRequest
        {
            public string SerialNumber;
            public string PendingGlobalFootprint;
        }

        /// <summary>
        /// Same shape as the remote-programming memory update, except that the footprint goes under
        /// the Footprint key. ProcessCustomMemoryUpdatesForLiveFitting builds these.
        /// </summary>
        private class CustomMemoryUpdateForLiveFitting
        {
            public string SerialNumber;
            public string MemoryID;
            public string Footprint;
        }
        /// <summary>
        /// Deserialization target for the office-system patient lookup. Json.NET matches these
        /// lower-case fields to the reply's keys.
        /// </summary>
        private class GetExtendedPatientInfoForPatientsResponse
        {
            public string patientId;
            public string appBrand;
            public Dictionary<string, OSInfoDetails> officeSystem;
            public DeviceInfo[] deviceInfo;
        }
        private class GetPatientInfoFromOfficeSystemIdentifierResponse
        {
            public string patientId;
            public string appBrand;
            public Dictionary<string, OSInfoDetails> officeSystem;
            public DeviceInfo[] deviceInfo;
        }
        /// <summary>
        /// Holds the reply of the code-by-office-system call. The code string and its metadata are
        /// passed straight into GeneratedRemoteProgrammingCode.
        /// </summary>
        private class GetRemoteProgrammingCodeFromOfficeSystemIdentifierResponse
        {
            public string code;
            public GeneratedRemoteProgrammingCodeMetadata data;
        }
        private class GetWaitingRoomStatusesOutput
        {
            public string[] offlinePatients;
            public string[] onlinePatients;
            public string[] inSessionPatients;
        }

        /// <summary>
        /// The lower-case names match the JSON keys the real-time session endpoint expects.
        /// </summary>
        private class ProcessUpdateForRealTimeRemoteProgrammingSessionChangesetInput
        {
            public string type;
            public string payload;
            public int sequenceNo;
        }

        /// <summary>
        /// Outer shape of the patients-list reply: one "response" array with one element per
        /// audiologist.
        /// </summary>
        private class GetPatientsListForAudiologistResponse
{
    public List<GetConnectedPatientsForAudiologistsResponse> response { get; set; }
}
        /// <summary>
        /// One audiologist and the patient IDs connected to them.
        /// ParseGetConnectedPatientsForAudiologists inverts these into per-patient lists.
        /// </summary>
        private  class GetConnectedPatientsForAudiologistsResponse
        {
            public string audiologistId;
            public string[] connectedPatients;
        }


        /// <summary>
        /// This sets every address used by the provider. The base URLs must be assigned first,
        /// because the endpoint fields below are built by string concatenation from them.
        /// </summary>
        protected virtual void Initialize(DatabaseEnvironment database)
        {
            // Each named case sets the project name, prefix, environment and base addresses
            // together. Everything built after the switch depends on the values chosen here.
            switch (database)
            {
                case DatabaseEnvironment.Development:
                    this._cloudProjectName = "sandbox-project-id";
                    this._cloudAuthServiceEnvPrefix = "develop.";
                    this.DatabaseEnvironment = DatabaseEnvironment.Development;
                    this.BaseCloudCoreApiUrl = "https://core-develop.clinic-gateway.example/api/";
                    // Conversion hosts are named after the project ID, so changing
                    // _cloudProjectName also changes this address.
                    this.BaseWebApiURL = string.Format(CultureInfo.InvariantCulture, "https://default-{0}.conversion-host.example/api/", this._cloudProjectName);
                    break;
                case DatabaseEnvironment.Integration:
                    this._cloudProjectName = "integration-project-id";
                    this._cloudAuthServiceEnvPrefix = "integration.";
                    this.DatabaseEnvironment = DatabaseEnvironment.Integration;
                    this.BaseCloudCoreApiUrl = "https://core-integration.clinic-gateway.example/api/";
                    this.BaseWebApiURL = string.Format(CultureInfo.InvariantCulture, "https://default-{0}.conversion-host.example/api/", this._cloudProjectName);
                    break;
                case DatabaseEnvironment.QA:
                    this._cloudProjectName = "qa-project-id";
                    this._cloudAuthServiceEnvPrefix = "qa.";
                    this.DatabaseEnvironment = DatabaseEnvironment.QA;
                    this.BaseCloudCoreApiUrl = "https://core-qa.clinic-gateway.example/api/";
                    this.BaseWebApiURL = string.Format(CultureInfo.InvariantCulture, "https://default-{0}.conversion-host.example/api/", this._cloudProjectName);
                    break;
                case DatabaseEnvironment.Stage:
                    this._cloudProjectName = "stage-project-id";
                    this._cloudAuthServiceEnvPrefix = "stage.";
                    this.DatabaseEnvironment = DatabaseEnvironment.Stage;
                    this.BaseCloudCoreApiUrl = "https://core-stage.clinic-gateway.example/api/";
                    this.BaseWebApiURL = string.Format(CultureInfo.InvariantCulture, "https://default-{0}.conversion-host.example/api/", this._cloudProjectName);
                    break;
                case DatabaseEnvironment.Production:
                    this._cloudProjectName = "production-project-id";
                    // Production has no environment prefix; the other environments use values such
                    // as "qa.".
                    this._cloudAuthServiceEnvPrefix = "";
                    this.DatabaseEnvironment = DatabaseEnvironment.Production;
                    this.BaseCloudCoreApiUrl = "https://core.clinic-gateway.example/api/";
                    this.BaseWebApiURL = string.Format(CultureInfo.InvariantCulture, "https://default-{0}.conversion-host.example/api/", this._cloudProjectName);
                    break;
                // Any other value is treated as Sandbox, but only the project name, environment
                // and conversion address are set here. BaseCloudCoreApiUrl and
                // _cloudAuthServiceEnvPrefix keep whatever they held before, and the endpoints
                // below are built from that.
                default:
                    this._cloudProjectName = "sandbox-project-id";
                    this.DatabaseEnvironment = DatabaseEnvironment.Development;
                    this.BaseWebApiURL = "https://conversion-test.example/api/";
                    break;
            }
            // A CloudCoreApiUrl setting points the cloud-core calls at another address.
            this.BaseCloudCoreApiUrl = Zenrovio.Hia.Audiology.SDKAppSettings.GetAppSettingFromAnywhere("CloudCoreApiUrl") ?? this.BaseCloudCoreApiUrl;
            // Each endpoint is plain string concatenation, so the base must end in a slash,
            // including a value taken from the setting. A base ending in "api/" plus
            // "v1/getAudiologistInformation" gives ".../api/v1/getAudiologistInformation".
            this._cloudCoreApiGetGoogleCloudDataEndpoint = this.BaseCloudCoreApiUrl + "v1/inspireCloudStorageProxy";
            this._cloudCoreApiGetAudiologistTokenEndpoint = this.BaseCloudCoreApiUrl + "v1/generateRemoteProgrammingInviteCode";
            this._cloudCoreApiGetHearingAidDataForPatientEndpoint = this.BaseCloudCoreApiUrl + "v1/inspireGetHearingAidDataForPatient";
            this._cloudCoreApiGetRemoteProgrammingRequestEndpoint = this.BaseCloudCoreApiUrl + "v1/inspireGetRemoteProgrammingRequest";
            this._cloudCoreApiProcessCustomMemoryUpdatesForLiveFittingEndpoint = this.BaseCloudCoreApiUrl + "v1/inspireProcessCustomMemUpdatesForLiveFitting";
            this._cloudCoreApiProcessRemoteProgrammingRequestUpdateEndpoint = this.BaseCloudCoreApiUrl + "v1/inspireProcessRemoteProgrammingRequestUpdate";
            this._cloudCoreApiGetAudiologistEndpoint = this.BaseCloudCoreApiUrl + "v1/getAudiologistInformation";
            this._cloudCoreApiGetPatientIdentifiersForSerialNumberEndpoint = this.BaseCloudCoreApiUrl + "v1/getPatientIdentifiersForSerialNumber";
            this._cloudCoreApiGetAudiologistsThisUserHasAccessToAsAdminEndpoint = this.BaseCloudCoreApiUrl + "v1/getAllAudiologistsInTheOrganizationV2";
            this._cloudCoreApiGetRemoteProgrammingCodeByOfficeSystemPatientIdentifierEndpoint = this.BaseCloudCoreApiUrl + "v1/getRemoteProgrammingCodeByOfficeSystemId";
            this._cloudCoreApiGetPatientByOfficeSystemPatientIdentifierEndpoint = this.BaseCloudCoreApiUrl + "v1/getPatientByOfficeSystemPatientIdentifier";
            this._cloudCoreApiTeleHearFeatureFlagEndpoint = this.BaseCloudCoreApiUrl + "v1/teleHearFeatureCheck";
            // The {0} placeholder is filled in later with string.Format, so this endpoint can't be
            // used as a plain address the way the others can.
            this._cloudCoreApiGetTelehearInviteCodeFromNoahEsUserIdEndpoint = this.BaseCloudCoreApiUrl + "v1/noahes/invite-code?noahEsUserId={0}";
            this._cloudCoreApiProcessUpdateForRealTimeRemoteProgrammingSessionEndpoint = this.BaseCloudCoreApiUrl + "v1/processRealTimeRemoteProgrammingSessionChangesets";
            this._cloudCoreApiGetRealTimeRemoteProgrammingAccessKeysEndpoint = this.BaseCloudCoreApiUrl + "v1/generateSessionToken";
            this._cloudCoreApiGetOrganizationEndpoint = this.BaseCloudCoreApiUrl + "v1/loadOfficeDetailsV2";
            this._cloudCoreApiGetConnectedPatientsForAudiologistsEndpoint = this.BaseCloudCoreApiUrl + "v1/getPatientsListForAudiologist";
            // This path has no "v1/" segment. GetNoahEsPatientWithLegacyPatientId later appends
            // "/" and the patient ID to it.
            this._getNoahESPatientDataEndpoint = this.BaseCloudCoreApiUrl + "NoahES/Patients";
            // Both conversion endpoints hang off BaseWebApiURL, so they follow the environment
            // switch even when CloudCoreApiUrl is overridden.
            this._webApiConvertCurrentGenParametersToNextGenformatEndpoint = this.BaseWebApiURL + "ConvertCurrentGenParametersToNextGenformat";
            this._webApiConvertAidAndMemoryfootPrintSerializationsEndpoint = this.BaseWebApiURL + "ConvertAidAndMemoryfootPrintSerializations";
            // TeleHearPortalUrl is worked out from DatabaseEnvironment, so these two endpoints
            // must be built after the switch has set it. Every branch above, including the default
            // one, leaves it at a known value, so the getter's throw is not reached from here.
            this._telehearHimsaEnrollmentEndpoint = this.TeleHearPortalUrl + "/enrollment/himsa/{0}";
            this._teleHearPortalHimsaLoginEndpoint = this.TeleHearPortalUrl + "/login/authenticate-himsa/{0}";
        }

        /// <summary>
        /// Virtual so that a derived provider can report a different authentication descriptor.
        /// </summary>
        public virtual string AuthenticationProviderDescriptor => "Firebase";

        /// <summary>
        /// Exposes the same object that the token reads use. ClearCurrentUser and SetCurrentUser
        /// replace the field, so a reference taken earlier keeps pointing at the old user.
        /// </summary>
        public ICloudUser CurrentUser => this._currentUser;

        /// <summary>
        /// Development has no case here, so it falls through to the host built from the project
        /// name, like any environment not listed.
        /// </summary>
        public string WebAdministrationUrlRoot
        {
            get
            {
                switch (this.DatabaseEnvironment)
                {
                    case DatabaseEnvironment.Production:
                        return "https://admin-console.example";
                    case DatabaseEnvironment.Stage:
                        return "https://stage.admin-console.example";
                    case DatabaseEnvironment.QA:
                        return "https://qa.admin-console.example";
                    case DatabaseEnvironment.Integration:
                        return "https://integration.admin-console.example";
                    default:
                        // Sandbox and any other environment fall back to the project's
                        // firebaseapp.com host, built from the project name.
                        return string.Format("https://{0}.firebaseapp.com", this._cloudProjectName);
                }
            }
        }
        /// <summary>
        /// Each branch is the matching WebAdministrationUrlRoot value plus "/remote-admin". The two
        /// getters have to be changed together to stay in step.
        /// </summary>
        public string WebAdministrationUrl
        {
            get
            {
                switch (this.DatabaseEnvironment)
                {
                    case DatabaseEnvironment.Production:
                        return "https://admin-console.example/remote-admin";
                    case DatabaseEnvironment.Stage:
                        return "https://stage.admin-console.example/remote-admin";
                    case DatabaseEnvironment.QA:
                        return "https://qa.admin-console.example/remote-admin";
                    case DatabaseEnvironment.Integration:
                        return "https://integration.admin-console.example/remote-admin";
                    default:
                        return string.Format("https://{0}.firebaseapp.com/remote-admin", this._cloudProjectName);
                }
            }
        }
        /// <summary>
        /// Same environment mapping as the two admin getters, with "/hca-metrics" appended.
        /// </summary>
        public string MetricsUrl
        {
            get
            {
                switch (this.DatabaseEnvironment)
                {
                    case DatabaseEnvironment.Production:
                        return "https://admin-console.example/hca-metrics";
                    case DatabaseEnvironment.Stage:
                        return "https://stage.admin-console.example/hca-metrics";
                    case DatabaseEnvironment.QA:
                        return "https://qa.admin-console.example/hca-metrics";
                    case DatabaseEnvironment.Integration:
                        return "https://integration.admin-console.example/hca-metrics";
                    default:
                        return string.Format("https://{0}.firebaseapp.com/hca-metrics", this._cloudProjectName);
                }
            }
        }
        /// <summary>
        /// Unlike the admin getters, Development has its own case here, and any other value throws
        /// ArgumentException. Initialize reads this getter to build the two portal endpoints.
        /// </summary>
        public string TeleHearPortalUrl
        {
            get
            {
                switch (this.DatabaseEnvironment)
                {
                    case DatabaseEnvironment.Production:
                        return "https://clinic-gateway.example";
                    case DatabaseEnvironment.Development:
                        return "https://develop.clinic-gateway.example";
                    case DatabaseEnvironment.Integration:
                        return "https://integration.clinic-gateway.example";
                    case DatabaseEnvironment.QA:
                        return "https://qa.clinic-gateway.example";
                    case DatabaseEnvironment.Stage:
                        return "https://stage.clinic-gateway.example";
                    default:
                        throw new System.ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown database environment: {0}", this.DatabaseEnvironment));
                }
            }
        }

        public string NoahEsPortalRegion { get; set; }


        /// <summary>
        /// The user's HimsaLoginResponseId fills the {0} of one of the two portal endpoints that
        /// Initialize built. Which one is used depends on whether the user holds a cloud token.
        /// </summary>
        public string GetHimsaAuthenticatedTelehearPortalUrl(string enrolledPatientId = null, string AudiologistId = null)
        {
            // Without a cloud token the user is sent to enrollment rather than to login.
            if (string.IsNullOrEmpty(CurrentUser.AuthServiceToken))
            {
                return string.Format(CultureInfo.InvariantCulture, this._telehearHimsaEnrollmentEndpoint, CurrentUser.HimsaLoginResponseId);
            }

            // string.Format turns a null HimsaLoginResponseId into an empty segment, so a user
            // without one gets a URL ending in "authenticate-himsa/".
            string baseHimsaSignInUrl = string.Format(CultureInfo.InvariantCulture, this._teleHearPortalHimsaLoginEndpoint, CurrentUser.HimsaLoginResponseId);
            // The redirect is added only when both IDs are given; if either one is missing, the
            // plain login URL is returned.
            if (enrolledPatientId != null && AudiologistId != null)
            {
                // The redirect path is URL-encoded so that its slashes don't break the query
                // string. For example, /portal/patients/P/thrive/A/hearing-aids becomes
                // %2fportal%2fpatients%2fP%2fthrive%2fA%2fhearing-aids.
                var redirectUrlParam = "?redirectUrl=" + HttpUtility.UrlEncode(string.Format(CultureInfo.InvariantCulture, "/portal/patients/{0}/thrive/{1}/hearing-aids", enrolledPatientId, AudiologistId));
                baseHimsaSignInUrl += redirectUrlParam;
            }
            return baseHimsaSignInUrl;
        }


        /// <summary>
        /// These authentication members throw on this base type. Callers need a derived provider
        /// that overrides them.
        /// </summary>
        public virtual RefreshAuthenticationResponse RefreshAuthentication(out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        public virtual AuthenticateUserResponse SignInAuthenticatedUser(string refreshToken, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        public virtual AuthenticateUserResponse AuthenticateWithRefreshToken(string refreshToken, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        public virtual AuthenticateUserResponse AuthenticateUserWithEmailAndPassword(string email, string password, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        public virtual Task<AuthenticateUserResponse> GetAudiologistTokenWithHimsaSsoTokenAsync(string himsaSsoAuthenticationToken, string himsaRefreshToken)
        {
            throw new NotImplementedException();
        }

        public virtual Task<AuthenticateUserResponse> GetAudiologistTokenWithHimsaSsoAsync(string loginResponseId)
        {
            throw new NotImplementedException();
        }


        public virtual Task<HimsaAppConnectionResponse> GetNoahEsAppConnectionStatusAsync(string orgId, string authToken)        {
            throw new NotImplementedException();
        }


        public virtual GeneratedRemoteProgrammingCode GetInviteCodeFromNoahEsUserId(string authenticationToken)
        {
            throw new NotImplementedException();
        }

        public virtual Task<AuthenticateUserResponse> RefreshHimsaAuthenticationAsync(string refreshToken = null, string email = null)
        {
            throw new NotImplementedException();
        }

        public virtual string GetHimsaSignInUrl(int port)
        {
            throw new NotImplementedException();
        }
        public virtual string GetHimsaSignOutUrl()
        {
            throw new NotImplementedException();
        }
        public virtual string GetNoahEsPortalUrl()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Does nothing here and leaves the current user in place. ClearCurrentUser is what resets
        /// it.
        /// </summary>
        public virtual void SignOut()
        {
        }

        public virtual PasswordResetResponse SendPasswordResetEmail(string emailAddress, string languageCode, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        public ICloudUserAccountInfo GetUserAccountInfo(string authenticationTokenForInfo, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Posts the patient and serial list to cloud-core. On OK the body is parsed into one entry
        /// per requested aid that the server returned. Any other status gives null, and
        /// httpStatusCode tells the caller why.
        /// </summary>
        public IEnumerable<ICloudHearingAidData> GetHearingAidDataForPatient(string patientID, IEnumerable<string> serialNumbers, out HttpStatusCode httpStatusCode)
        {
            // The anonymous member serialNumbers becomes the JSON key of the same name. Patient P
            // with serials A and B gives {"patientId":"P","serialNumbers":["A","B"]}.
            var postData = JsonConvert.SerializeObject(new
            {
                patientId = patientID,
                serialNumbers
            });

            // The token is read from _currentUser when the call is made, so the most recent
            // SetCurrentUser decides the authorization.
            string result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetHearingAidDataForPatientEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
			if (httpStatusCode != HttpStatusCode.OK)
			{
				return null;
			}

			var hearingAids = this.ParsePatientRealModeHearingAidData(result, patientID, serialNumbers);

			return hearingAids;
        }

        /// <summary>
        /// Turns the nested "hearingAidData" object into FirebaseHearingAidData records. Memories
        /// come from the "pro" and "custom" children of each aid.
        /// </summary>
        private IEnumerable<ICloudHearingAidData> ParsePatientRealModeHearingAidData(string jsonString, string patientID, IEnumerable<string> serialNumbers)
        {
			// An empty body or the literal "null" means no data and gives null rather than an
			// empty list.
			if (String.IsNullOrEmpty(jsonString) || jsonString == GoogleCloudServiceProvider.CloudNullResponse)
			{
				return null;
			}

			// Parse errors here happen before the try block, so they surface as
			// JsonReaderException rather than CloudDataException.
			var parsedAsJSON = JObject.Parse(jsonString);
			// The list holds the concrete Firebase type, and it is returned through the
			// ICloudHearingAidData interface.
			List<FirebaseHearingAidData> toReturn = new List<FirebaseHearingAidData>();

			try
			{
				// "hearingAidData" must be a JSON object keyed by serial number, because each
				// child is cast to JProperty.
				foreach (var aidProperty in parsedAsJSON["hearingAidData"])
				{
                    // The property name is the aid's serial number. It is used both for filtering
                    // and as AidID.
                    string aidSerialNumber = ((JProperty)aidProperty).Name;

                    // Aids returned for serials the caller did not ask for are dropped.
                    if (serialNumbers.Contains(aidSerialNumber))
                    {
                        var aidValue = ((JProperty)aidProperty).Value;
                        List<ICloudProfessionalMemory> professionalMemories = new List<ICloudProfessionalMemory>();
                        List<ICloudCustomMemory> customMemories = new List<ICloudCustomMemory>();

                        // An aid with no "pro" or "custom" child still gets an empty list rather
                        // than null, so callers can enumerate its memories safely.
                        if (aidValue["pro"] != null)
                        {
                            foreach (var professionalMemory in aidValue["pro"])
                            {
                                // Only the value of each memory property is used; the property
                                // name is dropped. Each value must therefore carry its own
                                // identifying fields.
                                string professionalMemoryJSON = ((JProperty)professionalMemory).Value.ToString();
                                // The identity function is passed in as the constructor argument,
                                // and PopulateObject then fills the fields from the memory's JSON.
                                FirebaseProfessionalMemory professionalMemoryObj = new FirebaseProfessionalMemory(x => x);
                                JsonConvert.PopulateObject(professionalMemoryJSON, professionalMemoryObj);
                                professionalMemories.Add(professionalMemoryObj);
                            }
                        }

                        if (aidValue["custom"] != null)
                        {
                            foreach (var customMemory in aidValue["custom"])
                            {
                                string customMemoryJSON = ((JProperty)customMemory).Value.ToString();
                                FirebaseCustomMemory customMemoryObj = new FirebaseCustomMemory(x => x);
                                JsonConvert.PopulateObject(customMemoryJSON, customMemoryObj);
                                customMemories.Add(customMemoryObj);
                            }
                        }


                        // PatientID comes from the argument, not from the JSON, so every returned
                        // aid carries the ID the caller asked about.
                        FirebaseHearingAidData hearingAidDatum = new FirebaseHearingAidData
                        {
                            PatientID = patientID,
                            AidID = aidSerialNumber,
                            ProfessionalMemories = professionalMemories,
                            CustomMemories = customMemories
                        };
                                 
						toReturn.Add(hearingAidDatum);
					}
				}
			}
			catch (Exception e)
			{
				// The raw response goes with the exception so the failing payload can be looked
				// at.
				throw new CloudDataException("Error attempting to parse Patient Data response: " + e.ToString(), jsonString);
			}
			return toReturn;
        }

        /// <summary>
        /// The ID is appended as a path segment. ID 123 gives ".../NoahES/Patients/123".
        /// </summary>
        public NoahESPatientData GetNoahEsPatientWithLegacyPatientId(string legacyPatientId)
        {
            string getPatientNoahEsDataEndpoint = this._getNoahESPatientDataEndpoint + "/" + legacyPatientId;
            // This request uses the HIMSA token, not the cloud-core token that the other patient
            // calls use.
            var response = this.PerformHttpGetRequestWithAuthorizationHeader(getPatientNoahEsDataEndpoint, this._currentUser.HimsaToken);

            // Only OK is deserialized. Any other status gives null, and the status is not passed
            // back to the caller.
            if (response.HttpStatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<NoahESPatientData>(response.Data);
            }   

            return null;
        }


        public IEnumerable<string> GetPatientIdentifiersForSerialNumber(string encodedSerialNumber, out HttpStatusCode httpStatusCode)
        {
            var postData = JsonConvert.SerializeObject(new
            {
                encodedSerial = encodedSerialNumber
            });

            // On a non-OK status the caller gets null plus the status code. On OK the body goes to
            // ParsePatientIdentifiersForSerialNumber.
            string result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetPatientIdentifiersForSerialNumberEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
            if (httpStatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            return this.ParsePatientIdentifiersForSerialNumber(result);
        }

        private IEnumerable<string> ParsePatientIdentifiersForSerialNumber(string jsonString)
        {
            // The result has one ID per key in PatientIds, in the dictionary's enumeration order.
            List<string> results = new List<string>();
            var resultsParsed = JsonConvert.DeserializeObject<CloudGetPatientIdentifierResult>(jsonString);
            // Only the keys of PatientIds are used; the int values are ignored.
            foreach (KeyValuePair<string, int> identifier in resultsParsed.PatientIds)
            {
                results.Add(identifier.Key);
            }
            return results;
        }

        public IEnumerable<ICloudAudiologist> GetAudiologistsThisUserHasAccessToAsAdmin(string organizationID, out HttpStatusCode httpStatusCode)
        {
            // The request body is an empty string rather than a JSON object. The reply is filtered
            // by ParseAudiologistsForOrganization.
            string result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetAudiologistsThisUserHasAccessToAsAdminEndpoint, string.Empty, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
            if (httpStatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            return this.ParseAudiologistsForOrganization(result);
        }

        /// <summary>
        /// Virtual so that a derived provider can change how an audiologist is fetched.
        /// </summary>
        public virtual ICloudAudiologist GetAudiologist(string audiologistID, out HttpStatusCode httpStatusCode)
        {
            var postData = JsonConvert.SerializeObject(new
            {
                audiologistId = audiologistID
            });

            var result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetAudiologistEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
            // An empty body is treated like a failure, so callers get null.
            if(httpStatusCode != HttpStatusCode.OK || String.IsNullOrEmpty(result))
            {
                return null;
            }

            // Json.NET returns null for a body of "null", so the null checks below cover that
            // reply.
            FirebaseAudiologist toReturn = JsonConvert.DeserializeObject<FirebaseAudiologist>(result);

            if (toReturn != null)
            {
                // The ID is set from the argument because the response body is not relied on to
                // carry it.
                toReturn.AudiologistID = audiologistID;
            }

            // OrganizationID is copied up from the Public section only when that section and its
            // ID are both present. Otherwise it keeps whatever the deserializer set.
            if(toReturn != null && toReturn.Public?.OrganizationID != null)
            {
                toReturn.OrganizationID = toReturn.Public.OrganizationID;
            }

            return toReturn;
        }

        public ICloudOrganization GetOrganizationInfoForCurrentUser(out HttpStatusCode httpStatusCode)
        {
            // An empty JSON object is sent because the server identifies the organization from the
            // token.
            var postData = "{}";

            // The empty-body check sends an OK reply with no content to null as well, the same as
            // a failed status.
            var result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetOrganizationEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
            if (httpStatusCode != HttpStatusCode.OK || String.IsNullOrEmpty(result))
            {
                return null;
            }

            FirebaseOrganization toReturn = JsonConvert.DeserializeObject<FirebaseOrganization>(result);


            return toReturn;
        }

        /// <summary>
        /// Posts the three identifiers. On OK it deserializes the reply straight into a
        /// FirebaseRemoteProgrammingRequest. A "null" body gives a null result even with an OK
        /// status.
        /// </summary>
        public ICloudRemoteProgrammingRequest GetRemoteProgrammingRequest(string patientID, string requestID, string audiologistID, out HttpStatusCode httpStatusCode)
        {
			var postData = JsonConvert.SerializeObject(new
			{
				patientId = patientID,
                requestId = requestID,
				audiologistId = audiologistID
			});

			string result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetRemoteProgrammingRequestEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
			if (httpStatusCode != HttpStatusCode.OK)
			{
				return null;
			}

			return JsonConvert.DeserializeObject<FirebaseRemoteProgrammingRequest>(result);
        }

        /// <summary>
        /// Works in two stages. When isCloudFitting is true it first fetches stored next-gen
        /// serializations, and then it always calls the conversion service. Results are written
        /// into the aid and custom-memory objects passed in, and httpStatusCode reports the last
        /// call made.
        /// </summary>
        public void AddCurrentGenAndNextGenSerializations(IEnumerable<ICloudHearingAidData> aidsData, string inspireVersion, bool isCloudFitting, out HttpStatusCode httpStatusCode)
        {
            List<AidDataAndConvertedParametersWrapper> finalWrappers = new List<AidDataAndConvertedParametersWrapper>();
            foreach (var aid in aidsData)
            {
                // Each wrapper starts with the aid's ID and its custom memories. The next-gen
                // serialization slot is filled only in the cloud-fitting branch below.
                finalWrappers.Add(new AidDataAndConvertedParametersWrapper(aid.AidID, null, aid.CustomMemories));
            }

            if (isCloudFitting)
            {
                // Every aid is assumed to belong to the same patient, and only the first one is
                // read. An empty aidsData makes First() throw when isCloudFitting is true.
                string patientID = aidsData.First().PatientID;
                // The aid IDs are read in aidsData order, and that same order decides the order of
                // the ids sent.
                IEnumerable<string> aidIDs = aidsData.Select(x => x.AidID);
                List<string> combinedIDs = new List<string>();

                foreach (var aidID in aidIDs)
                {
                    // The proxy ids take the form "patient|aid" and are joined by single spaces.
                    // For example, patient P1 with aids A and B gives "P1|A P1|B".
                    combinedIDs.Add(patientID + "|" + aidID);
                }
                var postData = JsonConvert.SerializeObject(new
                {
                    dataType = GoogleCloudServiceProvider.GoogleCloudStorageDataTypeSerialization,
                    ids = String.Join(" ", combinedIDs)
                });
                string result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetGoogleCloudDataEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
                if (httpStatusCode != HttpStatusCode.OK)
                {
                    return;
                }

                // Keys in this dictionary are whatever the proxy used in its "data" object, and
                // the values are still-compressed bytes.
                var parsed = this.ParseGetSerializationsFromGoogleCloudStorageResults(result);
                // If the storage proxy returns a different number of serializations than there are
                // aids, the method returns early and still reports OK. No aid then gets a next-gen
                // serialization, and the conversion call below is skipped too.
                if (parsed == null || parsed.Count != aidsData.ToList().Count)
                {
                    return;
                }

                foreach (var wrapper in finalWrappers)
                {
                    // The lookup is keyed by the aid ID because each wrapper was built with AidID
                    // as its first argument. The proxy must key its results the same way, or the
                    // indexer throws KeyNotFoundException.
                    wrapper.CompleteAidSerializationInNextGenformat = parsed[wrapper.UniqueIdentifier];
                }
            }



            // The wrappers and version go into an inner JSON string, which is gzipped before it is
            // sent.
            var postData2String = JsonConvert.SerializeObject(new
            {
                wrappers = finalWrappers,
                inspireVersion = inspireVersion
            });

            // Json.NET writes the gzipped byte array as a base64 string, so the outer body is
            // {"postData":"<base64>"}.
            var postData2 = JsonConvert.SerializeObject(new
            {
                postData = Compress(postData2String)
            });
                       
            // The conversion endpoint is called without an authorization header.
            var result2 = this.PerformHttpPostRequestWithJson(this._webApiConvertAidAndMemoryfootPrintSerializationsEndpoint, postData2, out httpStatusCode);
            if (httpStatusCode != HttpStatusCode.OK)
            {
                return;
            }

            string decompressedResult = this.DecompressReturnedDataFromCloudSerializer(result2);

            // Each returned wrapper carries the converted serialization and, keyed by memory
            // identifier, the footprint pairs for that aid.
            var parsed2 = JsonConvert.DeserializeObject<List<AidDataAndConvertedParametersWrapper>>(decompressedResult);
            foreach (AidDataAndConvertedParametersWrapper aidData in parsed2)
            {
                // Each returned wrapper must match an aid in aidsData by ID; otherwise First()
                // throws InvalidOperationException.
                var aid = aidsData.First(x => x.AidID == aidData.UniqueIdentifier);
                aid.ConvertedCurrentGenSerialization = aidData.CurrentGenParametersOfCompleteAid;

                // The next-gen bytes come from the local wrappers filled from storage, not from
                // the converter's reply, because the converter does not return them.
                var serial = finalWrappers.FirstOrDefault(x => x.UniqueIdentifier == aid.AidID);
                if (serial?.CompleteAidSerializationInNextGenformat != null)
                {
                    // The stored serialization is gzipped, so it is unzipped to a UTF-8 string
                    // before it is assigned.
                    aid.NextGenSerialization = Decompress(serial.CompleteAidSerializationInNextGenformat);
                }

                foreach (var customMemory in aid.CustomMemories)
                {
                    // The converter must return footprints for every custom memory of the aid. A
                    // missing MemoryIdentifier throws KeyNotFoundException. Item1 is the memory's
                    // own footprint and Item2 is its parent's.
                    var footprints = aidData.FootPrintSerializationsInCurrentGenFormat[customMemory.MemoryIdentifier];
                    customMemory.FootprintParametersInCurrentGenFormat = footprints.Item1;
                    customMemory.ParentFootprintParametersInCurrentGenFormat = footprints.Item2;
                }
            }
        }

        /// <summary>
        /// The converter returns a JSON object with a base64 "ConvertedData" field. This method
        /// yields the gunzipped text inside it.
        /// </summary>
        private string DecompressReturnedDataFromCloudSerializer(string jsonResponse)
        {
            // An empty or "null" body gives null, and deserializing null later gives null too.
            if (String.IsNullOrEmpty(jsonResponse) || jsonResponse == GoogleCloudServiceProvider.CloudNullResponse)
            {
                return null;
            }
            var parsedAsJSON = JObject.Parse(jsonResponse);
            // "ConvertedData" comes as base64 in the JSON and turns into the gzipped bytes of the
            // converter's result.
            byte[] output = parsedAsJSON["ConvertedData"].ToObject<byte[]>();
            return Decompress(output);
        }

        /// <summary>
        /// Groups the memory, global and fitting-MDA footprints by aid serial and sends them
        /// gzipped to the conversion service. It then maps the per-serial, per-index strings in the
        /// reply back onto the original memory objects.
        /// </summary>
        public ConvertedNextGenFootprints ConvertCurrentGenParametersToNextGenFootprints(Dictionary<ICloudProfessionalMemory, CloudParameterFootprint> professionalMemoryFootprints, Dictionary<ICloudCustomMemory, CloudParameterFootprint> customMemoryFootprints, Dictionary<string, List<Tuple<string, CloudParameterFootprint>>> globalParameterFootprints, Dictionary<string, List<Tuple<string, string>>> fittingMdaFootprints, string firmwareConfig, out HttpStatusCode httpStatusCode)
        {
            // These are serials gathered from all four inputs. A serial that appears only in the
            // global or fitting-MDA inputs still gets an entry, possibly an empty one, in every
            // dictionary sent.
            List<string> distinctSerialNumbers = professionalMemoryFootprints.Keys.Select(x => x.HASerialNumber).Concat(customMemoryFootprints.Keys.Select(x => x.HASerialNumber)).Concat(globalParameterFootprints.Keys).Concat(fittingMdaFootprints.Keys).Distinct().ToList();
            // mainDict maps serial to memory number to footprint. Aid S with professional memory 0
            // and custom memory 5 gives {"S":{"0":fp0,"5":fp5}}, because Json.NET writes int keys
            // as strings.
            var mainDict = new Dictionary<string, Dictionary<int, CloudParameterFootprint>>();
            var globalDict = new Dictionary<string, Dictionary<string, CloudParameterFootprint>>();
            var fittingMdaDict = new Dictionary<string, Dictionary<string, string>>();

            foreach (var distinctSerialNumber in distinctSerialNumbers)
            {
                var memoryIndexToFootprint = new Dictionary<int, CloudParameterFootprint>();

                foreach (var professionalMemory in professionalMemoryFootprints.Where(x => x.Key.HASerialNumber == distinctSerialNumber))
                {
                    // Professional MemoryIndex values and custom MemoryIdentifier values share one
                    // int key space per serial. If a professional and a custom memory use the same
                    // number on the same aid, Dictionary.Add throws ArgumentException.
                    memoryIndexToFootprint.Add(professionalMemory.Key.MemoryIndex, professionalMemory.Value);
                }

                foreach (var customMemory in customMemoryFootprints.Where(x => x.Key.HASerialNumber == distinctSerialNumber))
                {
                    memoryIndexToFootprint.Add(customMemory.Key.MemoryIdentifier, customMemory.Value);
                }

                mainDict.Add(distinctSerialNumber, memoryIndexToFootprint);

                var globalIndexToFootprint = new Dictionary<string, CloudParameterFootprint>();

                if (globalParameterFootprints.ContainsKey(distinctSerialNumber))
                {
                    foreach (var parameterFootprint in globalParameterFootprints[distinctSerialNumber])
                    {
                        // A repeated parameter name within one serial's list makes Add throw
                        // ArgumentException, the same as a clashing memory number above.
                        globalIndexToFootprint.Add(parameterFootprint.Item1, parameterFootprint.Item2);
                    }
                }
                globalDict.Add(distinctSerialNumber, globalIndexToFootprint);

                var fittingMdaIndexToFootprint = new Dictionary<string, string>();
                if (fittingMdaFootprints.ContainsKey(distinctSerialNumber))
                {
                    foreach (var fittingMdaFootprint in fittingMdaFootprints[distinctSerialNumber])
                    {
                        fittingMdaIndexToFootprint.Add(fittingMdaFootprint.Item1, fittingMdaFootprint.Item2);
                    }
                }
                fittingMdaDict.Add(distinctSerialNumber, fittingMdaIndexToFootprint);
            }

            // Every serial appears as a key in all three footprint dictionaries, so the server
            // always receives matching key sets.
            var postData = JsonConvert.SerializeObject(new
            {
                memFootprints = mainDict,
                firmwareConfig = firmwareConfig,
                globalFootprints = globalDict,
                fittingMdaFootprints = fittingMdaDict
            });

            // The gzipped bytes are sent base64-encoded under postData, which is the same envelope
            // AddCurrentGenAndNextGenSerializations uses.
            var postData2 = JsonConvert.SerializeObject(new
            {
                postData = Compress(postData)
            });

            var result = this.PerformHttpPostRequestWithJson(this._webApiConvertCurrentGenParametersToNextGenformatEndpoint, postData2, out httpStatusCode);
            if (httpStatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            string decompressedResult = this.DecompressReturnedDataFromCloudSerializer(result);

            // The reply maps serial to memory number to converted footprint string. The -1 number
            // is handled separately below.
            var parsed = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<int, string>>>(decompressedResult);
            var converted = new Dictionary<ICloudProfessionalMemory, string>();
            var convertedCustom = new Dictionary<ICloudCustomMemory, string>();
            // GlobalParameters ends up keyed by serial. Only serials whose reply contains index -1
            // appear in it.
            Dictionary<string, string> convertedConfig = new Dictionary<string, string>();
            foreach (var aid in parsed)
            {
                var indexToParams = aid.Value;

                // Only serials present in the reply are walked. A memory whose serial the server
                // leaves out is absent from the result rather than set to null.
                foreach (var professionalMemoryFootprint in professionalMemoryFootprints.Where(x => x.Key.HASerialNumber == aid.Key))
                {
                    // The response must contain every memory index that was sent for this serial;
                    // First() throws if one is missing.
                    converted.Add(professionalMemoryFootprint.Key, indexToParams.First(x => x.Key == professionalMemoryFootprint.Key.MemoryIndex).Value);
                }

                foreach (var customMemoryFootprint in customMemoryFootprints.Where(x => x.Key.HASerialNumber == aid.Key))
                {
                    convertedCustom.Add(customMemoryFootprint.Key, indexToParams.First(x => x.Key == customMemoryFootprint.Key.MemoryIdentifier).Value);
                }

                // Index -1 in the response carries the aid's converted global parameters rather
                // than a memory, so it is moved to GlobalParameters, keyed by serial.
                if (indexToParams.ContainsKey(-1))
                {
                    convertedConfig.Add(aid.Key, indexToParams[-1]);
                }
        }

            // The three dictionaries become ConvertedNextGenFootprints, which
            // ProcessUpdateForRemoteProgrammingRequest consumes.
            var toReturn = new ConvertedNextGenFootprints
            {
                ProfessionalMemories = converted,
                CustomMemories = convertedCustom,
                GlobalParameters = convertedConfig
            };
            return toReturn;
        }

        private Dictionary<string, byte[]> ParseGetSerializationsFromGoogleCloudStorageResults(string jsonResponse)
        {
            // Holds proxy key to raw bytes. Only the "data" section of the reply is copied into
            // it.
            Dictionary<string, byte[]> toReturn = new Dictionary<string, byte[]>();

			if (String.IsNullOrEmpty(jsonResponse) || jsonResponse == GoogleCloudServiceProvider.CloudNullResponse)
			{
				// An empty or literal "null" reply gives null, not an empty dictionary.
				return null;
			}

			var parsedAsJSON = JObject.Parse(jsonResponse);

            var dataObj = parsedAsJSON["data"];
            var errorObj = parsedAsJSON["errors"];

            foreach (var dataItem in dataObj)
            {
                // The key is the ID the proxy returned. AddCurrentGenAndNextGenSerializations then
                // looks it up by aid ID.
                var key = ((JProperty)dataItem).Name;
                var value = ((JProperty)dataItem).Value;

                byte[] converted;
                if (value.Type == JTokenType.String)
                {
                    // A data entry may come back as a JSON string that holds an object, or as the
                    // object itself. Either way its "data" field holds the serialized bytes.
                    converted = JObject.Parse(value.ToString())["data"].ToObject<byte[]>();
                }
                else if (value.Type == JTokenType.Object)
                {
                    converted = value["data"].ToObject<byte[]>();
                }
                else
                {
                    // Any other token type makes the whole batch fail, not just the one entry.
                    throw new InvalidOperationException("Unexpected JSON format for " + key);
                }
                // JObject property names are unique, so each key is added once and Add does not
                // fail on duplicates here.
                toReturn.Add(key, converted);
            }

            return toReturn;
        }

        /// <summary>
        /// Patient IDs are joined with single spaces into the ids field. P1 and P2 give "P1 P2",
        /// the same scheme the serialization fetch uses.
        /// </summary>
        public CloudGetPatientDemographicResults GetPatientDemographics(IEnumerable<string> patientIdentifiers, out HttpStatusCode httpStatusCode)
		{
			var postData = JsonConvert.SerializeObject(new
			{
				dataType = GoogleCloudServiceProvider.GoogleCloudStorageDataTypeDemographics,
				ids = String.Join(" ", patientIdentifiers)
			});

			string result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetGoogleCloudDataEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
			if (httpStatusCode != HttpStatusCode.OK)
			{
				return null;
			}

			return this.ParseGetPatientDemographics(result);
		}

        /// <summary>
        /// The reply has a Data map and an Errors map, both from patient ID to string. Each Data
        /// value is itself a JSON document, so it is deserialized a second time.
        /// </summary>
        private CloudGetPatientDemographicResults ParseGetPatientDemographics(string jsonString)
        {
            var toReturn = new List<ICloudPatient>();
            var errValuesReturned = new Dictionary<string, CloudGetPatientDemographicErrorType>();
            var definition = new
            {
                Data = new Dictionary<string, string>(),
                Errors = new Dictionary<string, string>()
            };
            // The anonymous template gives Json.NET the shape and types for the reply without a
            // named class.
            var result = JsonConvert.DeserializeAnonymousType(jsonString, definition);

            foreach (KeyValuePair<string, string> dataKVP in result.Data)
            {
                // Each value is a serialized patient stored as a string, so it needs its own
                // DeserializeObject call.
                var parsed = JsonConvert.DeserializeObject<FirebasePatient>(dataKVP.Value);
                // The patient ID comes from the dictionary key, not from the stored demographic
                // JSON.
                parsed.PatientID = dataKVP.Key;
                toReturn.Add(parsed);
            }

            foreach (KeyValuePair<string, string> errKVP in result.Errors)
            {
                string err = errKVP.Key;
                string errorValue = errKVP.Value;

                CloudGetPatientDemographicErrorType cloudErrorValues;
                switch (errorValue)
                {
                    case "InternalError":
                        cloudErrorValues = CloudGetPatientDemographicErrorType.InternalError;
                        break;
                    case "NoAccess":
                        cloudErrorValues = CloudGetPatientDemographicErrorType.NoAccess;
                        break;
                    case "MissingData":
                        cloudErrorValues = CloudGetPatientDemographicErrorType.MissingData;
                        break;
                    default:
                        // Error strings that are not recognized are reported as InternalError, so
                        // every patient id that failed still appears in the errors.
                        cloudErrorValues = CloudGetPatientDemographicErrorType.InternalError;
                        break;
                }
                // An ID that appears twice in Errors would make Add throw. JSON object keys parsed
                // into this dictionary are normally distinct.
                errValuesReturned.Add(err, cloudErrorValues);
            }

            return new CloudGetPatientDemographicResults(toReturn, errValuesReturned);
        }

        /// <summary>
        /// Deserializes the reply as a list of audiologists and keeps those whose EmailVerified is
        /// true.
        /// </summary>
        private IEnumerable<ICloudAudiologist> ParseAudiologistsForOrganization(string jsonString)
        {
            var allAudiologists = JsonConvert.DeserializeObject<List<FirebaseAudiologist>>(jsonString);
            
            // Only audiologists with a verified email are returned, and a null or "null" body
            // gives an empty list rather than null.
            return allAudiologists?.Where(entry => entry.EmailVerified).ToList() ?? new List<FirebaseAudiologist>();
        }

        /// <summary>
        /// Builds the update body from the converted footprints and posts it. It returns true only
        /// on OK, in which case the request object is also updated.
        /// </summary>
        public bool ProcessUpdateForRemoteProgrammingRequest(ConvertedNextGenFootprints nextGenFootprints, string notificationText, ICloudRemoteProgrammingRequest request, out HttpStatusCode httpStatusCode)
        {
            // Memory numbers already reported, shared by the professional and custom loops. If a
            // custom memory has the same number as a professional one, only the professional
            // memory is reported.
            List<int> memoryIndexesUpdated = new List<int>();
            // Keyed by "~" plus the memory number. The map is both sent as memoriesUpdated and, on
            // success, stored on the request.
            Dictionary<string, MemoryUpdatedDetails> toReturn = new Dictionary<string, MemoryUpdatedDetails>();

            List<MemoryUpdateForRemoteProgrammingRequest> cloudMemFootprint = new List<MemoryUpdateForRemoteProgrammingRequest>();
            List<MemoryUpdateForRemoteProgrammingRequest> cloudCustomMemFootprint = new List<MemoryUpdateForRemoteProgrammingRequest>();
            List<GlobalUpdateForRemoteProgrammingRequest> cloudGlobalFootprint = new List<GlobalUpdateForRemoteProgrammingRequest>();

            // Stays NotSent unless some aid has a non-empty global footprint.
            RemoteProgrammingRequestGlobalUpdateStatus globalUpdateStatus = RemoteProgrammingRequestGlobalUpdateStatus.NotSent;

            foreach (var professionalMemory in nextGenFootprints.ProfessionalMemories)
            {
                // Every memory is sent whether or not it changed. A null footprint goes as an
                // empty string, so the list has one entry per converted memory.
                cloudMemFootprint.Add(new MemoryUpdateForRemoteProgrammingRequest
                {
                    SerialNumber = professionalMemory.Key.HASerialNumber,
                    MemoryID = professionalMemory.Key.UniqueId,
                    PendingFootprint = professionalMemory.Value ?? string.Empty
                });

                // memoryIndexesUpdated is shared with the custom-memory loop below, so each index
                // is reported at most once across both kinds. An empty or null footprint is still
                // sent, as "", but it is not reported as updated.
                if (!memoryIndexesUpdated.Contains(professionalMemory.Key.MemoryIndex) && !String.IsNullOrEmpty(professionalMemory.Value))
                {
                    // The report key is "~" followed by the index; memory 3 gives "~3".
                    string msg = "~" + professionalMemory.Key.MemoryIndex;
                    MemoryUpdatedDetails memoryUpdatedDetails = new MemoryUpdatedDetails();
                    memoryUpdatedDetails.Status = RemoteProgrammingRequestMemoryUpdateStatus.Sent;
                    memoryUpdatedDetails.Index = professionalMemory.Key.MemoryIndex;
                    memoryUpdatedDetails.Name = professionalMemory.Key.Name;
                    memoryIndexesUpdated.Add(professionalMemory.Key.MemoryIndex);
                    toReturn.Add(msg, memoryUpdatedDetails);
                }
            }

            foreach (var customMemory in nextGenFootprints.CustomMemories)
            {
                cloudCustomMemFootprint.Add(new MemoryUpdateForRemoteProgrammingRequest
                {
                    SerialNumber = customMemory.Key.HASerialNumber,
                    MemoryID = customMemory.Key.UniqueId,
                    PendingFootprint = customMemory.Value ?? string.Empty
                });

                if (!memoryIndexesUpdated.Contains(customMemory.Key.MemoryIdentifier) && !String.IsNullOrEmpty(customMemory.Value))
                {
                    string msg = "~" + customMemory.Key.MemoryIdentifier;
                    MemoryUpdatedDetails memoryUpdatedDetails = new MemoryUpdatedDetails();
                    memoryUpdatedDetails.Status = RemoteProgrammingRequestMemoryUpdateStatus.Sent;
                    memoryUpdatedDetails.Index = customMemory.Key.MemoryIdentifier;
                    memoryUpdatedDetails.Name = customMemory.Key.Name;
                    memoryIndexesUpdated.Add(customMemory.Key.MemoryIdentifier);
                    toReturn.Add(msg, memoryUpdatedDetails);
                }
            }

            foreach (var globalParameter in nextGenFootprints.GlobalParameters)
            {
                // One non-empty global footprint on any aid is enough to mark the whole request's
                // globals as updated by the audiologist.
                if (!string.IsNullOrEmpty(globalParameter.Value))
                {
                    globalUpdateStatus = RemoteProgrammingRequestGlobalUpdateStatus.Sent;
                }

                cloudGlobalFootprint.Add(new GlobalUpdateForRemoteProgrammingRequest
                {
                    SerialNumber = globalParameter.Key,
                    PendingGlobalFootprint = globalParameter.Value ?? string.Empty
                });
            }

			// newStatus is sent as the enum's int value. Json.NET also writes
			// globalFootprintsStatus as a number by default.
			var postData = JsonConvert.SerializeObject(new
			{
				patientID = request.PatientID,
				requestID = request.RequestID,
				audiologistID = request.AudiologistID,
                newStatus = (int)RemoteProgrammingRequestStatus.ReceivedByHA,
                dateReplied = request.DateRepliedUnixTimestamp,
                notificationText = notificationText,
                memFootprint = cloudMemFootprint,
                customMemFootprint = cloudCustomMemFootprint,
                memoriesUpdated = toReturn,
                globalFootprint = cloudGlobalFootprint,
                globalFootprintsStatus = globalUpdateStatus
            });

            // The reply body is ignored, and success is judged by the status code alone.
            this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiProcessRemoteProgrammingRequestUpdateEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
            // The request object changes only after the server has accepted the update, so a
            // failed call leaves its status and memories as they were.
            if(httpStatusCode == HttpStatusCode.OK)
            {
                request.Status = RemoteProgrammingRequestStatus.ReceivedByHA;
                request.MemoriesUpdated = toReturn;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends one footprint per custom memory for the patient. A null footprint becomes an empty
        /// string, so every key in the dictionary produces an entry.
        /// </summary>
        public bool ProcessCustomMemoryUpdatesForLiveFitting(string patientID, Dictionary<ICloudCustomMemory, string> customMemoriesAndFootprints, out HttpStatusCode httpStatusCode)
        {
            List<CustomMemoryUpdateForLiveFitting> cloudCustomMemFootprint = new List<CustomMemoryUpdateForLiveFitting>();


            foreach (var customMemory in customMemoriesAndFootprints)
            {
                cloudCustomMemFootprint.Add(new CustomMemoryUpdateForLiveFitting
                {
                    SerialNumber = customMemory.Key.HASerialNumber,
                    MemoryID = customMemory.Key.UniqueId,
                    Footprint = customMemory.Value ?? string.Empty
                });
            }

            var postData = JsonConvert.SerializeObject(new
            {
                patientID = patientID,
                customMemFootprint = cloudCustomMemFootprint
            });

            this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiProcessCustomMemoryUpdatesForLiveFittingEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
            // Success depends only on the status code; the response body is ignored.
            return httpStatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// The field is replaced by a fresh empty user rather than set to null, so the token reads
        /// that follow still find an object.
        /// </summary>
        public void ClearCurrentUser()
        {
            this._currentUser = new FirebaseUser();
        }
        /// <summary>
        /// Accepts the user only when it is not null, so SetCurrentUser(null) is a no-op rather
        /// than a sign-out.
        /// </summary>
        public void SetCurrentUser(ICloudUser user)
        {
            if (user != null)
            {
                // The "as" cast makes any ICloudUser that is not a FirebaseUser become null here,
                // while a null argument leaves the current user unchanged.
                this._currentUser = user as FirebaseUser;
            }
        }
        /// <summary>
        /// Virtual stub, like the other account checks. A derived provider must supply it.
        /// </summary>
        public virtual bool? CheckIfEmailAddressIsVerifiedForUser(ICloudUser cloudUser)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Posts the office-system metadata and returns the Token field of an OK reply. Any other
        /// status leaves the result null.
        /// </summary>
        public string GetAudiologistToken(CloudTokenGenerationOfficeSystemMetadata tokenGenerationMetadata, out HttpStatusCode httpStatusCode)
        {
            string token = null;
            string postData;

            if (tokenGenerationMetadata != null)
            {
                // fingerprint and patientId both carry PatientIdentifier. This branch requires
                // CurrentUser.Audiologist to be set, because its AudiologistID is read here.
                postData = JsonConvert.SerializeObject(new
                {
                    fingerprint = tokenGenerationMetadata.PatientIdentifier,
                    patientId = tokenGenerationMetadata.PatientIdentifier,
                    launchModuleId = tokenGenerationMetadata.LaunchModuleIdentifier,
                    officeSystemId = tokenGenerationMetadata.OfficeSystemIdentifier,
                    firstName = tokenGenerationMetadata.PatientFirstName,
                    lastName = tokenGenerationMetadata.PatientLastName,
                    dob = tokenGenerationMetadata.PatientBirthDate.HasValue ?  tokenGenerationMetadata.PatientBirthDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : String.Empty,
                    version = (int)TeleHearTokenGenerationVersion.GoogleFirebase,
                    audiologistId = CurrentUser.Audiologist.AudiologistID,
                    noahEsUserId = tokenGenerationMetadata.NoahEsUserId
                });
            } 
            else
            {
                // With no metadata the request body is empty rather than "{}".
                postData = String.Empty;
            }
            
			// Sent with the cloud-core token whether or not metadata was supplied.
			var replyData = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetAudiologistTokenEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);
			if (httpStatusCode == HttpStatusCode.OK)
			{
				// The anonymous template tells Json.NET to read only a Token string from the
				// reply.
				var anonymousObject = new { Token = "" };
				var replyObj = JsonConvert.DeserializeAnonymousType(replyData, anonymousObject);
				token = replyObj.Token;
			}

			return token;
        }

        /// <summary>
        /// Unzips a gzip byte array and decodes the result as UTF-8. It is used for converter
        /// replies and for stored next-gen serializations.
        /// </summary>
        private static String Decompress(byte[] gzip)
        {
            using (GZipStream stream = new GZipStream(new MemoryStream(gzip),
                                                      CompressionMode.Decompress))
            {
                // A fixed 4096-byte buffer is reused for every read, so memory use does not depend
                // on the compressed size.
                const int size = 4096;
                byte[] buffer = new byte[size];
                using (MemoryStream memory = new MemoryStream())
                {
                    int count = 0;
                    do
                    {
                        // Read may return fewer bytes than asked for, so the loop runs until it
                        // returns 0. Each chunk is at most 4096 bytes.
                        count = stream.Read(buffer, 0, size);
                        if (count > 0)
                        {
                            memory.Write(buffer, 0, count);
                        }
                    }
                    while (count > 0);
                    // Decompressed bytes are decoded as UTF-8, matching how Compress encodes them.
                    return Encoding.UTF8.GetString(memory.ToArray());
                }
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and gzips it. Both conversion calls send their payload this
        /// way.
        /// </summary>
        private byte[] Compress(string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);
            using (var output = new MemoryStream())
            {
                // leaveOpen is true so that disposing the gzip stream writes the gzip footer
                // without closing output. That way output.ToArray() below returns a complete
                // stream.
                using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    gzip.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// Looks up a patient by office-system identifier within the current user's organization,
        /// whose ID is read from the current user.
        /// </summary>
        public ConnectedPatientExtendedInfo GetPatientInfoFromOfficeSystemIdentifier(IEnumerable<string> patientIDs, string officeSystemIdentifier, string officeSystemType, out HttpStatusCode httpStatus)
        { 
           // patientIDs is copied to an array so that it is serialized as a JSON array, whatever
           // the sequence type is.
           var postData = JsonConvert.SerializeObject(new
            {
                ids = patientIDs.ToArray(),
                officeSystemId = officeSystemIdentifier,
                officeSystem = officeSystemType,
                orgId = _currentUser.OrganizationId
        });
            var result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetPatientByOfficeSystemPatientIdentifierEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatus);
            if (httpStatus != HttpStatusCode.OK)
            {
                return null;
            }

            return this.ParseGetPatientInfoFromOfficeSystemIdentifier(result);

        }


        private ConnectedPatientExtendedInfo ParseGetPatientInfoFromOfficeSystemIdentifier(string jsonString)
        {
            var parsedAsJSON = JObject.Parse(jsonString);
            // The object is parsed twice, and the second pass maps it onto the response shape.
            // Only patientId, officeSystem and deviceInfo are used; appBrand is dropped.
            GetExtendedPatientInfoForPatientsResponse response = JsonConvert.DeserializeObject<GetExtendedPatientInfoForPatientsResponse>(parsedAsJSON.ToString());
            // The reply is treated as one patient object, even though several IDs may be sent.
            return new ConnectedPatientExtendedInfo(response.patientId, response.officeSystem, response.deviceInfo);
 

        }


        /// <summary>
        /// officeSystemType is not put in the body; only the identifier and the data version are
        /// sent.
        /// </summary>
        public GeneratedRemoteProgrammingCode GetRemoteProgrammingCodeFromOfficeSystemIdentifier(string officeSystemIdentifier, string officeSystemType, out HttpStatusCode httpStatus)
        {
            var postData = JsonConvert.SerializeObject(new
            {
                officeSystemId = officeSystemIdentifier,
                dataVersion = (int)TeleHearTokenGenerationVersion.GoogleFirebase
            });
            var result = this.PerformHttpPostRequestWithJsonAndAuthorizationHeader(this._cloudCoreApiGetRemoteProgrammingCodeByOfficeSystemPatientIdentifierEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatus);
            if (httpStatus != HttpStatusCode.OK)
            {
                return null;
            }

            return this.ParseGetRemoteProgrammingCodeFromOfficeSystemIdentifier(result);
        }
        /// <summary>
        /// Maps the reply's code and data fields onto GeneratedRemoteProgrammingCode.
        /// </summary>
        private GeneratedRemoteProgrammingCode ParseGetRemoteProgrammingCodeFromOfficeSystemIdentifier(string jsonString)
        {
            var parsedAsJSON = JObject.Parse(jsonString);
            var response = JsonConvert.DeserializeObject<GetRemoteProgrammingCodeFromOfficeSystemIdentifierResponse>(parsedAsJSON.ToString());

            // The code and its metadata are passed on as the server sent them.
            return new GeneratedRemoteProgrammingCode(response.code, response.data);
        }

        /// <summary>
        /// Sends a batch of changesets for one session. changesets must not be empty, because
        /// patientId and sessionId are read from the first element, and every changeset is taken to
        /// share them.
        /// </summary>
        public bool ProcessUpdateForRealTimeRemoteProgrammingSession(IEnumerable<ISynchronousRemoteProgrammingChange> changesets, out HttpStatusCode httpStatusCode)
        {
            // The sequence is enumerated more than once here and below, so a lazy sequence is
            // evaluated again each time.
            var inputChangesets = new List<ProcessUpdateForRealTimeRemoteProgrammingSessionChangesetInput>(changesets.Count());
            foreach (var changeset in changesets)
            {
                // Each changeset's sequence number is passed on unchanged; the order of the list
                // sent follows the order of the input.
                var inputChangeset = new ProcessUpdateForRealTimeRemoteProgrammingSessionChangesetInput { type = changeset.Type, payload = changeset.Payload, sequenceNo = changeset.SequenceNumber };
                inputChangesets.Add(inputChangeset);
            }

            var postData = JsonConvert.SerializeObject(new
            {
                patientId = changesets.First().PatientId,
                sessionId = changesets.First().SessionId,
                changesets = inputChangesets.ToArray(),
            });

            PerformHttpPostRequestWithJsonAndAuthorizationHeader(_cloudCoreApiProcessUpdateForRealTimeRemoteProgrammingSessionEndpoint, postData, _currentUser.CloudCoreAuthenticationToken, out httpStatusCode);

            return httpStatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Posts the audiologist and patient IDs and returns the access keys from an OK reply. Any
        /// other status gives null.
        /// </summary>
        public RealTimeRemoteProgrammingAccessKeys GetRealTimeRemoteProgrammingAccessKeys(string audiologistId, string patientId, out HttpStatusCode httpStatusCode)
        {
            var postData = JsonConvert.SerializeObject(new
            {
                audiologistId = audiologistId,
                patientId = patientId
            });

            string result = PerformHttpPostRequestWithJsonAndAuthorizationHeader(_cloudCoreApiGetRealTimeRemoteProgrammingAccessKeysEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);

            if (httpStatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            return this.ParseGetRealTimeRemoteProgrammingAccessKeys(result);
        }

        private RealTimeRemoteProgrammingAccessKeys ParseGetRealTimeRemoteProgrammingAccessKeys(string result)
        {
            // This parse only checks that the body is valid JSON and throws if it is not.
            JObject.Parse(result);
            var parsedResult = JsonConvert.DeserializeObject<RealTimeRemoteProgrammingAccessKeys>(result);
            return parsedResult;
        }


        /// <summary>
        /// Asks for the connected patients of each listed audiologist and returns them as one entry
        /// per patient, with the audiologists linked to that patient.
        /// </summary>
        public IEnumerable<ConnectedPatientBasicInfo> GetBasicPatientInfoForAudiologists(IEnumerable<string> audiologistIds, out HttpStatusCode httpStatusCode)
        {
            // The IDs are copied to an array so that they are serialized as a JSON array.
            var postData = JsonConvert.SerializeObject(new
            {
                audiologistIds = audiologistIds.ToArray()
            });

            string result = PerformHttpPostRequestWithJsonAndAuthorizationHeader(_cloudCoreApiGetConnectedPatientsForAudiologistsEndpoint, postData, this._currentUser.CloudCoreAuthenticationToken, out httpStatusCode);

            if (httpStatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            return this.ParseGetConnectedPatientsForAudiologists(result);
        }
        private IEnumerable<ConnectedPatientBasicInfo> ParseGetConnectedPatientsForAudiologists(string jsonString)
        {
            var toReturn = new List<ConnectedPatientBasicInfo>();
            // A reply of "null", or one without a response list, gives an empty list here. The
            // result is then empty rather than null.
            var results = JsonConvert.DeserializeObject<GetPatientsListForAudiologistResponse>(jsonString)?.response
                          ?? new List<GetConnectedPatientsForAudiologistsResponse>();

            // This reverses the server's audiologist-to-patients lists into
            // patient-to-audiologists. For example, A1:[P1,P2] and A2:[P2] give P1:[A1] and
            // P2:[A1,A2].
            var distinctPatients = results.SelectMany(x => x.connectedPatients).Distinct().ToList();
            var patientIdToAudiologistIds = new Dictionary<string, List<string>>();

            // Each distinct patient is seeded with an empty list before the audiologist IDs are
            // added.
            foreach (var patient in distinctPatients)
            {
                patientIdToAudiologistIds[patient] = new List<string>();
            }

            foreach (var result in results)
            {
                foreach (var patientId in result.connectedPatients)
                {
                    if (!patientIdToAudiologistIds.ContainsKey(patientId))
                    {
                        patientIdToAudiologistIds[patientId] = new List<string>();
                    }

                    // An audiologist who lists the same patient twice is added twice for that
                    // patient.
                    patientIdToAudiologistIds[patientId].Add(result.audiologistId);
                }
            }

            // Each patient entry becomes one ConnectedPatientBasicInfo with its collected
            // audiologist IDs.
            foreach (KeyValuePair<string, List<string>> kvp in patientIdToAudiologistIds)
            {
                ConnectedPatientBasicInfo info = new ConnectedPatientBasicInfo(kvp.Key, kvp.Value);
                toReturn.Add(info);
            }

            return toReturn;
        }

        /// <summary>
        /// Each PerformHttp* wrapper follows the same pattern: restart the stopwatch, call
        /// FirebaseHttpCommunications, stop it, log method, URL, status and runtime, and return the
        /// result unchanged.
        /// </summary>
        public string PerformHttpPostRequestWithEncodedUrl(string uri, string urlContent, out HttpStatusCode httpStatusCode)
		{
			// One stopwatch is shared by every request method on this instance, so the logged
			// runtimes are only meaningful when calls don't overlap.
			this._httpStopwatch.Restart();
			string data = FirebaseHttpCommunications.PerformHttpPostRequestWithEncodedUrl(uri, urlContent, out httpStatusCode);
			this._httpStopwatch.Stop();
			long runtime = this._httpStopwatch.ElapsedMilliseconds;
			// With an OK status and 120 ms, this writes "PerformHttpPostRequestWithEncodedUrl -
			// URL: <uri> - Status: OK - Runtime: 120". The invariant format keeps the numbers
			// culture-neutral.
			this._log.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {httpStatusCode} - Runtime: {runtime}"));

			return data;
		}

        public string PerformHttpPostRequestWithJson(string uri, string json, out HttpStatusCode httpStatusCode)
        {
            // Passing null headers means no extra headers are sent, so cloud-core endpoints that
            // need authorization should use the authorized variant instead.
            return this.PerformHttpPostRequestWithJson(uri, json, null, out httpStatusCode);
        }

        /// <summary>
        /// The plain-JSON wrappers and the conversion calls send no token, but every cloud-core
        /// call in this class goes through this overload with the current user's token.
        /// </summary>
        public string PerformHttpPostRequestWithJsonAndAuthorizationHeader(String uri, string json, string authorizationToken, out HttpStatusCode httpStatusCode)
        {
            this._httpStopwatch.Restart();
            var data = FirebaseHttpCommunications.PerformHttpPostRequestWithJsonAndAuthorizationHeader(uri, json, authorizationToken, out httpStatusCode);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            this._log.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {httpStatusCode} - Runtime: {runtime}"));
            return data;
        }

        /// <summary>
        /// The headers are passed through as given, and null is allowed here, which the
        /// two-argument overload relies on.
        /// </summary>
        public string PerformHttpPostRequestWithJson(string uri, string json, IEnumerable<KeyValuePair<string, string>> headers, out HttpStatusCode httpStatusCode)
        {
            this._httpStopwatch.Restart();
            var data = FirebaseHttpCommunications.PerformHttpPostRequestWithJson(uri, json, headers, out httpStatusCode);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            // The logger is null-checked here but not in some other wrappers, which is why _log
            // must be set before those are used.
            this._log?.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {httpStatusCode} - Runtime: {runtime}"));
            return data;
        }

        /// <summary>
        /// Same timing and logging as the other wrappers, with the helper's errors-returned variant
        /// doing the request.
        /// </summary>
        public string PerformHttpPostRequestWithJsonWithErrorsReturned(string uri, string json, IEnumerable<KeyValuePair<string, string>> headers, out HttpStatusCode httpStatusCode)
        {
            this._httpStopwatch.Restart();
            var data = FirebaseHttpCommunications.PerformHttpPostRequestWithJsonWithErrorsReturned(uri, json, headers, out httpStatusCode);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            this._log?.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {httpStatusCode} - Runtime: {runtime}"));
            return data;
        }

        /// <summary>
        /// Same as the POST variant above but sends a PUT. The status still comes back through
        /// httpStatusCode.
        /// </summary>
        public string PerformHttpPutRequestWithJsonWithErrorsReturned(string uri, string json, IEnumerable<KeyValuePair<string, string>> headers, out HttpStatusCode httpStatusCode)
        {
            this._httpStopwatch.Restart();
            var data = FirebaseHttpCommunications.PerformHttpPutRequestWithJsonWithErrorsReturned(uri, json, headers, out httpStatusCode);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            this._log.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {httpStatusCode} - Runtime: {runtime}"));
            return data;
        }

        /// <summary>
        /// The stopwatch is stopped after the awaited call resumes. ConfigureAwait(false) lets that
        /// continuation run off the caller's context.
        /// </summary>
        public async Task<StringHttpResponse> PerformHttpGetRequestWithErrorsReturnedAsync(string uri)
        {
            this._httpStopwatch.Restart();
            var response = await FirebaseHttpCommunications.PerformHttpGetRequestAsync(uri).ConfigureAwait(continueOnCapturedContext: false);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            this._log.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {response.HttpStatusCode} - Runtime: {runtime}"));
            return response;
        }

        /// <summary>
        /// The helper returns a StringHttpResponse directly here, so this wrapper completes the
        /// request before stopping the stopwatch.
        /// </summary>
        public StringHttpResponse PerformHttpGetRequestWithAuthorizationHeader(string uri, string authorizationToken)
        {
            this._httpStopwatch.Restart();
            var response = FirebaseHttpCommunications.PerformHttpGetRequestWithAuthorizationHeaderAsync(uri, authorizationToken);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            this._log.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {response.HttpStatusCode} - Runtime: {runtime}"));
            return response;
        }

        /// <summary>
        /// Async POST wrapper. It returns the full StringHttpResponse instead of an out status
        /// code.
        /// </summary>
        public async Task<StringHttpResponse> PerformHttpPostRequestWithJsonWithErrorsReturnedAsync(string uri, string json)
        {
            this._httpStopwatch.Restart();
            var response = await FirebaseHttpCommunications.PerformHttpPostRequestWithJsonWithErrorsReturnedAsync(uri, json).ConfigureAwait(continueOnCapturedContext: false);
            this._httpStopwatch.Stop();
            var runtime = this._httpStopwatch.ElapsedMilliseconds;
            this._log.Info(FormattableString.Invariant($"{MethodBase.GetCurrentMethod()?.Name} - URL: {uri} - Status: {response.HttpStatusCode} - Runtime: {runtime}"));
            return response;
        }

        public virtual bool SetAudiologistEmailNotificationLanguage(string audiologistID, string language, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        public virtual ChangePasswordForUserResponse ChangePasswordForUser(string emailAddress, string oldPassword, string newPassword, out HttpStatusCode httpStatusCode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Posts the feature's API name and reads a plain boolean reply. It is virtual so that a
        /// derived provider can source flags differently.
        /// </summary>
        public virtual bool GetTeleHearFeatureFlag(TeleHearFeature feature)
        {
            // ToApiArgument supplies the string the server uses for this feature.
            var postData = JsonConvert.SerializeObject(new
            {
                featureCheckName = feature.ToApiArgument()
            });

            // This call carries no authorization header, so the flag can be read before sign-in.
            string result = this.PerformHttpPostRequestWithJson(this._cloudCoreApiTeleHearFeatureFlagEndpoint, postData, out HttpStatusCode httpStatusCode);

            if (httpStatusCode != HttpStatusCode.OK)
            {
                // Any failed call reads as the feature being off.
                return false;
            }

            return this.ParseFeatureFlagResponse(result);
        }


        /// <summary>
        /// Parses the raw body with Boolean.TryParse. A failed parse leaves parsedResult false.
        /// </summary>
        private bool ParseFeatureFlagResponse(string response)
        {
            bool parsedResult = false;
            // Only a body that Boolean.TryParse accepts as true, such as "true" in any case, turns
            // the feature on. Anything else, including a JSON-quoted "\"true\"", gives false.
            Boolean.TryParse(response, out parsedResult);
            return parsedResult;
        }

    }
}
