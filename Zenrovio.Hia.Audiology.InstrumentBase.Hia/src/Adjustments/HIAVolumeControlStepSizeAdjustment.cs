/*
 * Extends the digital rotary step-size adjustment to other volume controls and keeps the reserve
 * gain step size in line with this position. StartFunctioningLikeDRUC and StopFunctioningLikeDRUC
 * reload the taper named by AdjustmentTaperName. Sync derives the position from DigitalVCRange.
 * External changes reposition reserve gain and recalculate the volume indicators, and enabled
 * state is rechecked after parent set, sync and each change.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Volume control step size adjustment.
    /// </summary>
    public class HIAVolumeControlStepSizeAdjustment : HIAVolumeControlStepSizeForDRVCAdjustment,
        IFunctionLikeDRUC, ISetEnablePropertyExternally
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAVolumeControlStepSizeAdjustment() : base()
        {
            m_reverseUndoSuffix = true;
        }

        /// <summary>
        /// Start this adjustment functioning like a Digital RUC
        /// </summary>
        /// <param name="newPosition"></param>
        public void StartFunctioningLikeDRUC(int newPosition)
        {
            m_taper = ((HIAInstrument) m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperName);
            m_position = newPosition;
            UpdateEnabledState();
            // Clearing the flag first makes the performance strings rebuild from the newly loaded
            // taper. Without it, the old taper's list would be indexed by the new position.
            m_performanceListFilled = false;
            CalculateAndSetPerformanceString(m_position);
            // Only the start path copies the performance strings into the tooltip list; the stop
            // path leaves the tooltip list unchanged.
            m_ToolTipList = m_performanceStringList;
            OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Stop this adjustment functioning like a Digital RUC
        /// </summary>
        /// <param name="newPosition"></param>
        public void StopFunctioningLikeDRUC(int newPosition)
        {
            m_taper = ((HIAInstrument) m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperName);
            m_position = newPosition;
            UpdateEnabledState();
            m_performanceListFilled = false;
            CalculateAndSetPerformanceString(m_position);
            OnTaperChanged(EventArgs.Empty);
        }

        protected virtual void UpdateEnabledState()
        {
            // When the fitting MDA acts like a digital rotary VC, the adjustment is disabled.
            // Otherwise it follows whether any volume control is enabled, subject to the override
            // in Enable.
            if (m_parentInstrument.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2) m_parentInstrument.FittingMDA).FunctionsLikeDigitalRotaryVC)
            {
                Enable(false);
            }
            else
            {
                Enable(ParentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled);
            }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            if (m_parentInstrument.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2) m_parentInstrument.FittingMDA).FunctionsLikeDigitalRotaryVC)
            {
                base.OnSyncPositionWithParameters(trusted);
                return;
            }

            HIAAdjustmentBase digitalVCRange = ParentInstrument.Adjustments["DigitalVCRange"] as HIAAdjustmentBase;
            var resGain = ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainAdjustment;

            // Positions 0 and 1 of DigitalVCRange give position 0, and any higher position gives
            // 1. For example, DigitalVCRange at 3 makes Taper[1] the reserve gain step size.
            switch (digitalVCRange.Position)
            {
                case 0:
                case 1: m_position = 0; break;
                default: m_position = 1; break;
            }

            resGain.StepSize = Convert.ToInt32(Taper[m_position]);
            CalculateAndSetPerformanceString(m_position);

            UpdateEnabledState();
        }

        protected override void OnParentSet()
        {
            // The base loads the digital rotary taper and starts disabled. This override instead
            // reads the taper chosen by AdjustmentTaperName and derives the enabled state.
            m_taper = ((HIAInstrument) m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperName);
            CalculateAndSetPerformanceString(m_position);

            UpdateEnabledState();
        }

        protected override void ChangeThingsThatAffectMyself(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself(e);

            UpdateEnabledState();
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Change affected reserve gain step size
            var reserveGain = ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainAdjustment;
            if (reserveGain == null)
            {
                throw new AudiologyException("HIAVolumeControlStepSize adjustment expects to access the HIAReserveGain adjustment on the instrument.");
            }

            // Calculate reserve gain step size from the selected volume control step size, and 
            // set it as the new reserve gain step size.
            int reserveGainScaledStepSize = Convert.ToInt32(Taper[e.NewPosition]);
            // When the new taper value equals the current step size, nothing happens: neither the
            // reserve gain position nor the volume indicators are touched.
            if (reserveGainScaledStepSize != reserveGain.StepSize)
            {
                reserveGain.StepSize = reserveGainScaledStepSize;
                // Captured before any repositioning so the event below can report the old
                // position.
                int currentReserveGainPosition = reserveGain.Position;

                // With step size 2, reserve gain position 1 moves to 2 and any other position is
                // reapplied as it is. With 4, the current position is reapplied. Any other taper
                // value throws. Example: taper value 2 with reserve gain at 1 ends at 2, and the
                // event carries old 1, new 2.
                if (reserveGainScaledStepSize == 2)
                {
                    switch (currentReserveGainPosition)
                    {
                        case 1: reserveGain.SetPositionInternally(2); break;
                        default: reserveGain.SetPositionInternally(currentReserveGainPosition); break;
                    }
                }
                else if (reserveGainScaledStepSize == 4)
                {
                    reserveGain.SetPositionInternally(currentReserveGainPosition);
                }
                else
                {
                    throw new NotSupportedException();
                }

                // Raise event only on range of new value
                reserveGain.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(
                    new AdjustmentPositionChangeAttemptedEventArgs(currentReserveGainPosition, reserveGain.Position, reserveGain.Position));

                // Fire off changes to enabled & available states of all tied volume indicators
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
            }
        }

        /// <summary>
        /// Enable(bool)
        /// </summary>
        public void Enable(bool enable)
        {
            // The digital rotary check takes precedence over the argument. Otherwise, a request to
            // disable is overridden while the instrument has VarAtkVolctrl or
            // VolCtrlKneepointAdjust.
            if (m_parentInstrument.FittingMDA is IFittingMdaV2
                && ((IFittingMdaV2) m_parentInstrument.FittingMDA).FunctionsLikeDigitalRotaryVC)
            {
                SetEnabled(false); 
            }
            else if (!enable &&
                     ParentInstrument.HasAny(AudiologyFeature.VarAtkVolctrl, AudiologyFeature.VolCtrlKneepointAdjust))
            {
                SetEnabled(true);
            }
            else
            {
                SetEnabled(enable);
            }
        }
    }
}
