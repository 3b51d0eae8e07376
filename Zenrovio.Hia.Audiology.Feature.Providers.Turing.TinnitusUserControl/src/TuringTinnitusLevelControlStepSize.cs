/*
 * Stores the chosen step size as a non-volatile instrument parameter. When its position is set
 * from outside, it re-applies the reserve output and attenuation limit adjustments at their
 * current positions so their parameters are written again. Those two adjustments read the step
 * size through the Taper and Position of the step size adjustment they were constructed with, so
 * all three share that state. The step size's own parameter is written before the other two are
 * refreshed.
 */
using System;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Turing.TinnitusUserControl.Adjustments
{
    public class TuringTinnitusLevelControlStepSize : TeslaTinnitusLevelControlStepSize
    {
        public TuringTinnitusLevelControlStepSize(ITaperLookup<TinnitusLevelControlStepSize> taperLookup)
            : base(taperLookup)
        {
        }

        public override void SetTinnitusLevelControlRangeParameters()
        {
            // Both adjustments are looked up by string key, and the as cast yields null for an
            // entry that is not an HIAAdjustmentBase, which makes the check below throw.
            var reserveOutputAdjustment = ParentInstrument.Adjustments["TinnitusLevelControlReserveOutput"] as HIAAdjustmentBase;
            var attenuationLimitAdjustment = ParentInstrument.Adjustments["TinnitusLevelControlAttenuationLimit"] as HIAAdjustmentBase;

            if (reserveOutputAdjustment == null || attenuationLimitAdjustment == null)
            {
                throw new AudiologyException("TuringTinnitusLevelControlStepSize adjustment expects to access the ReserveOutput and AttenuationLimit adjustments on the instrument.");
            }

            // Each adjustment is set to the position it already has, so only the parameter values
            // it derives from the step size can change.
            reserveOutputAdjustment.SetPositionInternally(reserveOutputAdjustment.Position);
            attenuationLimitAdjustment.SetPositionInternally(attenuationLimitAdjustment.Position);
        }

        protected override int CalculateMyValueBasedOnParameters()
        {
            // Returns the raw stored value with no offset removed, unlike the reserve output and
            // attenuation limit adjustments.
            return Convert.ToInt32(((HIAInstrument)ParentInstrument).GetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10628));
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var hia = (HIAInstrument)ParentInstrument;
            // The parameter holds the taper entry for the new position, not the position index
            // itself.
            int adjValue = (int)Taper[e.NewPosition];
            hia.SetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10628, 0, adjValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            SetTinnitusLevelControlRangeParameters();
        }
    }
}
