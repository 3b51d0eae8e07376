using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Configuration;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Engineering
{
	/// <summary>
	/// Get the environment the SDK is running in
	/// </summary>
    public class SDKAppSettings
    {
        /// <summary>
        /// Filled on the first call and never reset, so a setting changed later is ignored for the
        /// life of the process.
        /// </summary>
        private static string m_cachedConfigPath = null;

        /// <summary>
        /// Helps a caller overcome a known issue with Browser-App domains.
        /// This function exposes an override to allow a caller of the engineering sdk
        /// to specify where the Application startup directory is so that the SDK can
        /// correctly identify where its assemblies are to find its configurations on-disk.
        /// </summary>
        public static string EngineeringSDKConfigPath()
        {
            if (m_cachedConfigPath == null)
            {
                String path = Assembly.GetExecutingAssembly().CodeBase;
                path = path.Substring(8); // remove 'file:///'
                String assemblyLocation = Path.GetDirectoryName(path);
                String engineeringSDKConfigPath = ConfigurationManager.AppSettings["EngineeringSDKConfigPath"];
                if (engineeringSDKConfigPath != null)
                {
                    // A rooted setting replaces the assembly folder. A relative one is resolved
                    // against it and normalized.
                    if (Path.IsPathRooted(engineeringSDKConfigPath))
                        assemblyLocation = engineeringSDKConfigPath;
                    else
                    {
                        assemblyLocation = Path.Combine(assemblyLocation, engineeringSDKConfigPath);
                        assemblyLocation = Path.GetFullPath(assemblyLocation);
                    }
                }
                // Trims one trailing backslash except on a drive root such as "C:\", which needs
                // it; a length of 3 or less is treated as a root.
                if (assemblyLocation.EndsWith("\\")) // does not include root dir, so never end with '\' char
                {
                    if (assemblyLocation.Length > 3)
                        assemblyLocation = assemblyLocation.Substring(0, assemblyLocation.Length - 1);
                }
                m_cachedConfigPath = assemblyLocation;
            }
            return m_cachedConfigPath;
        }

        /// <summary>
        /// Static, not synchronized, and never cleared. Adding the same file twice just adds a
        /// second entry.
        /// </summary>
        private static List<Tuple<string, System.Configuration.AppSettingsSection>> _externalConfigurations = new List<Tuple<string, System.Configuration.AppSettingsSection>>();

        /// <summary>
        ///     Adds a possible external configuration file
        ///     with external key-value pairs.
        /// </summary>
        public static void AddExternalSettingFile(string configurationFullPath)
        {
            var configurationMap = new ExeConfigurationFileMap();
            configurationMap.ExeConfigFilename = configurationFullPath;
            // Opens the file at once. A malformed file throws here, and a missing file yields an
            // empty section.
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(configurationMap, ConfigurationUserLevel.None);

            _externalConfigurations.Add(Tuple.Create(configurationFullPath, configuration.AppSettings));
        }
        /// <summary>
        ///     Try to read a setting from the typical 'app.config' as well as
        ///     new 'AddExternalSettingFile()' based sources.
        /// </summary>
        /// <returns>string if the appSetting is found, or null if not found</returns>
        public static string GetAppSettingFromAnywhere(string key)
        {
            // The main configuration always wins. External files are only searched when the key is
            // absent, not when it is empty.
            string standardConfigurationFileValue = ConfigurationManager.AppSettings[key];
            if (standardConfigurationFileValue != null)
            {
                return standardConfigurationFileValue;
            }
            else
            {
                // fall back to additional external configuration files,
                // in the order they were added.
                foreach (var externalConfig in _externalConfigurations)
                {
                    // The first external file that has the key wins, in the order the files were
                    // added.
                    var setting = externalConfig.Item2.Settings[key];
                    if (setting != null && setting.Value != null)
                    {
                        return setting.Value;
                    }
                }
            }
            return null;
        }

        public static bool? GetAppSettingBool(string appSettingKey)
        {
            string appSetting = SDKAppSettings.GetAppSettingFromAnywhere(appSettingKey);
            // Missing, empty and unparseable values all become null, so callers cannot tell them
            // apart.
            if (string.IsNullOrEmpty(appSetting))
            {
                return null;
            }
            else
            {
                try
                {
                    // bool.Parse accepts "true" or "false" in any case, with surrounding spaces;
                    // "1" or "yes" fall to the catch.
                    return bool.Parse(appSetting);
                }
                catch
                {
                    BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1, "");
                    return null;
                }
            }
        }
    }
}
