/*
 * An on/off adjustment for the noise control indicator tone that uses AS_ENABLE in the system
 * tonal signaling memory and also copies its taper value into AS_CONTROL.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class TuringNoiseControlIndicatorEnabledAdjustment : HIANoiseControlLockBeepToneEnabled
    {
        public TuringNoiseControlIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.AS_ENABLE;
            m_memoryTypeID = MemoryTypeID.SYSTEM2_0_TONAL_SIGNALING_MEMORYTYPEID;
        }

        /// <summary>
        /// Runs the base additional-parameter step first, then writes the taper value at the new
        /// position into AS_CONTROL entry 0 of the binaural application-specific memory.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // set the As_Control to follow the new position of this indicator
            (ParentInstrument as HIAInstrument).SetParamValue(MemoryTypeID.HA2_BINAURAL_APPLICATION_SPECIFIC_MEMORYTYPEID, ParamIdentifier.AS_CONTROL, 0, Taper[e.NewPosition], false);
        }
    }
}
