/*
 * Holds the single renewal license and evaluation monitor for the application and answers date
 * questions from them. InitializeEvaluationMonitor must run first, because RenewalDate,
 * IsInGracePeriod and the properties built on them read _monitor, which stays null until then.
 * When renewal is enabled, that call sets the provider parameters, migrates the old license file
 * to the new path and loads whatever license is installed there. IsValidRenewalCode checks a code
 * without installing it and records the reason in WhyInvalid. Setting RenewalCode normalizes,
 * validates and installs the code, then replaces the cached license. With no license loaded, the
 * renewal date falls back to 30 days after the monitor's first use.
 */
using Infralution.Licensing;
using Licensing.ProductInfoDataFormatting;
using Zenrovio.Inspire.Framework.UserPreferences;
using System;
using System.IO;
using System.Windows.Forms;
using Zenrovio.Hia.Cloud.Data;

namespace Zenrovio.Inspire.GlobalViews.WPF.RenewalCode
{
    /// <summary>
    /// This class is used to validate and set the renewal code in Inspire.
    /// </summary>
    public sealed class RenewalCodeManager
    {
        #region Singleton
        /// <summary>
        /// Lock object guarding the lazy creation of the single instance.
        /// </summary>
        private static readonly object padlock = new object();
        private static RenewalCodeManager instance = null;

