using System;
using System.Xml.Serialization;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Implementation of IPersistSettings. Used to save and load nFusion
    /// client settings.
    /// </summary>
    public class PersistedSettings : IPersistedSettings
    {
        #region Public Properties

        /// <summary>
        /// Control whether or not nFusion download files from the internet.
        /// </summary>
        public bool CheckForUpdatesFromInternet
        {
            get
            {
                return checkForUpdatesFromInternet;
            }
            set
            {
                checkForUpdatesFromInternet = value;
            }
        }

        /// <summary>
        /// Gets or sets the nFusion client version in use.
        /// </summary>
        public ModuleVersion Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets the current Inspire version.
        /// </summary>
        public ModuleVersion InspireVersion
        {
            get { return inspireVersion; }
            set { inspireVersion = value; }
        }

        /// <summary>
        /// Gets or sets the manufacturer name (used for heartbeat).
        /// </summary>
        public string Manufacturer
        {
            // No validation is done here. This and the other string settings stay null until they
            // are assigned or loaded.
            get { return manufacturer; }
            set { manufacturer = value; }
        }

        /// <summary>
        /// Gets or sets the name of the target audience.
        /// </summary>
        public string TargetAudience
        {
            get { return targetAudience; }
            set { targetAudience = value; }
        }

        /// <summary>
        /// Gets or sets the name of the locale.
        /// </summary>
        public string Locale
        {
            get { return locale; }
            set { locale = value; }
        }

        /// <summary>
        /// Gets or sets the ECOMM bill to account number
        /// </summary>
        public string BillToAccountNumber
        {
            get { return billToAccountNumber; }
            set { billToAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the ECOMM ship to account number
        /// </summary>
        public string ShipToAccountNumber
        {
            get { return shipToAccountNumber; }
            set { shipToAccountNumber = value; }
        }

        /// <summary>
        /// Gets or sets the country.
        /// </summary>
        public string Country
        {
            get { return country; }
            set { country = value; }
        }

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        [XmlIgnore]
        public string FileName
        {
            // The XmlIgnore attribute keeps this path out of the serialized settings, so it must
            // be set in code, not read from the file.
            get { return fileName; }
            set { fileName = value; }
        }

        #endregion

        #region Private Fields

        private PersistedSettingsHelper<PersistedSettings> helper = new PersistedSettingsHelper<PersistedSettings>();
        /// <summary>
        /// Starts as true, so a new instance checks the internet unless told not to.
        /// </summary>
        private bool checkForUpdatesFromInternet = true;

        private ModuleVersion version;
        private ModuleVersion inspireVersion;
        private string manufacturer;
        private string targetAudience;
        private string locale;
        private string billToAccountNumber;
        private string shipToAccountNumber;
        private string country;
        private string fileName;

        #endregion

        #region Public Methods
        /// <summary>
        /// Reading is left to the shared helper. Whatever it returns, including any failure on a
        /// missing or bad file, passes straight to the caller.
        /// </summary>
        internal static PersistedSettings Load(string preferencesFileName)
        {
            return PersistedSettingsHelper<PersistedSettings>.Load(preferencesFileName);
        }


        /// <summary>
        /// Hands this instance to the shared helper, so the current values of the serialized
        /// properties are what get written. FileName is not among them.
        /// </summary>
        public void Save()
        {
            PersistedSettingsHelper<PersistedSettings>.Save(this);
        }

        #endregion
    }

}
