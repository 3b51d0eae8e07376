using System;

namespace Zenrovio.Inspire.Main.Msi_Support
{
    /// <summary>
    /// Exception for the value returned by the msi's install method MsiInstallProduct indicating that the user cancelled the uninstall process
    /// before it could finish.
    /// </summary>
    public class MsiInstallationCancelledException : ApplicationException
    {
        /// <summary>
        /// Lets callers treat a user cancellation separately from a failure, for example by not
        /// reporting it as an error.
        /// </summary>
        public MsiInstallationCancelledException() { }

        public MsiInstallationCancelledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MsiInstallationCancelledException(string message)
            : base(message)
        {
        }
    }
}
