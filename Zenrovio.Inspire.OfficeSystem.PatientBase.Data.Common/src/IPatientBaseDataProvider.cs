/*
 * A single provider interface that joins data access, user management and client management. It
 * adds database availability, login and logout, the last sync result, cloud and machine
 * authorization checks, the company id, the encryption key and the audience locale.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IPatientBaseDataProvider : IPatientBaseDataAccess, IPatientBaseUserManagement, IPatientBaseClientManagement
    {
        bool IsDatabaseAvailable();

        /// <summary>
        /// Login a user with a given username and password
        /// </summary>
        /// <param name="username">Username</param>
        /// <param name="password">Password</param>
        /// <returns>The login data</returns>
        ILoginData Login(string username, string password);

        /// <summary>
        /// Logout takes the same kind of Guid session token that the session-bound management calls
        /// take.
        /// </summary>
        void Logout(Guid sessionToken);

        DateTime? GetLastModifiedDateForDatabase();

        ISyncResult GetLastSyncResult();

        void MarkDatabaseCloudEnabled(bool enabled);

        bool IsMachineAuthorized();

        Guid CompanyId { get; }

        string EncryptionKey { get; }

        void UpdateTargetAudienceLocale(string targetAudience, string locale);
    }
}
