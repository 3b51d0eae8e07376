/*
 * Reads and writes parameter values directly in the memory block bytes of the owning FirmwareData.
 * Each call resolves the parameter definition through the owner's masked lookup, fetches or
 * creates the block through the owner's MemoryBlockCollection, and gets a translator from the
 * specification's translator factory to convert between the value and the block bytes. Every write
 * goes through Write, which stores the value, reads the stored value back, passes it to the
 * adaptive translator and raises any handlers subscribed to that memory type, parameter and
 * channel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// The parameter values of a <see cref="FirmwareData"/>: each value stands in the bytes of its memory
    /// block, and the specification that the firmware data is built over gives its definition and the
    /// translator between the value and its DSP word (the translator factory of the specification).
    /// A write checks read-only and the range of the definition as a firmware setting does, and gives
    /// back the value as stored (quantised).
    /// </summary>
    internal sealed class FirmwareDataParameterValues : IParameterValues
    {
        /// <summary>
        /// Supplies definitions, blocks, the specification and the config; FirmwareData creates
        /// this object with itself as the owner.
        /// </summary>
        private readonly FirmwareData m_Owner;
        /// <summary>
        /// Handlers are keyed by memory type, parameter and channel together, and only a write with
        /// that exact key raises them.
        /// </summary>
        private readonly Dictionary<Tuple<MemoryTypeID, ParamIdentifier, int>, SettingChanged_EventHandler> m_Handlers =
            new Dictionary<Tuple<MemoryTypeID, ParamIdentifier, int>, SettingChanged_EventHandler>();
        private IAdaptiveParameterTranslator m_AdaptiveParameterTranslator;

        public FirmwareDataParameterValues(FirmwareData owner)
        {
            m_Owner = owner;
        }

        public IFirmwareData FirmwareData
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// Without one set, no parameter is adapted.
        /// </summary>
        public IAdaptiveParameterTranslator AdaptiveParameterTranslator
        {
            // The passthrough instance is returned but not stored, so setting null brings it back.
            get { return m_AdaptiveParameterTranslator ?? PassthroughAdaptiveParameterTranslator.Instance; }
            set { m_AdaptiveParameterTranslator = value; }
        }

        public double GetParamValue(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            IParamDefinition paramDef = Definition(memType, paramId, channel);
            // The translator decodes the value from the block's current bytes; on first use the
            // block is created from the specification, together with any restored bytes.
            return Translator(paramDef, memType).DspToParam(paramDef, Block(memType));
        }

        public double SetParamValue(MemoryTypeID memType, ParamIdentifier paramId, int channel, double value)
        {
            IParamDefinition paramDef = WritableDefinition(memType, paramId, channel);
            // Example: with a range of 0 to 20, the value 25 throws with the upper flag true and
            // the bound 20, and -1 throws with the flag false and the bound 0.
            if (value < paramDef.MinValue || value > paramDef.MaxValue)
            {
                throw new OutOfBoundsException(string.Format(CultureInfo.InvariantCulture,
                    "FirmwareData.SetParamValue: Value out of Bounds.  The {0}.{1}[{2}] parameter is being set to {3} but the range is {4} to {5}.",
                    memType, paramId, channel, value, paramDef.MinValue, paramDef.MaxValue),
                    paramId, value > paramDef.MaxValue, value > paramDef.MaxValue ? paramDef.MaxValue : paramDef.MinValue);
            }
            return Write(paramDef, memType, channel, value);
        }

        public double SetParamValueClipIfOutOfBounds(MemoryTypeID memType, ParamIdentifier paramId, int channel, double value)
        {
            IParamDefinition paramDef = WritableDefinition(memType, paramId, channel);
            // Clamps into range: with a range of 0 to 20, 25 becomes Math.Min(20, 25) = 20 and
            // then Math.Max(0, 20) = 20, while -1 becomes 0.
            return Write(paramDef, memType, channel, Math.Max(paramDef.MinValue, Math.Min(paramDef.MaxValue, value)));
        }

        public double SetParamValueOverrideReadOnly(MemoryTypeID memType, ParamIdentifier paramId, int channel, double value)
        {
            // Skips both the read-only check and the range check, so the translator gets the value
            // as given.
            return Write(Definition(memType, paramId, channel), memType, channel, value);
        }

        public void SubscribeToValueChanged(MemoryTypeID memType, ParamIdentifier paramId, int channel, SettingChanged_EventHandler eventHandler)
        {
            // Called only for its exception: subscribing to a parameter the specification lacks
            // throws before any handler is stored.
            Definition(memType, paramId, channel);
            var key = Tuple.Create(memType, paramId, channel);
            SettingChanged_EventHandler handlers;
            m_Handlers.TryGetValue(key, out handlers);
            // Adding a delegate to null gives the handler on its own, so the first subscription
            // needs no special case.
            m_Handlers[key] = handlers + eventHandler;
        }

        /// <summary>
        /// The bytes of a block hold every value of it, so a parameter that the specification defines
        /// always has one.
        /// </summary>
        public bool GetParamValue_OnlyIfPreviouslySet(MemoryTypeID memType, ParamIdentifier paramId, int channel, out double value)
        {
            // The value is 0 whenever false is returned.
            value = 0;
            if (!m_Owner.ParamExists(memType, paramId, channel))
            {
                return false;
            }
            value = GetParamValue(memType, paramId, channel);
            return true;
        }

        public void SetParametersToDefault(MemoryTypeID memType)
        {
            IParameterCollection parameters = m_Owner.GetParameterCollection(memType);
            if (parameters == null)
            {
                // Thrown when the masked specification has no parameter set for the memory type.
                throw NotFound("SetParametersToDefault", memType, "its parameter set");
            }
            foreach (IParamDefinition paramDef in parameters.ParameterDefinitionList)
            {
                // Read-only parameters keep their bytes; each parameter that is written raises its
                // handlers just as a normal write does.
                if (!paramDef.ReadOnly)
                {
                    // The definition's own channel becomes the channel part of the notification
                    // key.
                    Write(paramDef, memType, (int)paramDef.Channel, paramDef.Default);
                }
            }
        }

        private double Write(IParamDefinition paramDef, MemoryTypeID memType, int channel, double value)
        {
            IMemoryBlockData block = Block(memType);
            IParamTranslator translator = Translator(paramDef, memType);
            // Encode, then decode: the value returned is what the bytes now hold, which can differ
            // from the value asked for when the translator's resolution is coarser.
            translator.ParamToDsp(paramDef, block, value);
            double stored = translator.DspToParam(paramDef, block);
            // The adaptive translator gets the stored value, not the requested one.
            AdaptiveParameterTranslator.SetNominalValue(memType, paramDef.ParameterIdentifier, channel, stored);
            SettingChanged_EventHandler handlers;
            if (m_Handlers.TryGetValue(Tuple.Create(memType, paramDef.ParameterIdentifier, channel), out handlers))
            {
                // Handlers run synchronously after the bytes are written, so an exception from one
                // leaves the change in place and reaches the caller of the set method.
                handlers(this, new SettingChanged_EventArgs(paramDef.ParameterIdentifier, channel, memType, stored));
            }
            return stored;
        }

        private IParamDefinition WritableDefinition(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            IParamDefinition paramDef = Definition(memType, paramId, channel);
            if (paramDef.ReadOnly)
            {
                // This check comes before the range check, so a read-only parameter fails here
                // even when its value is out of range.
                throw new WriteToReadOnlyException("FirmwareData.SetParamValue: ", paramId);
            }
            return paramDef;
        }

        private IParamDefinition Definition(MemoryTypeID memType, ParamIdentifier paramId, int channel)
        {
            IParamDefinition paramDef = m_Owner.GetParamDefinition(memType, paramId, channel);
            if (paramDef == null)
            {
                throw NotFound("GetParamDefinition", memType, paramId + " channel " + channel.ToString(CultureInfo.InvariantCulture));
            }
            return paramDef;
        }

        private IMemoryBlockData Block(MemoryTypeID memType)
        {
            // A null block means the masked specification has no block of this type.
            IMemoryBlockData block = m_Owner.MemoryBlockCollection.CreateOrFind(memType);
            if (block == null)
            {
                throw NotFound("CreateOrFind", memType, "its memory block");
            }
            return block;
        }

        private IParamTranslator Translator(IParamDefinition paramDef, MemoryTypeID memType)
        {
            // The factory is given this parameter-values object together with the definition and
            // the memory type.
            return m_Owner.FirmwareSpecification.ParamTranslatorFactory.Get(paramDef, memType, this);
        }

        private FirmwareDefinitionException NotFound(string method, MemoryTypeID memType, string what)
        {
            return new FirmwareDefinitionException(string.Format(CultureInfo.InvariantCulture,
                "FirmwareData.{0}: {1} of {2} not found.", method, what, memType), m_Owner.FirmwareConfig);
        }
    }
}
