/*
 * Loads the XML configuration for the audiology data layer through the LateBoundConfigLoader base
 * class. The schema is either passed in or found by name among this assembly's embedded resources.
 * Both constructors point the base class's static SDK path at SDKAppSettings.ConfigPath, a value
 * shared by every loader. Each SelectConfigEntry call caches the chosen entry's AdditionalData
 * attribute, which SelectedAdditionalData then returns.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Collections.Specialized;
using Zenrovio.Hia;


namespace Zenrovio.Hia.Audiology.Data
{
	public class AudiologyDataConfigLoader : LateBoundConfigLoader
    {
		public const string CONFIG_FILE		 = "";
		public const string CONFIG_SCHEMA	 = "AudiologyData.xsd";
		public const string CONFIG_ROOT_NAME = "AudiologyInterfaces";
		public const string CONFIG_INTERFACE_ROW = "InterfaceRow";
		public const string CONFIG_INTERFACENAME = "Name";
		public const string CONFIG_OSNAME = "OSName";
		private const string CONFIG_DATA = "AdditionalData";

		private string m_sAdditionalData = String.Empty;

		public AudiologyDataConfigLoader(string ConfigName, XmlSchema Schema) : base (ConfigName, Schema)
        {
			LateBoundConfigLoader.m_sSDKPath = SDKAppSettings.ConfigPath;
        }

        public AudiologyDataConfigLoader(string ConfigName, string SchemaName) : base (ConfigName, LocateEmbeddedSchema(Assembly.GetExecutingAssembly(), SchemaName))
        {
			LateBoundConfigLoader.m_sSDKPath = SDKAppSettings.ConfigPath;
        }
        
		public override XmlElement SelectConfigEntry(string baseGroup, string baseItem, NameValueCollection Keys)
		{
			// A missing entry gives null, which is returned as it is.
			XmlElement returnEntry = base.SelectConfigEntry(baseGroup, baseItem, Keys);
			// The cached value is reset to empty when the entry or its attribute is absent, so a
			// value from an earlier selection never carries over.
			if ( returnEntry != null && returnEntry.Attributes[CONFIG_DATA] != null )
			{
				m_sAdditionalData = returnEntry.Attributes[CONFIG_DATA].Value;
			} 
			else 
			{
				m_sAdditionalData = String.Empty;
			}
			return returnEntry;
		}

		public string SelectedAdditionalData
		{
			get 
			{
				return m_sAdditionalData;
			}
		}


	}
}
