/*
 * Extends the low-battery beep tone parameters for BiCROS fittings. After the base parameters are
 * set, the left and right volumes of the BEEP_CROS memory are copied into its CROS and BICROS
 * volumes.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public class TeslaLowBatteryBeepTonesEnabledAdjustment : HIALowBatteryBeepTonesEnabledAdjustment
    {
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // This runs after the base call, so the copied left and right volumes are the values
            // the base class has just written.
            if (base.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Bicros)
            {
                HIAInstrument hia = base.ParentInstrument as HIAInstrument;
                double leftVolParamValue = hia.GetParamValue(MemoryTypeID.BEEP_CROS, ParamIdentifier.LEFT_VOLUME);
                double rightVolParamValue = hia.GetParamValue(MemoryTypeID.BEEP_CROS, ParamIdentifier.RIGHT_VOLUME);
                hia.SetParamValue(MemoryTypeID.BEEP_CROS, ParamIdentifier.CROS_VOLUME, leftVolParamValue);
                hia.SetParamValue(MemoryTypeID.BEEP_CROS, ParamIdentifier.BICROS_VOLUME, rightVolParamValue);
            }
        } 
    }
}
