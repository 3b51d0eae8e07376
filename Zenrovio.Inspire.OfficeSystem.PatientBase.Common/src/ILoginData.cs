using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The outcome of a log-in to the patient database.
    /// </summary>
    public interface ILoginData
    {
        Guid UserId { get; set; }

        /// <summary>
        /// Token of the session the log-in opened; Guid.Empty when it failed.
        /// </summary>
        Guid SessionToken { get; set; }

        PatientBaseRole Role { get; set; }

        /// <summary>
        /// Whether the user name and password were accepted.
        /// </summary>
        bool LoginResult { get; set; }

        bool EulaSigned { get; set; }

        bool ShowCloudDialog { get; set; }

        Guid DatabaseId { get; set; }
    }
}
