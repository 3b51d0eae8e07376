/*
 * On instruments whose definition lacks the Directional circuit feature, checks and repairs
 * directional and adaptive parameters in each active program memory. A lazily built, cached list
 * holds the expected values: three parameters expected to be zero, plus adaptive noise
 * cancellation values that depend on the current adaptive directionality. ErrorExists compares
 * firmware values to this list within a tolerance. FixProblem writes every expected value back.
 * The list is built on first use, so its dependent entries reflect the firmware state at that
 * moment.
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
    internal class SwapFitFixDirectionalOmniService
    {
        private HIAInstrument _instrument;
        private EngineeringInstrument _ei;
        private int _memoryCount;
        private List<MemoryTypeID> _activeMemories;
        private List<ExpectedParam> _expectedParameters;
        private class ExpectedParam
        {
            public ExpectedParam() { }

            public ExpectedParam(MemoryTypeID mem, KeyValuePair<ParamIdentifier, double> dictionaryEntry)
            {
                Mem = mem;
                ID = dictionaryEntry.Key;
                Value = dictionaryEntry.Value;
            }
            public MemoryTypeID Mem { get; set; }
            public ParamIdentifier ID { get; set; }
            public double Value { get; set; }
        }

        /// <summary>
        /// Each of these parameters is expected to read 0 in every active memory where it exists.
        /// </summary>
        private Dictionary<ParamIdentifier, double> _paramValues = new Dictionary<ParamIdentifier, double>
        {
            { ParamIdentifier.DIRECTIONAL_INPUT_TYPE, 0 },
            { ParamIdentifier.ADAPTIVE_PROCESSING_DECIMAL, 0 },
            { ParamIdentifier.ANT_LOCK_LEVEL_DECIMAL, 0 }
        };
        /// <summary>
        /// The key is a condition and the value is what it implies. With adaptive directionality at
        /// 1, noise cancellation is expected at 0.5; with directionality at 0, it is expected at 0.
        /// </summary>
        private Dictionary<KeyValuePair<ParamIdentifier, double>, KeyValuePair<ParamIdentifier, double>> _paramDependentExpectedParameters = new Dictionary<KeyValuePair<ParamIdentifier, double>, KeyValuePair<ParamIdentifier, double>>
        {
            { new KeyValuePair<ParamIdentifier, double>(ParamIdentifier.ADAPTIVE_DIRECTIONALITY, 1), new KeyValuePair<ParamIdentifier, double>(ParamIdentifier.ADAPTIVE_NOISE_CANCELLATION, 0.5)},
            { new KeyValuePair<ParamIdentifier, double>(ParamIdentifier.ADAPTIVE_DIRECTIONALITY, 0), new KeyValuePair<ParamIdentifier, double>(ParamIdentifier.ADAPTIVE_NOISE_CANCELLATION, 0)}
        };
        /// <summary>
        /// The instrument's memory count selects a prefix of this ordered list as the active
        /// memories.
        /// </summary>
        private List<MemoryTypeID> _allMemories = new List<MemoryTypeID>() { MemoryTypeID.H_AUD_PROG_1, MemoryTypeID.H_AUD_PROG_2, MemoryTypeID.H_AUD_PROG_3, MemoryTypeID.H_AUD_PROG_4 };

        /// <summary>
        /// Readings within 0.01 of the expected value count as correct, which absorbs firmware
        /// quantization.
        /// </summary>
        private double TOLERENCE_FOR_QUANTIZATION = 0.01;

        public SwapFitFixDirectionalOmniService(IAudiologyInstrument instrument)
        {
            _instrument = (HIAInstrument)instrument;
            _memoryCount = _instrument.BaseMemories.Count();
            _ei = (EngineeringInstrument)_instrument;
        }

        private List<MemoryTypeID> ActiveMemories
        {
            get
            {
                // Keeps memories whose index is below the count. For example, 3 base memories give
                // PROG_1 to PROG_3, and 6 still give all four.
                if (_activeMemories == null)
                {
                    var memsEnumeration = from m in _allMemories
                                          where _allMemories.IndexOf(m) < _memoryCount
                                          select m;
                    _activeMemories = memsEnumeration.ToList();
                }
                return _activeMemories;
            }
        }

        private List<ExpectedParam> ExpectedParameters
        {
            get
            {
                if (_expectedParameters == null)
                {
                    // The first part pairs every active memory with each zero-valued parameter and
                    // keeps pairs present in firmware. The second part adds a dependent entry only
                    // where both parameters exist and directionality currently matches the key
                    // within tolerance. For example, PROG_2 reading 1.0 yields noise cancellation
                    // 0.5, while a reading of 0.7 matches neither key and adds nothing.
                    // ExpectedParam has no Equals override, so Union drops no entries.
                    _expectedParameters = (from mappedValuesEnumeration in (
                                from memEnumeration in ActiveMemories
                                from paramValue in _paramValues
                                select new { m = memEnumeration, pv = paramValue })
                                let eps = new ExpectedParam(mappedValuesEnumeration.m, mappedValuesEnumeration.pv)
                                select new { Item = mappedValuesEnumeration, ep = eps }
                            into enumOne
                                where ExistsInFirmware(enumOne.ep)
                                select enumOne.ep).Union(

                        (from mappedValuesEnumeration in (
                                 from currentPossibleExpectedParameterMappingEnumeration in _paramDependentExpectedParameters
                                 from memEnumeration in ActiveMemories
                                 select
                                     new { Mapping = currentPossibleExpectedParameterMappingEnumeration, Memory = memEnumeration })
                             let expectedOne = new ExpectedParam(mappedValuesEnumeration.Memory,
                                 mappedValuesEnumeration.Mapping.Key)
                             let possibleEp = new ExpectedParam(mappedValuesEnumeration.Memory,
                                 mappedValuesEnumeration.Mapping.Value)
                             select new { Item = mappedValuesEnumeration, ExpectedOne = expectedOne, possibleEp })
                            .Where(possibleEp => ExistsInFirmware(possibleEp.ExpectedOne) && ExistsInFirmware(possibleEp.possibleEp) && !IsWrong(possibleEp.ExpectedOne)).Select
                            (possibleEp => possibleEp.possibleEp)).ToList();
                }
                return _expectedParameters;
            }
        }

        public bool ErrorExists
        {
            get
            {
                // The && short-circuits, so instruments with the Directional feature never build
                // or read the expected list.
                return !_instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional)
                       && ExpectedParameters.Any(a => IsWrong(a));
            }
        }

        private bool IsWrong(ExpectedParam expected)
        {
            double value = _ei.GetParamValue(expected.Mem, expected.ID);
            if (Math.Abs(value - expected.Value) > TOLERENCE_FOR_QUANTIZATION)
                return true;
            return false;
        }

        private bool ExistsInFirmware(ExpectedParam param)
        {
            return _ei.FirmwareData.ParamExists(param.Mem, param.ID, 0);
        }

        private void Fix(ExpectedParam param)
        {
            _ei.SetParamValue(param.Mem, param.ID, param.Value);
        }
        public void FixProblem()
        {
            // Writes every expected entry, whatever ErrorExists reports or the current value is.
            ExpectedParameters.ForEach((a) => Fix(a));
        }
    }
}
