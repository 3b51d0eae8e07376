/*
 * Turns cloud JSON into flat lists of CurrentGenParameter. ProcessCompleteAid reads a wrapper
 * holding a dotted firmware configuration string, the processed parameters and three MDA sections,
 * and builds firmware data from that configuration. ProcessParametersOnly reads a bare parameter
 * array and uses firmware data supplied by the caller. Both pass through GetCurrentGenParameters,
 * which splits each value into one parameter per channel and settles its memory type from
 * firmware-dependent maps. No state is kept between calls.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.Deserializer
{
    public static class CurrentGenSerializationPostProcessor
    {
        public static ParsedHearingAidComponents ProcessCompleteAid(string jsonString)
        {
            var parsedHearingAidComponentsWrapper = JsonConvert.DeserializeObject<ParsedHearingAidComponentsWrapper>(jsonString);
            // FirmwareConfiguration must hold at least five dot-separated integers, in the order
            // platform ID, platform version, firmware ID, fitting breaking version, fitting
            // compatible version; for example "1.2.3.4.5". Fewer parts throw
            // IndexOutOfRangeException, and non-numbers throw FormatException.
            string[] firmwareConfigParts = parsedHearingAidComponentsWrapper.FirmwareConfiguration.Split('.');
            // Parsing uses the invariant culture so results do not depend on the machine's locale;
            // parts beyond the fifth are ignored.
            var firmwareConfig = new FirmwareConfig()
                {
                    PlatformID = int.Parse(firmwareConfigParts[0], System.Globalization.CultureInfo.InvariantCulture),
                    PlatformVersion = int.Parse(firmwareConfigParts[1], System.Globalization.CultureInfo.InvariantCulture),
                    FirmwareID = int.Parse(firmwareConfigParts[2], System.Globalization.CultureInfo.InvariantCulture),
                    FittingBreakingVersion = int.Parse(firmwareConfigParts[3], System.Globalization.CultureInfo.InvariantCulture),
                    FittingCompatibleVersion = int.Parse(firmwareConfigParts[4], System.Globalization.CultureInfo.InvariantCulture),
                };
            // The firmware data built here drives the name and EEPROM maps used below, so memory
            // types follow the firmware described by this aid's configuration.
            IFirmwareData firmwareData = FirmwareDataBuilder.CreateFirmwareData(Zenrovio.Hia.Engineering.Firmware.ConsumerApplicationType.InspirePal, firmwareConfig, Zenrovio.Framework.FirmwareDefinitionType.FirmwareDefinition);

            List<CurrentGenParameter> parameters = GetCurrentGenParameters(parsedHearingAidComponentsWrapper.ProcessedParameters, firmwareData);

            // The MDA sections are passed straight from the wrapper; only the parameters and the
            // firmware configuration are rebuilt.
            return new ParsedHearingAidComponents(
                    parameters,
                    parsedHearingAidComponentsWrapper.AudiologyMda,
                    parsedHearingAidComponentsWrapper.FittingMda,
                    parsedHearingAidComponentsWrapper.EngineeringMda,
                    new HiaFirmwareConfiguration(firmwareConfig));
        }

        /// <summary>
        /// The JSON must be an array of parameter wrappers.
        /// </summary>
        public static List<CurrentGenParameter> ProcessParametersOnly(string jsonString, IFirmwareData firmwareData)
        {
            // A JSON object rather than an array fails to deserialize into the list and throws.
            List<NonMdaParameterWrapper> nonMdaParameterWrappers = JsonConvert
              .DeserializeObject<List<NonMdaParameterWrapper>>(jsonString);
            return GetCurrentGenParameters(nonMdaParameterWrappers, firmwareData);
        }

        /// <summary>
        /// Output order follows the input order and then the channel order within each value, so an
        /// input with no parameters gives an empty list.
        /// </summary>
        private static List<CurrentGenParameter> GetCurrentGenParameters(IEnumerable<NonMdaParameterWrapper> parameters, IFirmwareData firmwareData)
        {
            List<CurrentGenParameter> currentGenParameters = new List<CurrentGenParameter>();

            // Both maps are fetched once per call and shared by every parameter and channel in the
            // loop.
            Dictionary<String, MemoryTypeID> nameToMemTypeMap = FirmwareDependentMapProvider.GetCurrentGenParameterNameToMemoryIdMap(firmwareData);
            Dictionary<MemoryTypeID, MemoryTypeID> EpromMemTypeToRamMemTypeMap = FirmwareDependentMapProvider.GetEepromToRamMap(firmwareData);

            foreach (NonMdaParameterWrapper parameter in parameters)
            {
                // An empty value yields one channel holding 0. A null value throws here, and so
                // does a number that does not parse. "1.5,2,3" gives three parameters with
                // channels 0, 1 and 2.
                double[] currentGenParameterValues = parameter.Value == String.Empty ? new double[1] : Array.ConvertAll(parameter.Value.Split(','), x => Double.Parse(x, System.Globalization.CultureInfo.InvariantCulture));
                
                for(int i = 0; i < currentGenParameterValues.Length; ++i)
                {
                    string currentGenParameterName = parameter.Name;
                    double currentGenParameterValue = currentGenParameterValues[i];
                    // The position in the comma-separated value is the channel number, so channels
                    // always start at 0 and have no gaps.
                    int currentGenParameterChannel = i;
                    bool currentGenIsAcoustic = parameter.IsAcoustic;
                    MemoryTypeID currentGenMemoryType = parameter.MemoryTypeId;

                    // Parameters with no usable memory type are looked up by name; names missing
                    // from the firmware map are dropped without notice.
                    if (currentGenMemoryType == MemoryTypeID.NotMapped || currentGenMemoryType == MemoryTypeID.Calibration)
                    {
                        // On a hit the mapped id replaces the original NotMapped or Calibration
                        // type.
                        bool isFound = nameToMemTypeMap.TryGetValue(currentGenParameterName, out currentGenMemoryType);
                        if (!isFound)
                        {
                            // The lookup is by name alone, so a miss drops every channel of this
                            // parameter, not just one.
                            continue;
                        }
                    }
                    else if (EpromMemTypeToRamMemTypeMap.ContainsKey(currentGenMemoryType))
                    {
                        currentGenMemoryType = EpromMemTypeToRamMemTypeMap[currentGenMemoryType];
                    }

                    var currentGenParameter = new CurrentGenParameter(
                        currentGenParameterName,
                        currentGenParameterValue,
                        currentGenParameterChannel,
                        currentGenIsAcoustic,
                        currentGenMemoryType);

                    currentGenParameters.Add(currentGenParameter);
                }
            }

            return currentGenParameters;
        }
    }
}
