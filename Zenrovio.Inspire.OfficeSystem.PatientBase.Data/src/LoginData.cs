using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// LoginData class. It contains the result of user validation.
    /// </summary>
    public class LoginData : ILoginData
    {
        #region constructor
        /// <summary>
        /// Defaults describe a failed login: empty ids, the SalesAssociate role, no signed EULA,
        /// and the cloud dialog still shown.
        /// </summary>
        public LoginData()
        {
            this.UserId = Guid.Empty;
            this.SessionToken = Guid.Empty;
            this.Role = PatientBaseRole.SalesAssociate;
            this.LoginResult = false;
            this.EulaSigned = false;
            this.ShowCloudDialog = true;
        }
        #endregion

        public Guid UserId { get; set; }

        public Guid SessionToken { get; set; }

        public PatientBaseRole Role { get; set; }

        public bool LoginResult { get; set; }

        public bool EulaSigned { get; set; }

        /// <summary>
        /// Indicates whether the cloud enable dialog should be displayed.
        /// </summary>
        public bool ShowCloudDialog { get; set; }

        /// <summary>
        /// Not set in the constructor, so it stays Guid.Empty until assigned.
        /// </summary>
        public Guid DatabaseId { get; set; }
    }
}
