using System.Linq;
using System.Xml;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    /// <summary>
    /// Interface providing the services used to store and load user preferences.
    /// </summary>
    public interface IUserPreferenceServices
    {
        /// <summary>
        /// Manufacturer of the preferences
        /// </summary>
        string Manufacturer
        {
            // Read-only on the contract; an implementation fixes the value and callers cannot
            // change it.
            get;
        }

        /// <summary>
        ///  Define the path for the root directory where the preferences.xml files should be written to and read from.
        /// </summary>
        string DefaultPreferencesFilesRootDirectory 
        { 
            // Root directory under which preferences.xml files are written and read; the contract
            // leaves how it is combined with a file name to the caller.
            get;
        }

        /// <summary>
        /// Save the XML to the office system
        /// </summary>
        void SaveToOfficeSystem(XmlDocument preferencesXml);

        /// <summary>
        /// Load the XML from the office system
        /// </summary>
        /// <returns></returns>
        XmlDocument LoadFromOfficeSystem();

        /// <summary>
        /// Determines whether the preferences are to be checked for missing preferences in the LoadFromXml method.
        /// </summary>
        bool IsCheckForMissingPreferencesPerformedOnLoad
        {
            // When false, a load takes the XML as it stands and does not look for preferences that
            // are absent from it.
            get;
        }
        

        /// <summary>
        /// Determines whether a debug assertion is to be hit when accessing a preference that doesn't exist.
        /// </summary>
        bool IsDebugAssertForMissingPreference{ get; }

    }
}
