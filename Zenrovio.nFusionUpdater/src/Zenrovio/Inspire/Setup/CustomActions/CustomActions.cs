/*
 * Installer helper that registers or unregisters the "Inspire OS" application with the updater
 * through the Updater facade, and logs failures to a shared error file. Registration writes the
 * installed version read from the registry. It then fills six descriptive properties with
 * "unknown" only where they are empty, and finally clears pending updates. Both actions do nothing
 * unless the updater tray process is running. Each logs and swallows its exceptions, so the
 * returned code stays Success.
 */
using Zenrovio.nFusionUpdater.ApplicationHelper;
using System;
using System.Globalization;
using System.IO;

namespace Zenrovio.Inspire.Setup.CustomActions
{
    internal static class CustomActions
    {
        private const string applicationName = "Inspire OS";

        internal static ExitCode Register()
        {
            var exitCode = ExitCode.Success;

            if (Updater.IsUpdaterRunning())
            {
                try
                {
                    Updater.RegisterApplication(applicationName);
                    Updater.SetApplicationProperty(applicationName, "Version", "System.Version", GetInspireVersion());

                    // Missing or empty values get a placeholder; values already set, for example
                    // by an earlier install, are kept.
                    if (string.IsNullOrEmpty(Updater.GetApplicationPropertyValue(applicationName, "manufacturer")))
                    { Updater.SetApplicationProperty(applicationName, "manufacturer", "System.String", "unknown"); }

                    if (string.IsNullOrEmpty(Updater.GetApplicationPropertyValue(applicationName, "targetAudience")))
                    { Updater.SetApplicationProperty(applicationName, "targetAudience", "System.String", "unknown"); }

                    if (string.IsNullOrEmpty(Updater.GetApplicationPropertyValue(applicationName, "locale")))
                    { Updater.SetApplicationProperty(applicationName, "locale", "System.String", "unknown"); }

                    if (string.IsNullOrEmpty(Updater.GetApplicationPropertyValue(applicationName, "BillToAccountNumber")))
                    { Updater.SetApplicationProperty(applicationName, "BillToAccountNumber", "System.String", "unknown"); }

                    if (string.IsNullOrEmpty(Updater.GetApplicationPropertyValue(applicationName, "ShipToAccountNumber")))
                    { Updater.SetApplicationProperty(applicationName, "ShipToAccountNumber", "System.String", "unknown"); }

                    if (string.IsNullOrEmpty(Updater.GetApplicationPropertyValue(applicationName, "Country")))
                    { Updater.SetApplicationProperty(applicationName, "Country", "System.String", "unknown"); }

                    // Runs last, after registration and all properties are in place.
                    Updater.RemovePendingUpdates();
                }
                catch (Exception exception)
                {
                    HandleException(exception, "Exception registering Inspire.");
                }
            }

            return exitCode;
        }

        private static string GetInspireVersion()
        {
            var version = "0.0.0.0";
            using (var baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32))
            using (var registryKey = baseKey.OpenSubKey("SOFTWARE\\Zenrovio Laboratories\\PFS.NET", false))
            {
                if (registryKey != null)
                { version = registryKey.GetValue("PFSVersion", "0.0.0.0").ToString(); }
            }

            return version;
        }

        internal static ExitCode Unregister()
        {
            var exitCode = ExitCode.Success;

            if (Updater.IsUpdaterRunning())
            {
                try
                { Updater.UnregisterApplication(applicationName); }
                catch (Exception exception)
                { HandleException(exception, "Exception unregistering Inspire."); }
            }

            return exitCode;
        }

        /// <summary>
        /// Appends one entry: timestamp, caption, then "type: message", the stack trace and a blank
        /// line, with {5} as the newline. Inner exceptions are logged recursively after the outer
        /// one, each under the caption "  --&gt; Inner exception".
        /// </summary>
        internal static void HandleException(Exception exception, string caption)
        {
            var errorMessage = string.Format(CultureInfo.InvariantCulture, "{0}{5}{1}{5}{2}: {3}{5}{4}{5}{5}", DateTime.Now, caption, exception.GetType(), exception.Message, exception.StackTrace, Environment.NewLine);
            // Creates the folder first, since AppendAllText creates the file but not its
            // directory.
            Directory.CreateDirectory(Path.GetDirectoryName(GetErrorLogFile()));
            File.AppendAllText(GetErrorLogFile(), errorMessage);

            if (exception.InnerException != null)
            { HandleException(exception.InnerException, "  --> Inner exception"); }
        }

        /// <summary>
        /// Resolves to CommonApplicationData\Inspire OS\InspireCustomActionError.log, a
        /// machine-wide location shared by all users.
        /// </summary>
        internal static string GetErrorLogFile()
        { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), applicationName), "InspireCustomActionError.log"); }
    }
}
