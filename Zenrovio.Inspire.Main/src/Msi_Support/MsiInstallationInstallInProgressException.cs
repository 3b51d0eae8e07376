using System;

namespace Zenrovio.Inspire.Main.Msi_Support
{
    /// <summary>
    /// Exception for the value returned by the msi's install method MsiInstallProduct.
    /// </summary>
    public class MsiInstallationInstallInProgressException : ApplicationException
    {
        /// <summary>
        /// Carries the install-in-progress result from MsiInstallProduct so callers can handle it
        /// apart from other installer failures.
        /// </summary>
        public MsiInstallationInstallInProgressException(){}

        public MsiInstallationInstallInProgressException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MsiInstallationInstallInProgressException(string message)
            : base(message)
        {
        }

    }
}
