using System.IO;
using System.Xml;
using System.Reflection;

using Zenrovio.Hia;

namespace Zenrovio.Hia.Audiology.BestFit
{
    /// <summary>
    /// this class provides a mechanism to load BestFit implentaion classname and assembly
    /// it looks at the config file BestFit.Config, in it you will
    /// find the keys and assembly names
    /// </summary>
    public class BestFitConfigLoader:LateBoundConfigLoader
    {
        /// <summary>
        /// The name of the config xml document
        /// </summary>
        public const string CONFIG_FILE = "BestFit.Config";
        /// <summary>
        /// The name of the xsd schema that is embedded as a resource
        /// </summary>
        public const string CONFIG_XSD = "BestFit.Xsd";
        /// <summary>
        /// The name of the assembly grouping tag
        /// </summary>
        public const string CONFIG_GROUP = "BestFitAssemblies";
        /// <summary>
        /// The name of the assembly tags
        /// </summary>
        public const string CONFIG_ITEM = "BestFitAssembly";
        /// <summary>
        /// Then name of the indexing key for the dictionary
        /// </summary>
        public const string CONFIG_KEY = "ProductFamilyID";
        /// <summary>
        /// default constructor for loading from file system
        /// </summary>
        public BestFitConfigLoader() :
            base(Path.Combine(SDKAppSettings.ConfigPath, CONFIG_FILE),LocateEmbeddedSchema(Assembly.GetExecutingAssembly(),CONFIG_XSD))
        {
            // The SDK path is stored in a static field, so every LateBoundConfigLoader instance
            // sees the path set by the most recently built loader.
            LateBoundConfigLoader.m_sSDKPath = SDKAppSettings.ConfigPath;
        }
        /// <summary>
        /// select the config entry for the best fit configuration
        /// </summary>
        public XmlElement SelectConfigEntry()
        {
            // Picks the BestFitAssembly entry inside BestFitAssemblies that matches Keys, which
            // the config indexes by ProductFamilyID.
            return base.SelectConfigEntry(CONFIG_GROUP, CONFIG_ITEM, Keys);
        }
    }
}
