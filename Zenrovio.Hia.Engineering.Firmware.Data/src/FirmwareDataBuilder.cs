using System;
using System.IO;
using Zenrovio.Framework;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// Builds and extends the firmware data of an instrument. The firmware data of this program are
    /// firmware definitions, so the work is handed to <see cref="FirmwareDefinitionBuilder"/>, or raw
    /// <see cref="FirmwareData"/>; only firmware definitions can be extended here.
    /// </summary>
    public static class FirmwareDataBuilder
    {
        public static IFirmwareData CreateFirmwareData(ConsumerApplicationType applicationType, FirmwareConfig firmwareConfig)
        {
            return FirmwareDefinitionBuilder.CreateFirmwareDefinition(applicationType, firmwareConfig);
        }

        /// <summary>
        /// FirmwareDefinitionType.FirmwareDefinition builds a firmware definition; FirmwareDefinitionType.FirmwareData
        /// builds a <see cref="FirmwareData"/> over the specification of the best config entry for the config.
        /// </summary>
        public static IFirmwareData CreateFirmwareData(ConsumerApplicationType applicationType, FirmwareConfig firmwareConfig, FirmwareDefinitionType firmwareDefinitionType)
        {
            if (firmwareDefinitionType == FirmwareDefinitionType.FirmwareData)
            {
                FirmwareConfigFileEntry entry = FirmwareSpecificationCollection.LoadConfigFileEntry(firmwareConfig);
                return new FirmwareData(FirmwareSpecificationCollection.GetFirmwareSpecification(entry), entry);
            }
            if (firmwareDefinitionType != FirmwareDefinitionType.FirmwareDefinition)
            {
                throw new NotSupportedException("FirmwareDataBuilder: firmware data of type " + firmwareDefinitionType + " cannot be built.");
            }
            return CreateFirmwareData(applicationType, firmwareConfig);
        }

        /// <summary>
        /// Appends the definition file to the firmware data. Without a path the file name is looked
        /// up in the firmware definition folders (FirmwareConfigLoader.GetFWDefFile); with one it is
        /// taken from that folder.
        /// </summary>
        public static void AppendToFirmwareDefinition(IFirmwareData firmwareData, string definitionFileName, string path = null)
        {
            if (string.IsNullOrEmpty(definitionFileName))
            {
                throw new ArgumentException("No firmware definition file is given.", "definitionFileName");
            }
            string filePath = path == null ? FirmwareConfigLoader.GetFWDefFile(definitionFileName) : Path.Combine(path, definitionFileName);
            FirmwareDefinitionBuilder.AppendToFirmwareDefinition(filePath, AsFirmwareDefinition(firmwareData));
        }

        public static void EnablePrivateParameters(IFirmwareData firmwareData)
        {
            FirmwareDefinitionBuilder.EnablePrivateParameters(AsFirmwareDefinition(firmwareData));
        }

        public static void EnableMonitorParameters(IFirmwareData firmwareData)
        {
            FirmwareDefinitionBuilder.EnableMonitorParameters(AsFirmwareDefinition(firmwareData));
        }

        private static FirmwareDefinition AsFirmwareDefinition(IFirmwareData firmwareData)
        {
            if (firmwareData == null)
            {
                throw new ArgumentNullException("firmwareData");
            }
            FirmwareDefinition definition = firmwareData as FirmwareDefinition;
            if (definition == null)
            {
                throw new NotSupportedException("FirmwareDataBuilder: only firmware definitions can be extended.");
            }
            return definition;
        }
    }
}
