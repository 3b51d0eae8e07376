/*
 * Drives the tinnitus reserve output. It has no table layout of its own; whenever its position
 * changes, it asks the shared step-size adjustment to rewrite the first seven
 * TinnitusLevelControlTable entries. Its value is read back as the absolute value of table entry
 * 6, the top of the positive range. External changes also rerun the shared tinnitus-indicator
 * calculation on the parent instrument. The taper and performance strings switch between 2 dB and
 * 4 dB variants according to the step-size adjustment, so UpdateTaper has to follow a step-size
 * change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments
{
    public class TinnitusLevelControlReserveOutput : HIAInstrumentAdjustmentBase, IReserveGain, ISetEnablePropertyExternally
    {
        /// <summary>
        /// OnParentSet uses this as the initial taper, and the 4 dB name appears inline in
        /// AdjustmentTaperNameForStepSizeLevel.
        /// </summary>
        private const string AdjustmentTaperNameFor2dBStepSize = "HIAReserveGainAdjustment_Step2dB";
        protected readonly TinnitusLevelControlStepSize _stepSizeAdjustment;

        /// <summary>
        /// This is the number of table entries read back, and index ParameterCount - 1 carries the
        /// reserve value.
        /// </summary>
        protected virtual int ParameterCount
        {
            get { return 7; }
        }

        public TinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSizeAdjustment)
        {
            _stepSizeAdjustment = stepSizeAdjustment;
            m_name = "TinnitusLevelControlReserveOutput";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusControlReserveOutput_Tooltip);
            m_reverseUndoSuffix = true;
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusControlReserveOutput_Undo);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Imprecise; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameFor2dBStepSize);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Replays the current position as an external change. The table is rewritten and the
        /// indicator calculation reruns without moving the adjustment.
        /// </summary>
        public void ForceRefresh()
        {
            int oldPosition = Position;

            var e = new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, oldPosition, oldPosition);
            OnSetPositionExternally(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Passes the parent instrument to the shared tinnitus-indicator routine. Only external
            // changes and ForceRefresh reach this, not internal sets or syncs.
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ParentInstrument, true);
        }

        /// <summary>
        /// Uses the same reconciliation as the attenuation limit. A same-position value mismatch
        /// that is not trusted reruns the internal-set handler, which rewrites the range table.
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
        protected void CalculateAndSetPerformanceString(int newPosition)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(AdjustmentTaperNameForStepSizeLevel, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[newPosition]);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The range table depends on both the step size and this adjustment, so every change
            // of either rewrites the whole table.
            SetParametersBasedOnPosition(e.NewPosition);

            // ReSharper disable once TailRecursiveCall
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual void SetParametersBasedOnPosition(int position)
        {
            // The position argument is not passed on. The step-size adjustment looks this
            // adjustment up by name in the parent's collection and reads its Position, using 0 if
            // it is absent.
            _stepSizeAdjustment.SetTinnitusLevelControlRangeParameters();
        }

        // ReSharper disable once VirtualMemberNeverOverriden.Global
        protected virtual int CalculateMyValueBasedOnParameters()
        {
            HIAInstrument hia = (HIAInstrument)ParentInstrument;
            Double[] values = new double[ParameterCount];

            // get the params
            for (int paramPosition = 0; paramPosition < ParameterCount; paramPosition++)
            {
                values[paramPosition] = hia.GetParamValue(MemoryTypeID.PgRam, ParamIdentifier.TinnitusLevelControlTable, paramPosition);
            }

            // Only the last entry is used. For step 4 at reserve position 2 the table is
            // {-8,-8,-4,0,4,8,8}, which gives 8, and the zero-reserve tables give 0. Math.Abs
            // drops the sign.
            return Convert.ToInt32(Math.Abs(values[ParameterCount - 1]), System.Globalization.CultureInfo.InvariantCulture);
        }

        public void PublicSetEnabledWhichCallsInternalSetEnabled(bool enable)
        {
            SetEnabled(enable);
        }

        public virtual void UpdateTaper()
        {
            // Unlike the attenuation limit, no clamp is applied here, and the unchanged m_position
            // indexes the rebuilt performance list.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameForStepSizeLevel);
            m_performanceListFilled = false;
            CalculateAndSetPerformanceString(m_position);
            OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// These IReserveGain members are not supported by this adjustment and throw
        /// NotSupportedException on any call.
        /// </summary>
        public int MaxAvailableReserveGainWithoutAffectingResponseCurveShape
        {
            get { throw new NotSupportedException(); }
        }

        public bool WillDesiredReserveAffectResponseCurveShape(double desiredReserve, out IEnumerable<IMemory> affectedMemories)
        {
            throw new NotSupportedException();
        }
        protected string AdjustmentTaperNameForStepSizeLevel
        {
            // Any step value other than 2 picks the 4 dB reserve taper.
            get { return _stepSizeAdjustment.Taper[_stepSizeAdjustment.Position] != 2 ? "HIAReserveGainAdjustment_Step4dB" : AdjustmentTaperNameFor2dBStepSize; }
        }
        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }
    }
}
