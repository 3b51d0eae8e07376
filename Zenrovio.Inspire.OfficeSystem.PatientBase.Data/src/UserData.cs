#region

using System;
using System.Runtime.Serialization;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// Data contract for a user; only members marked DataMember travel over the wire, so a new
    /// property needs the attribute to be serialized.
    /// </summary>
    [DataContract]
    public class UserData : IPatientBaseUser
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        [DataMember]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>The first name.</value>
        [DataMember]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>The last name.</value>
        [DataMember]
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the role.
        /// </summary>
        /// <value>The role.</value>
        [DataMember]
        public PatientBaseRole Role { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the EULA is signed.
        /// </summary>
        /// <value><c>true</c> if the EULA is signed; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool EulaSigned { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UserData"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool Active { get; set; }

        #endregion
    }
}
