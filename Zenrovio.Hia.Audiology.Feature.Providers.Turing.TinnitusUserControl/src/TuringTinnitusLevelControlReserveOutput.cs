/*
 * Maps a tinnitus reserve output position onto a non-volatile instrument parameter as position
 * times the current step size plus 40. It writes a second parameter the same way when the firmware
 * has it, and reads the value back less 40.
 */
using System;
using System.Globalization;

using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tesla.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Turing.TinnitusUserControl.Adjustments
{
    public class TuringTinnitusLevelControlReserveOutput : TeslaTinnitusLevelControlReserveOutput
    {
        public TuringTinnitusLevelControlReserveOutput(TinnitusLevelControlStepSize stepSizeAdjustment)
            : base(stepSizeAdjustment)
        {
        }

        protected override void SetParametersBasedOnPosition(int position)
        {
            var hia = (HIAInstrument)ParentInstrument;
            // Positions count upward from 40. A taper value of 2 at position 3 gives 2 * 3 + 40 =
            // 46, and position 0 gives exactly 40.
            int adjValue = (int)_stepSizeAdjustment.Taper[_stepSizeAdjustment.Position] * position + 40;
            hia.SetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10626, 0, adjValue);

            if (hia.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.NonVolatile, (ParamIdentifier)10624, 0))
                hia.SetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10624, 0, adjValue);
        }

        protected override int CalculateMyValueBasedOnParameters()
        {
            // A stored 46 returns 6, which is the stepped amount rather than the position index.
            return Convert.ToInt32(((HIAInstrument)ParentInstrument).GetParamValue(MemoryTypeID.NonVolatile, (ParamIdentifier)10626), CultureInfo.InvariantCulture) - 40;
        }
    }
}