        public static RenewalCodeManager Instance
        {
            get
            {
                // The lock is taken on every read, so two threads cannot both see null and build
                // two managers.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new RenewalCodeManager();
                    }
                    return instance;
                }
            }
        }
        #endregion

        /// <summary>
        /// File the license is loaded from at start-up and installed to when a new code is set.
        /// </summary>
        private string LicenseFilePath { get; } = Path.Combine(Framework.GlobalResources.AppSettings.CommonApplicationDataDirectory, "InspireLicense.lic");

        /// <summary>
        /// Migration source; its contents are moved to LicenseFilePath before the license is
        /// loaded.
        /// </summary>
        private string OldLicenseFilePath { get; } = Path.Combine(Framework.GlobalResources.AppSettings.CommonApplicationDataDirectory, "Inspire.lic");
        private const string OldRenewalCodeFileName = "Inspire.lic";
        private const string NewRenewalCodeFileName = "InspireLicense.lic";


        private readonly EncryptedLicenseProvider _provider = new EncryptedLicenseProvider();
        /// <summary>
        /// Null until InitializeEvaluationMonitor runs; RenewalDate and IsInGracePeriod dereference
        /// it.
        /// </summary>
        private IsolatedStorageEvaluationMonitor _monitor;
        /// <summary>
        /// Null when no license is loaded; HasLicense, RenewalCode and RenewalDate all branch on
        /// this.
        /// </summary>
        private RenewalLicense _license;
        /// <summary>
        /// Passed to the provider globally through SetParameters and also directly to
        /// ValidateLicenseKey in IsValidRenewalCode.
        /// </summary>
        private const string LICENSE_PARAMETERS =
            "<EncryptedLicenseParameters><ProductName>Renewal</ProductName><RSAKeyValue><Modulus>LICENSE_MODULUS_PLACEHOLDER</Modulus><Exponent>AQAB</Exponent></RSAKeyValue><DesignSignature>DESIGN_SIGNATURE_PLACEHOLDER</DesignSignature><RuntimeSignature>RUNTIME_SIGNATURE_PLACEHOLDER</RuntimeSignature><KeyStrength>2</KeyStrength></EncryptedLicenseParameters>";
        private RenewalCodeManager() { }

        public void InitializeEvaluationMonitor(bool contractRenewalEnabled)
        {
            // The disabled branch loads no license, so on a first call _license stays null and the
            // dates come from a monitor named "DISABLED".
            if (contractRenewalEnabled)
            {
                _monitor = new IsolatedStorageEvaluationMonitor("EvaluationMonitor");
                EncryptedLicenseProvider.SetParameters(LICENSE_PARAMETERS);
                // Migration runs before GetLicense so a license still stored under the old name is
                // found at the new path.
                Framework.GlobalResources.AppSettings.MigrateFileAndSetPermissions(OldLicenseFilePath, LicenseFilePath);
                // A missing license yields null here, which CreateRenewalLicense passes through
                // unchanged.
                _license = CreateRenewalLicense(_provider.GetLicense(LicenseFilePath));
            }
            else
            {
                _monitor = new IsolatedStorageEvaluationMonitor("DISABLED");
            }
        }

        public string RenewalCode
        {
            get
            {
                // Empty string, not null, when no license has been loaded or installed.
                if (_license == null)
                {
                    return string.Empty;
                }
                return _license.LicenseKey;
            }
            set
            {
                // Normalize the string
                NormalizeRenewalString(ref value);

                // This overload relies on the parameters set through SetParameters in
                // InitializeEvaluationMonitor; IsValidRenewalCode passes them explicitly instead.
                EncryptedLicense license = _provider.ValidateLicenseKey(value);
                _provider.InstallLicense(LicenseFilePath, license);

                // Adjusts the installed file's permissions after every install, matching what the
                // migration step does for the migrated file.
                Framework.GlobalResources.AppSettings.SetFilePermissionsToEveryone(LicenseFilePath);

                // Replacing the cached license makes HasLicense, RenewalDate and DaysRemaining
                // reflect the new code at once.
                _license = CreateRenewalLicense(license);
            }
        }

        /// <summary>
        /// Checks run in order (decodes, matches the account, not expired), and the first failure
        /// sets WhyInvalid; the code is neither normalized nor installed here.
        /// </summary>
        public bool IsValidRenewalCode( string code, string account )
        {
            bool isValid = false;
            var license = _provider.ValidateLicenseKey(LICENSE_PARAMETERS, code);
            if (license != null)
            {
                var renewalLicense = CreateRenewalLicense(license);
                if (renewalLicense.ValidForAccount(account))
                {
                    // Only dates are compared, so a code expiring on 10 March is still valid on 10
                    // March and becomes Expired on 11 March.
                    if (renewalLicense.ExpirationDate.Date < DateTime.Today.Date)
                    {
                        WhyInvalid = InvalidState.Expired;
                    }
                    else
                    {
                        isValid = true;
                        WhyInvalid = InvalidState.None;
                    }
                }
                else
                {
                    WhyInvalid = InvalidState.AccountDoesNotMatch;
                }
            }
            else
            {
                WhyInvalid = InvalidState.InvalidCode;
            }
            return isValid;
        }

        public bool ShouldPromptForRenewalCode
        {
            get
            {
                try
                {
                    // Prompting starts nine days before the renewal date: for a renewal on the
                    // 20th it begins on the 11th. Any exception, including a null _monitor, makes
                    // it prompt.
                    return DateTime.Today.Date >= RenewalDate.Date.AddDays(-9);
                }
                catch
                {
                    return true;
                }
            }
        }

        public int DaysRemaining
        {
            get
            {
                try
                {
                    // Whole days left, negative once the date has passed: renewal on the 20th
                    // gives 5 on the 15th and -2 on the 22nd. Any exception yields 0.
                    TimeSpan timeDiff = RenewalDate.Date - DateTime.Today.Date;
                    return timeDiff.Days;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public bool IsWithinRenewalDate
        {
            get
            {
                // Inclusive of the renewal day itself. Unlike the two properties above, exceptions
                // are not caught here.
                return DateTime.Today.Date <= RenewalDate.Date;
            }
        }

        public bool IsInGracePeriod
        {
            get
            {
                // Grace covers up to 31 days of use as counted by the monitor, independent of the
                // 30-day fallback in RenewalDate.
                return _monitor.DaysInUse <= 31;
            }
        }

        public DateTime RenewalDate
        {
            get
            {
                if (_license != null)
                {
                    return _license.ExpirationDate;
                }

                // Without a license the renewal date is 30 days after first use as recorded by the
                // monitor.
                return _monitor.FirstUseDate.AddDays(30);
            }
        }

        public bool HasLicense => _license != null;

        private RenewalLicense CreateRenewalLicense(EncryptedLicense encLicense)
        {
            if (encLicense != null)
            {
                return new RenewalLicense(encLicense);
            }
            
            return null;
        }

        public InvalidState WhyInvalid
        {
            get;
            private set;
        }

        private void NormalizeRenewalString(ref string code)
        {
            // All the renewal codes should be uppercase and have a dash betwen every 4 characters.
            code = code.ToUpperInvariant();
            code = code.Replace("-", "");
            // Walks backwards so an inserted dash never shifts a position still to be visited.
            // "abcd-efgh1" becomes "ABCDEFGH1", then a dash goes in at index 8 and at index 4,
            // giving "ABCD-EFGH-1". An empty code stays empty.
            for (var index = code.Length - 1; index > 0; index--)
            {
                if (index % 4 == 0)
                {
                    code = code.Insert(index, "-");
                }
            }
        }
    }

}
