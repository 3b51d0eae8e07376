using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// Encapsulates the array of firmware-format max output and max input parameters together for processing by SoundPoint parameter transformers
    /// </summary>
    internal abstract class SoundPointConstraintEnforcer : ISoundPointConstraintEnforcer
    {
        #region protected members

        // Current Selected Memory
        protected HIAInstrument _hiaInstrument;
        /// <summary>
        /// One array per register parameter, each MaxChannels long; Enforce reads and writes them
        /// in this dictionary's key order.
        /// </summary>
        protected Dictionary<ParamIdentifier, double[]> parameterValues;

        /// <summary>
        /// Table-key values per channel, read once during Initialize.
        /// </summary>
        protected Dictionary<ParamIdentifierAcoustic, List<double>> tkValues;
        protected Dictionary<ParamIdentifier, IParamDefinition> cachedParamDefs;

        #endregion

        #region Constructors
        public SoundPointConstraintEnforcer(HIAInstrument hiaInst, int memoryIndex)
        {
            _hiaInstrument = hiaInst;
            parameterValues = new Dictionary<ParamIdentifier, double[]>();
            tkValues = new Dictionary<ParamIdentifierAcoustic, List<double>>();
            cachedParamDefs = new Dictionary<ParamIdentifier, IParamDefinition>();
            MemoryIndex = memoryIndex;
        }
        #endregion

        #region Properties
        protected int MemoryIndex { get; set; }
        protected int MaxChannels { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initialization given a list of parameters and all initial parameters in an array
        /// </summary>
        public void Initialize(IList<RegisterMemoryParameterMap> parameterTypes, int parameterCount, MemoryTypeID memoryBlock)
        {
            // Must be set before CacheTKValues, which loops over MaxChannels.
            MaxChannels = parameterCount;
            CacheTKValues(memoryBlock);

            foreach (var p in parameterTypes)
            {
                // The definition comes from channel 0 and its range applies to every channel of
                // that parameter. Listing a register parameter twice makes Add throw.
                cachedParamDefs.Add(p.RegisterParameter, _hiaInstrument.FirmwareData.GetParamDefinition(memoryBlock, p.MemoryParameter, 0));
                parameterValues.Add(p.RegisterParameter, new double[parameterCount]);
            }
        }

        /// <summary>
        /// Enforce all rules against the original parameters, and respond with the modifed parameters.
        /// </summary>
        public double[] Enforce(double[] rawParams)
        {
            // rawParams is laid out parameter by parameter, with MaxChannels values each; e.g. 2
            // parameters and 4 channels take indexes 0-3 and 4-7. It must hold at least
            // MaxChannels times the parameter count.
            PopulateParameterValueListFromArray(rawParams);
            EnforceRules();
            // The output uses the same parameter-major order as the input, so callers can map
            // values back by index.
            return ConvertParameterValueListToArray();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clamps the parameter values to the parameter definition range.
        /// </summary>
        protected virtual void EnforceParamDefRange()
        {
            // Only array elements change, never the keys, so enumerating the keys stays valid.
            foreach (var paramId in parameterValues.Keys)
            {
                var paramDef = cachedParamDefs[paramId];
                for (int i = 0; i < parameterValues[paramId].Length; i++)
                {
                    var value = parameterValues[paramId][i];

                    // Guard min bound
                    if (value < paramDef.MinValue + ParamRangeEpsilon)
                    {
                        parameterValues[paramId][i] = paramDef.MinValue + ParamRangeEpsilon;
                    }
                    // Guard Max bound
                    else if (value > paramDef.MaxValue - ParamRangeEpsilon)
                    {
                        parameterValues[paramId][i] = paramDef.MaxValue - ParamRangeEpsilon;
                    }
                }
            }
        }

        /// <summary>
        /// The rules to apply before setting the response.
        /// </summary>
        protected abstract void EnforceRules();


        /// <summary>
        /// Cache the Table Key
        /// </summary>
        protected void CacheTKValues(MemoryTypeID memory, ParamIdentifierAcoustic tkParam)
        {
            // Reads the current instrument value for every channel of this memory.
            var tkList = new List<double>();

            for (int channelIndex = 0; channelIndex < MaxChannels; ++channelIndex)
            {
                tkList.Add(_hiaInstrument.GetParamValue(memory, tkParam, channelIndex));
            }

            // Each table-key parameter may be cached once; a second call for the same key throws.
            tkValues.Add(tkParam, tkList);
        }

        /// <summary>
        /// Cache the Table Key
        /// </summary>
        protected abstract void CacheTKValues(MemoryTypeID memory);

        #endregion

        #region private methods

        private void PopulateParameterValueListFromArray(double[] rawParams)
        {
            int rawParamIndex = 0;

            foreach (var paramList in parameterValues.Keys)
            {
                for (int c = 0; c < MaxChannels; ++c)
                {
                    parameterValues[paramList][c] = rawParams[rawParamIndex];
                    ++rawParamIndex;
                }
            }
        }

        private double[] ConvertParameterValueListToArray()
        {
            var rawParams = new double[MaxChannels * parameterValues.Keys.Count];
            int rawParamIndex = 0;

            foreach (var paramId in parameterValues.Keys)
            {
                for (int c = 0; c < MaxChannels; ++c)
                {
                    rawParams[rawParamIndex] = parameterValues[paramId][c];
                    ++rawParamIndex;
                }
            }

            return rawParams;
        }

        #endregion

        #region Protected Vars

        /// <summary>
        /// Value to shave off the min and max bounds when processing the parameter range values
        /// </summary>
        protected virtual double ParamRangeEpsilon { get { return 0.0d; } }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        protected virtual double GetParamValue(ParamIdentifier paramId, int channelIndex)
        {
            return parameterValues[paramId][channelIndex];
        }

        /// <summary>
        /// Sets the parameter value.
        /// </summary>
        protected virtual void SetParamValue(ParamIdentifier paramId, int channelIndex, double value)
        {
            parameterValues[paramId][channelIndex] = value;
        }

        #endregion
    }
}
