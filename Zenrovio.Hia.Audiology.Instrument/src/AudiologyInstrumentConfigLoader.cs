/*
 * Loads the audiology instrument config file from the SDK config path, validated against a schema
 * embedded in the executing assembly, and selects entries by key. Also keeps instruments in a
 * dictionary keyed by side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;

namespace Zenrovio.Hia.Audiology.Instrument
{
	public class AudiologyInstrumentConfigLoader : LateBoundConfigLoader
    {
        public const String CONFIG_FILE = "AudiologyInstrument.Config";
        public const String CONFIG_XSD = "AudiologyInstrument.Xsd";
        public const String CONFIG_GROUP = "AudiologyInstrumentAssemblies";
		public const String CONFIG_ITEM = "AudiologyInstrumentAssembly";
		public const String CONFIG_KEY = "ProductFamilyID";

		public AudiologyInstrumentConfigLoader()
			: base(Path.Combine(SDKAppSettings.ConfigPath, CONFIG_FILE), LocateEmbeddedSchema(Assembly.GetExecutingAssembly(), CONFIG_XSD))
        {
            // The SDK path is written to a static base-class field, so it is shared by every
            // loader.
            LateBoundConfigLoader.m_sSDKPath = SDKAppSettings.ConfigPath;
        }

        public AudiologyInstrumentConfigLoader(string ConfigFile, string SchemaName)
            : base(Path.Combine(SDKAppSettings.ConfigPath, ConfigFile), LocateEmbeddedSchema(Assembly.GetExecutingAssembly(), SchemaName))
        {
            LateBoundConfigLoader.m_sSDKPath = SDKAppSettings.ConfigPath;
        }


        public XmlElement SelectConfigEntry()
        {
            // Searches AudiologyInstrumentAssembly items in the AudiologyInstrumentAssemblies
            // group for an entry matching the current Keys.
            return base.SelectConfigEntry(CONFIG_GROUP, CONFIG_ITEM, Keys);
        }
	}


	public class AudiologyInstruments : Dictionary<Side, IAudiologyInstrument>
	{
		/// <summary>
		/// This indexer hides the base one and returns null for a missing side instead of throwing
		/// KeyNotFoundException.
		/// </summary>
		public IAudiologyInstrument this[Side side] {
			get {
				if (ContainsKey(side))
				{
					return base[side];
				}

				return null;
			}
		}
		public void Add(IAudiologyInstrument audiologyInstrument)
		{
            // The instrument's own Side is the key, so adding a second instrument for the same
            // side throws ArgumentException.
            base.Add(audiologyInstrument.Side, audiologyInstrument);
		}
    }

}
