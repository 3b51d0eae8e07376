namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Reads and writes parameter values for a firmware data instance.
    /// </summary>
    public interface IParameterValues
    {
        /// <summary>
        /// The firmware data instance that owns these values.
        /// </summary>
        IFirmwareData FirmwareData { get; }

        /// <summary>
        /// Gets or sets the adaptive parameter translator, which
        /// allows certain DSP parameters to be translated on the fly
        /// to/from dependent DSP parameters.
        /// </summary>
        IAdaptiveParameterTranslator AdaptiveParameterTranslator { get; set; }

        /// <summary>
        /// Forces a read of the parameter value from instrument memory (if apppropriate) and returns it.
        /// </summary>
        /// <param name="memType">The type of memory.</param>
        /// <param name="paramId">The parameter identifier.</param>
        /// <param name="channel">The channel of the parameter (for stereo instruments).</param>
        /// <returns>The parameter value within instrument memory, if previously initialized; zero otherwise.</returns>
        double GetParamValue(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel);

        /// <summary>
        /// Sets a parameter value and returns the value that was actually stored. It can differ
        /// from the requested value when the value is limited or quantized, so callers should use
        /// the return value.
        /// </summary>
        double SetParamValue(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, double value);

		/// <summary>Sets a parameter value after first clipping it to reside with legal bounds.</summary>
		double SetParamValueClipIfOutOfBounds(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, double value);

        /// <summary>Sets the parameter value and overrides any read-only definitions.</summary>
        double SetParamValueOverrideReadOnly(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, double value);

        /// <summary>
        /// Subscribe a handler to be called whenever the indicated parameter is changed using this interface.
        /// </summary>
        /// <param name="memType">The type of memory.</param>
        /// <param name="paramId">The parameter identifier.</param>
        /// <param name="channel">The channel of the parameter (for stereo instruments).</param>
        /// <param name="eventHandler">The <see cref="SettingChanged_EventHandler"/> to be called.</param>
        /// <remarks>
        /// This method is used by objects managing dependent parameters, such as ReceiverDefinition.  They need to identify the parameter
        /// changes on a specific parameter so they can then update their internal state to maintain a consistent view of the dependent
        /// parameter changes.
        /// </remarks>
        void SubscribeToValueChanged(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, SettingChanged_EventHandler eventHandler);

        /// <summary>
        /// Gets the value of a parameter ONLY if it has already been initialized, and
        /// without attempting to read it from instrument memory if it has not been.
        /// </summary>
        /// <param name="memType">The type of memory.</param>
        /// <param name="paramId">The parameter identifier.</param>
        /// <param name="channel">The channel of the parameter (for stereo instruments).</param>
        /// <param name="value">Return value - the value if it has been initialized previously (zero otherwise).</param>
        /// <returns>True if the parameter has been initialized, false otherwise.</returns>
        bool GetParamValue_OnlyIfPreviouslySet(Memory.MemoryTypeID memType, ParamIdentifier paramId, int channel, out double value);

        /// <summary>
        /// Reset all parameter values within the specified memory to their defined defaults.
        /// </summary>
        /// <param name="memType">Memory type to reset to defaults.</param>
        void SetParametersToDefault(Memory.MemoryTypeID memType);
    }
}
