using System.IO;
using System.Xml;

using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class UserPreferenceServices : IUserPreferenceServices
    {
        /// <summary>
        /// Default preference files sit in the "Manufacturers" folder under the configured config
        /// path.
        /// </summary>
        public string DefaultPreferencesFilesRootDirectory
        {
            get
            {
                return Path.Combine(AppSettings.ConfigPath, "Manufacturers");
            }
        }

        /// <summary>
        /// The current manufacturer.
        /// </summary>
        public string Manufacturer
        {
            get
            {
                return PFSVersionManager.Instance.Manufacturer;
            }
        }

        /// <summary>
        /// Provides the xml representing the current user's preferences stored in the office system.
        /// </summary>
        /// <returns>An xml representing the user's preferences stored in the office system, or an empty
        /// document when there is no office system root or no current user.
        /// </returns>
        public XmlDocument LoadFromOfficeSystem()
        {
            // Each missing link in the chain returns an empty document instead of throwing, so
            // loading works before a user is logged in.
            if (OfficeSystemManager.CurrentRoot == null)
            { return new XmlDocument(); }

            if (OfficeSystemManager.CurrentRoot.CurrentUser == null)
            { return new XmlDocument(); }

            return OfficeSystemManager.CurrentRoot.CurrentUser.PreferencesXml;
        }

        /// <summary>
        /// Saves the current user preferences that are now stored in the specified XmlDocument to the office system.
        /// </summary>
        /// <param name="preferencesXml">a preferences XmlDocument containing all of the current user's preferences in its AppPreferences XmlElement.</param>
        public void SaveToOfficeSystem(XmlDocument preferencesXml)
        {
            // When there is no root or no current user, the save is silently skipped and the
            // preferences are not persisted.
            if (OfficeSystemManager.CurrentRoot != null)
            {
                var user = OfficeSystemManager.CurrentRoot.CurrentUser;
                if (user != null)
                {
                    // The document must be assigned before Update() so that the update writes the
                    // new preferences.
                    user.PreferencesXml = preferencesXml;
                    user.Update();
                }
            }
        }

        /// <summary>
        /// By a default, the use preferences class will check and log when there are preference xml 
        /// entries missing from the user xml when the preferences are loaded.
        /// </summary>
        public bool IsCheckForMissingPreferencesPerformedOnLoad
        {
            get { return true; }
        }

        /// <summary>
        /// By a default, the use preferences class will use a Debug Assert when a preference is missing.
        /// </summary>
        public bool IsDebugAssertForMissingPreference
        {
            get { return true; }
        }
    }
}
