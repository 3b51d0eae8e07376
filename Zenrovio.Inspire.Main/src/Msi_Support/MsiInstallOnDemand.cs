/*
 * Chooses how optional features get installed at run time. Get reads a marker value under the
 * product's HKLM registry key. If the marker is set, it returns an
 * InspireSetupInstallationSupport, which answers feature queries from registry values and installs
 * by launching a helper executable. Otherwise it returns the base MsiInstallationSupport, which
 * calls Windows Installer directly. A missing registry key or value reads as an empty string and
 * so as not installed.
 */
namespace Zenrovio.Inspire.Main.Msi_Support
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;

    using Zenrovio.Inspire.Framework.GlobalResources;

    using InspireStringKeys = InspireStringEnums.InspireStringKeys;

    public static class MsiInstallOnDemand
    {
        /// <summary>
        /// The marker is read again on every call, so each returned object reflects the registry at
        /// the time it was created.
        /// </summary>
        public static MsiInstallationSupport Get()
        {
            MsiInstallOnDemandLogger logger = new MsiInstallOnDemandLogger();
            
            if (CheckThat.Installed("UninstallKey.InstallOnDemand") == true)
            {
                logger.Message("New install-on-demand");
                return new InspireSetupInstallationSupport();
            }

            logger.Message("Old install-on-demand");
            return new MsiInstallationSupport();
        }
    }

    internal class InspireSetupInstallationSupport : MsiInstallationSupport
    {
        private const string PFS_HELP_FEATURE = "HelpFiles";
        private const string PFS_COUNSELINGTOOLS_FEATURE = "CounselingTools";

        private MsiInstallOnDemandLogger logger_;

        /// <summary>
        /// Each row pairs an upper-case feature name with the registry value that records its
        /// install; FeatureIsInstalled matches on column 0 and reads column 1.
        /// </summary>
        private readonly string[,] list = new[,] {
            { "HELPFILES", "UninstallKey.Help" },
            { "COUNSELINGTOOLS", "UninstallKey.CounselingTools" } };

        internal InspireSetupInstallationSupport()
        {
            this.logger_ = new MsiInstallOnDemandLogger();
        }

        public override bool FeatureIsInstalled(string feature)
        {
            this.logger_.Message("FeatureIsInstalled: " + feature);

            // Length counts all elements and Rank is 2, so 4 / 2 gives 2 passes here, one per row.
            int dim0 = this.list.Length / this.list.Rank;
            for (int index = 0; index < dim0; ++index)
            {
                // Only the caller's string is upper-cased, so "helpfiles" and "HelpFiles" both
                // match row 0; a name not in the table falls through to the exception.
                if (feature.ToUpperInvariant() == this.list[index, 0])
                {
                    return CheckThat.Installed(this.list[index, 1]);
                }
            }

            throw new MsiInstallationSupportException($"Inspire setup received unknown feature {feature}.");
        }

        public override bool InstallRequestedFeature(string feature)
        {
            string failReason = string.Empty;
            bool success = true;

            try
            {
                this.logger_.Message("InstallRequestedFeature: " + feature);

                // The helper must sit in the same folder as the executing assembly and gets the
                // feature name as its whole argument string.
                string setup = Path.Combine(AssemblyProperty.Location(), "InstallOnDemand.exe");

                var info = new ProcessStartInfo(setup, feature);
                var start = Process.Start(info);

                // 1,800,000 ms is 30 minutes; a timeout and any nonzero exit code are both
                // reported as failure.
                bool exited = start.WaitForExit(1800000);
                if ((exited == false) || (start.ExitCode != 0))
                {
                    success = false;
                    failReason = UITranslator.GetString(InspireStringKeys.Global_RestorePermissionsProblemMessageTitle);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception while starting or waiting on the helper, such as a missing file,
                // becomes a false result with the exception text kept for the warning.
                failReason = ex.Message;
                success = false;
                return false;
            }
            finally
            {
                // The warning is shown for every failed feature except exactly "HelpFiles" and
                // "CounselingTools" (case-sensitive), so those two fail without a box and the
                // caller only sees false.
                if (!success && 
                    !feature.Equals(PFS_HELP_FEATURE, StringComparison.InvariantCulture) &&
                    !feature.Equals(PFS_COUNSELINGTOOLS_FEATURE, StringComparison.InvariantCulture))
                {
                    MessageBox.Show(failReason, "Inspire", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }

    internal static class CheckThat
    {
        internal static bool Installed(string subKeyName)
        {
            // True only when the named value exists under the product key and converts to a
            // non-empty string.
            return TheRegistry.Read(subKeyName).Length > 0;
        }
    }

    internal static class TheRegistry
    {
        internal static string Read(string subKeyName)
        {
            return Read("SOFTWARE\\Zenrovio Laboratories\\PFS.NET", subKeyName);
        }

        internal static string Read(string keyName, string subKeyName)
        {
            const string noValue = "";

            // A missing key gives null here and is reported as the empty string rather than as an
            // exception.
            var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            if (registryKey == null)
            {
                return noValue;
            }

            object value = registryKey.GetValue(subKeyName);
            return (value == null) ? noValue :
                Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    internal class AssemblyProperty
    {
        internal static string Location()
        {
            var assembly = GetAssembly();

            string fullPathName = assembly.Location;
            string location = DirectoryPath(fullPathName);

            return location;
        }

        private static System.Reflection.Assembly GetAssembly()
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            return assembly;
        }

        private static string DirectoryPath(string fullPathName)
        {
            // Cuts at the last backslash, so "C:\App\Main.dll" yields "C:\App" with no trailing
            // separator; Path.Combine adds it back.
            int indexOfTrailingPathSeparator = fullPathName.LastIndexOf('\\');

            string location = fullPathName.Substring(0, indexOfTrailingPathSeparator);

            return location;
        }
    }

    internal class MsiInstallOnDemandLogger
    {
        private Zenrovio.Framework.Logging.IBasicLog logger_;

        internal MsiInstallOnDemandLogger()
        {
            // Every instance passes its own type, which is MsiInstallOnDemandLogger, so all of
            // them share one logger.
            this.logger_ = Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType());
        }

        internal void Message(string s)
        {
            this.logger_.Info(s);
        }
    }
}
