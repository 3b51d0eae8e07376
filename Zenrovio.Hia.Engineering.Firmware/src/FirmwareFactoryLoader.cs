using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Reflection;

using Zenrovio.Hia.Engineering;
using Zenrovio.Hia;


namespace Zenrovio.Hia.Engineering.Firmware
{
	/// <summary>
	/// Loads the firmware factory configuration and selects the matching factory.
	/// </summary>
	public class FirmwareFactoryLoader : LateBoundConfigLoader
	{
        /// <summary>
        /// Configuration filename.
        /// </summary>
        public const string CONFIG_FILE = "FirmwareFactory.config"; // configuration file name.

        /// <summary>
        /// Name of the configuration Xsd file to use (in Resource folder on build machine).
        /// </summary>
        public const string CONFIG_XSD = "FirmwareFactory.Xsd";
        public const string CONFIG_ROOT = "FirmwareConfigurations"; // configuration file root key name.
		public const string CONFIG_ITEM = "FirmwareConfiguration"; // configuration item match object key name.

        /// <summary>
        /// FirmareConfiguration Firmware Identifier config key.
        /// </summary>
        public const string CONFIG_KEY_FIRMWAREID = "FirmwareId";

        /// <summary>
        /// FirmareConfiguration Fitting Breaking Version config key.
        /// </summary>
        public const string CONFIG_KEY_FITTINGBREAKINGVERSION = "FittingBreakingVersion";

        /// <summary>
        /// FirmareConfiguration Fitting Compatible Version config key.
        /// </summary>
        public const string CONFIG_KEY_FITTINGCOMPATIBLEVERSION = "FittingCompatibleVersion";

        public const string CONFIG_KEY_FIRMWAREDATABASEVERSION = "FirmwareDatabaseVersion";


        /// <summary>
        /// FirmwareConfiguration ProductPlatform Identifier config key.
        /// </summary>
        public const string CONFIG_KEY_PLATFORMID = "PlatformId";

        /// <summary>
        /// FirmwarwConfiguration ProductPlatform Version config key.
        /// </summary>
        public const string CONFIG_KEY_PLATFORMREVISION = "PlatformVersion";

        /// <summary>
        /// This constructor will throw whatever exceptions that occur during loading.  It is
        /// the caller's responsibility to catch and process these items.
        /// </summary>
		public FirmwareFactoryLoader() : base( Path.Combine(Zenrovio.Hia.Engineering.SDKAppSettings.EngineeringSDKConfigPath(), CONFIG_FILE), LateBoundConfigLoader.LocateEmbeddedSchema(Assembly.GetExecutingAssembly(),CONFIG_XSD) ) 
		{
            // The config path is looked up again here because the base constructor call cannot
            // assign members of this class.
            SDKPath = Zenrovio.Hia.Engineering.SDKAppSettings.EngineeringSDKConfigPath();
		}

        /// <summary>
        /// Used to get the proper IFirmwareDefinitionFactory object, if any.  At this point only the Platform information,
        /// Firmware ID, and Fitting Software Version have been checked.
        /// </summary>
        /// <param name="config">A valid, parsed, and populated FirmwareConfig object.</param>
        /// <returns><b>IFirmwareDefinitionFactory</b> object on success, <b>null</b> otherwise.</returns>
        public IFirmwareDefinitionFactory SelectConfigEntry(FirmwareConfig config)
        {
            IFirmwareDefinitionFactory factoryObj = null;

            // The loader's Keys are set fresh on every call, so a key removed by an earlier
            // fallback is restored here before the first lookup.
            Keys[CONFIG_KEY_PLATFORMID] = config.PlatformID.ToString(CultureInfo.InvariantCulture);
            Keys[CONFIG_KEY_PLATFORMREVISION] = config.PlatformVersion.ToString(CultureInfo.InvariantCulture);
            Keys[CONFIG_KEY_FIRMWAREID] = config.FirmwareID.ToString(CultureInfo.InvariantCulture);
            Keys[CONFIG_KEY_FITTINGBREAKINGVERSION] = config.FittingBreakingVersion.ToString(CultureInfo.InvariantCulture);
            Keys[CONFIG_KEY_FITTINGCOMPATIBLEVERSION] = config.FittingCompatibleVersion.ToString(CultureInfo.InvariantCulture);

            // The first lookup requires a match on all five keys: platform id, platform version,
            // firmware id, breaking version and compatible version.
            XmlElement factory = SelectConfigEntry(CONFIG_ROOT, CONFIG_ITEM);

            // With no exact match, the fitting compatible version is dropped and the lookup runs
            // again. Each later step drops one more key, so the match gets looser in a fixed
            // order.
            if (factory == null)
            {
                Keys.Remove(CONFIG_KEY_FITTINGCOMPATIBLEVERSION);

                factory = SelectConfigEntry(CONFIG_ROOT, CONFIG_ITEM);
            }

            // Next the fitting breaking version is dropped, leaving the platform and firmware id.
            if (factory == null)
            {
                Keys.Remove(CONFIG_KEY_FITTINGBREAKINGVERSION);

                factory = SelectConfigEntry(CONFIG_ROOT, CONFIG_ITEM);
            }


            // Last, the firmware id is dropped, so only platform id and version must match.
            // Reordering these steps changes which entry wins when several could match.
            if (factory == null)
            {
                Keys.Remove(CONFIG_KEY_FIRMWAREID);

                factory = SelectConfigEntry(CONFIG_ROOT, CONFIG_ITEM);
            }


            // CreateSelectedObject builds the object for the entry the last lookup selected. It is
            // only called once a lookup has found an entry.
            if (factory != null)
            {
                factoryObj = (IFirmwareDefinitionFactory)CreateSelectedObject();
            }

            // The result is null when even the platform-only lookup finds nothing.
            return factoryObj;
        }
	}
}
