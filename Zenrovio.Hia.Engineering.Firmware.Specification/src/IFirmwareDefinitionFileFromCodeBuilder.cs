/*
 * Declares a contract for assembling a firmware definition in code. Parameterless and
 * fully-argumented Construct methods create each concrete piece, and AddTo methods place a piece
 * into a collection the caller passes in. ConstructFirmwareDefinitionFile then takes the finished
 * memory block specifications, parameter specifications, memory-to-parameter-set map and
 * RAM/EEPROM map as arguments. Because of that, every piece must be created and filled before the
 * definition file itself is constructed.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    public interface IFirmwareDefinitionFileFromCodeBuilder
    {
        ///<summary>
        ///Used by the MetaDataXMLToSpec to populate the FirmwareDefinitionFile
        ///</summary>
        ///<param name = "filename">
        ///filename is the name of the Memory Block Specification File
        /// Under Serverless laways the ../AppServer/cspec/files/firmware... since the speclication is in ../ AppServer/Engineering/Engineering Specification/Firmware
        ///</param>
        FirmwareDefinitionFile ConstructFirmwareDefinitionFile(string filename, IMemoryBlockSpecifications memoryBlockSpecifications, Interfaces.IParameterSpecifications parameterSpecifications, Interfaces.IMemoryParameterSetMapCollection memoryParameterSetMapCollection, IMemoryBlockMap ramEepromMap);

        MemoryBlockSpecification ConstructMemoryBlockSpecification();

        /// <summary>
        /// Every field of a memory block arrives here, including a base instrument address plus
        /// separate virtual and device addresses, all unsigned.
        /// </summary>
        MemoryBlockSpecification ConstructMemoryBlockSpecification(bool allocated, uint baseInstrumentAddress,
            string memoryTypeName, int memoryTypeId, int memoryGroupId, string description, uint length,
            int parentMemoryType, int bitsPerWord, int bufferLengthInWords, bool isBigEndian, uint  virtualAddress, uint deviceAddress);

        MemoryBlockSpecifications ConstructMemoryBlockSpecifications();

        /// <summary>
        /// The memory type is passed separately from the block, as the key under which the block is
        /// added.
        /// </summary>
        void AddToMemoryBlockCollection(MemoryBlockSpecifications memBlocks, int memType, MemoryBlockSpecification memBlock);
        
        MemoryParameterSetMap ConstructMemoryParameterSetMap();

        MemoryParameterSetMap ConstructMemoryParameterSetMap(int memType, int paramSetType);

        MemoryParameterSetMapCollection ConstructMemoryParameterSetMapCollection();

        void AddToMemoryParameterSetMapCollection(MemoryParameterSetMapCollection memoryParameterSetMapCollection,
            MemoryParameterSetMap memoryParameterSetMap);

        ParameterSpecification ConstructParameterSpecification();

        /// <summary>
        /// The specification gets its placement (channel, block address, block offset, left bit
        /// shift count, bit mask), translator choice and properties, range, scale and dependents in
        /// one call. It also receives its parent collection as an argument.
        /// </summary>
        ParameterSpecification ConstructParameterSpecification(int paramIdentifier, string parameterName, string description, uint channel, uint blockAddress, uint blockOffset, int translatorIdentifier, string translatorType,IDictionary<string, object> translatorProperties, uint leftBitShiftCount, uint bitMask,bool readOnly,
            Interfaces.IParameterCollection parentCollection, double maxValue, double minValue, double scaleFactor, bool signed, List<int> dependents, double defaultValue);

        /// <summary>
        /// Receives the ParameterSpecifications that the new collection belongs to, alongside its
        /// paramSetType and name.
        /// </summary>
        ParamSpecificationCollection ConstructParamSpecificationCollection(int paramSetType, string name,Interfaces.IParameterSpecifications parameterSpecifications);
        #region "Collections used to construct the Parameter Specifications Collection"
        /// <summary>
        /// Each entry is supplied with both a parameter id and a channel along with its definition.
        /// </summary>
        void AddToParamSpecificationCollection(ParamSpecificationCollection paramSpecificationCollection,
            int paramId, uint channel, Interfaces.IParamDefinition paramDef);

        ParameterSpecifications ConstructParameterSpecifications();

        void AddToParameterSpecifications(ParameterSpecifications parameterSpecifications, int paramSetType, Interfaces.IParameterCollection parameterCollection);
      
        #endregion "Collections for the Parameter Specifications"

        RamEepromMap ConstructRamEepromMap();

        /// <summary>
        /// Takes one RAM memory type and one EEPROM memory type per call, both as int.
        /// </summary>
        void AddToRamEepromMap(RamEepromMap ramEepromMap, int ramType, int EepromType);

    }
}
