/*
 * A stateless, do-nothing IAdaptiveParameterTranslator shared through one static instance. Every
 * query reports that no memory or parameter is adapted and no dirty flag is set. Every Try method
 * returns false, and every setter, refresh and mode switch does nothing. Callers therefore fall
 * back on their own values.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// The adaptive parameter translator of a firmware definition that has none: it adapts no
    /// memory and no parameter, so every instrument value is its nominal value.
    /// </summary>
    public sealed class PassthroughAdaptiveParameterTranslator : IAdaptiveParameterTranslator
    {
        /// <summary>
        /// The only instance, since the constructor is private. It has no state, so sharing it is
        /// harmless.
        /// </summary>
        public static readonly PassthroughAdaptiveParameterTranslator Instance = new PassthroughAdaptiveParameterTranslator();

        private PassthroughAdaptiveParameterTranslator()
        {
        }

        /// <summary>
        /// Never raised: the values never change.
        /// </summary>
        public event EventHandler ValuesChanged
        {
            // Handlers are neither stored nor referenced, so subscribing keeps no subscriber
            // alive.
            add { }
            remove { }
        }

        public bool TryGetInstrumentValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out double instrumentValue)
        {
            // 0.0 only fills the out parameter; false tells the caller that no instrument value is
            // held.
            instrumentValue = 0.0;
            return false;
        }

        public void SetInstrumentValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, double instrumentValue)
        {
        }

        public void RefreshAfterInstrumentRead(MemoryTypeID memoryType)
        {
        }

        public bool TryGetNominalValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out double nominalValue)
        {
            nominalValue = 0.0;
            return false;
        }

        public void SetNominalValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, double nominalValue)
        {
        }

        public bool IsDirtyFlagSet(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel)
        {
            return false;
        }

        public void ClearDirtyFlag(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel)
        {
        }

        /// <summary>
        /// An empty sequence, so code that groups the current values by memory, such as
        /// InitializeAdaptiveParametersFromRead, loops zero times.
        /// </summary>
        public IEnumerable<AdaptedParameterValue> GetCurrentValues()
        {
            return new AdaptedParameterValue[0];
        }

        public void MarkAsAdaptationPending()
        {
        }

        public void EnsureAdaptationHasRun()
        {
        }

        /// <summary>
        /// False for every memory type, so ContainsAdaptedParameterData on FirmwareDefinition is
        /// false for any list of block names.
        /// </summary>
        public bool IsAdaptedMemory(MemoryTypeID memoryType)
        {
            return false;
        }

        public bool IsAdaptedParameter(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel)
        {
            return false;
        }

        /// <summary>
        /// There is no mode to switch, so both arguments are ignored.
        /// </summary>
        public void EnablePassthroughMode(bool enable, bool treatPassthroughParametersAsDirty = false)
        {
        }
    }
}
