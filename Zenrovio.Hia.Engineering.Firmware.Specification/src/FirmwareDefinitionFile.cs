/*
 * Bundles the parsed parts of one firmware definition and hands them out read-only: memory block
 * specifications, parameter specifications, the parameter-set map collection and the RAM-to-EEPROM
 * map. The internal constructor stores the references it is given as they are, so callers outside
 * the assembly can only read them. IsAvailable lets a caller check this definition against a list
 * of allowed file names.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    public class FirmwareDefinitionFile : IFirmwareDefinitionFile
    {
        private readonly string _filename;
        private readonly IMemoryBlockSpecifications _memorySpecifications;
        private readonly IParameterSpecifications _paramSpecifications;
        private readonly IMemoryBlockMap _ramEepromMap;
        private readonly IMemoryParameterSetMapCollection _platformMap;

        /// <summary>
        /// The map collection comes before the RAM/EEPROM map in this argument list, so callers
        /// must pass them in that order.
        /// </summary>
        internal FirmwareDefinitionFile(string filename,
                                IMemoryBlockSpecifications memoryBlockSpecifications,
                                IParameterSpecifications parameterSpecifications,
                                IMemoryParameterSetMapCollection memoryParameterSetMapCollection,
                                IMemoryBlockMap ramEepromMap)
        {
            _filename = filename;
            _memorySpecifications = memoryBlockSpecifications;
            _paramSpecifications = parameterSpecifications;
            _platformMap = memoryParameterSetMapCollection;
            _ramEepromMap = ramEepromMap;
        }

        public bool IsAvailable(List<string> mask)
        {
            // The match is exact and case-sensitive through List.Contains. A null mask throws
            // NullReferenceException.
            return mask.Contains(_filename);
        }

        public IParameterSpecifications ParameterSpecifications
        {
            get { return _paramSpecifications; }
        }

        public IMemoryBlockSpecifications MemorySpecifications
        {
            get { return _memorySpecifications; }
        }

        public IMemoryBlockMap RamEepromSpecification
        {
            get { return _ramEepromMap; }
        }

        public IMemoryParameterSetMapCollection MemoryParamMap
        {
            get { return _platformMap; }
        }
    }
}
