using System.Collections.Generic;

namespace  Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// Root class containing all the information needed from the constructed xml file.
    /// </summary>
    public interface IFirmwareDefinitionFile
    {
        /// <summary>
        /// determines if a given feature is in the specification.
        /// If there is a mask with the IParamDef, we additionally check to see if the mask is defined to the specification
        /// as well as any testing values are part of that.
        /// </summary>
        /// <param name="mask">a list of strings - including the ParamMetaData outside of this specification</param>
        /// <returns>bool, true indicates the feature is available in the specification</returns>
        /// <remarks>Uses ParamMetaData to determine if the param is applicable for a specific build/not needed</remarks>
        bool IsAvailable(List<string> mask);

        /// <summary>
        /// Collection of MemoryBlockSpecifications defined for the model of the hardware.
        /// </summary>
        Memory.Interfaces.IMemoryBlockSpecifications MemorySpecifications { get; }

        /// <summary>
        /// Collection containing every parameter definition for the hardware model.
        /// </summary>
        Interfaces.IParameterSpecifications ParameterSpecifications { get; }

        /// <summary>
        /// Map defining the locations for each parameter in both RAM and EEPROM.
        /// </summary>
        Memory.Interfaces.IMemoryBlockMap RamEepromSpecification { get;  }

        /// <summary>
        /// Map defining which memory blocks in which the given parameter is defined.
        /// </summary>
        Interfaces.IMemoryParameterSetMapCollection MemoryParamMap { get; }
    }
}
