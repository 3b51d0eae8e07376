namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The outcome of a user-management operation.
    /// </summary>
    public enum UserManagerResult
    {
        Success,
        /// <summary>
        /// The name the views use for Success.
        /// </summary>
        Succeeded = Success,
        InvalidPassword,
        UserAccountAlreadyExists,
        UserUpdateFailedMustHaveOneActiveUser,
        UserUpdateFailedMustHaveOneActiveAdmin,
        UserUpdateFailedMustHaveOneAdmin,
        OriginalPasswordIncorrect,
        UserIsInactive,
        PasswordAlreadyUsed
    }
}
