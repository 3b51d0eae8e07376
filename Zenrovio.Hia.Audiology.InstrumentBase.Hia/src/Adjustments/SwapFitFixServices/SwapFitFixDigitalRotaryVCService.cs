/*
 * Checks and repairs one firmware parameter tied to digital rotary user control. The constructor
 * records the expected value for the generic core fitting parameter in the generic fitting memory:
 * 1 when the instrument definition supports DigitalRotaryUserControl, otherwise 0. ErrorExists
 * reads each expected parameter that exists in the firmware data and reports whether any differs
 * by more than the tolerance. FixProblem writes every expected value without checking existence or
 * difference first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.SwapFitFixServices
{
    class SwapFitFixDigitalRotaryVCService
    {
        private HIAInstrument _instrument;
        private EngineeringInstrument _ei;
        private List<ExpectedParam> _paramValues;
        /// <summary>
        /// Absorbs quantization in the stored value. For example, reading 0.998 against an expected
        /// 1 differs by 0.002, which is not treated as wrong.
        /// </summary>
        private double TOLERENCE_FOR_QUANTIZATION = 0.01;

        public SwapFitFixDigitalRotaryVCService(IAudiologyInstrument instrument)
        {
            _instrument = (HIAInstrument)instrument;
            _ei = (EngineeringInstrument)_instrument;
            _paramValues = new List<ExpectedParam>();
            PopulateExpectedParamValues();
        }

        private void PopulateExpectedParamValues()
        {
            var result = 0.0;

            if (_instrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalRotaryUserControl))
                result = 1;

            _paramValues.Add(new ExpectedParam()
            {
                Mem = MemoryTypeID.HyperionGenericFittingParams,
                ID = ParamIdentifier.HyperionGenericCoreFittingParams,
                Value = result
            });
        }

        public Boolean ErrorExists
        {
            get
            {
                // Parameters absent from the firmware data are skipped, so a missing parameter
                // never reports an error.
                var existingParams = _paramValues.Where(p => Exists(p)).ToList();

                var wrongValues = existingParams.Where(p => IsWrong(p));

                // Where never returns null, so the result is true exactly when at least one
                // existing parameter is wrong.
                return (wrongValues != null && wrongValues.Count() > 0);
            }

        }

        private Boolean IsWrong(ExpectedParam expected)
        {
            var value = _ei.GetParamValue(expected.Mem, expected.ID);

            if (Math.Abs(value - expected.Value) > TOLERENCE_FOR_QUANTIZATION)
                return true;

            return false;
        }

        private Boolean Exists(ExpectedParam param)
        {
            return _ei.FirmwareData.ParamExists(param.Mem, param.ID, 0);
        }

        private void Fix(ExpectedParam param)
        {
            _ei.SetParamValue(param.Mem, param.ID, param.Value);
        }

        public void FixProblem()
        {
            // Unlike ErrorExists, this does not filter on Exists, so it also writes expected
            // parameters that the firmware data lacks.
            _paramValues.ForEach(a => Fix(a));
        }

        private class ExpectedParam
        {
            public MemoryTypeID Mem { get; set; }
            public ParamIdentifier ID { get; set; }
            public Double Value { get; set; }
        }
    }
}
