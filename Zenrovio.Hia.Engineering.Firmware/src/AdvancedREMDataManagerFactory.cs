/*
 * Builds a table from a config file that maps ranges of firmware configurations to an assembly
 * name and a class name, then answers lookups against that table. The static constructor loads the
 * table once, before first use, and both public methods only read it. Each matching element
 * becomes one range. A missing MinFirmwareConfig or MaxFirmwareConfig falls back to
 * FirmwareConfig.MinValue or MaxValue, so an element with neither bound covers every
 * configuration. Any load failure is rethrown as EngineeringException, which callers receive
 * wrapped in a TypeInitializationException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Factory for returning the DataManager for Advanced REM
    /// </summary>
    public static class AdvancedREMDataManagerFactory
    {
        private const string ConfigFilename = "AdvancedREMDataManager.config";
        private const string REMDataManagersNode = "AdvancedREMDataManagers";
        private const string REMDataManagerNode = "AdvancedREMDataManager";
        private const string MinFirmwareConfigAttribute = "MinFirmwareConfig";
        private const string MaxFirmwareConfigAttribute = "MaxFirmwareConfig";
        private const string AssemblyAttribute = "Assembly";
        private const string ClassAttribute = "Class";
        /// <summary>
        /// Filled only by the static constructor and read by both lookup methods.
        /// </summary>
        private static readonly RangeDictionary<FirmwareConfig, TypeInformation> _advancedRemDataManagers;
        

        static AdvancedREMDataManagerFactory()
        {
            _advancedRemDataManagers = new RangeDictionary<FirmwareConfig, TypeInformation>();
            try
            {
                string configPath = System.IO.Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ConfigFilename);

                XmlDocument doc = new XmlDocument();
                doc.Load(configPath);
                // The path is relative to the document node, so it matches AdvancedREMDataManager
                // children of a root element named AdvancedREMDataManagers.
                var dataManagerNodes =
                    doc.SelectNodes(
                        string.Format(CultureInfo.InvariantCulture, "{0}/{1}", REMDataManagersNode, REMDataManagerNode));
                // Nodes without an attribute collection are skipped. This query is lazy, so
                // parsing runs during the foreach below, still inside the try. An element lacking
                // Assembly or Class throws there and ends up as the EngineeringException.
                var dataManagers = dataManagerNodes.Cast<XmlNode>()
                    .Where(node => node.Attributes != null)
                    .Select(node => new
                    {
                        MinFirmwareConfig = (node.Attributes.GetNamedItem(MinFirmwareConfigAttribute) == null)?FirmwareConfig.MinValue:FirmwareConfig.Parse(node.Attributes[MinFirmwareConfigAttribute].Value),
                        MaxFirmwareConfig = (node.Attributes.GetNamedItem(MaxFirmwareConfigAttribute) == null)?FirmwareConfig.MaxValue:FirmwareConfig.Parse(node.Attributes[MaxFirmwareConfigAttribute].Value),
                        Assembly = node.Attributes[AssemblyAttribute].Value,
                        Class = node.Attributes[ClassAttribute].Value
                    });

                foreach (var dataManager in dataManagers)
                {
                    _advancedRemDataManagers.Add(dataManager.MinFirmwareConfig, dataManager.MaxFirmwareConfig, new TypeInformation { Assembly = dataManager.Assembly, Class = dataManager.Class });
                }
            }
            catch (Exception ex)
            {
                throw new EngineeringException(string.Format(CultureInfo.InvariantCulture, "Could not load {0}", ConfigFilename), ex);
            }
        }

        /// <summary>
        /// Gets the REM data manager.
        /// </summary>
        /// <param name="fwConfig">The firmware configuration.</param>
        /// <returns>the assembly and class of the REM data manager</returns>
        public static Tuple<string, string> GetREMDataManager(FirmwareConfig fwConfig)
        {
            var ti = _advancedRemDataManagers.GetValueFor(fwConfig);
            // No matching range yields a pair of empty strings, not null.
            if (ti == null) return Tuple.Create(string.Empty, string.Empty);
            return Tuple.Create(ti.Assembly, ti.Class);
        }

        public static IAdvancedREMDataManager CreateREMDataManager(FirmwareConfig fwConfig)
        {
            var ti = _advancedRemDataManagers.GetValueFor(fwConfig);
            // No matching range returns null rather than throwing.
            if (ti == null) return null;
            return (IAdvancedREMDataManager)LateBoundConfigLoader.CreateObject(ti.Assembly, ti.Class);
        }
    }
}
