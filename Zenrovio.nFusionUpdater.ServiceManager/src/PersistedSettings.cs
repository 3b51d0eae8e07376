/*
 * Holds the service manager's preferences and hands reading and writing to the shared generic
 * settings helper: Load builds an instance from a file path, and Save passes the instance back.
 */
using System;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{

    public class PersistedSettings : IPersistedSettings
    {
        public string CustomDownloadLoacation
        {
            get { return customDownloadLoacation; }
            set { customDownloadLoacation = value; }
        }
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// Kept out of XML serialization, so the path is not written into the file it names.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        internal static PersistedSettings Load(string preferencesFileName)
        {
            return PersistedSettingsHelper<PersistedSettings>.Load(preferencesFileName);
        }

        public void Save()
        {
            PersistedSettingsHelper<PersistedSettings>.Save(this);
        }

        /// <summary>
        /// Defaults to the user's Personal (Documents) folder, which stays in effect unless a
        /// loaded value replaces it.
        /// </summary>
        private string customDownloadLoacation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private string language;
        string fileName;

        private PersistedSettingsHelper<PersistedSettings> helper = new PersistedSettingsHelper<PersistedSettings>();
    }
}
