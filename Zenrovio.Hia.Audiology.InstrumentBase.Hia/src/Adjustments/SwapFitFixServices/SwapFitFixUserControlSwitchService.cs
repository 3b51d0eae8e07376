/*
 * Checks and restores the control switch configuration in ALL_MODELING memory against the
 * instrument's creation settings. The constructor fetches creation values for
 * CONTROL_SWITCH_FEATURES on channels 0 and 2 and for CONTROL_SWITCH_USER_STATE_CONFIGURATION1 on
 * channel 0, then stores them as expected entries. ErrorExists compares only the entries that
 * exist in firmware, and FixProblem writes the entries back. An expected value of -99, the initial
 * value given to each ParameterState, is skipped by both the check and the fix.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.SwapFitFixServices
{
    internal class SwapFitFixUserControlSwitchService
    {
        private HIAInstrument _instrument;
        private EngineeringInstrument _ei;
        private List<ExpectedParam> _paramValues;
                
        private class ExpectedParam
        {
            public MemoryTypeID Mem { get; set; }
            public ParamIdentifier ID { get; set; }
            public int ChannelIndex { get; set; }
            public double Value { get; set; }
        }

        double TOLERENCE_FOR_QUANTIZATION = 0.01;
        public SwapFitFixUserControlSwitchService(IAudiologyInstrument instrument)
        {
            _instrument = (HIAInstrument)instrument;
            _ei = (EngineeringInstrument)_instrument;
            
            _paramValues = new List<ExpectedParam>();
            PopulateExpectedParamValues();
        }

        private void PopulateExpectedParamValues()
        {
            // -99 is the starting value. If the creation-settings call leaves it unchanged, that
            // entry is ignored later.
            ParameterState controlSwitchFeaturesLeft = new ParameterState(ParamIdentifier.CONTROL_SWITCH_FEATURES, 0, -99);
            ParameterState controlSwitchFeaturesRight = new ParameterState(ParamIdentifier.CONTROL_SWITCH_FEATURES, 2, -99);
            ParameterState controlSwitchUserStateBitfield = new ParameterState(ParamIdentifier.CONTROL_SWITCH_USER_STATE_CONFIGURATION1, 0, -99);

            ParameterStates parameters = new ParameterStates();
            parameters.Add(controlSwitchFeaturesLeft);
            parameters.Add(controlSwitchFeaturesRight);
            parameters.Add(controlSwitchUserStateBitfield);

            // Each state's Value is read after this call, so the call must come before the entries
            // below are built.
            CommonAdjustmentFunctions.GetCreationSettingsForParameters(_instrument, parameters);

            _paramValues.Add(new ExpectedParam()
            {
                Mem = MemoryTypeID.ALL_MODELING,
                ID = ParamIdentifier.CONTROL_SWITCH_FEATURES,
                ChannelIndex = 0,
                Value = controlSwitchFeaturesLeft.Value
            });
            _paramValues.Add(new ExpectedParam()
            {
                Mem = MemoryTypeID.ALL_MODELING,
                ID = ParamIdentifier.CONTROL_SWITCH_FEATURES,
                ChannelIndex = 2,
                Value = controlSwitchFeaturesRight.Value
            });
            _paramValues.Add(new ExpectedParam()
            {
                Mem = MemoryTypeID.ALL_MODELING,
                ID = ParamIdentifier.CONTROL_SWITCH_USER_STATE_CONFIGURATION1,
                ChannelIndex = 0,
                Value = controlSwitchUserStateBitfield.Value
            });
        }

        public bool ErrorExists
        {
            get
            {
                // Entries whose parameter and channel are absent from firmware are excluded before
                // comparing.
                List<ExpectedParam> existingParams = _paramValues.Where(p => Exists(p)).ToList();
                IEnumerable<ExpectedParam> Errors = existingParams.Where(p => IsWrong(p));
                // True when at least one existing entry differs from its expected value.
                return Errors != null && Errors.Count() > 0;
            }
        }

        private bool IsWrong(ExpectedParam expected)
        {
            double value = _ei.GetParamValue(expected.Mem, expected.ID, expected.ChannelIndex);
            // With an expected value of 3, a reading of 3.005 passes but a reading of 2 is wrong.
            // An expected value of -99 is never wrong.
            if (expected.Value != -99 && Math.Abs(value - expected.Value) > TOLERENCE_FOR_QUANTIZATION)
                return true;
            return false;
        }

        private bool Exists(ExpectedParam param)
        {
            return _ei.FirmwareData.ParamExists(param.Mem, param.ID, param.ChannelIndex);
        }

        private void Fix(ExpectedParam param)
        {
            // Unlike ErrorExists, no firmware existence check is made here; every entry with a
            // value other than -99 is written.
            if (param.Value != -99)
                _ei.SetParamValue(param.Mem, param.ID, param.ChannelIndex, param.Value);
        }
        public void FixProblem()
        {
            _paramValues.ForEach((a) => Fix(a));
        }
    }
}
