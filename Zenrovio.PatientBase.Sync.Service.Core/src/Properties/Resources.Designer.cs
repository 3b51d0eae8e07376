namespace Zenrovio.PatientBase.Sync.Service.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly-typed resource class for looking up localized strings.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Zenrovio.PatientBase.Sync.Service.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        /// Gets the encryption key (Base64) of the stored passwords and connection strings.
        /// </summary>
        internal static string EncryptionKey
        {
            get { return ResourceManager.GetString("EncryptionKey", resourceCulture); }
        }
    }
}
