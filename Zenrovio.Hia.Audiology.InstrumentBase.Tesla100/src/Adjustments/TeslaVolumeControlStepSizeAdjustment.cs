using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments {
    /// <summary>
    /// HIA implementation of <see cref="IVolumeControlStepSizeAdjustment"/> for Tesla Platform.
    /// </summary>
    public class TeslaVolumeControlStepSizeAdjustment : HIAVolumeControlStepSizeAdjustment {

        public TeslaVolumeControlStepSizeAdjustment() {
            
        }
        /// <summary>
        /// Synchronize this adjustment's position to parameters in device. If <paramref name="trusted"/> is set
        /// to <see langword="true"/>, interpret the parameters as absolute truth and change position and seting
        /// accordingly. Otherwise, use <see cref="HIAAdjustmentBase.SetPositionInternally"/> (which may synchronize
        /// parameters from the position) if the position represented by the parameters doesn't match the current position,
        /// then call this method with <c>trusted==true</c> to get the position to match the parameters.
        /// </summary>
        /// <param name="trusted">If set to <see langword="true"/>, use parameter as a sure thing and adjust
        ///    position accordingly.</param>
        protected override void OnSyncPositionWithParameters(bool trusted) {
            HIAInstrument instrument = (HIAInstrument)this.ParentInstrument;

            double reserveGainStepSize = this.Value;
            double desiredReserveGainStepSize = instrument.GetParamValue(MemoryTypeID.Global, ParamIdentifier.AcoReserveGainLimitDb);
                
            int oldPosition = m_position;

            // The parameter value is mapped to the closest taper position.
            int idx = m_taper.FindNearestPositionForValue(desiredReserveGainStepSize);

            if (oldPosition == idx) {
                // When the position already matches but the value differs and the input is
                // untrusted, the parameter is rewritten from the position.
                if (!trusted && reserveGainStepSize != desiredReserveGainStepSize)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, idx, idx));
                }
            }
            else {
                if (trusted) {
                    // Not a problem, because whoever said "trusted" has handled or suppressed any event.
                    this.SetPositionInternallyWithoutParameterChanges(idx);
                    this.CalculateAndSetPerformanceString(idx);
                }
                else {
                    // We use SetPositionInternally to avoid getting into a feedback loop because when we recursively set
                    // parameters here by calling ChangeThingsThatAffectMyself, the change events fire, re-calling this method.
                    this.SetPositionInternally(idx);
                }
            }

            // For Tesla platform we need also to check if ReserveGainForDRVCAdjustment has different StepSize value.
            var alteredAdjustment = this.ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainAdjustment;
            // The reserve gain and attenuation limit step sizes are kept equal to this taper value
            // after every sync.
            var attenuationLimitAdjustment = this.ParentInstrument.Adjustments["VolumeControlAttenuationLimit"] as HIAVolumeControlAttenuationLimitAdjustment;
            (alteredAdjustment as HIAReserveGainForDRVCAdjustment).StepSize = Convert.ToInt32(m_taper[m_position]);
            if (attenuationLimitAdjustment != null) {
                attenuationLimitAdjustment.StepSize = Convert.ToInt32(m_taper[m_position]);
            }
            CalculateAndSetPerformanceString(m_position);
            UpdateEnabledState();
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e) { 
            HIAInstrument instrument = (HIAInstrument)this.ParentInstrument;
            double xmitVal = m_taper[e 
                .NewPosition];
            instrument.SetParamValue(MemoryTypeID.Global, ParamIdentifier.AcoReserveGainLimitDb, xmitVal);
            CalculateAndSetPerformanceString(e.NewPosition);
            UpdateEnabledState();
        }

        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e) {
            var alteredAdjustment = this.ParentInstrument.Adjustments["ReserveGain"] as HIAReserveGainAdjustment;
            if (alteredAdjustment == null) {
                throw new AudiologyException("TeslaVolumeControlStepSizeAdjustment adjustment expects to access the HIAReserveGain adjustment on the instrument.");
            }

            var attenuationLimitAdjustment = this.ParentInstrument.Adjustments["VolumeControlAttenuationLimit"] as HIAVolumeControlAttenuationLimitAdjustment;
            if (attenuationLimitAdjustment == null) {
                throw new AudiologyException("TeslaVolumeControlStepSizeAdjustment adjustment expects to access the HIAVolumeControlAttenuationLimit adjustment on the instrument.");
            }

            // Dependents are updated only when the step size actually changes.
            int newStepSize = Convert.ToInt32(m_taper[e.NewPosition]);
            if (newStepSize != (alteredAdjustment as HIAReserveGainForDRVCAdjustment).StepSize) {

                //We need to suppress the postion changed event.
                alteredAdjustment.SuppressPositionChangeAttemptedEvent = true;
                // Events are suppressed so that re-setting the dependents does not fire change
                // handling back into this chain.
                attenuationLimitAdjustment.SuppressPositionChangeAttemptedEvent = true;
                  
                int currentPosition = alteredAdjustment.Position;
                (alteredAdjustment as HIAReserveGainForDRVCAdjustment).StepSize = newStepSize;
                // The same position is reapplied so its value is recomputed at the new step size.
                alteredAdjustment.SetPositionInternally(currentPosition);

                currentPosition = attenuationLimitAdjustment.Position;
                attenuationLimitAdjustment.StepSize = newStepSize;
                attenuationLimitAdjustment.SetPositionInternally(currentPosition);

                alteredAdjustment.SuppressPositionChangeAttemptedEvent = false;
                attenuationLimitAdjustment.SuppressPositionChangeAttemptedEvent = false;
                // Volume indicator availability depends on the step size, so it is recalculated
                // afterwards.
                CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(this.ParentInstrument, true, false);
            }
            var volumeControlIndicatorStyleAdjustment = this.ParentInstrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle;
            if (volumeControlIndicatorStyleAdjustment != null) {
                volumeControlIndicatorStyleAdjustment.UpdateIndicatorsForVCRangeChange();
            }
        }

        protected override void UpdateEnabledState() {
            //In general, whenever we observe that the volume control manager thinks a volume control
            //has been added or removed, we need to check our enabled state.
            //If digital VC is active, then we are disabled, otherwise if any VC is active we're enabled.
            if (m_parentInstrument.FittingMDA is IFittingMdaV2 &&
                ((IFittingMdaV2)m_parentInstrument.FittingMDA).FunctionsLikeDigitalRotaryVC) {
                this.Enable(false);
            }
            else {
                if (m_parentInstrument.Adjustments["PhysicalVolumeControl"] != null) {
                    this.Enable(false);
                }
                else {
                    this.Enable(this.ParentInstrument.VolumeControlManager.IsAnyVolumeControlEnabled);
                }
            }
        }
    }
}
