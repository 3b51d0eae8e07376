/*
 * Maps a tinnitus attenuation limit position onto a non-volatile instrument parameter, scaled by
 * the current step size from the step size adjustment, and reads it back by removing the same
 * offset of 40.
 */
using System;
using System.Globalization;

using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Turing.TinnitusUserControl.Adjustments
{
    public class TuringTinnitusLevelControlAttenuationLimit : TinnitusLevelControlAttenuationLimit
    {
        public TuringTinnitusLevelControlAttenuationLimit(TinnitusLevelControlStepSize stepSizeAdjustment)
            : base(stepSizeAdjustment)
        {
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var hia = (HIAInstrument)ParentInstrument;
            // Positions count downward from the offset. With a taper value of 2 and new position
            // 3, the result is 2 * -(3 + 1) + 40 = 32, so even position 0 lies one step below 40.
            int adjValue = (int)_stepSizeAdjustment.Taper[_stepSizeAdjustment.Position] * -(e.NewPosition + 1) + 40;

            hia.SetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10627, 0, adjValue);

            // The second parameter gets the same value, but only where the firmware defines it.
            if (hia.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.NonVolatile, (ParamIdentifier)10625, 0))
                hia.SetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10625, 0, adjValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected override int CalculateMyValueBasedOnParameters()
        {
            // Only the offset is reversed, not the step scaling, so a stored 32 returns -8.
            return Convert.ToInt32(((HIAInstrument)ParentInstrument).GetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10627), CultureInfo.InvariantCulture) - 40;
        }
    }
}
