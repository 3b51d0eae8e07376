/*
 * Builds and caches two lookups per firmware configuration, keyed by
 * FirmwareConfig.ToShortString(): eeprom memory type to its RAM memory type, and parameter name to
 * the memory type that holds it. Each public getter builds its map on a cache miss and then stores
 * it. Building the parameter-name map first calls GetEepromToRamMap, so a name-map miss also fills
 * the eeprom cache for that configuration. Both caches share the MAX_DICTIONARYCOUNT limit but are
 * cleared independently.
 */
using System.Collections.Generic;
using System.Linq;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

#nullable enable

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud.Deserializer
{
    public static class FirmwareDependentMapProvider
    {
        /// <summary>
        /// Once a cache holds this many configurations, the next miss empties it completely instead
        /// of evicting one entry. For example, with 10 keys cached, an 11th configuration clears
        /// all 10 and the cache then holds only the new one.
        /// </summary>
        private const int MAX_DICTIONARYCOUNT = 10;

        /// <summary>
        /// Outer key is the configuration's short string; the inner map gives each parameter name
        /// the memory type it is resolved to.
        /// </summary>
        private static Dictionary<string, Dictionary<string, MemoryTypeID>> _parameterNameToMemoryTypeMap = new Dictionary<string, Dictionary<string, MemoryTypeID>>();
        /// <summary>
        /// Outer key is the configuration's short string; the inner map sends an eeprom memory type
        /// to its RAM memory type.
        /// </summary>
        private static Dictionary<string, Dictionary<MemoryTypeID, MemoryTypeID>> _eepromToRamMap = new Dictionary<string, Dictionary<MemoryTypeID, MemoryTypeID>>();

        public static Dictionary<string, MemoryTypeID> GetCurrentGenParameterNameToMemoryIdMap(IFirmwareData firmwareData)
        {
            // On a hit the cached dictionary instance itself is returned, so a caller that edits
            // it changes the cache for every later caller.
            bool currentGenParameterToMemoryMapExists = _parameterNameToMemoryTypeMap.TryGetValue(firmwareData.FirmwareConfig.ToShortString(), out Dictionary<string, MemoryTypeID>? parameterNameToMemoryTypeMap);
            if (!currentGenParameterToMemoryMapExists)
            {
                // If we're counting on this being a short list we should limit how many we keep.
                if (_parameterNameToMemoryTypeMap.Count >= MAX_DICTIONARYCOUNT)
                {
                    _parameterNameToMemoryTypeMap.Clear();
                }

                // Create a new parameter name to memory type mapping.
                parameterNameToMemoryTypeMap = CreateCurrentGenParameterNameToMemoryIdMap(firmwareData);
                // The key is known to be absent here, because building the map never adds to this
                // cache, so Add cannot hit a duplicate.
                _parameterNameToMemoryTypeMap.Add(firmwareData.FirmwareConfig.ToShortString(), parameterNameToMemoryTypeMap);
            }
            return parameterNameToMemoryTypeMap;
        }

        public static Dictionary<MemoryTypeID, MemoryTypeID> GetEepromToRamMap(IFirmwareData firmwareData)
        {
            // Same hit, clear and build pattern as the name map, but the two caches can be cleared
            // at different times.
            bool epromToRamMapExists = _eepromToRamMap.TryGetValue(firmwareData.FirmwareConfig.ToShortString(), out Dictionary<MemoryTypeID, MemoryTypeID>? epromToRamMap);
            if (!epromToRamMapExists)
            {
                if (_eepromToRamMap.Count >= MAX_DICTIONARYCOUNT)
                {
                    _eepromToRamMap.Clear();
                }

                epromToRamMap = CreateEepromToRamMap(firmwareData);
                _eepromToRamMap.Add(firmwareData.FirmwareConfig.ToShortString(), epromToRamMap);
            }
            return epromToRamMap;
        }

        private static Dictionary<string, MemoryTypeID> CreateCurrentGenParameterNameToMemoryIdMap(IFirmwareData firmwareData)
        {
            var parameterNameToMemoryTypeMap = new Dictionary<string, MemoryTypeID>();

            // Collects the memory types to search, with each eeprom type replaced by its RAM type.
            // For types [E1, R1, R2] with E1 mapped to R1, E1 adds R1, R1 is then skipped as
            // already present, and R2 is added, giving [R1, R2].
            List<MemoryTypeID> processedMemTypes = new List<MemoryTypeID>();
            var epromToRamMap = FirmwareDependentMapProvider.GetEepromToRamMap(firmwareData);
            foreach (MemoryTypeID memoryTypeId in firmwareData.GetMemoryTypes())
            {
                if (!processedMemTypes.Contains(memoryTypeId))
                {
                    if (epromToRamMap.ContainsKey(memoryTypeId))
                    {
                        processedMemTypes.Add(epromToRamMap[memoryTypeId]);
                    }
                    else
                    {
                        processedMemTypes.Add(memoryTypeId);
                    }
                }
            }

            // Eeprom Memory Types should not be replacing their corresponding ram
            // Memory Types.
            foreach (MemoryTypeID memoryTypeId in processedMemTypes)
            {
                // A memory type with no parameter collection adds no names.
                IParameterCollection memoryParameterCollection = firmwareData.GetParameterCollection(memoryTypeId);
                if (memoryParameterCollection != null)
                {
                    // Names are the ParameterIdentifier strings, with duplicates inside one
                    // collection removed.
                    IEnumerable<string> currentGenParameterNames = memoryParameterCollection.ParameterDefinitionList.Select(x => x.ParameterIdentifier.ToString()).Distinct();
                    // The first memory type in list order that defines a name keeps it, and later
                    // types never override it.
                    foreach (string currentGenParameterName in currentGenParameterNames)
                        if (!parameterNameToMemoryTypeMap.ContainsKey(currentGenParameterName))
                        {
                            parameterNameToMemoryTypeMap.Add(currentGenParameterName, memoryTypeId);
                        }
                }
            }

            return parameterNameToMemoryTypeMap;
        }

        private static Dictionary<MemoryTypeID, MemoryTypeID> CreateEepromToRamMap(IFirmwareData firmwareData)
        {
            // The specification is enumerated as key/value pairs and inverted: each pair's Value
            // becomes the key and its Key becomes the value.
            Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockMap ramEepromMap = firmwareData.FirmwareSpecification.RamEepromSpecification;
            var epromToRamMap = new Dictionary<MemoryTypeID, MemoryTypeID>();
            foreach (var pair in ramEepromMap)
            {
                // If several pairs share the same Value, only the first one seen is kept.
                if (!epromToRamMap.ContainsKey(pair.Value))
                {
                    epromToRamMap.Add(pair.Value, pair.Key);
                }
            }

            return epromToRamMap;
        }
    }
}
