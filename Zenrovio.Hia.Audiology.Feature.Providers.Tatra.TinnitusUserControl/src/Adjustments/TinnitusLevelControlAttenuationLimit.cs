/*
 * Keeps the tinnitus attenuation limit in step with the instrument. A position becomes a negative
 * limit of step size times (position + 1), which is written into TinnitusLevelControlTable as a
 * descending ramp. On sync, the limit is read back from table index 0 and mapped to the nearest
 * taper position. The step size comes from the shared TinnitusLevelControlStepSize adjustment, and
 * its taper value selects a 2 dB or a 4 dB taper and performance list. UpdateTaper has to run
 * after the step size changes so that the taper, the cached performance strings and the position
 * match the new step.
 */
using System;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments
{
    public class TinnitusLevelControlAttenuationLimit : HIAInstrumentAdjustmentBase, ISetEnablePropertyExternally, IFunctionLikeDRUC
    {
        /// <summary>
        /// AdjustmentTaperNameForStepSizeLevel picks one of these two names, and the 2 dB one is
        /// also the taper set when the parent is assigned.
        /// </summary>
        private const string AdjustmentTaperNameFor2dBStepSize = "TinnitusLevelControlAttenuationLimit_Step2dB";
        private const string AdjustmentTaperNameFor4dBStepSize = "TinnitusLevelControlAttenuationLimit_Step4dB";
        /// <summary>
        /// This is read on every position change and taper lookup. Its taper value at its current
        /// position is the dB step, which this class compares against 2 and 4.
        /// </summary>
        protected readonly TinnitusLevelControlStepSize _stepSizeAdjustment;

        protected virtual int ParameterCount
        {
            get { return 35; }
        }

        public TinnitusLevelControlAttenuationLimit(TinnitusLevelControlStepSize stepSizeAdjustment)
        {
            _stepSizeAdjustment = stepSizeAdjustment;
            m_name = "TinnitusLevelControlAttenuationLimit";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusControlAttenuation_Tooltip);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusControlAttenuation_Undo);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Imprecise; }
        }

        protected override void OnParentSet()
        {
            // The adjustment always starts on the 2 dB taper, and UpdateTaper switches to the 4 dB
            // one when the step value is not 2.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameFor2dBStepSize);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Reads the limit back from the table and reconciles the position. If the position is the
        /// same but the value differs and the call is not trusted, the table is rewritten for that
        /// position. A new position is taken without parameter writes when trusted, and through
        /// SetPositionInternally otherwise. The performance string is refreshed in every case.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double oldValue = Value;
            int oldPosition = Position;
            double newValue = CalculateMyValueBasedOnParameters();
            int newPosition = Taper.FindNearestPositionForValue(newValue);

            if (oldPosition == newPosition)
            {
                if (!trusted && (oldValue != newValue))
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }

            // ReSharper disable once TailRecursiveCall
            CalculateAndSetPerformanceString(newPosition);
        }
        
        /// <summary>
        /// The list is built once per taper, under the name of the current step-size taper, and
        /// cached until UpdateTaper clears the flag. newPosition indexes that list directly.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int newPosition)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(AdjustmentTaperNameForStepSizeLevel, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[newPosition]);
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia = (HIAInstrument) ParentInstrument;

            // This is the taper value of the step-size adjustment, such as 2 or 4, truncated to an
            // int.
            int stepStepSize = (int)_stepSizeAdjustment.Taper[_stepSizeAdjustment.Position];
            // Worked example: a step of 2 at position 3 gives 2 * -(3 + 1) = -8.
            int attenuationLimit = stepStepSize * (-1 * (e.NewPosition + 1));

            hia.SetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlNumSteps, 18);   //this is one more than the max index we need

            // The loop bound is read back from the instrument, so the ramp length follows whatever
            // value it stores.
            int numSteps = (int)hia.GetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlNumSteps);

            // Fills the table from the top index down. Starting at 0, each entry drops by one step
            // until it equals the limit and then stays there. With step 2, limit -8 and 18 read
            // back, index 17 = -2, 16 = -4, 15 = -6, 14 = -8, and indices 13 down to 0 hold -8. If
            // position + 1 exceeds the count, index 0 ends at -count * step instead.
            int newValue = 0;
            for (int index = numSteps - 1; index >= 0; index--)
            {
                if (newValue == attenuationLimit)
                {
                    newValue = attenuationLimit;
                }
                else
                {
                    newValue = newValue - stepStepSize;
                }
                hia.SetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlTable, index, newValue, false);
            }

            // ReSharper disable once TailRecursiveCall
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual int CalculateMyValueBasedOnParameters()
        {
            // Index 0 holds the bottom of the ramp, which is the limit itself, for example -8 for
            // step 2 at position 3.
            return Convert.ToInt32(((HIAInstrument)ParentInstrument).GetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlTable, 0), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void PublicSetEnabledWhichCallsInternalSetEnabled(bool enable)
        {
            SetEnabled(enable);
        }
        public void UpdateTaper()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameForStepSizeLevel);
            m_performanceListFilled = false;
            // The clamp assigns the field directly, so no position-change handler runs and the
            // table is not rewritten here.
            CheckAndSetToValidAttenuationLimitPositionOnStepChange(m_position);
            CalculateAndSetPerformanceString(m_position);
            OnTaperChanged(EventArgs.Empty);
        }
        private string AdjustmentTaperNameForStepSizeLevel
        {
            // Any step value other than 2, not only 4, selects the 4 dB taper.
            get { return _stepSizeAdjustment.Taper[_stepSizeAdjustment.Position] != 2 ? AdjustmentTaperNameFor4dBStepSize : AdjustmentTaperNameFor2dBStepSize; }
        }
        private void CheckAndSetToValidAttenuationLimitPositionOnStepChange(int attenuationLimitPosition)
        {
            // A position above MaxPosition is pulled down to it only when the step value is 4.
            if (_stepSizeAdjustment.Taper[_stepSizeAdjustment.Position] == 4
                && attenuationLimitPosition > MaxPosition)
            {
                m_position = MaxPosition;
            }
        }
        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }
        public void StartFunctioningLikeDRUC(int newPosition)
        {
            // UpdateTaper already raises the taper-changed event, so the next line raises it a
            // second time before the move to newPosition.
            UpdateTaper();
            OnTaperChanged(EventArgs.Empty);
            SetPositionInternally(newPosition);
        }
        public void StopFunctioningLikeDRUC(int newPosition)
        {
            // Runs exactly the same steps as StartFunctioningLikeDRUC.
            StartFunctioningLikeDRUC(newPosition);
        }
    }
}
