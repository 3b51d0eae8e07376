/*
 * Base for services that compare a fixed list of expected parameter values against an HIA
 * instrument and overwrite them. Subclasses fill _paramValues in PopulateExpectedParamValues. The
 * constructor calls it before any subclass constructor body runs, so the override cannot rely on
 * fields set there. ErrorExists counts only parameters whose definition exists and whose read
 * value differs by more than 0.01. FixProblem writes every listed value regardless of existence or
 * difference, then calls PostFixSynchronization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    internal abstract class FeatureFixServiceBase : IFeatureFixService
    {
        protected HIAInstrument _instrument;
        protected List<ExpectedParam> _paramValues;
        /// <summary>
        /// Allowed absolute difference: an expected 1.0 read as 1.008 gives a delta of 0.008 and is
        /// not wrong, while 1.02 is.
        /// </summary>
        private double TOLERENCE_FOR_QUANTIZATION = 0.01;

        public FeatureFixServiceBase(IAudiologyInstrument instrument)
        {
            this._instrument = (HIAInstrument) instrument;
            _paramValues = new List<ExpectedParam>();
            PopulateExpectedParamValues();
        }
        protected abstract void PopulateExpectedParamValues();

        public bool ErrorExists
        {
            get { 
                return (from expected in _paramValues
                         where Exists(expected)
                         where IsWrong(expected)
                         select expected).Any();
            }
        }

        private bool IsWrong(ExpectedParam expected)
        {
            var paramValue = expected.ChannelIndex != null ? _instrument.GetParamValue(expected.Mem, expected.ID, expected.ChannelIndex.Value) : _instrument.GetParamValue(expected.Mem, expected.ID);
            double delta = Math.Abs(paramValue - expected.Value);
            return delta > TOLERENCE_FOR_QUANTIZATION; 
        }

        

        /// <summary>
        /// Parameters without a channel index are looked up at channel 0.
        /// </summary>
        private bool Exists(ExpectedParam param)
        {
            if (param.ChannelIndex != null)
            {
                return _instrument.GetParamDefinition(param.Mem, param.ID, param.ChannelIndex.Value) != null;
            }
            return _instrument.GetParamDefinition(param.Mem, param.ID, 0) != null;
        }

        protected class ExpectedParam
        {
            public MemoryTypeID Mem { get; set; }
            public ParamIdentifier ID { get; set; }
            public double Value { get; set; }
            /// <summary>
            /// Null means the parameter is read and written through the overloads that take no
            /// channel index.
            /// </summary>
            public int? ChannelIndex { get; set; }
        }

        /// <summary>
        /// The channel form passes false as its last argument, while the channelless form uses the
        /// shorter overload.
        /// </summary>
        private void Fix(ExpectedParam param)
        {
            if (param.ChannelIndex != null)
            {
                this._instrument.SetParamValue(param.Mem, param.ID, param.ChannelIndex.Value, param.Value, false);
            }
            else
            {
                this._instrument.SetParamValue(param.Mem, param.ID, param.Value);
            }
        }
        public void FixProblem()
        {
            _paramValues.ForEach(Fix);
            PostFixSynchronization();
        }

        protected virtual void PostFixSynchronization()
        {
        }
    }
}
