#region

using System;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Sync.Service.Proxy;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// Conflict record for one user during sync; the company id is fixed at construction and used
    /// for every username availability check.
    /// </summary>
    public class UserConflictData : UserData, IUserConflictData
    {
        #region Constructors

        public UserConflictData(Guid companyId)
        {
            _companyId = companyId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the remote unique identifier.
        /// </summary>
        /// <value>The remote unique identifier.</value>
        public Guid RemoteId { get; set; }

        /// <summary>
        /// Gets or sets the user conflict reason type.
        /// </summary>
        /// <value>The user conflict reason type.</value>
        public ConflictType ConflictType { get; set; }

        /// <summary>
        /// Gets or sets the user source, local or remote.
        /// </summary>
        /// <value>The user source, local or remote.</value>
        public UserSource UserSource { get; set; }

        /// <summary>
        /// Gets a value indicating whether remove admin.
        /// </summary>
        /// <value><c>true</c> if remove admin; otherwise, <c>false</c>.</value>
        public bool RemoveAdmin
        {
            get
            {
                // True only for the two duplicate-admin conflict types; every other conflict type
                // leaves the admin role alone.
                return ConflictType == ConflictType.Admin ||
                       ConflictType == ConflictType.PasswordAdmin;
            }
        }

        /// <summary>
        /// Gets or sets the new username.
        /// </summary>
        /// <value>The new username.</value>
        /// <exception cref="System.ArgumentException">The username cannot be an empty string.</exception>
        public string NewUsername
        {
            get { return _newUsername; }
            set
            {
                // Null and empty are both rejected here, so a rejected value leaves the previous
                // username (initially empty) in place.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("The username cannot be an empty string.");
                }

                // Each assignment makes a remote service call, so setting this property can fail
                // or block on the network as well as throw ArgumentException.
                if (!IsUsernameAvailable(value))
                {
                    throw new ArgumentException(string.Format("The username {0} is not available.", value));
                }

                _newUsername = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether [is username available] [the specified username].
        /// </summary>
        /// <param name="username">The username.</param>
        /// <returns><c>true</c> if [is username available]; otherwise, <c>false</c>.</returns>
        public bool IsUsernameAvailable(string username)
        {
            // A new service client is created per call and not closed here.
            var proxy = new SyncServiceClient();
            return proxy.IsUsernameAvailable(_companyId, username);
        }

        #endregion

        #region Private Fields

        private readonly Guid _companyId;
        /// <summary>
        /// Starts as empty rather than null, so reading before any successful set yields an empty
        /// string.
        /// </summary>
        private string _newUsername = string.Empty;

        #endregion
    }
}
