using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Public interface for a specific firmware definition specification.  This is read in from a file
    /// or built programmaticaly in memory, and is used to govern the characteristics of a firmware design.
    /// </summary>
    /// <remarks>
    /// FirmwareData (IFirmwareData) object requires a specification in order to be instantiated.
    ///
    /// The specification defines which memory blocks are available, their locations and the blocks
    /// they may overlay.  It describes the hearing aid model and receiver it describes, describes firmware file
    /// locations, asic build versions and more.
    /// </remarks>
    public interface IFirmwareSpecification
    {
        /// <summary>
        /// Returns the firmware config parameter value object.  This object contains a description of firmware
        /// build versions, the locations those builds are stored at, and descriptions of what files need
        /// to be sliced into the firmware build.
        /// </summary>
        IFirmwareConfigFileEntry FirmwareConfigFileEntry { get; }

        /// <summary>
        /// Gets the block MSG calculation settings.
        /// </summary>
        IMaxStableGainCalculations MaxStableGainCalculations { get; }

        /// <summary>
        /// Search out and retrieve the memory block definition that matches the supplied
        /// identifiermemory type.
        /// </summary>
        /// <param name="memType">The identifier of the memory type to search for.</param>
        /// <returns>The specified memory block definition if it exists, null otherwise.</returns>
        Memory.Interfaces.IMemoryBlockSpecification FindMemoryBlockNOMASK(Memory.MemoryTypeID memType);

        /// <summary>
        /// Get the RAM versus EEPROM mapping for a specific Asic.
        /// </summary>
        Memory.Interfaces.IMemoryBlockMap RamEepromSpecification { get; }

        /// <summary>
        /// Get the translation mechanism to use when handling conversion between a floating
        /// point parameter setting to DSP.
        /// </summary>
        IParamTranslatorFactory ParamTranslatorFactory { get; }

		/// <summary>
		/// Given a specific hardware platform and block within that platform, return
		/// the definition of the first parameter that occurs within that memory block
		/// that matches the input parameter value.  If not, return null.
		/// </summary>
		/// <param name="memType">The identifier of the memory type to search for.</param>
		/// <param name="paramId">The parameter you are searching for.</param>
        /// <param name="mask">A list of parameter sets not to be instantiated</param>
		/// <returns>The item if found, null otherwise.</returns>
		IParamDefinition GetParamDefinition(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, List<string> mask);

        /// <summary>
        /// Try to find a parameter that occurs within a parameter set type that matches
        /// the input parameter identifier.  If found, return it, otherwise return
        /// null.
        /// </summary>
        /// <param name="paramSetType">The identifier of the parameter set to search for.</param>
        /// <param name="paramId">The parameter you are searching for.</param>
        /// <param name="mask">A list of parameter sets not to be instantiated</param>
        /// <returns>The item if found, null otherwise.</returns>
        IParamDefinition GetParamDefinition(ParamSetType paramSetType, ParamIdentifier paramId, int channel, List<string> mask);

        /// <summary>
        /// Try to find a parameter that occurs within a parameter set type that matches
        /// the input parameter identifier.  If found, return it, otherwise return
        /// null.
        /// </summary>
        /// <param name="paramSetType">The identifier of the parameter set to search for.</param>
        /// <param name="paramId">The parameter you are searching for.</param>
        /// <returns>The item if found, null otherwise.</returns>
        IParamDefinition GetParamDefinitionNOMASK(ParamSetType paramSetType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Given a specific hardware platform and block within that platform, return
        /// the definition of the first parameter that occurs within that memory block
        /// that matches the input parameter value.  If not, return null.
        /// </summary>
        /// <param name="memType">The identifier of the memory type to search for.</param>
        /// <param name="paramId">The parameter you are searching for.</param>
        /// <returns>The item if found, null otherwise.</returns>
        IParamDefinition GetParamDefinitionNOMASK(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Returns a collection of parameter definitions associated with a parameter
        /// set based on the provided identifier.
        /// </summary>
        /// <param name="memType">The identifier of the parameter set to collect parameters from.</param>
        /// <param name="mask">A list of parameter sets not to be instantiated</param>
        /// <returns>A new collection containing references to all desired parameter definitions.</returns>
        IParameterCollection GetParameterCollection(Memory.MemoryTypeID memType, List<string> mask);

        /// <summary>
        /// Search out and retrieve the memory block definition that matches the supplied
        /// identifiermemory type.
        /// </summary>
        /// <param name="memType">The identifier of the memory type to search for.</param>
        /// <param name="mask">A list of memory blocks not to be instantiated</param>
        /// <returns>The specified memory block definition if it exists, null otherwise.</returns>
        Memory.Interfaces.IMemoryBlockSpecification FindMemoryBlock(Memory.MemoryTypeID memType, List<string> mask);

        /// <summary>
        /// Provides the IDs of memories desired to be instantiated on this Firmware Data instance.
        /// </summary>
        /// <param name="mask">A list of memory types not to be instantiated</param>
        List<Memory.MemoryTypeID> GetMemoryTypes(List<string> mask);

        /// <summary>
        /// Provides access to the collection of maps between memory types and parameter sets.  Firmware Data
        /// will be able to look up what parameter sets.  Firmware definition defines where they are
        /// located within the platform's physical memory map.
        /// </summary>
        /// <param name="mask">A list of parameter sets not to be instantiated</param>
        List<IParamMap> GetMemoryParamMap(List<string> mask);  //Maps memory type ids (actual hw locations) to paramset ids within these memories

        /// <summary>
        /// Get the step size for the given parameter.  This is based on the current parameter setting,
        /// the set's memory block, the translator interpreting the data, and the DSP17.31 limiting / quantizing math.
        /// </summary>
        /// <param name="memType">Memory identifier</param>
        /// <param name="paramId">The parameter identifier</param>
        /// <returns>The step size</returns>
        double GetParameterStepSize(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);
    }
}
