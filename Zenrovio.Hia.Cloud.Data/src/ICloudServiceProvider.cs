/*
 * Defines a cloud service contract: it holds the current user and exposes authentication,
 * password, audiologist, patient, hearing aid data and remote programming calls, plus portal URLs
 * and environment details. Most synchronous calls return a domain result and report the raw HTTP
 * status through an out parameter, so callers can tell a service-level refusal from a transport
 * failure. The single sign-on calls are Task-based and have no status parameter.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Interface for cloud service provider handling the authentication and currently authenticated user
    /// </summary>
    public interface ICloudServiceProvider
    {
        ICloudUser CurrentUser { get; }

        string AuthenticationProviderDescriptor { get; }

        void SetCurrentUser(ICloudUser user);

        void ClearCurrentUser();

        /// <summary>
        /// There is no token argument, so the refresh works from state the provider already holds.
        /// The enum result separates an invalid refresh token, an expired password and a
        /// communications failure.
        /// </summary>
        RefreshAuthenticationResponse RefreshAuthentication(out HttpStatusCode httpStatusCode);


        /// <summary>
        /// The nullable result adds a third case beside verified and unverified. Callers must treat
        /// null differently from false.
        /// </summary>
        bool? CheckIfEmailAddressIsVerifiedForUser(ICloudUser cloudUser);

        /// <summary>
        /// This is one of three routes that yield AuthenticateUserResponse: refresh token, signing
        /// in an already authenticated user, and email with password.
        /// </summary>
        AuthenticateUserResponse AuthenticateWithRefreshToken(string refreshToken, out HttpStatusCode httpStatusCode);

        AuthenticateUserResponse SignInAuthenticatedUser(string refreshToken, out HttpStatusCode httpStatusCode);

        AuthenticateUserResponse AuthenticateUserWithEmailAndPassword(string email, string password, out HttpStatusCode httpstatusCode);


        void SignOut();

        ChangePasswordForUserResponse ChangePasswordForUser(string emailAddress, string oldPassword, string newPassword, out HttpStatusCode httpStatusCode);

        bool SetAudiologistEmailNotificationLanguage(string audiologistID, string language, out HttpStatusCode httpStatusCode);

        PasswordResetResponse SendPasswordResetEmail(string emailAddress, string languageCode, out HttpStatusCode httpStatusCode);

        string GetAudiologistToken(CloudTokenGenerationOfficeSystemMetadata tokenGenerationMetadata, out HttpStatusCode httpStatusCode);

        IEnumerable<ICloudHearingAidData> GetHearingAidDataForPatient(string patientID, IEnumerable<string> serialNumbers, out HttpStatusCode httpStatusCode);

        /// <summary>
        /// The method returns nothing, so the out HTTP status is the only sign of whether the
        /// serializations were added.
        /// </summary>
        void AddCurrentGenAndNextGenSerializations(IEnumerable<ICloudHearingAidData> aidsData, string inspireVersion, bool isCloudFitting, out HttpStatusCode httpStatusCode);

        IEnumerable<ICloudAudiologist> GetAudiologistsThisUserHasAccessToAsAdmin(string organizationID, out HttpStatusCode httpStatusCode);

        ICloudAudiologist GetAudiologist(string audiologistID, out HttpStatusCode httpStatusCode);

        ICloudRemoteProgrammingRequest GetRemoteProgrammingRequest(string patientID, string requestID, string audiologistID, out HttpStatusCode httpStatusCode);

        /// <summary>
        /// This is the only remote lookup here without an out HTTP status, so its caller cannot see
        /// the transport result.
        /// </summary>
        NoahESPatientData GetNoahEsPatientWithLegacyPatientId(string legacyPatientId);

        IEnumerable<string> GetPatientIdentifiersForSerialNumber(string serialNumber, out HttpStatusCode httpStatusCode);

        CloudGetPatientDemographicResults GetPatientDemographics(IEnumerable<string> patientIdentifiers, out HttpStatusCode httpStatusCode);

        /// <summary>
        /// Both the bool and the out status need checking. A false result can come with a
        /// successful HTTP code.
        /// </summary>
        bool ProcessUpdateForRemoteProgrammingRequest(ConvertedNextGenFootprints nextGenFootprints, string notificationText, ICloudRemoteProgrammingRequest request, out HttpStatusCode httpStatusCode);

        bool ProcessCustomMemoryUpdatesForLiveFitting(string patientID, Dictionary<ICloudCustomMemory, string> customMemoriesAndFootprints, out HttpStatusCode httpStatusCode);

        /// <summary>
        /// The result type is the ConvertedNextGenFootprints that
        /// ProcessUpdateForRemoteProgrammingRequest takes. Conversion therefore runs before sending
        /// a request update.
        /// </summary>
        ConvertedNextGenFootprints ConvertCurrentGenParametersToNextGenFootprints(Dictionary<ICloudProfessionalMemory, CloudParameterFootprint> professionalMemoryFootprints, Dictionary<ICloudCustomMemory, CloudParameterFootprint> customMemoryFootprints, Dictionary<string, List<Tuple<string, CloudParameterFootprint>>> globalParameterFootprints, Dictionary<string, List<Tuple<string, string>>> fittingMdaFootprints, string firmwareConfig, out HttpStatusCode httpStatusCode);

        /// <summary>
        /// The changesets carry their own session, patient and sequence number, so no separate
        /// session argument is passed.
        /// </summary>
        bool ProcessUpdateForRealTimeRemoteProgrammingSession(IEnumerable<ISynchronousRemoteProgrammingChange> changesets, out HttpStatusCode httpStatusCode);

        RealTimeRemoteProgrammingAccessKeys GetRealTimeRemoteProgrammingAccessKeys(string audiologistId, string patientId, out HttpStatusCode httpStatusCode);
        IEnumerable<ConnectedPatientBasicInfo> GetBasicPatientInfoForAudiologists(IEnumerable<string> audiologistIds, out HttpStatusCode httpStatusCode);
        ConnectedPatientExtendedInfo GetPatientInfoFromOfficeSystemIdentifier(IEnumerable<string> patientIDs, string officeSystemIdentifier, string officeSystemType, out HttpStatusCode httpStatus);
        GeneratedRemoteProgrammingCode GetRemoteProgrammingCodeFromOfficeSystemIdentifier(string officeSystemIdentifier, string officeSystemType, out HttpStatusCode httpStatus);

        /// <summary>
        /// These Task-returning methods report their outcome only through their result types, since
        /// C# async methods cannot declare out parameters.
        /// </summary>
        Task<AuthenticateUserResponse> GetAudiologistTokenWithHimsaSsoTokenAsync(string himsaSsoAuthenticationToken, string himsaRefreshToken);

        Task<AuthenticateUserResponse> GetAudiologistTokenWithHimsaSsoAsync(string loginResponseId);

        Task<HimsaAppConnectionResponse> GetNoahEsAppConnectionStatusAsync(string orgId, string authToken);

        GeneratedRemoteProgrammingCode GetInviteCodeFromNoahEsUserId(string authenticationToken);

        /// <summary>
        /// Both arguments default to null, so callers may omit either one.
        /// </summary>
        Task<AuthenticateUserResponse> RefreshHimsaAuthenticationAsync(string refreshToken = null, string email = null);

        /// <summary>
        /// The sign-in URL depends on the supplied port number.
        /// </summary>
        string GetHimsaSignInUrl(int port);

        string GetHimsaSignOutUrl();

        string GetNoahEsPortalUrl();
        string WebAdministrationUrl { get; }
        string WebAdministrationUrlRoot { get; }
        string MetricsUrl { get; }
        string TeleHearPortalUrl { get; }
        /// <summary>
        /// This is the only property in the interface with a setter, so callers can change the
        /// region after the provider is created.
        /// </summary>
        string NoahEsPortalRegion { get; set; }
        /// <summary>
        /// Both identifiers are optional and default to null.
        /// </summary>
        string GetHimsaAuthenticatedTelehearPortalUrl(string enrolledPatientId = null, string AudiologistId = null);
        DatabaseEnvironment DatabaseEnvironment { get; }
        string DatabaseID { get; }
        /// <summary>
        /// TeleHearFeature currently has a single member, OfficeSystemAssociationLink.
        /// </summary>
        bool GetTeleHearFeatureFlag(TeleHearFeature feature);
    }
}
