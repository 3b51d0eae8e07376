// Stand-in for the Infralution licensing library, which no registry serves: the licence check stays in force, so no key validates (no licence comes back) and an evaluation monitor reports no evaluation time left.
using System;
using System.IO;

namespace Infralution.Licensing
{
    /// <summary>A licence read from a validated key.</summary>
    public class EncryptedLicense
    {
        internal EncryptedLicense(string licenseKey, string productInfo)
        {
            LicenseKey = licenseKey;
            ProductInfo = productInfo;
        }

        public string LicenseKey { get; }

        /// <summary>The product data the key carries.</summary>
        public string ProductInfo { get; }
    }

    /// <summary>
    /// Validates encrypted licence keys against the product's key parameters. The means of checking
    /// a key is not part of this stand-in, so no key validates: every validation returns no licence.
    /// </summary>
    public class EncryptedLicenseProvider
    {
        /// <summary>The key parameters set for every provider.</summary>
        private static string _parameters;

        public static void SetParameters(string licenseParameters)
        {
            _parameters = licenseParameters;
        }

        /// <summary>Validates a key against the parameters set with SetParameters: none validates.</summary>
        public EncryptedLicense ValidateLicenseKey(string licenseKey)
        {
            return ValidateLicenseKey(_parameters, licenseKey);
        }

        /// <summary>Validates a key against the given parameters: none validates.</summary>
        public EncryptedLicense ValidateLicenseKey(string licenseParameters, string licenseKey)
        {
            return null;
        }

        /// <summary>Reads the key installed in the licence file and validates it; without a file there is no licence.</summary>
        public EncryptedLicense GetLicense(string licenseFile)
        {
            if (!File.Exists(licenseFile))
            {
                return null;
            }
            return ValidateLicenseKey(File.ReadAllText(licenseFile).Trim());
        }

        /// <summary>Writes a licence's key to the licence file; no licence writes nothing.</summary>
        public void InstallLicense(string licenseFile, EncryptedLicense license)
        {
            if (license != null)
            {
                File.WriteAllText(licenseFile, license.LicenseKey);
            }
        }
    }

    /// <summary>
    /// Keeps a product's evaluation period. No evaluation time is left: the first use counts as the
    /// earliest date, so the days in use are long past any evaluation period.
    /// </summary>
    public class IsolatedStorageEvaluationMonitor
    {
        public IsolatedStorageEvaluationMonitor(string productId)
        {
        }

        public DateTime FirstUseDate
        {
            get { return DateTime.MinValue; }
        }

        public int DaysInUse
        {
            get { return (DateTime.Today - FirstUseDate).Days; }
        }
    }
}
