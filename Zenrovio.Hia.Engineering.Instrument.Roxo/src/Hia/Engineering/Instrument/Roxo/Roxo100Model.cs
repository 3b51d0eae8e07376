/*
 * Adapts one instrument model to the ModelBase contract. Parameter-change notifications are
 * checked against a fixed set of parameter identifiers and turned into per-slot OnModelChanged
 * calls. Calculation queries are forwarded to a Roxo100ModelCalculation, which is built lazily on
 * the first query from inherited instrument and model data fields. That same instance then serves
 * every later query, so those fields must be set before any calculation method is called, though
 * change notifications do not need them.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Reflection;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    [Obfuscation(Exclude=true, ApplyToMembers=false)]
    public class Roxo100Model : ModelBase
    {
        /// <summary>
        /// Stays null until the first call to GetModelCalculation; after that it holds the single
        /// calculation instance that every IModel member below delegates to.
        /// </summary>
        private Roxo100ModelCalculation _modelCalculation = null;

        /// <summary>
        /// Builds the calculation on first use and returns the cached instance afterwards, so the
        /// precondition check below runs only until construction succeeds.
        /// </summary>
        protected IModelCalculation GetModelCalculation()
        {
            // lazy initialization
            if (_modelCalculation == null)
            {
                // All three inherited fields must be non-null, although only the instrument and
                // model data reach the constructor; if any is missing the call throws, the field
                // stays null, and the next query checks again.
                if (m_FirmwareDefinition == null || m_engineeringInstrument == null || m_ModelData == null)
                {
                    throw new InvalidOperationException("The model cannot be initialized without FirmwareDefinition and ModelData objects.");
                }

                _modelCalculation = new Roxo100ModelCalculation(this.m_engineeringInstrument, this.m_ModelData);
            }

            return _modelCalculation;
        }

        #region ENGProductsParameters updates

        /// <summary>
        /// Gets notified from FirmwareDefinition if parameters are changed.
        /// </summary>
        /// <param name="memoryTypeID">The memory where the changes occured</param>
        /// <param name="paramStates">List of all changed parameters with states</param>
        public override void ParametersHaveChanged(MemoryTypeID memoryTypeID, ParameterStates paramStates)
        {
            // Stops at the first parameter that affects the model, so one batch raises at most one
            // change event however many relevant parameters it holds; an empty batch raises none.
            foreach (ParameterState paramState in paramStates)
            {
                if (ModelChangedEventIsNeeded(paramState.ParamIdentifier))
                {
                    RaiseModelChangedEvent(memoryTypeID);
                    return;
                }
            }
        }

        /// <summary>
        /// Only the identifiers listed in this switch lead to a model-changed notification; any
        /// other identifier falls through to false and is ignored.
        /// </summary>
        private bool ModelChangedEventIsNeeded(ParamIdentifier paramId)
        {
            switch (paramId)
            {
                case ParamIdentifier.TK_PARAM_FINETUNE_CROSSOVER_POPUP_ENABLE:
                case ParamIdentifier.TK_PARAM_FINETUNING_ACC_SLOPE_POPUP_ENABLE:
                case ParamIdentifier.TK_PARAM_FINETUNING_ENABLE_POPUP_ENABLED:
                case ParamIdentifier.TK_PARAM_FINETUNING_INPUT_SPEECH_LOW:
                case ParamIdentifier.TK_PARAM_FINETUNING_POPUP_TESTBOX_ENABLE:
                case ParamIdentifier.TK_PARAM_MPO:
                case ParamIdentifier.TK_PARAM_OUTPUT_SPEECH_LOW:
                case ParamIdentifier.TK_PARAM_NR_ENABLE:
                case ParamIdentifier.TK_PARAM_WDRC_CR:
                case ParamIdentifier.TK_PARAM_WDRC_KNEE:
                case ParamIdentifier.TK_PARAM_WDRC_SLOPE_HIGH:
                case ParamIdentifier.TK_PARAM_WDRC_KNEE_HIGH:
                case ParamIdentifier.TK_PARAM_ACC_ENABLE:
                case ParamIdentifier.TK_PARAM_WDRC_SLOPE_LOW:
                case ParamIdentifier.TK_PARAM_FREQ_LOWPASS:
                case ParamIdentifier.TK_PARAM_FREQ_HIGHPASS:
                case ParamIdentifier.TK_PARAM_GAIN:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets notified from FirmwareDefinition if a parameter is changed.
        /// </summary>
        /// <param name="memoryTypeID">The memory where the change occured</param>
        /// <param name="paramId">The changed parameter</param>
        public override void ParameterHasChanged(MemoryTypeID memoryTypeID, ParamIdentifier paramId)
        {
            if (ModelChangedEventIsNeeded(paramId))
            {
                RaiseModelChangedEvent(memoryTypeID);
            }
        }

        /// <summary>
        /// Maps a memory type to a slot from 0 to 3 and notifies listeners for that slot; for
        /// example TK_MEMDEF_TEMP2 or TK_MEMDEF_LO_MIC_CAL gives slot 2 and a single
        /// OnModelChanged(2).
        /// </summary>
        private void RaiseModelChangedEvent(MemoryTypeID memoryTypeID)
        {
            // -1 marks memory types not listed in the switch, and these raise no notification at
            // all.
            int memorySlot = -1;

            switch (memoryTypeID)
            {
                case MemoryTypeID.TK_MEMDEF_EEPROM:
                case MemoryTypeID.TK_MEMDEF_HI_MIC_CAL:
                    memorySlot = 0;
                    break;
                case MemoryTypeID.TK_MEMDEF_TEMP1:
                case MemoryTypeID.TK_MEMDEF_HI_TELECOIL_CAL:
                    memorySlot = 1;
                    break;
                case MemoryTypeID.TK_MEMDEF_TEMP2:
                case MemoryTypeID.TK_MEMDEF_LO_MIC_CAL:
                    memorySlot = 2;
                    break;
                case MemoryTypeID.TK_MEMDEF_TEMP3:
                case MemoryTypeID.TK_MEMDEF_LO_TELECOIL_CAL:
                    memorySlot = 3;
                    break;
                case MemoryTypeID.TK_MEMDEF_ALL:
                case MemoryTypeID.TK_MEMDEF_ALL_APPLY_MODIFIERS:
                    // int.MaxValue is only a marker meaning every slot; it is never passed to
                    // OnModelChanged itself.
                    memorySlot = int.MaxValue;
                    break;
            }

            if (memorySlot > -1)
            {
                if (memorySlot == int.MaxValue)
                {
                    // Both "all" memory types notify slots 0, 1, 2 and 3 in that order, with one
                    // call for each slot.
                    OnModelChanged(0);
                    OnModelChanged(1);
                    OnModelChanged(2);
                    OnModelChanged(3);
                    return;
                }
                OnModelChanged(memorySlot);
            }
        }

        #endregion

        #region IModel Member
        /// <summary>
        /// Each IModel member in this region forwards its arguments unchanged to the lazily built
        /// calculation, so whichever member is called first can throw InvalidOperationException
        /// when the inherited fields are not set.
        /// </summary>
        public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, double input)
        {
            return GetModelCalculation().GetResultValue(calculationType, memoryIndex, key, input);
        }

        public override double GetResultValue(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int key, int frequency, double input)
        {
            return GetModelCalculation().GetResultValue(calculationType, memoryIndex, key, frequency, input);
        }

        /// <summary>
        /// The array is passed by ref, so the calculation can fill the caller's array or replace it
        /// with a new one.
        /// </summary>
        public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, int frequency, double inputLevel, ref ModelElement[] elements)
        {
            GetModelCalculation().GetResultSet(calculationType, memoryIndex, frequency, inputLevel, ref elements);
        }

        public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements)
        {
            GetModelCalculation().GetResultSet(calculationType, memoryIndex, ref elements);
        }

        /// <summary>
        /// fakeVCOffset is passed through untouched; how it changes the result set is decided by
        /// the calculation object.
        /// </summary>
        public override void GetResultSet(ModelCalculationType calculationType, MemoryTypeID memoryIndex, ref ModelElements[] elements, double fakeVCOffset)
        {
            GetModelCalculation().GetResultSet(calculationType, memoryIndex, ref elements, fakeVCOffset);
        }

        public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, ModelElement point)
        {
            return GetModelCalculation().CalculateResponsePoint(calculationType, memoryIndex, point);
        }

        public override ModelElement CalculateResponsePoint(ModelCalculationType calculationType, int memoryIndex, int channelIndex)
        {
            return GetModelCalculation().CalculateResponsePoint(calculationType, memoryIndex, channelIndex);
        }

        public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve)
        {
            return GetModelCalculation().CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve);
        }

        /// <summary>
        /// cacheResult defaults to true here and is forwarded as given, so callers that omit it get
        /// whatever caching the calculation applies for true.
        /// </summary>
        public override SortedList<int, double> CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double> inputCurve, int overallInputLevel, bool cacheResult = true)
        {
            return GetModelCalculation().CalculateResponse(calculationType, stimulusMode, memoryIndex, inputCurve, overallInputLevel, cacheResult);
        }

        public override SortedList<int, double>[] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, SortedList<int, double>[] inputCurves)
        {
            return GetModelCalculation().CalculateResponses(calculationType, stimulusMode, memoryIndex, inputCurves);
        }

        /// <summary>
        /// Both output arrays are out parameters that the calculation must assign, so neither holds
        /// a value from the caller.
        /// </summary>
        public override void CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, double[] inputCurves1, double[] inputCurves2, out ModelElement[] outputCurves1, out ModelElement[] outputCurves2)
        {
            GetModelCalculation().CalculateResponses(calculationType, stimulusMode, memoryIndex, inputCurves1, inputCurves2, out outputCurves1, out outputCurves2);
        }

        /// <summary>
        /// The Roxo 100 model answers through GetResultValue and GetResultSet only.
        /// </summary>
        public override ModelElement[] CalculateResponse(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[] points)
        {
            throw new NotImplementedException();
        }

        public override ModelElement[][] CalculateResponses(ModelCalculationType calculationType, StimulisMode stimulusMode, int memoryIndex, ModelElement[][] points)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
