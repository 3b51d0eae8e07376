namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;
    using Common;

    /// <summary>
    /// Provides the information about the current user of the PatientBase.
    /// </summary>
    /// <!-- PatientBase -->
    public class PatientBaseUser : IPatientBaseUser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatientBaseUser"/> class.
        /// </summary>
        /// <param name="userName">User name.</param>
        public PatientBaseUser(string userName)
        {
            // The user name is kept only in a private property; Username is not set from it.
            Name = userName;
        }

        /// <summary>
        /// Private, so the name given to the constructor is not visible through IPatientBaseUser.
        /// </summary>
        private string Name { get; set; }

        #region IPatientBaseUser Members

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the first.
        /// </summary>
        /// <value>The first.</value>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last.
        /// </summary>
        /// <value>The last.</value>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the role.
        /// </summary>
        /// <value>The role.</value>
        public Common.PatientBaseRole Role { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [eula signed].
        /// </summary>
        /// <value><c>true</c> if [eula signed]; otherwise, <c>false</c>.</value>
        public bool EulaSigned { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PatientBaseUser"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active { get; set; }

        #endregion
    }
}
