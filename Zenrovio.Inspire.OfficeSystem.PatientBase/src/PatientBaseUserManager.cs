/*
 * Manages PatientBase user accounts over an IPatientBaseDataProvider, by default
 * SqlPatientBaseDataProvider. Passwords are checked for a minimum length of six and hashed with
 * DataEncryptionService, and only the hash is passed to the provider. Most methods catch session
 * timeouts and data errors and show a UI message through PatientBaseRoot's UIObserver for a
 * timeout or error number 65007. They then fall back to a default result such as Success, false,
 * an empty list or null. The tech-support methods and UpdateUserPasswordByUsername let provider
 * errors reach the caller, except the two numbers mapped in the by-username method.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Sync.Service.Proxy;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System.Linq;

    public class PatientBaseUserManager : IPatientBaseUserManager
    {
        public PatientBaseUserManager() : this(new SqlPatientBaseDataProvider())
        {

        }

        /// <param name="dataProvider">The specific data access impl.</param>
        public PatientBaseUserManager(IPatientBaseDataProvider dataProvider)
        {
            // The provider is held for the object's lifetime and used by every method.
            _dataProvider = dataProvider;
        }

        public UserManagerResult AddUser(Guid sessionToken, string username, string password, string firstName, string lastName, PatientBaseRole role, out IPatientBaseUser newUser)
        {
            // newUser stays null on every early return and after a caught exception.
            newUser = null;

            try
            {
                // Length is checked before hashing; a null password throws NullReferenceException,
                // which these catch blocks don't handle.
                if (!ValidatePassword(password))
                {
                    return UserManagerResult.InvalidPassword;
                }
                var hashedPassword = DataEncryptionService.HashPassword(password);

                // Availability is asked of the provider before the insert; a taken name returns
                // without adding anything.
                if (!_dataProvider.IsUsernameAvailable(sessionToken, username))
                {
                    return UserManagerResult.UserAccountAlreadyExists;
                }

                newUser = _dataProvider.AddUser(sessionToken, username, hashedPassword, firstName, lastName, (int)role);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException exception)
            {
                // Only error 65007 gets a message; other data errors pass silently and the method
                // still returns Success.
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            // Also reached after a caught timeout or data error, so Success here does not by
            // itself mean a user was added; check newUser for null.
            return UserManagerResult.Success;
        }

        public UserManagerResult UpdateUser(Guid sessionToken, Guid userId, string username, string firstName, string lastName, PatientBaseRole role, bool active, out IPatientBaseUser updatedUser)
        {
            updatedUser = null;
            try
            {
                var userData = _dataProvider.GetUserData(sessionToken, userId);

                var userList = _dataProvider.GetUserList(sessionToken);

                // Counts every admin in the list, active or not.
                var numberOfAdmin = userList.Where(u => u.Role == PatientBaseRole.Admin).Count();

                // The two minimum checks apply only when an active user is being deactivated.
                if (userData.Active && !active)
                {
                    // Only active users are counted; a single active user blocks deactivation.
                    if (userList.Count(u => u.Active) <= 1)
                    {
                        return UserManagerResult.UserUpdateFailedMustHaveOneActiveUser;
                    }
                    // Example: with one admin among three active users, deactivating that admin
                    // returns here even though other users stay active.
                    if (userData.Role == PatientBaseRole.Admin && numberOfAdmin == 1)
                    {
                        return UserManagerResult.UserUpdateFailedMustHaveOneActiveAdmin;
                    }
                }

                // Demoting an admin is blocked when at most one admin exists, whether or not the
                // active flag changes.
                if (userData.Role == PatientBaseRole.Admin && role != PatientBaseRole.Admin && numberOfAdmin <= 1)
                {
                    return UserManagerResult.UserUpdateFailedMustHaveOneAdmin;
                }

                // An unchanged username skips the availability lookup, so a user can keep their
                // own name.
                if (userData.Username != username && !_dataProvider.IsUsernameAvailable(sessionToken, username))
                {
                    return UserManagerResult.UserAccountAlreadyExists;
                }

                updatedUser = _dataProvider.UpdateUser(sessionToken, userId, username, firstName, lastName, (int)role, active);

            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException exception)
            {
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }
            // As in AddUser, a caught error still returns Success with updatedUser left null.
            return UserManagerResult.Success;
        }

        public bool IsUsernameAvailable(Guid sessionToken, string username)
        {
            try
            {
                return _dataProvider.IsUsernameAvailable(sessionToken, username);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException exception)
            {
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }
            // A handled error also yields false, the same result as a taken name.
            return false;
        }

        public List<IPatientBaseUser> GetUserList(Guid sessionToken)
        {
            try
            {
                return _dataProvider.GetUserList(sessionToken);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();

            }
            catch (PatientBaseDataException exception)
            {
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            // A handled error yields an empty list rather than null.
            return new List<IPatientBaseUser>();
        }

        public List<IPatientBaseUser> TechSupportGetUserList()
        {
            // No session token and no catch, so provider exceptions reach the caller.
            return _dataProvider.TechSupportGetUserList();
        }

        public IPatientBaseUser GetUserData(Guid sessionToken, Guid userId)
        {
            try
            {
                return _dataProvider.GetUserData(sessionToken, userId);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException exception)
            {
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }
            // A handled error yields null.
            return null;
        }

        public UserManagerResult UpdateUserPassword(Guid sessionToken, Guid userId, string oldPassword, string newPassword)
        {
            try
            {
                if (!ValidatePassword(newPassword))
                {
                    return UserManagerResult.InvalidPassword;
                }
                // Both passwords are hashed up front, and the provider checks the old hash for
                // this user before the update call.
                var hashedOldPassword = DataEncryptionService.HashPassword(oldPassword);
                var hashedNewPassword = DataEncryptionService.HashPassword(newPassword);

                if (!_dataProvider.IsPasswordValidForUser(sessionToken, userId, hashedOldPassword))
                {
                    return UserManagerResult.OriginalPasswordIncorrect;
                }

                _dataProvider.UpdateUserPassword(sessionToken, userId, hashedOldPassword, hashedNewPassword);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException exception)
            {
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }
            return UserManagerResult.Success;
        }

        public UserManagerResult UpdateUserPasswordByUsername(string username, string oldPassword, string newPassword)
        {
            if (!ValidatePassword(newPassword))
            {
                return UserManagerResult.InvalidPassword;
            }
            // Hashing happens outside the try, so only data errors from the provider call are
            // mapped.
            var hashedOldPassword = DataEncryptionService.HashPassword(oldPassword);
            var hashedNewPassword = DataEncryptionService.HashPassword(newPassword);

            try
            {
                _dataProvider.UpdateUserPasswordByUsername(username, hashedOldPassword, hashedNewPassword);
            }
            catch (PatientBaseDataException exception)
            {
                // Error 65004 maps to a wrong old password and 65011 to an inactive user; any
                // other number, including 65007, is rethrown.
                if (exception.Number == 65004)
                {
                    return UserManagerResult.OriginalPasswordIncorrect;
                }
                if (exception.Number == 65011)
                {
                    return UserManagerResult.UserIsInactive;
                }
                else
                {
                    throw;
                }
            }
            return UserManagerResult.Success;
        }

        public UserManagerResult TechSupportUpdateUserPassword(Guid userId, string username, string newPassword)
        {
            if (!ValidatePassword(newPassword))
            {
                return UserManagerResult.InvalidPassword;
            }

            var hashedNewPassword = DataEncryptionService.HashPassword(newPassword);
            // Needs no session token and no old password, and provider errors are not caught.
            _dataProvider.TechSupportUpdateUserPassword(userId, username, hashedNewPassword);

            return UserManagerResult.Success;

        }

        public UserManagerResult ResetUserPassword(Guid sessionToken, Guid userId, string newPassword)
        {
            try
            {
                if (!ValidatePassword(newPassword))
                {
                    return UserManagerResult.InvalidPassword;
                }
                var hashedNewPassword = DataEncryptionService.HashPassword(newPassword);
                // Unlike UpdateUserPassword, the old password is not checked.
                _dataProvider.ResetUserPassword(sessionToken, userId, hashedNewPassword);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                PatientBaseRoot.Instance.UIObserver.ShowSessionTimeOutMessage();

            }
            catch (PatientBaseDataException exception)
            {
                if (exception.Number == 65007)
                {
                    PatientBaseRoot.Instance.UIObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            return UserManagerResult.Success;
        }

        public string GeneratePassword(int passwordLength)
        {
            // passwordLength is passed unchanged to DataEncryptionService.
            return DataEncryptionService.SimpleRandomPassphraseGenerator(passwordLength);
        }

        /// <summary>
        /// Checks cloud for password
        /// </summary>
        public bool CheckUserCredentialsInCloud(string username, string password)
        {
            // Creates a new service client on each call and sends the password as given, not
            // hashed, together with the provider's CompanyId.
            var proxy = new SyncServiceClient();
            return proxy.CheckUserCredentials(_dataProvider.CompanyId, username, password);
        }

        private bool ValidatePassword(string password)
        {
            // Only length counts: six or more characters of any kind pass, so "abcdef" passes and
            // "abc12" fails.
            return password.Length >= 6;
        }

        private readonly IPatientBaseDataProvider _dataProvider;
    }
}
