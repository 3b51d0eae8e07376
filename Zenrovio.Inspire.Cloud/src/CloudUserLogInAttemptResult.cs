/*
 * Lists the possible outcomes of a cloud user log-in attempt as a plain enum with implicit values,
 * so each member's number follows its position.
 */
namespace Zenrovio.Inspire.Cloud
{
    public enum CloudUserLogInAttemptResult
    {
        /// <summary>
        /// Being first, this member is 0, which is what a default or uninitialised value of the
        /// enum reads as.
        /// </summary>
        CloudUserNotAuthenticated,
        GettingAudiologistDetailsFailed,
        GettingAudiologistsForOrganizationFailed,
        UnexpectedError,
        /// <summary>
        /// Success sits fifth, with value 4; adding or reordering members above it shifts its
        /// number and that of every later member.
        /// </summary>
        CloudUserLogInAttemptSuccessful,
        EmailNotVerified,
        GettingAudiologistsFromGroupsCurrentUserHasAccessToFailed,
        TooManyLoginAttempts,
        PasswordExpired,
        NoRefreshToken,
        PasswordChangeRequired,
        AuthenticationTimeout,
        HimsaSignOnCancelled,
        NoahMigrationCompleted,
        NoahMigrationInProgress,
        NoahMigrationInProgressAdmin,
        UserNotConnectedToTelehear,
        HimsaSsoMissingTelehearPermissions,
        HimsaSsoAdminMissingTelehearPermissions,
        HimsaUserInAnotherOrg,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        BackofficeRequireHimsaConfig,
        EmailMissingOrInvalid,
        HimsaUsernameNotSet,
        NeedToAcceptTelririaTermsAndConditions,
        NeedToAcceptTermsAndConditions,
        NoHimsaPermissions,
        NoTeleHearPermissions,
        SubscriptionExpired,
        TeleHearPendingCloudAidMatch,
        UserCancelled,
        UserNotFound,
        WrongPassword
    }
}
