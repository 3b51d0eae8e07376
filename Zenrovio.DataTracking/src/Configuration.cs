using System;
using System.Globalization;
using System.IO;

namespace Zenrovio.DataTracking
{
    /// <summary>
    /// This class holds general configuration information that is specific to the local
    /// environment.
    /// </summary>
    public static class Configuration
    {
        //
        // Path to per-computer configuration information
        //
        public static readonly string ConfigurationBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ApplicationName);
        /// <summary>
        /// Static initializers run in textual order, so this must stay below ConfigurationBasePath;
        /// ApplicationName is a const and is available earlier.
        /// </summary>
        internal static readonly string PreferencesLocation = Path.Combine(ConfigurationBasePath, "Common.config");

        public const string ApplicationName = "Inspire Updater";

        #region piDeviceInfo
        public static string ClientId2 // unique id for the system
        {
            get
            {
                try
                {
                    // Clearing the cache forces a fresh load from PreferencesLocation on every
                    // read, so a value saved by another process is seen.
                    PersistedSettings = null; // maybe another app persisted its value without an update notification e.g. VLS
                    if (string.IsNullOrEmpty(PersistedSettings.ClientId2))
                    {
                        Random random = new Random();
                        int highEndInt = random.Next();
                        int lowerEndInt = random.Next();
                        // Next() never returns a negative value, so both casts keep their bits;
                        // the high half is shifted into the upper 32 bits, giving a value below
                        // 2^63.
                        ulong result = ((ulong)highEndInt << 32) + (ulong)lowerEndInt;

                        //  concatenate a GUID with the decimal form of the random number to create a unique device id.
                        PersistedSettings.ClientId2 = Guid.NewGuid() + "+" + result.ToString(CultureInfo.InvariantCulture);
                        // Saving at once lets the next read from disk return this same id instead
                        // of generating another.
                        PersistedSettings.Save();
                    }

                    return PersistedSettings.ClientId2;
                }
                catch (Exception e)
                {
                    // Any load, generation or save failure is reported here and yields an empty
                    // id.
                    TrackData.ExceptionOccured(e);
                    return string.Empty;
                }
            }
        }
        #endregion /////////////////////////////// piDeviceInfo

        #region Per Computer Information
        // This holds per-computer settings.
        // It gets loaded from disk on first use from PreferencesLocation.
        static PersistedSettings _persistedSettings;

        static PersistedSettings PersistedSettings
        {
            get
            {
                if (_persistedSettings == null)
                {
                    _persistedSettings = PersistedSettings.Load(PreferencesLocation);
                }
                return _persistedSettings;
            }
            // Assigning null drops the cached settings, so the next read reloads them.
            set { _persistedSettings = value; }
        }
        #endregion
    }
}
