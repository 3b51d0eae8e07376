using System;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Provides the ability to lookup an IParameterTranslator for a given FirmwareConfig. Mappings between FirmwareConfigs and IParameterTranslators
    /// are based on the EngineeringSDKConfig/ParameterTranslator.config file.
    /// </summary>
    public static class ParameterTranslatorForFirmwareSpecificationFactory
    {
        /// <summary>
        /// Name of the configuration that maps between the FirmwareConfig and IParameterTranslator.
        /// </summary>
        private const string ConfigFilename = "ParameterTranslator.config";

        /// <summary>
        /// Name of the element that all IParameterTranslator elements are inside.
        /// </summary>
        private const string ParameterTranslatorsNode = "ParameterTranslators";

        /// <summary>
        /// Name of individual element for each IParameterTranslator.
        /// </summary>
        private const string ParameterTranslatorNode = "ParameterTranslator";

        /// <summary>
        /// Min FirmwareConfig attribute that is supported by the IParameterTranslator.
        /// </summary>
        private const string MinFirmwareConfigAttribute = "MinFirmwareConfig";

        /// <summary>
        /// Max FirmwareConfig attribute that is supported by the IParameterTranslator.
        /// </summary>
        private const string MaxFirmwareConfigAttribute = "MaxFirmwareConfig";

        /// <summary>
        /// Assembly that the IParameterTranslator is in.
        /// </summary>
        private const string AssemblyAttribute = "FirmwareSpecificationAssembly";

        /// <summary>
        /// The class that implements IParameterTranslator.
        /// </summary>
        private const string ClassAttribute = "FirmwareSpecificationClass";

        /// <summary>
        /// Dictionary of FirmwareConfig and IParameterTranslators.
        /// </summary>
        private static readonly RangeDictionary<FirmwareConfig, TypeInformation> _translators;

        /// <summary>
        /// Creates the ParameterTranslatorFactory which builds the dictionary with the contents of the config file.
        /// </summary>
        static ParameterTranslatorForFirmwareSpecificationFactory()
        {
            _translators = new RangeDictionary<FirmwareConfig, TypeInformation>();

            try
            {
                // Any failure while loading becomes an EngineeringException, which reaches callers
                // wrapped in a type initialization error. Every translator element must have both
                // FirmwareSpecification attributes, or the whole load fails.
                var path = Path.Combine(
                    SDKAppSettings.EngineeringSDKConfigPath(),
                    ConfigFilename);
                var document = new XmlDocument();
                document.Load(path);

                var translators = document
                                        .SelectNodes(string.Format(CultureInfo.InvariantCulture, "{0}/{1}", ParameterTranslatorsNode, ParameterTranslatorNode))
                                        .Cast<XmlNode>()
                                        .Where(node => node.Attributes != null)
                                        .Select(node => new
                                        {
                                            MinFirmwareConfig = node.Attributes.GetNamedItem(MinFirmwareConfigAttribute) == null ?
                                                FirmwareConfig.MinValue :
                                                FirmwareConfig.Parse(node.Attributes[MinFirmwareConfigAttribute].Value),

                                            MaxFirmwareConfig = node.Attributes.GetNamedItem(MaxFirmwareConfigAttribute) == null ?
                                                FirmwareConfig.MaxValue :
                                                FirmwareConfig.Parse(node.Attributes[MaxFirmwareConfigAttribute].Value),

                                            Assembly = node.Attributes[AssemblyAttribute].Value,
                                            Class = node.Attributes[ClassAttribute].Value
                                        });

                foreach (var translator in translators)
                {
                    _translators.Add(translator.MinFirmwareConfig,
                        translator.MaxFirmwareConfig,
                        new TypeInformation
                        {
                            Assembly = translator.Assembly,
                            Class = translator.Class
                        });
                }
            }
            catch (Exception e)
            {
                throw new EngineeringException(
                    String
                        .Format(
                            CultureInfo.InvariantCulture, 
                            "Could not load {0}", 
                            ConfigFilename), 
                    e);
            }
        }

        /// <summary>
        /// Gets the IParameterTranslator from the dictionary based on the FirmwareConfig.
        /// The configuration for the dictionary is the EngineeringSDKConfig/ParameterTranslator.config file.
        /// </summary>
        /// <param name="fwConfig">FirmwareConfig used to lookup the IParameterTranslator.</param>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        /// Thrown when there isn't an entry for the FirmwareConfig in the dictionary.
        /// </exception>
        /// <returns>The assembly name and class name of valid IParameterTranslator for the FirmwareConfig.</returns>
        public static Tuple<string, string> GetParameterTranslator(FirmwareConfig fwConfig)
        {
            var typeInformation = _translators.GetValueFor(fwConfig);
            if (typeInformation == null)
            {
                throw new System.Collections.Generic.KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Could not find IParameterTranslator entry for FirmwareConfig: {0}", fwConfig.ToShortString()));
            }

            return Tuple.Create(typeInformation.Assembly, typeInformation.Class);
        }

        /// <summary>
        /// Creates the IParameterTranslator for the given FirmwareConfig.
        /// </summary>
        /// <param name="fwConfig">FirmwareConfig used to lookup the IParameterTranslator.</param>
        /// <returns>The IParameterTranslator for the given FirmwareConfig.</returns>
        public static IParamTranslatorFactory CreateParameterTranslator(FirmwareConfig fwConfig)
        {
            // A config that falls in no range is reported as KeyNotFoundException.
            var typeInformation = _translators.GetValueFor(fwConfig);
            if (typeInformation == null)
            {
                throw new System.Collections.Generic.KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Could not find IParameterTranslator entry for FirmwareConfig: {0}", fwConfig.ToShortString()));
            }

            // The cast throws if the class named in the file does not implement
            // IParamTranslatorFactory.
            return (IParamTranslatorFactory)LateBoundConfigLoader.CreateObject(typeInformation.Assembly, typeInformation.Class);
        }
    }
}
