namespace Zenrovio.Hia.Cloud.Data
{
    /// <summary>
    /// Enumerated mappings for errors passed back by the User/Change Password RestAPI call
    /// </summary>
    public enum PasswordChangeError
    {
        /// <summary>
        /// None means success, while CommunicationsError covers transport failures rather than a
        /// rejected password.
        /// </summary>
        None,
        InvalidCredentials,
        NewPasswordNotSecure,
        NewPasswordRecentlyUsed,
        CommunicationsError
    };

    /// <summary>
    /// Mappings for the three available patient satisfaction ratings
    /// </summary>
    public enum PatientSatisfactionRating
    {
        /// <summary>
        /// NotRated is zero, so a default or unset value reads as not rated instead of a real
        /// rating.
        /// </summary>
        NotRated = 0,
        VeryUnsatisfied = 1,
        Unsatisfied = 2,
        Satisfied = 3
    };

    /// <summary>
    /// Mappings for the three available patient satisfaction secondary ratings
    /// </summary>
    public enum PatientSatisfactionRatingSecondary
    {
        NotRated = 0,
        Worse = 1,
        Same = 2,
        Better = 3,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        Sound = 4,
        Hearing = 5,
        GeneralComfort = 6,
        Volume = 7,
        Restriction = 8,
        Stability = 9
    };




    /// <summary>
    /// Numbering starts at 1, so a default value of zero matches none of the named statuses.
    /// </summary>
    public enum RemoteProgrammingRequestStatus { New = 1, ChangesSent, PatientReviewing, Complete,
        Pending, ReceivedByHA, ProviderApproved, ProviderSkipped, ProgrammingComplete, Completed,
        UpdatedPendingPatient, PatientReturnedToOffice, HearingAidModified, HearingAidReplaced };

    /// <summary>
    /// Unlike the neighbouring enums, this one starts at zero, so a default value reads as NotSent.
    /// </summary>
    public enum RemoteProgrammingRequestGlobalUpdateStatus { NotSent, Sent, Accepted, Rejected,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Completed = 4
    };

    public enum RemoteProgrammingRequestMemoryUpdateStatus { Sent = 1, Accepted, Rejected,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Completed = 4
    };

    /// <summary>
    /// The gap between Unknown at -1 and Pass at 1 leaves zero unnamed.
    /// </summary>
    public enum RemoteProgrammingRequestSelfCheckStatus { Unknown = -1, Pass = 1, Warning, Fail };

    public enum RefreshAuthenticationResponse
    {
        OK,
        InvalidRefreshToken,
        PasswordExpired,
        CommunicationsError
    }

    public enum PasswordResetResponse
    {
        OK,
        EmailNotFound,
        OtherError,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        NotSentNotLoggedOut,
        NotSentOffline
    }

    public enum TeleHearFeature
    {
        OfficeSystemAssociationLink
    }
}
