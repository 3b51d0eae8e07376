using System.Collections.Generic;

using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Public interface for class holding all data needed to bring a firmware build up and functioning, similar to a data model.
    /// </summary>
    /// <remarks>
    /// This class does not have methods to communicate directly with hardware, but it does hold parameter data that can be directly written to and read from a hearing aid.
    /// </remarks>
    public interface IFirmwareData
    {
        /// <summary>
        /// Returns the specification for this particular firmware target.
        /// </summary>
        /// <remarks>
        /// This contains file locations, memory block locations, general purpose parameter collections, and other info.
        /// </remarks>
        IFirmwareSpecification FirmwareSpecification { get; set; }

        /// <summary>
        /// Firmware configuration description file contains app-specific information about the version of firmware served by this class
        /// </summary>
        FirmwareConfig FirmwareConfig { get; set; }

        /// <summary>
        /// Object that holds pointers to all  parameter setting objects and offers mechanism to
        /// read/write the underlying parameter data to/from each memory block.
        /// </summary>
        IParameterValues ParameterValues { get; set; }

        /// <summary>
        /// The collection of memory blocks defining what memory regions need to be
        /// serviced during instrument communcations and what those regions will do
        /// with respect to instrument communications.
        /// </summary>
        IMemoryBlockDataCollection MemoryBlockCollection { get; set; }

        /// <summary>
        /// Get the legal minimum value of a given parameter..
        /// </summary>
        /// <param name="memType">Identifier of the memory that parameter resides in.</param>
        /// <param name="paramId">The parameter identifier</param>
        /// <param name="channel">Which ear channel the parameter applies to. (0-based index; 0=left, 1=right)</param>
        /// <returns>Legal mimimum value of this parameter</returns>
        double GetMinValue(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

		/// <summary>
		/// Get the legal maximum value of a given parameter..
		/// </summary>
		/// <param name="memType">Identifier of the memory that parameter resides in.</param>
		/// <param name="paramId">The parameter identifier</param>
		/// <param name="channel">Which ear channel the parameter applies to. (0-based index; 0=left, 1=right)</param>
		/// <returns>Legal maximum value of this parameter</returns>
		double GetMaxValue(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Get the default value of a given parameter.
        /// </summary>
        /// <param name="paramSetType">Which set of parameters to look this parameter up in.</param>
        /// <param name="paramId">The parameter identifier</param>
        /// <param name="channel">Which ear channel the parameter applies to. (0-based index; 0=left, 1=right)</param>
        /// <returns>Default value of this parameter</returns>
        double GetDefaultValue(ParamSetType paramSetType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Set the given parameter to a specified value.
        /// </summary>
        /// <param name="memType">Identifier of the memory that parameter resides in.</param>
        /// <param name="paramId">The parameter identifier</param>
        /// <param name="channel">Which ear channel the parameter applies to. (0-based index; 0=left, 1=right)</param>
        /// <param name="value">The value to set the parameter to</param>
        /// <returns>Returned value may not match the incoming parameter.  If it does not match, it means that the proposed value was coerced into a lower value for a variety of reasons.</returns>
        double SetParamValue(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, double value);

        /// <summary>
        /// Gets the value of the given parameter.
        /// </summary>
        /// <param name="memType">Identifier of the memory that parameter resides in.</param>
        /// <param name="paramId">The parameter identifier</param>
        /// <param name="channel">Which ear channel the parameter applies to. (0-based index; 0=left, 1=right)</param>
        /// <returns>The value of the parameter.</returns>
        double GetParamValue(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Ask whether the specified parameter exists in the specified memory block.
        /// </summary>
        /// <param name="memType">Identifier of the memory that parameter resides in.</param>
        /// <param name="paramId">The parameter identifier</param>
        /// <param name="channel">Which ear channel the parameter applies to. (0-based index; 0=left, 1=right)</param>
        /// <returns>Boolean indicating whether the parameter exists within the specified memory block.</returns>
        bool ParamExists(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Asks whether the specified memory block exists.
        /// </summary>
        /// <param name="memType">The identifier of the memory block to find.</param>
        /// <returns>True if the requested memory block is found; false otherwise.</returns>
        bool MemoryBlockExists(Memory.MemoryTypeID memType);

        /// <summary>
        /// Switch to hardware-backed mode (true) or memory-only mode (false).  This is used to
        /// determine whether parameter sets should read and write their state from/to
        /// instrument memory or only update the in-memory state objects.
        /// </summary>
        bool SyncWithMemory { get; set; }

        /// <summary>
        /// Return the parameter definition object related to the specified memory type and paramid.
        /// </summary>
        /// <param name="memType">The ID of the memory this parameter setting lives within.</param>
        /// <param name="paramId">The setting's parameter identifier.</param>
        /// <param name="channel">The parameter channel</param>
        /// <returns>The requested definition object.</returns>
        IParamDefinition GetParamDefinition(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Return a collection of parameter definitions that describe all the parameters.
        /// settings that reside in the specified memory location.
        /// </summary>
        /// <param name="memType">The ID of the memory to lookup parameters within.</param>
        /// <returns>Parameter collection representing the desired settings.</returns>
        IParameterCollection GetParameterCollection(Memory.MemoryTypeID memType);

        /// <summary>
        /// Search out and retrieve the memory block definition that matches the supplied
        /// identifiermemory type.
        /// </summary>
        /// <param name="memType">The identifier of the memory type to search for.</param>
        /// <returns>The specified memory block definition if it exists, null otherwise.</returns>
        IMemoryBlockSpecification FindMemoryBlock(Memory.MemoryTypeID memType);

        /// <summary>
        /// Provides the IDs of memories available on this Firmware Data instance.
        /// </summary>
        List<Memory.MemoryTypeID> GetMemoryTypes();

        /// <summary>
        /// Provides access to the collection of maps between memory types and parameter sets.  Firmware
        /// will be able to look up what parameter sets are located within what memory type.
        /// </summary>
        List<IParamMap> MemoryParamMap { get; }

        /// <summary>
        /// Gets the MSG data manager object that publishes the information needed to drive
        /// on-instrument Max-Stable-Gain adjustments.
        /// </summary>
        MSGDataManager MSGData { get; }

        /// <summary>
        /// Gets the Advanced REM data manager object that publishes the information needed to drive
        /// the Advanced REM tool.
        /// </summary>
        IAdvancedREMDataManager AdvancedREMDataManager { get; }

        /// <summary>
        /// Gets the REM data manager object that publishes the information needed to drive
        /// the standard REM tool.
        /// </summary>
        IREMDataManager REMDataManager { get; }
    }
}
