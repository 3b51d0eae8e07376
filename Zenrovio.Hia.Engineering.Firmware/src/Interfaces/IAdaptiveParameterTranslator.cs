/*
 * Declares a translator that keeps two values, an instrument value and a nominal value, for each
 * parameter, keyed by memory type, parameter identifier and channel. Each key also has a dirty
 * flag that can be queried and cleared, and ValuesChanged is raised when translated values change.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Translates certain DSP parameters on the fly to/from dependent DSP parameters.
    /// </summary>
    public interface IAdaptiveParameterTranslator
    {
        /// <summary>
        /// Raised when the translated values have changed.
        /// </summary>
        event EventHandler ValuesChanged;

        /// <summary>
        /// The bool result tells whether instrumentValue holds a value, so check it before using
        /// the out value.
        /// </summary>
        bool TryGetInstrumentValue(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out double instrumentValue);

        void SetInstrumentValue(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, double instrumentValue);

        void RefreshAfterInstrumentRead(Memory.MemoryTypeID memoryType);

        bool TryGetNominalValue(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out double nominalValue);

        void SetNominalValue(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, double nominalValue);

        bool IsDirtyFlagSet(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel);

        void ClearDirtyFlag(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel);

        /// <summary>
        /// Each record pairs the instrument and nominal value for one memory type, parameter and
        /// channel.
        /// </summary>
        IEnumerable<AdaptedParameterValue> GetCurrentValues();

        void MarkAsAdaptationPending();

        void EnsureAdaptationHasRun();

        bool IsAdaptedMemory(Memory.MemoryTypeID memoryType);

        bool IsAdaptedParameter(Memory.MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel);

        /// <summary>
        /// The second argument is optional and defaults to false when omitted.
        /// </summary>
        void EnablePassthroughMode(bool enable, bool treatPassthroughParametersAsDirty = false);
    }
}
