using System;
using System.Configuration;
using System.IO;

namespace Zenrovio.Hia
{
    /// <summary>
    /// Allows external (customer) customization of Inspire CS 2010 and beyond by providing functions to get values from an alternate config file.
    /// </summary>
    public static class CustomerConfig
    {
        /// <summary>
        /// Read once on first use and kept for the process lifetime; edits to the customer file
        /// after that are not seen.
        /// </summary>
        private static AppSettingsSection m_appSettingsSectionForCustomerConfig = null;

        /// <summary>
        /// Gets a setting from a pre-defined customer-specific config file residing in the user's documents folder.
        /// </summary>
        /// <param name="key">Name of the setting to get.</param>
        /// <returns>Value of the setting in the config file. If not present in the customer file, returns the value in the app config file. Returns null if key is present in neither file.</returns>
        public static string GetAppSettingFromCustomerConfig(string key)
        {
            // Not synchronized, so two first callers may each open the file; both assign an
            // equivalent section.
            if (m_appSettingsSectionForCustomerConfig == null)
            {
                ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
                configMap.ExeConfigFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "InspireCustomer.config");
                // A missing customer file still yields an empty AppSettings section, so lookups
                // fall through to the app config.
                Configuration customerConfig = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
                m_appSettingsSectionForCustomerConfig = customerConfig.AppSettings;
            }

            // A key present in the customer file overrides the app config, even when its value is
            // an empty string.
            KeyValueConfigurationElement customSetting = m_appSettingsSectionForCustomerConfig.Settings[key];
            if (customSetting != null && customSetting.Value != null)
            {
                return customSetting.Value;
            }

            string defaultSetting = ConfigurationManager.AppSettings[key];
            if (defaultSetting != null)
            {
                return defaultSetting;
            }

            return null;
        }
    }
}
