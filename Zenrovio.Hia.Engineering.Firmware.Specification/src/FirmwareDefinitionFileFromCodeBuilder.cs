/*
 * Gives generated firmware definition code a way to build a FirmwareDefinitionFile without naming
 * the concrete types. FirmwareDefinitionFileFactory passes a new instance to the loader's Create.
 * Each Construct method returns one new object, and each AddTo method inserts into a collection
 * the caller already built. Plain int identifiers are cast to MemoryTypeID, MemoryGroupID,
 * ParamSetType, ParamIdentifier or TranslatorTypeID. The class keeps no state, so call order is
 * left to the caller: collections must exist before their AddTo calls, and the parts must exist
 * before ConstructFirmwareDefinitionFile.
 */
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    [Obfuscation(Exclude = true)]
    internal class FirmwareDefinitionFileFromCodeBuilder : IFirmwareDefinitionFileFromCodeBuilder
    {
        public FirmwareDefinitionFile ConstructFirmwareDefinitionFile(string filename, IMemoryBlockSpecifications memoryBlockSpecifications, IParameterSpecifications parameterSpecifications, IMemoryParameterSetMapCollection memoryParameterSetMapCollection, IMemoryBlockMap ramEepromMap)
        {
            // The name is stored as the caller gives it, while the XML path stores
            // FirmwareSpecification.FileNameToUseForKey of the name.
            return new FirmwareDefinitionFile(filename, memoryBlockSpecifications, parameterSpecifications, memoryParameterSetMapCollection, ramEepromMap);
        }
        public MemoryBlockSpecification ConstructMemoryBlockSpecification()
        {
            return new MemoryBlockSpecification();
        }
        public MemoryBlockSpecification ConstructMemoryBlockSpecification(bool allocated, uint baseInstrumentAddress, string memoryTypeName, int memoryTypeId, int memoryGroupId, string description, uint length, int parentMemoryType, int bitsPerWord, int bufferLengthInWords, bool isBigEndian, uint virtualAddress, uint deviceAddress)
        {
            // Enum casts do not check their values, so an int with no matching member, such as 99,
            // still becomes (MemoryTypeID)99; parentMemoryType is cast to MemoryTypeID as well.
            return new MemoryBlockSpecification(allocated, baseInstrumentAddress, memoryTypeName, (MemoryTypeID)memoryTypeId, (MemoryGroupID)memoryGroupId, description, length, (MemoryTypeID)parentMemoryType, bitsPerWord, bufferLengthInWords, isBigEndian, virtualAddress, deviceAddress);
        }
        public MemoryBlockSpecifications ConstructMemoryBlockSpecifications()
        {
            return new MemoryBlockSpecifications();
        }
        public void AddToMemoryBlockCollection(MemoryBlockSpecifications memBlocks, int memType, MemoryBlockSpecification memBlock)
        {
            // The block is keyed by its memory type cast to MemoryTypeID.
            memBlocks.Add((MemoryTypeID)memType, memBlock);
        }
        public MemoryParameterSetMap ConstructMemoryParameterSetMap()
        {
            return new MemoryParameterSetMap();
        }
        public MemoryParameterSetMap ConstructMemoryParameterSetMap(int memType, int paramSetType)
        {
            // Pairs one memory type with the parameter set type stored in it.
            return new MemoryParameterSetMap((MemoryTypeID)memType, (ParamSetType)paramSetType);
        }
        public MemoryParameterSetMapCollection ConstructMemoryParameterSetMapCollection()
        {
            return new MemoryParameterSetMapCollection();
        }
        public void AddToMemoryParameterSetMapCollection(MemoryParameterSetMapCollection memoryParameterSetMapCollection, MemoryParameterSetMap memoryParameterSetMap)
        {
            memoryParameterSetMapCollection.Add(memoryParameterSetMap);
        }
        public ParameterSpecification ConstructParameterSpecification()
        {
            return new ParameterSpecification();
        }
        public ParameterSpecification ConstructParameterSpecification(int paramIdentifier, string parameterName, string description, uint channel, uint blockAddress, uint blockOffset, int translatorIdentifier, string translatorType, IDictionary<string, object> translatorProperties, uint leftBitShiftCount, uint bitMask, bool readOnly, IParameterCollection parentCollection, double maxValue, double minValue, double scaleFactor, bool signed, List<int> dependents, double defaultValue)
        {
            // The numeric translatorIdentifier becomes a TranslatorTypeID, while the
            // translatorType string and the property dictionary are passed through beside it.
            return new ParameterSpecification((ParamIdentifier)paramIdentifier, parameterName, description, channel, blockAddress, blockOffset, (TranslatorTypeID)translatorIdentifier, translatorType, translatorProperties, leftBitShiftCount, bitMask, readOnly, parentCollection, maxValue, minValue, scaleFactor, signed, dependents, defaultValue);
        }
        public ParamSpecificationCollection ConstructParamSpecificationCollection(int paramSetType, string name, IParameterSpecifications parameterSpecifications)
        {
            // The collection receives its set type, its name and the parameter specifications it
            // is linked to.
            return new ParamSpecificationCollection((ParamSetType)paramSetType, name, parameterSpecifications);
        }
        public void AddToParamSpecificationCollection(ParamSpecificationCollection paramSpecificationCollection, int paramId, uint channel, IParamDefinition paramDef)
        {
            // Each entry is added under both a parameter identifier and a channel.
            paramSpecificationCollection.Add((ParamIdentifier)paramId, channel, paramDef);
        }
        public ParameterSpecifications ConstructParameterSpecifications()
        {
            return new ParameterSpecifications();
        }
        public void AddToParameterSpecifications(ParameterSpecifications parameterSpecifications, int paramSetType, IParameterCollection parameterCollection)
        {
            // Parameter collections are added under their ParamSetType.
            parameterSpecifications.Add((ParamSetType)paramSetType, parameterCollection);
        }
        public RamEepromMap ConstructRamEepromMap()
        {
            return new RamEepromMap();
        }
        public void AddToRamEepromMap(RamEepromMap ramEepromMap, int ramType, int EepromType)
        {
            // Links a RAM memory type to an EEPROM memory type, both cast to MemoryTypeID.
            ramEepromMap.Add((MemoryTypeID)ramType, (MemoryTypeID)EepromType);
        }
    }
}
