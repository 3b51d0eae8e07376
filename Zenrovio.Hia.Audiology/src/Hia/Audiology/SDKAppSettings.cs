using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// This class uses a singleton pattern to access assembly specific settings.  
    /// </summary>
    public class SDKAppSettings
    {
        /// <summary>exposes the ability to configure assembly specific parameters external to the assembly.</summary>
        #region AppSettings support and configuration

        private static readonly object m_cachedConfigPath_Lock = new object();

        /// <summary>This holds the path to the assembly level config path once it has been read.</summary>
        private static string m_cachedConfigPath = null;

        /// <summary>This holds the path to the assembly level config path once it has been read for the configuraiton override settings.</summary>
        private static string m_cachedConfigOverridePath = null;

        private static List<Tuple<string, System.Configuration.AppSettingsSection>> _externalConfigurations = new List<Tuple<string, System.Configuration.AppSettingsSection>>();

        /// <summary>
        /// This retrieves the configuration path.
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                lock (m_cachedConfigPath_Lock)
                {
                    if (m_cachedConfigPath == null)
                    {
                        string parentPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                        //// strip off "file:///"
                        parentPath = parentPath.Substring(8);
                        parentPath = Path.GetDirectoryName(parentPath);
                        var configPathSetting = System.Configuration.ConfigurationManager.AppSettings["AudiologyConfigPath"];
                        // A rooted setting replaces the assembly folder; a relative one is
                        // resolved against it, so "..\\Config" from "C:\\App\\Bin" gives
                        // "C:\\App\\Config".
                        if (configPathSetting != null)
                        {
                            if (Path.IsPathRooted(configPathSetting))
                            {
                                parentPath = configPathSetting;
                            }
                            else
                            {
                                parentPath = Path.Combine(parentPath, configPathSetting);
                                parentPath = Path.GetFullPath(parentPath);
                            }
                        }

                        // A trailing backslash is dropped except on a drive root: "C:\\Data\\"
                        // becomes "C:\\Data", while "C:\\" (length 3) stays as is.
                        if (parentPath.EndsWith("\\") && parentPath.Length > 3)
                        {
                            parentPath = parentPath.Substring(0, parentPath.Length - 1);
                        }

                        // Cached for the process lifetime; changes to AudiologyConfigPath after
                        // the first read are not seen.
                        m_cachedConfigPath = parentPath;

                    }
                    return m_cachedConfigPath;
                }
            }
        }

        /// <summary>
        /// This retrieves the override configuration path on a client machine from where the dll is instantiated eg. NOAHLink
        /// </summary>
        public static string ConfigurationOverridePath
        {
            get
            {
                lock (m_cachedConfigPath_Lock)
                {
                    if (m_cachedConfigOverridePath == null)
                    {
                        string parentPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                        //// strip off "file:///"
                        parentPath = parentPath.Substring(8);
                        parentPath = Path.GetDirectoryName(parentPath);
                        // Unlike ConfigPath, this also searches external files added through
                        // AddExternalSettingFile, but only those added before the first read,
                        // since the result is cached.
                        var configPathOverrideSetting = GetAppSettingFromAnywhere("ConfigurationOverridePath");

                        //This is empty on the server, hence the ConfigurationOverridePath is set on the server by the CutomizationTool
                        if (configPathOverrideSetting != null)
                        {
                            if (Path.IsPathRooted(configPathOverrideSetting))
                            {
                                parentPath = configPathOverrideSetting;
                            }
                            else
                            {
                                parentPath = Path.Combine(parentPath, configPathOverrideSetting);
                                parentPath = Path.GetFullPath(parentPath);
                            }

                            if (parentPath.EndsWith("\\") && parentPath.Length > 3)
                            {
                                parentPath = parentPath.Substring(0, parentPath.Length - 1);
                            }
                        }
                        else
                        {
                            // With no setting the cached path is the empty string, not null, so
                            // the lookup is not repeated on later reads.
                            parentPath = string.Empty;
                        }

                        m_cachedConfigOverridePath = parentPath;
                    }

                    return m_cachedConfigOverridePath;
                }
            }
        } //// ConfigurationOverridePath

        public static void AddExternalSettingFile(string configurationFullPath)
        {
            ExeConfigurationFileMap configurationMap = new ExeConfigurationFileMap();
            configurationMap.ExeConfigFilename = configurationFullPath;
            Configuration libaryConfig = ConfigurationManager.OpenMappedExeConfiguration(configurationMap, ConfigurationUserLevel.None);
            // Files are searched in the order added; the first file holding a key wins over later
            // ones.
            _externalConfigurations.Add(Tuple.Create(configurationFullPath, libaryConfig.AppSettings));

            // The audiology SDK is being moved to the Engineering SDK level so we need to pass the configuration file references to the Engineering SDK
            Zenrovio.Hia.Engineering.SDKAppSettings.AddExternalSettingFile(configurationFullPath);
        }

        public static string GetAppSettingFromAnywhere(string key)
        {
            // The application's own config always takes precedence over external files.
            var fromAppConfig = ConfigurationManager.AppSettings[key];
            if (fromAppConfig != null)
            {
                return fromAppConfig;
            }

            foreach (var iter in _externalConfigurations)
            {
                var match = iter.Item2.Settings[key];
                // Settings[key] returns null for a missing key, so a key absent from one file
                // falls through to the next.
                if (match != null && match.Value != null)
                {
                    return match.Value;
                }
            }

            return null;
        }

        public static bool? GetAppSettingBool(string appSettingKey)
        {
            var setting = GetAppSettingFromAnywhere(appSettingKey);
            // Missing or empty text gives null, letting callers choose their own default with ??.
            if (string.IsNullOrEmpty(setting))
            {
                return null;
            }

            try
            {
                // Boolean.Parse accepts only "true" or "false" in any case, with surrounding
                // whitespace; anything else is logged and yields null.
                return Boolean.Parse(setting);
            }
            catch
            {
                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                return null;
            }
        }

        public static bool AllowCrosBiCros
        {
            get
            {
                // CROS/BiCROS is allowed unless DisableCrosBiCros is explicitly true.
                var disableCrosBiCros = GetAppSettingBool("DisableCrosBiCros") ?? false;
                return !disableCrosBiCros;
            }
        }

        #endregion AppSettings support and configuration

        private static readonly object m_audiologyCommunicationsPollingIntervalInMs_Lock = new object();
        private static int m_audiologyCommunicationsPollingIntervalInMs = -1;

        public static int AudiologyCommunicationsPollingIntervalInMs
        {
            get
            {
                lock (m_audiologyCommunicationsPollingIntervalInMs_Lock)
                {
                    // -1 marks the value as not yet read; once read it is always positive, so
                    // configuration is read only once.
                    if (m_audiologyCommunicationsPollingIntervalInMs < 0)
                    {
                        m_audiologyCommunicationsPollingIntervalInMs = 1000;

                        var settingText = System.Configuration.ConfigurationManager.AppSettings["AudiologyCommunicationsPollingIntervalInMs"];
                        if (settingText != null)
                        {
                            try
                            {
                                var configuredValue = Int32.Parse(settingText, CultureInfo.InvariantCulture);
                                // Zero or negative configured values are ignored and the 1000 ms
                                // default stays.
                                if (configuredValue > 0)
                                {
                                    m_audiologyCommunicationsPollingIntervalInMs = configuredValue;
                                }
                            }
                            catch
                            {
                                //// don't do anything... just use the default set above.
                                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                            }
                        }
                    }

                    return m_audiologyCommunicationsPollingIntervalInMs;
                }
            }
        } //// AudiologyCommunicationsPollingIntervalInMs

        private static readonly object m_audiologyCommunicationsPollingInterval_AfterError_InMs_Lock = new object();
        private static int m_audiologyCommunicationsPollingInterval_AfterError_InMs = -1;

        public static int AudiologyCommunicationsPollingInterval_AfterError_InMs
        {
            get
            {
                lock (m_audiologyCommunicationsPollingInterval_AfterError_InMs_Lock)
                {
                    if (m_audiologyCommunicationsPollingInterval_AfterError_InMs < 0)
                    {
                        // The default after an error is 2000 ms; non-positive or unparsable
                        // settings keep it.
                        m_audiologyCommunicationsPollingInterval_AfterError_InMs = 2000;

                        var settingText = System.Configuration.ConfigurationManager.AppSettings["AudiologyCommunicationsPollingInterval_AfterError_InMs"];
                        if (settingText != null)
                        {
                            try
                            {
                                var configuredValue = Int32.Parse(settingText, CultureInfo.InvariantCulture);
                                if (configuredValue > 0)
                                {
                                    m_audiologyCommunicationsPollingInterval_AfterError_InMs = configuredValue;
                                }
                            }
                            catch
                            {
                                //// don't do anything... just use the default set above.
                                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                            }
                        }
                    }

                    return m_audiologyCommunicationsPollingInterval_AfterError_InMs;
                }
            }
        } //// AudiologyCommunicationsPollingInterval_AfterError_InMs

        private static readonly object m_fittingCommunicationsAdjustmentSettlingPeriodInMs_Lock = new object();
        private static int m_fittingCommunicationsAdjustmentSettlingPeriodInMs = -1;

        /// <summary>
        /// <para>
        /// This value is used for the last wait to avoid the results of a done transaction happening before the actual adjusted results
        /// from the underlying firmware interface call.
        /// </para>
        /// <para>
        /// The value in 'Assert Next' is initially read for asserted insertion gain targets for Okay-to-write.  As such, there is some time
        /// required before the assert is actually taken out.  This wait allows the device time to settle before attempting the write in
        /// order to allow the Okay-to-write to occur.
        /// </para>
        /// <para>
        /// It may be possible to hook in the 'wait end' event of the CommunicationTimers, but this model seemed adequate.
        /// </para>
        /// </summary>
        public static int FittingCommunicationsAdjustmentSettlingPeriodInMs
        {
            get
            {
                lock (m_fittingCommunicationsAdjustmentSettlingPeriodInMs_Lock)
                {
                    if (m_fittingCommunicationsAdjustmentSettlingPeriodInMs < 0)
                    {
                        // Defaults to 300 ms; only positive parsed values replace it.
                        m_fittingCommunicationsAdjustmentSettlingPeriodInMs = 300;

                        // This key starts lowercase, unlike the others in this class.
                        var settingText = System.Configuration.ConfigurationManager.AppSettings["fittingCommunicationsAdjustmentSettlingPeriodInMs"];
                        if (settingText != null)
                        {
                            try
                            {
                                var configuredValue = Int32.Parse(settingText, CultureInfo.InvariantCulture);
                                if (configuredValue > 0)
                                {
                                    m_fittingCommunicationsAdjustmentSettlingPeriodInMs = configuredValue;
                                }
                            }
                            catch
                            {
                                //// don't do anything... just use the default set above.
                                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                            }
                        }
                    }

                    return m_fittingCommunicationsAdjustmentSettlingPeriodInMs;
                }
            }
        } //// FittingCommunicationsAdjustmentSettlingPeriodInMs

        private static bool m_audiologyApplyDefinedModelModifications = true;
        private static bool m_audiologyApplyDefinedModelModificationsValueRead = false;

        private static readonly object m_audiologyApplyDefinedModelModificationsValueRead_Lock = new object();

        public static bool AudiologyApplyDefinedModelModifications
        {
            get
            {
                lock (m_audiologyApplyDefinedModelModificationsValueRead_Lock)
                {
                    if (!m_audiologyApplyDefinedModelModificationsValueRead)
                    {
                        var settingText = System.Configuration.ConfigurationManager.AppSettings["ApplyDefinedModelModifications"];
                        if (settingText != null)
                        {
                            try
                            {
                                var configuredValue = Boolean.Parse(settingText);
                                m_audiologyApplyDefinedModelModifications = configuredValue;
                            }
                            catch
                            {
                                //// don't do anything... just use the default set above.
                                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                            }
                        }

                        // Only actually read the value once
                        m_audiologyApplyDefinedModelModificationsValueRead = true;
                    }

                    return m_audiologyApplyDefinedModelModifications;
                }
            }
        } //// AudiologyApplyDefinedModelModifications

        /// <summary>
        /// Only clears the read flag; the previously loaded value is kept unless the setting is
        /// present and parses.
        /// </summary>
        public static void RereadAudiologyApplyDefinedModelModifications()
        {
            lock (m_audiologyApplyDefinedModelModificationsValueRead_Lock)
            {
                m_audiologyApplyDefinedModelModificationsValueRead = false;
            }
        } //// RereadAudiologyApplyDefinedModelModifications

        private const bool DEFAULT_VALUE_APPLY_MODEL_DISPLAY_SMOOTHING = true;
        private static bool m_audiologyApplyModelDisplaySmoothingAlgorithms = true;  
        private static bool m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead = false;
        private static readonly object m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead_Lock = new object();

        public static bool AudiologyApplyModelDisplaySmoothing
        {
            get
            {
                lock (m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead_Lock)
                {
                    if (!m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead)
                    {
                        var settingText = System.Configuration.ConfigurationManager.AppSettings["ApplyModelDisplaySmoothing"];
                        if (settingText != null)
                        {
                            try
                            {
                                var configuredValue = Boolean.Parse(settingText);
                                m_audiologyApplyModelDisplaySmoothingAlgorithms = configuredValue;
                            }
                            catch
                            {
                                //// don't do anything... just use the default set above.
                                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                            }
                        }

                        // Only actually read the value once
                        m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead = true;
                    }

                    return m_audiologyApplyModelDisplaySmoothingAlgorithms;
                }
            }
        } //// AudiologyApplyModelDisplaySmoothing

        public static void RereadAudiologyApplyModelDisplaySmoothing()
        {
            // This runs without the lock that the getter takes.
            m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead = false;
        } //// RereadAudiologyApplyModelDisplaySmoothing

        /// <summary>Normally, obtains "ApplyModelDisplaySmoothing" from the application settings file.  However, a property can bypass the 
        /// application settings with contrary instructions.  This is intended to be used in testing environments where the settings file
        /// can't be expected to load properly.</summary>
        /// <param name="overrideAppSettings">'True' to bypass the use of the application settings 'ApplyModelDisplaySmoothing.  When
        /// 'False', the 'ApplyModelDisplaySmoothing' key will be interrogated the same as is normal.</param>
        /// <param name="overrideValue">If 'True' in 'overrideAppSettings', this is the value the property will return, ignoring the settings
        /// file.  Otherwise, it is ignored.</param>
        public static void OverrideAudiologyApplyModelDisplaySmoothing(bool overrideAppSettings, bool overrideValue)
        {
            // Passing false restores the default and forces the next get to read the settings
            // again.
            if (!overrideAppSettings)
            {
                // Rescinds any override and sets back to default.
                m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead = false;
                m_audiologyApplyModelDisplaySmoothingAlgorithms = DEFAULT_VALUE_APPLY_MODEL_DISPLAY_SMOOTHING;
            }
            else
            {
                // Marking the value as read stops the getter from consulting the settings file, so
                // the override holds until rescinded or reread.
                m_audiologyApplyModelDisplaySmoothingAlgorithmsValueRead = true;
                m_audiologyApplyModelDisplaySmoothingAlgorithms = overrideValue;
            }
        } //// OverrideAudiologyApplyModelDisplaySmoothing


        private static readonly object m_FitDepthValueRead_Lock = new object();
        private static FitDepth m_FitDepth = FitDepth.ITC;  //This is the default value pre-defined to 1-End
        private static bool m_FitDepthValueRead = false;

        /// <summary>
        /// Wires the instrument config's default fit depth to this setting, so it becomes active
        /// only once this class has been initialized.
        /// </summary>
        static SDKAppSettings()
        {
            AudiologyInstrumentConfig.DefaultFitDepth = () => SDKAppSettings.IICFitDepth;
        }

        public static FitDepth IICFitDepth
        {
            get
            {
                lock (m_FitDepthValueRead_Lock)
                {
                    if (!m_FitDepthValueRead)
                    {
                        var settingText = System.Configuration.ConfigurationManager.AppSettings["IICFitDepth"];
                        if (settingText != null)
                        {
                            try
                            {
                                var ignoreCase = true; // ignore case while parsing data        
                                // Parsing ignores case; an unknown name is logged and the current
                                // value kept, initially ITC.
                                m_FitDepth = (FitDepth)(Enum.Parse(typeof(FitDepth), settingText, ignoreCase));
                            }
                            catch
                            {
                                //// don't do anything... just use the default set above.
                                Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(SDKAppSettings)).SwallowedExceptionDebug(1);
                            }
                        }

                        // Only actually read the value once
                        m_FitDepthValueRead = true;
                    }

                    return m_FitDepth;
                }
            }
        } //// IICFitDepth

        public static void RereadAudiologyIICFitDepth()
        {
            lock (m_FitDepthValueRead_Lock)
            {
                m_FitDepthValueRead = false;
            }
        } //// RereadAudiologyIICFitDepth

        #region Customization Override Specific Functions
        public static string GetProgramDataDataUnitsPath()
        {
            // An empty setting is treated the same as a missing one.
            string dataUnitsPath = ConfigurationManager.AppSettings["OverrideProgramDataDataUnitsPath"];
            if (dataUnitsPath == null || dataUnitsPath == string.Empty)
            {
                // A DataUnits folder under ConfigPath is used only if it exists; otherwise the
                // common application data folder is used.
                string overrideConfigPath = Path.Combine(ConfigPath, "DataUnits");
                if (Directory.Exists(overrideConfigPath))
                {
                    dataUnitsPath = overrideConfigPath;
                }
                else
                {
                    dataUnitsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    dataUnitsPath = Path.Combine(dataUnitsPath, "Zenrovio Laboratories\\DataUnits");
                }
            }
            return dataUnitsPath;
        }
        #endregion
    }
}
