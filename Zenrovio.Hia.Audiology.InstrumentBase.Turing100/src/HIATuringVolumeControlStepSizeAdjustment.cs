/*
 * Keeps a volume-control step-size setting in line with the MINIMUM_VOLUME_CONTROL_STEP_SIZE
 * parameter in the combined parameter memory. It also keeps the ReserveGain adjustment's step size
 * equal to the taper value at this adjustment's position. On sync, the stored parameter is read
 * and mapped to the nearest taper position, then either applied without writing parameters
 * (trusted) or sent through the normal position-change path. A position change writes the taper
 * value back to the parameter. When the step size differs, ReserveGain's current position is
 * re-applied under the new step size with its change event suppressed, and the volume indicators
 * are recalculated.
 */
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    public class HIATuringVolumeControlStepSizeAdjustment : TeslaVolumeControlStepSizeAdjustment
    {
        public HIATuringVolumeControlStepSizeAdjustment()
            : base()
        {
        }
        #region OnSyncPositionWithParameters
        /// <summary>
        /// A trusted sync only moves the position and leaves parameters untouched, while an
        /// untrusted sync goes through the position-change methods so the parameter is rewritten
        /// from the taper.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument parent = (HIAInstrument)(ParentInstrument);
            Double minimumVolumeControlParamsValue = Value;
            double minimumVolumeControlStepSizeIndex = parent.GetParamValue(MemoryTypeID.HA2_COMBINED_PARAMS_MEMORYTYPEID, ParamIdentifier.MINIMUM_VOLUME_CONTROL_STEP_SIZE);
            int position = Position;

            int ppParamValue = Taper.FindNearestPositionForValue(minimumVolumeControlStepSizeIndex);

            if (position == ppParamValue)
            {
                // Even when the position already matches, an untrusted sync whose Value differs
                // from the stored parameter raises a same-position change, so
                // ChangeThingsThatAffectMyself writes the taper value back over the stored one.
                if (!trusted && minimumVolumeControlParamsValue != minimumVolumeControlStepSizeIndex)
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(position, ppParamValue, ppParamValue));
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(ppParamValue);
                CalculateAndSetPerformanceString(ppParamValue);
            }
            else
            {
                SetPositionInternally(ppParamValue);
            }
            //manually update ReserveGain stepSize to match value of this VC step
            ((HIAReserveGainForDRVCAdjustment)(ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainAdjustment)).StepSize = Convert.ToInt32(Taper[m_position]);

            // Runs after every branch, so the performance string and enabled state reflect the
            // final m_position.
            CalculateAndSetPerformanceString(m_position);
            UpdateEnabledState();
        }
        #endregion

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parent = (HIAInstrument)(ParentInstrument);

            double minimumVolumeControlParamsValue = Taper[e.NewPosition];
            parent.SetParamValue(MemoryTypeID.HA2_COMBINED_PARAMS_MEMORYTYPEID, ParamIdentifier.MINIMUM_VOLUME_CONTROL_STEP_SIZE, minimumVolumeControlParamsValue);
            CalculateAndSetPerformanceString(e.NewPosition);
            UpdateEnabledState();
        }
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAReserveGainAdjustment rg = ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainAdjustment;

            // Thrown when the instrument has no "ReserveGain" adjustment or it is not an
            // HIAReserveGainAdjustment.
            if (rg == null) throw new AudiologyException("TuringVolumeControlStepSizeAdjustment adjustment expects to access the HIAReserveGain adjustment on the instrument.");

            int stepSize = Convert.ToInt32(Taper[e.NewPosition]);
            // Acts only when the step size really changes; for example, if the taper value at the
            // new position is 2 and ReserveGain's step is already 2, nothing is done.
            if (stepSize != ((HIAReserveGainForDRVCAdjustment)rg).StepSize)
            {
                // The flag is set only around the re-apply and cleared right after it.
                rg.SuppressPositionChangeAttemptedEvent = true;
                int newPosition = rg.Position;
                ((HIAReserveGainForDRVCAdjustment)rg).StepSize = stepSize; //Must set the new step size before re-setting the position
                // Setting ReserveGain to the position it already holds recomputes its parameters
                // under the new step size.
                rg.SetPositionInternally(newPosition);
                rg.SuppressPositionChangeAttemptedEvent = false;
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
            }
        }
    }
}
