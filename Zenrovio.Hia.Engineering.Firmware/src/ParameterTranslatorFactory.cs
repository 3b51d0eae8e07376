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
    public static class ParameterTranslatorFactory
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
        private const string AssemblyAttribute = "Assembly";

        /// <summary>
        /// The class that implements IParameterTranslator.
        /// </summary>
        private const string ClassAttribute = "Class";

        /// <summary>
        /// Dictionary of FirmwareConfig and IParameterTranslators.
        /// </summary>
        private static readonly RangeDictionary<FirmwareConfig, TypeInformation> _translators;

        /// <summary>
        /// Creates the ParameterTranslatorFactory which builds the dictionary with the contents of the config file.
        /// </summary>
        static ParameterTranslatorFactory()
        {
            _translators = new RangeDictionary<FirmwareConfig, TypeInformation>();
            
            try
            {
                // Any failure here, such as a missing file, bad XML, or a missing Assembly or
                // Class attribute, becomes an EngineeringException. Because this runs in a type
                // initializer, that error reaches callers wrapped in TypeInitializationException
                // on every later use of this class.
                var path = Path.Combine(Zenrovio.Hia.Engineering.SDKAppSettings.EngineeringSDKConfigPath(), ConfigFilename);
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

                // Parsing is deferred until this loop, so a bad entry throws here and is caught
                // below.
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
                throw new Zenrovio.Hia.Engineering.EngineeringException("Could not load ParameterTranslator.config", e);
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
            // A config that falls in no range gives null, which is reported as
            // KeyNotFoundException instead of returning null.
            var typeInformation = _translators.GetValueFor(fwConfig);
            if (typeInformation == null)
            {
                throw new System.Collections.Generic.KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, 
                    "Could not find IParameterTranslator entry for FirmwareConfig: {0}", 
                    fwConfig.ToShortString()));
            }

            return Tuple.Create(typeInformation.Assembly, typeInformation.Class);
        }

        /// <summary>
        /// Creates the IParameterTranslator for the given FirmwareConfig.
        /// </summary>
        /// <param name="fwConfig">FirmwareConfig used to lookup the IParameterTranslator.</param>
        /// <returns>The IParameterTranslator for the given FirmwareConfig.</returns>
        public static IParameterTranslator CreateParameterTranslator(FirmwareConfig fwConfig)
        {
            var typeInformation = _translators.GetValueFor(fwConfig);
            if (typeInformation == null)
            {
                throw new System.Collections.Generic.KeyNotFoundException(string.Format(CultureInfo.InvariantCulture,
                    "Could not find IParameterTranslator entry for FirmwareConfig: {0}",
                    fwConfig.ToShortString()));
            }

            // The assembly and class named in the file are loaded at runtime. The cast throws if
            // the created type does not implement IParameterTranslator.
            return (IParameterTranslator)LateBoundConfigLoader.CreateObject(typeInformation.Assembly, typeInformation.Class);
        }
    }
}
