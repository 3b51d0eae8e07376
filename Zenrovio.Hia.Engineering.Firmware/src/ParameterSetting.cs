using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Interface for public methods and properties of the ParameterSetting class
    /// </summary>
    public interface IParameterSetting
    {
        /// <summary>
        /// Description of the parameter.  Can also contain description of the value if this is
        /// an enumerated value.
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Identifier of this parameter setting - used to identify what the parameter will do.
        /// </summary>
        ParamIdentifier ParamIdentifier { get; }
        /// <summary>
        /// Name of this parameter setting - used within firmware definition file to describe this setting
        /// </summary>
        string ParameterName { get; }
        /// <summary>
        /// Definition of the 32-bit segment of memory this parameter setting is represented by.
        /// </summary>
        ParamDefinition ParamDefinition { get; set; }
        /// <summary>
        /// The channel of the parameter within the hearing aid.  Left ear is channel 0, right ear
        /// is channel 1.
        /// </summary>
        int Channel { get; }

        /// <summary>
        /// Default value for this parameter.
        /// </summary>
        double Default { get; }

        /// <summary>
        /// Which memory this parameter resides in.
        /// </summary>
        Memory.MemoryTypeID MemoryType { get; }

        /// <summary>
        /// Name of the memory this parameter resides in.
        /// </summary>
        string MemoryName { get; }
        /// <summary>
        /// Defined in firmware definition file.  This describes the contiguous
        /// memory region that this parameter setting lives within.
        /// </summary>
        Memory.MemoryBlockDefinition MemoryBlockDefinition { get; set; }

        /// <summary>
        /// The value of the parameter setting.
        /// </summary>
        double Value { get; set; }

        /// <summary>
        /// Given the current state, what is the maximum value this parameter can be set to.
        /// </summary>
        double MaxValue { get; }

        /// <summary>
        /// Given the current state, what is the minimum value this parameter can be set to.
        /// </summary>
        double MinValue { get; }

        /// <summary>
        /// Indicates whether this parameter is read-only.
        /// </summary>
        /// <returns>True if parameter cannot be modified.</returns>
        bool IsReadOnly();

        /// <summary>
        /// Indicates whether a given proposed value is a valid setting for this parameter.
        /// </summary>
        /// <param name="newValue">Value to check for validity.</param>
        /// <returns>True if the parameter can be set to the proposed new value.</returns>
        bool IsValidValue(double newValue);

        /// <summary>
        /// A boolean flag indicating whether the value was modified from its last hardware-resident state.
        /// </summary>
        bool IsValueModified { get; }

        /// <summary>
        /// Set the value of this parameter.  A limiting algorithm will be applied to the new value
        /// so that it always falls within the legal ranges of the DSP data type for any one parameter.
        /// </summary>
        /// <param name="newValue">The proposed new setting.</param>
        /// <returns>True if the proposed new value required limiting to fit within the allowable ranges.</returns>
        bool SetValueWithLimiting(double newValue);

        /// <summary>
        /// Indicates that a parameter setting is about to be changed.  Used for cascading changes
        /// within a set of related parameters.
        /// </summary>
        event SettingChanging_EventHandler SettingChangingEvent;

        /// <summary>
        /// Indicates that a parameter setting has been changed.
        /// </summary>
        event SettingChanged_EventHandler SettingChangedEvent;
    }

    /// <summary>
    /// A collection object holding references to many ParameterSetting objects.
    /// </summary>
    public interface IParameterSettings : System.Collections.IEnumerable
    {
        /// <summary>
        /// Adds the specified value to the collection.
        /// </summary>
        /// <param name="value">The <see cref="ParameterSetting"/> to be added to the collection.</param>
        void Add(IParameterSetting value);
		/// <summary>
		/// Adds every setting in the given collection to this one.
		/// </summary>
		void AddRange(IParameterSettings settings);
        /// <summary>
        /// Clears the collection.
        /// </summary>
        void Clear();
        /// <summary>
        /// Determines whether the collection contains the specified value.
        /// </summary>
        /// <param name="value">The <see cref="ParameterSetting"/> to be searched for in the collection.</param>
        /// <returns>True if the value is found in the collection.</returns>
        bool Contains(IParameterSetting value);
        /// <summary>
        /// The number of ParameterSetting used in this collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Search for a parameter by parameter identifier type and channel.
        /// </summary>
        /// <param name="paramId">The parameter identifier</param>
        /// <param name="channel">The channel number associated with the setting</param>
        /// <returns>The requested setting, or null if there is no such setting in this collection.</returns>
        IParameterSetting Get(ParamIdentifier paramId, int channel);
        /// <summary>
        /// Search for a parameter by parameter name and channel.
        /// </summary>
        /// <param name="paramId">The parameter name</param>
        /// <param name="channel">The channel number associated with the setting</param>
        /// <returns>The requested setting, or null if there is
        /// no such setting in this collection.</returns>
        IParameterSetting Get(string paramId, int channel);

		/// <summary>
		/// Get a IList bindable object reflecting this collection
		/// </summary>
		System.Collections.IList GetBindableCollection();

        /// <summary>
        /// Gets a subset of the settings contained in the provided list.
        /// </summary>
        /// <returns>A subset of the settings contained in the provided list.</returns>
        IParameterSettings GetSubset(ParamSpecification[] paramSpecs);

        /// <summary>
        /// Gets the <see cref="IParameterSetting"/> with the specified and parameter identifier and channel.
        /// </summary>
        /// <value>
        /// If the identified paramter was found, it is returned; otherwise null is returned.
        /// </value>
        IParameterSetting this[ParamSpecification paramSpec] { get; }
    }
}
