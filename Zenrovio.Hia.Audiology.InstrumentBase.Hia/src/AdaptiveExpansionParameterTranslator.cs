/*
 * Keeps a nominal and an instrument value for each adapted expansion threshold, keyed by memory
 * and channel, and tracks which keys still need writing. SetNominalValue records a fitting change,
 * marks the key dirty and flags adaptation as pending; EnsureAdaptationHasRun then copies the
 * nominal value into the instrument value of every entry where they differ. After a read,
 * RefreshAfterInstrumentRead copies instrument values back into nominal ones and raises
 * ValuesChanged if any moved. In passthrough mode the getters report the nominal value in place of
 * the instrument value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Adapts the expansion thresholds of the DSP channels from the first channel to the last one
    /// (the channels the instrument maps 3000 and 5500 Hz to). The translator keeps each adapted
    /// threshold's nominal value (the fitting's) and its instrument value (the one written to the
    /// instrument). Adaptation hands the nominal value on as the instrument value, and a read takes the instrument
    /// value back as the nominal one.
    /// </summary>
    internal sealed class AdaptiveExpansionParameterTranslator : IAdaptiveParameterTranslator
    {
        private readonly int _firstChannel;
        private readonly int _lastChannel;
        /// <summary>
        /// Keyed by memory and channel only; the parameter is not part of the key because only the
        /// expansion threshold is adapted.
        /// </summary>
        private readonly Dictionary<Tuple<MemoryTypeID, int>, AdaptedParameterValue> _values = new Dictionary<Tuple<MemoryTypeID, int>, AdaptedParameterValue>();
        /// <summary>
        /// Keys whose instrument value still has to be written; set by nominal changes, adaptation
        /// and passthrough switching, and cleared through ClearDirtyFlag.
        /// </summary>
        private readonly HashSet<Tuple<MemoryTypeID, int>> _dirty = new HashSet<Tuple<MemoryTypeID, int>>();
        private bool _adaptationPending;
        private bool _passthrough;

        public AdaptiveExpansionParameterTranslator(HIAInstrument instrument, int firstChannel, int lastChannel)
        {
            // Put into order so the range check works either way: arguments 12 and 4 give channels
            // 4 to 12.
            _firstChannel = Math.Min(firstChannel, lastChannel);
            _lastChannel = Math.Max(firstChannel, lastChannel);
        }

        public event EventHandler ValuesChanged;

        public bool TryGetInstrumentValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out double instrumentValue)
        {
            AdaptedParameterValue value;
            bool found = TryGetValue(memoryType, parameterIdentifier, channel, out value);
            // In passthrough the nominal value is reported; the result is false when the parameter
            // is not adapted or has no stored entry.
            instrumentValue = _passthrough ? value.NominalValue : value.InstrumentValue;
            return found;
        }

        public void SetInstrumentValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, double instrumentValue)
        {
            // Writes outside the adapted parameter and channel range are dropped without notice.
            if (!IsAdaptedParameter(parameterIdentifier, channel))
                return;
            var key = Tuple.Create(memoryType, channel);
            var value = GetOrCreate(key, parameterIdentifier);
            value.InstrumentValue = instrumentValue;
            _values[key] = value;
        }

        public void RefreshAfterInstrumentRead(MemoryTypeID memoryType)
        {
            bool changed = false;
            // Keys are copied to a list first because the loop writes entries back into the
            // dictionary.
            foreach (var key in _values.Keys.Where(k => k.Item1 == memoryType).ToList())
            {
                var value = _values[key];
                if (value.NominalValue != value.InstrumentValue)
                {
                    value.NominalValue = value.InstrumentValue;
                    _values[key] = value;
                    changed = true;
                }
            }

            if (changed)
                OnValuesChanged();
        }

        public bool TryGetNominalValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out double nominalValue)
        {
            AdaptedParameterValue value;
            bool found = TryGetValue(memoryType, parameterIdentifier, channel, out value);
            nominalValue = value.NominalValue;
            return found;
        }

        public void SetNominalValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, double nominalValue)
        {
            if (!IsAdaptedParameter(parameterIdentifier, channel))
                return;
            var key = Tuple.Create(memoryType, channel);
            var value = GetOrCreate(key, parameterIdentifier);
            // An unchanged value is skipped only for an existing key; a new key is stored and
            // marked dirty even when the value equals the fresh entry's default.
            if (value.NominalValue == nominalValue && _values.ContainsKey(key))
                return;
            value.NominalValue = nominalValue;
            _values[key] = value;
            _dirty.Add(key);
            _adaptationPending = true;
        }

        public bool IsDirtyFlagSet(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel)
        {
            return IsAdaptedParameter(parameterIdentifier, channel) && _dirty.Contains(Tuple.Create(memoryType, channel));
        }

        public void ClearDirtyFlag(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel)
        {
            // Removes the flag for the memory and channel whatever the parameter is.
            _dirty.Remove(Tuple.Create(memoryType, channel));
        }

        public IEnumerable<AdaptedParameterValue> GetCurrentValues()
        {
            // Returns a list, so later dictionary changes do not show in it; in passthrough each
            // returned value carries its nominal value as the instrument value.
            return _values.Values.Select(v => _passthrough ? WithInstrumentValue(v, v.NominalValue) : v).ToList();
        }

        public void MarkAsAdaptationPending()
        {
            _adaptationPending = true;
        }

        public void EnsureAdaptationHasRun()
        {
            if (!_adaptationPending)
                return;
            // Cleared before the loop, so a second call does nothing until another change marks
            // adaptation pending.
            _adaptationPending = false;

            foreach (var key in _values.Keys.ToList())
            {
                var value = _values[key];
                // For example nominal 40 and instrument 35: the instrument value becomes 40 and
                // the key is marked dirty; entries that already match stay unmarked.
                if (value.InstrumentValue != value.NominalValue)
                {
                    _values[key] = WithInstrumentValue(value, value.NominalValue);
                    _dirty.Add(key);
                }
            }
        }

        public bool IsAdaptedMemory(MemoryTypeID memoryType)
        {
            return _values.Keys.Any(k => k.Item1 == memoryType);
        }

        public bool IsAdaptedParameter(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel)
        {
            return IsAdaptedParameter(parameterIdentifier, channel) && _values.ContainsKey(Tuple.Create(memoryType, channel));
        }

        public void EnablePassthroughMode(bool enable, bool treatPassthroughParametersAsDirty = false)
        {
            // Calling with the current mode does nothing, including the dirty marking.
            if (_passthrough == enable)
                return;
            _passthrough = enable;
            // Marks every stored key so all values are written again after the switch.
            if (treatPassthroughParametersAsDirty)
                _dirty.UnionWith(_values.Keys);
        }

        private bool IsAdaptedParameter(ParamIdentifier parameterIdentifier, int channel)
        {
            return parameterIdentifier == ParamIdentifier.IDEXPANSIONTHRESHOLD && channel >= _firstChannel && channel <= _lastChannel;
        }

        private bool TryGetValue(MemoryTypeID memoryType, ParamIdentifier parameterIdentifier, int channel, out AdaptedParameterValue value)
        {
            // Assigned first so the out value is set even when the range check fails and the
            // lookup never runs.
            value = default(AdaptedParameterValue);
            return IsAdaptedParameter(parameterIdentifier, channel) && _values.TryGetValue(Tuple.Create(memoryType, channel), out value);
        }

        private AdaptedParameterValue GetOrCreate(Tuple<MemoryTypeID, int> key, ParamIdentifier parameterIdentifier)
        {
            AdaptedParameterValue value;
            // A new entry is only returned here; callers store it after setting its value.
            if (!_values.TryGetValue(key, out value))
                value = new AdaptedParameterValue { MemoryType = key.Item1, ParamIdentifier = parameterIdentifier, Channel = key.Item2 };
            return value;
        }

        private static AdaptedParameterValue WithInstrumentValue(AdaptedParameterValue value, double instrumentValue)
        {
            value.InstrumentValue = instrumentValue;
            return value;
        }

        private void OnValuesChanged()
        {
            // Copied to a local so the event cannot become null between the check and the call.
            var handler = ValuesChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
