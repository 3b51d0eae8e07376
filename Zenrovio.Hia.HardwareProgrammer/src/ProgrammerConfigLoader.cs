using System;
using System.Text;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Specialized;

using log4net;

using Zenrovio.Hia.Engineering;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Programmer Configuration
    /// </summary>
    /// <remarks>
    /// Programmer.Config   
    /// Format:
    /// <code>
    ///   <Programmers>
    ///     <Programmer Id="PMPro" AssemblyFile="Zenrovio.Hia.HardwareProgrammer.dll" ProgrammerClass="Zenrovio.Hia.HardwareProgrammer.ProgrammerPro" DetectorClass="Zenrovio.Hia.HardwareProgrammer.DetectorPro"/>
    ///   </Programmers>
    /// </code>
    /// </remarks>
    public class ProgrammerConfigLoader : LateBoundConfigLoader
    {
        #region File names

        /// the default Configuration File
        public const string ConfigFile = "Programmer.config";

        /// <summary>
        /// embedded xsd as resource
        ///</summary>        
        public const string ConfigXsd  = "Programmer.xsd";

        private static readonly ILog m_Log = LogManager.GetLogger(typeof(ProgrammerConfigLoader));

        /// <summary>
        /// BaseGroup and BaseItem are joined into the XPath "Programmers/Programmer", so they must
        /// match the element names used in the config file.
        /// </summary>
        public const string BaseGroup = "Programmers";
        public const string BaseItem  = "Programmer";

        public const string KeyId     = "Id";

        /// <summary>
        /// These attributes are optional on a Programmer element; when one is missing, the selected
        /// class name becomes an empty string.
        /// </summary>
        private const string CONFIG_DETECTOR = "DetectorClass";
        private const string CONFIG_HANDLE = "ProgrammerHandleClass";
        #endregion File names

        #region Members
        private string m_DetectorName = String.Empty;
        private string m_HandleName = String.Empty;
        #endregion Members

        #region Construction/Destruction
 
		/// <summary>
		/// Construct a ProgrammerConfigLoader.
		/// </summary>        
		/// <param name="ConfigName">The name to give to the configuration.</param>
		/// <param name="Schema">The schema to use.</param>
        /// <example>
        /// <code>
        ///    ProgrammerConfigLoader oPMProConfigLoader  = new ProgrammerConfigLoader(ConfigFile, ConfigXsd);
        ///    XmlNodeList oProgrammerEntries = oPMProConfigLoader.SelectConfigEntries(BaseGroup, BaseItem);
        /// </code>
        /// </example>
 		public ProgrammerConfigLoader(string ConfigName, XmlSchema Schema) : base (
            Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ConfigName), Schema)
		{
            // The base class already gets the full config path; the bare SDK config folder is kept
            // here as well.
            m_sSDKPath = SDKAppSettings.EngineeringSDKConfigPath();
		}

		/// <summary>
		/// Construct a ProgrammerConfigLoader using an embedded schema
		/// assumed to be in the same assembly as the type param
		/// </summary>        
		/// <param name="ConfigName">The name to give to the configuration.</param>
        /// <param name="SchemaName">The short filename of the schema to use.  Use the constants in the class to select a schema.
		/// </param>
		public ProgrammerConfigLoader(string ConfigName, string SchemaName) : base (
            Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ConfigName), 
            LateBoundConfigLoader.LocateEmbeddedSchema(Assembly.GetExecutingAssembly(), SchemaName))
		{
            m_sSDKPath = SDKAppSettings.EngineeringSDKConfigPath();
		}
        #endregion Construction/Destruction
        #region Public Methods

        /// <summary>
        /// Select entries by group and item
        /// </summary>        
        /// <example>
        /// <code>
        ///    oPMProConfigLoader.SelectConfigEntries(BaseGroup, BaseItem)
        /// </code>
        /// </example>
        public XmlNodeList SelectConfigEntries(string baseGroup, string baseItem)
        {
            XmlNodeList oConfigEntries;

            StringBuilder sXPath = new StringBuilder();
            // Invariant culture keeps the XPath text the same whatever the current culture is.
            sXPath.AppendFormat(CultureInfo.InvariantCulture, "{0}/{1}", baseGroup, baseItem);

            // SelectNodes returns an empty list, not null, when nothing matches, so callers can
            // loop over the result without a null check.
            oConfigEntries = m_oDoc.SelectNodes(sXPath.ToString());
            return oConfigEntries;
        }

        public override XmlElement SelectConfigEntry(string baseGroup, string baseItem, NameValueCollection Keys)
        {
            XmlElement oEntry = null;

            // Selecting an entry also records its detector and handle class names. Both are reset
            // to empty when missing, so a name from an earlier selection never carries over to the
            // next one.
            oEntry = base.SelectConfigEntry(baseGroup, baseItem, Keys);

            if (oEntry != null && oEntry.Attributes[CONFIG_DETECTOR] != null)
            {
                m_DetectorName = oEntry.Attributes[CONFIG_DETECTOR].Value;
            }
            else
            {
                m_DetectorName = string.Empty;
            }

            if (oEntry != null && oEntry.Attributes[CONFIG_HANDLE] != null)
            {
                m_HandleName = oEntry.Attributes[CONFIG_HANDLE].Value;
            }
            else
            {
                m_HandleName = string.Empty;
            }

            return oEntry;
        }

        public string SelectedDetectorClass  { get { return m_DetectorName; } }
        public string SelectedHandleClass    { get { return m_HandleName; }  }

        /// <summary>
        /// Creates an object of the selected detector class
        /// </summary>
        /// <returns>the created object</returns>
        public object CreateDetectorObject()
        {
            // The class is loaded from the assembly of the same selected entry. Call
            // SelectConfigEntry first, or the class name is empty.
            return (CreateObject(SelectedAssemblyName, m_DetectorName));
        }

        /// <summary>
        /// Creates an object of type ProgrammerHandle
        /// </summary>
        /// <returns>the created object</returns>
        public object CreateHandleObject()
        {
            return (CreateObject(SelectedAssemblyName, m_HandleName));
        }

        #endregion Public Methods

    }
}
