using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    /// <summary>
    /// Calls with a session token act for that user. The TechSupport methods,
    /// UpdateUserPasswordByUsername, SetShowCloudDialog and GetMostRecentUsername take no token.
    /// </summary>
    public interface IPatientBaseUserManagement
    {
        /// <summary>
        /// Add a new user to the database
        /// </summary>
        /// <param name="sessionToken">SessionToken for the requesting user</param>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <param name="firstName">The user's first name.</param>
        /// <param name="lastName">The user's last name.</param>
        /// <param name="role">The application role for the new user.</param>
        /// <returns>The <see cref="IPatientBaseUser"/> object for the newly created user.</returns>
        IPatientBaseUser AddUser(Guid sessionToken, string username, string password, string firstName, string lastName, int role);
        /// <summary>
        /// role is an int here but a PatientBaseRole on IUserConflictData.
        /// </summary>
        IPatientBaseUser UpdateUser(Guid sessionToken, Guid userId, string username, string firstName, string lastName, int role, bool active);
        bool IsUsernameAvailable(Guid sessionToken, string username);

        List<IPatientBaseUser> GetUserList(Guid sessionToken);
        List<IPatientBaseUser> TechSupportGetUserList();

        IPatientBaseUser GetUserData(Guid sessionToken, Guid userId);
        void UpdateUserPassword(Guid sessionToken, Guid userId, string oldPassword, string newPassword);
        void UpdateUserPasswordByUsername(string username, string oldPassword, string newPassword);
        void TechSupportUpdateUserPassword(Guid userId, string username, string newPassword);
        /// <summary>
        /// Unlike UpdateUserPassword, this call takes no old password.
        /// </summary>
        void ResetUserPassword(Guid sessionToken, Guid userId, string newPassword);
        bool IsPasswordValidForUser(Guid sessionToken, Guid userId, string password);
        IFittingPreference GetUserPreferences(Guid sessionToken, string moduleId);

        void SaveUserPreferences(Guid sessionToken, string moduleId, string blobData);
        void AcceptEulaForUser(Guid sessionToken, Guid userId);

        void SetShowCloudDialog(bool show);
        string GetMostRecentUsername();
    }
}
