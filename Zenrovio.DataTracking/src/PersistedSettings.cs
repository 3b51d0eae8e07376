/*
 * Per-computer settings that hold a client id, loaded from and saved to a file through a generic
 * helper.
 */
using System.Xml.Serialization;

namespace Zenrovio.DataTracking
{
    public class PersistedSettings : IPersistedSettings
    {
        /// <summary>
        /// XmlIgnore keeps the file path out of XML serialization, so it is not stored among the
        /// settings.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        internal static PersistedSettings Load(string preferencesFileName)
        {
            return PersistedSettingsHelper<PersistedSettings>.Load(preferencesFileName);
        }

        public void Save()
        {
            PersistedSettingsHelper<PersistedSettings>.Save(this);
        }

        public string ClientId2 { get; set; } = string.Empty;
    }
}
