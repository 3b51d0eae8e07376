/*
 * Maps firmware config ranges to the names of calculator types, read once from an XML config file,
 * and creates calculator instances from those names. The static constructor loads
 * MaxStableGainCalculation.config from the SDK config path. It turns each MaxStableGainCalculation
 * element into a range entry and stores it in a range dictionary that both public methods read. A
 * missing min or max attribute widens the range to the lowest or highest firmware config. A lookup
 * that finds nothing yields two empty strings or null instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Firmware
{
    public static class MaxStableGainCalculationFactory
    {
        private const string ConfigFilename = "MaxStableGainCalculation.config";
        private const string MaxStableGainCalculationsNode = "MaxStableGainCalculations";
        private const string MaxStableGainCalculationNode = "MaxStableGainCalculation";
        private const string MinFirmwareConfigAttribute = "MinFirmwareConfig";
        private const string MaxFirmwareConfigAttribute = "MaxFirmwareConfig";
        private const string AssemblyAttribute = "Assembly";
        private const string ClassAttribute = "Class";

        /// <summary>
        /// Filled only by the static constructor; after that it is only read through GetValueFor.
        /// </summary>
        private static readonly RangeDictionary<FirmwareConfig, TypeInformation> _maxStableGainCalculators;

        static MaxStableGainCalculationFactory()
        {
            _maxStableGainCalculators = new RangeDictionary<FirmwareConfig, TypeInformation>();

            // Any failure is wrapped in EngineeringException: a missing file, malformed XML, an
            // unparsable firmware config, or an element without Assembly or Class. Because this
            // runs in a static constructor, the exception reaches callers as a
            // TypeInitializationException on first use, and the class stays unusable.
            try
            {
                string path = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), ConfigFilename);
                var document = new XmlDocument();
                document.Load(path);
                // The relative path is evaluated from the document node, so only
                // MaxStableGainCalculation elements directly under a root element named
                // MaxStableGainCalculations match. The query is lazy: it runs during the foreach
                // below, which is still inside the try.
                var nodes = from XmlNode node in document.SelectNodes(string.Format(CultureInfo.InvariantCulture, "{0}/{1}", MaxStableGainCalculationsNode, MaxStableGainCalculationNode))
                                where node.Attributes != null
                                select new
                                {
                                    MinFirmwareConfig = node.Attributes.GetNamedItem(MinFirmwareConfigAttribute) == null ? FirmwareConfig.MinValue : FirmwareConfig.Parse(node.Attributes[MinFirmwareConfigAttribute].Value),
                                    MaxFirmwareConfig = node.Attributes.GetNamedItem(MaxFirmwareConfigAttribute) == null ? FirmwareConfig.MaxValue : FirmwareConfig.Parse(node.Attributes[MaxFirmwareConfigAttribute].Value),
                                    Assembly = node.Attributes[AssemblyAttribute].Value,
                                    Class = node.Attributes[ClassAttribute].Value
                                };

                foreach (var node in nodes)
                {
                    _maxStableGainCalculators.Add(node.MinFirmwareConfig, node.MaxFirmwareConfig, new TypeInformation { Assembly = node.Assembly, Class = node.Class });
                }
            }
            catch (Exception ex)
            {
                throw new EngineeringException("Could not load " + ConfigFilename, ex);
            }
        }

        /// <summary>
        /// Looks up the configured max stable gain calculation for a firmware config.
        /// </summary>
        /// <param name="fwConfig">FWConfig used to determine the correct Maxstable gain object to return.</param>
        /// <returns>Tuple of the assembly and the class name of the calculation, or two empty strings when none is configured.</returns>
        public static Tuple<string, string> GetMaxStableGainCalculation(FirmwareConfig fwConfig)
        {
            // A null result means no configured range covers fwConfig.
            TypeInformation result = _maxStableGainCalculators.GetValueFor(fwConfig);

            if (result == null)
            {
                return Tuple.Create(string.Empty, string.Empty);
            }

            return Tuple.Create(result.Assembly, result.Class);
        }


        /// <summary>
        /// Creates the configured max stable gain calculation for a firmware config.
        /// </summary>
        /// <param name="fwConfig">FWConfig used to determine the return object of type IMaxStableGainCalculation</param>
        /// <returns>An object that implements IMaxStableGainCalculations</returns>
        public static IMaxStableGainCalculations CreateMaxStableGainCalculation(FirmwareConfig fwConfig)
        {
            TypeInformation maxStableGainCalculationsInformation = _maxStableGainCalculators.GetValueFor(fwConfig);

            if (maxStableGainCalculationsInformation == null)
            {
                return null;
            }

            // The assembly and class are resolved by name at run time. The cast throws
            // InvalidCastException if the configured class does not implement
            // IMaxStableGainCalculations.
            return (IMaxStableGainCalculations)LateBoundConfigLoader.CreateObject(maxStableGainCalculationsInformation.Assembly, maxStableGainCalculationsInformation.Class);
        }
    }
}
