/*
 * Records an adjustment's parameter values as a tree. Each VoiceStateToken holds an adjustment
 * name and a sequence of ParameterToken entries (memory, parameter, channel, value). It also holds
 * child tokens that are added one at a time.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class VoiceStateToken
    {
        public VoiceStateToken(string adjustmentName, IEnumerable<ParameterToken> parameters)
        {
            AdjustmentName = adjustmentName;
            // The sequence is stored as given, so a lazily built one runs again on each
            // enumeration.
            ParameterState = parameters;
        }

        public string AdjustmentName { get; private set; }

        public IEnumerable<ParameterToken> ParameterState { get; }

        private readonly List<VoiceStateToken> _childTokens = new List<VoiceStateToken>();

        /// <summary>
        /// AsReadOnly wraps the live list: callers see later additions but cannot add, and only
        /// AddChildToken changes it.
        /// </summary>
        public IEnumerable<VoiceStateToken> ChildTokens { get { return _childTokens.AsReadOnly(); } }

        public void AddChildToken(VoiceStateToken childToken) { _childTokens.Add(childToken); }
    }

    /// <summary>
    /// Immutable value: every property is get-only and is set once in the constructor.
    /// </summary>
    public struct ParameterToken
    {
        public ParameterToken(
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID memory, 
            Zenrovio.Hia.Engineering.Firmware.ParamIdentifier paramIdentifier, 
            int channel,
            double value)
        {
            Memory = memory;
            Parameter = paramIdentifier;
            Channel = channel;
            Value = value;
        }

        public Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID Memory { get; }

        public Zenrovio.Hia.Engineering.Firmware.ParamIdentifier Parameter { get; }

        public int Channel { get; }

        public double Value { get; }
    }
}
