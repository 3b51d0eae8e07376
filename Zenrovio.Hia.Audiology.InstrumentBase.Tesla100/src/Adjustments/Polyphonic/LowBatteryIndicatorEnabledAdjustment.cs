/*
 * Keeps the low-battery beep enable flag in step across several memories. The constructor fixes
 * the parameter and the tuning memory, and OnParentSet picks a near-field mirror memory once the
 * parent instrument is known. The change handler reads the tuned value once and copies it outward,
 * and it refreshes beep levels only when the position really moved.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class LowBatteryIndicatorEnabledAdjustment : TeslaLowBatteryBeepTonesEnabledAdjustment
    {
        public LowBatteryIndicatorEnabledAdjustment()
            : base()
        {
            m_enabledFirmwareParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_ENABLED;
            m_memoryTypeID = MemoryTypeID.MEMORY_TUNING2;
        }

        protected override void OnParentSet()
        {
            // Set before base.OnParentSet runs, so the base call already sees it; non-NFMI
            // instruments get NULL_MEMORY_ID, and the NFMI-only writes below never use that value.
            m_mirrorMemoryTypeID = ((IAudiologyInstrument)m_parentInstrument).IsNFMIReceiver() ? MemoryTypeID.MEMORY_NEARFIELD_TUNING2 : MemoryTypeID.NULL_MEMORY_ID;
            base.OnParentSet();
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            // Tuning memory holds the value just chosen, and every write below repeats this one
            // number: for example, 1 here becomes 1 in the working copy and in each transmitter
            // and near-field slot written.
            double newVal = hiaInstrument.GetParamValue(m_memoryTypeID, m_enabledFirmwareParameter);

            hiaInstrument.SetParamValue(MemoryTypeID.MEMORY_WORKING_COPY, m_enabledFirmwareParameter, newVal);

            if (ParentInstrument.CrosBiCrosDeviceType == Definition.CrosBiCrosDeviceType.Transmitter)
            {
                hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.P_LOW_BATTERY_BEEP_ENABLED_TX, newVal);
                hiaInstrument.SetParamValue(MemoryTypeID.MEMORY_WORKING_COPY, ParamIdentifier.P_LOW_BATTERY_BEEP_ENABLED_TX, newVal);
            }

            // NFMI 
            if (((IAudiologyInstrument) ParentInstrument).IsNFMIReceiver())
            {
                hiaInstrument.SetParamValue(MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY, m_enabledFirmwareParameter, newVal);
                // On an NFMI receiver m_mirrorMemoryTypeID is MEMORY_NEARFIELD_TUNING2, because
                // OnParentSet chose it with the same NFMI test.
                hiaInstrument.SetParamValue(m_mirrorMemoryTypeID, ParamIdentifier.P_LOW_BATTERY_BEEP_ENABLED_TX, newVal);
                hiaInstrument.SetParamValue(MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY, ParamIdentifier.P_LOW_BATTERY_BEEP_ENABLED_TX, newVal);
            }

            // Skipped when the attempt lands on the same position, so repeating a position does
            // not copy the beep levels again.
            if (e.NewPosition != e.OldPosition)
            {
                // for indicators that are based off power level changes, we need to also change accel volume when beep tone changes so
                // we can hear the beep tone during user control.
                CommonAdjustmentFunctions.SetCueIndicatorLevel(ParentInstrument, m_memoryTypeID);

                // no specific rules, just copy team settings into user
                hiaInstrument.SetParamValue(MemoryTypeID.MEMORY_WORKING_COPY, ParamIdentifier.P_USER_BEEP_LEVEL, hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.P_USER_BEEP_LEVEL));
                // The near-field working copy also gets the user beep level, read from tuning
                // memory in the same way as for the local working copy.
                if (((IAudiologyInstrument) ParentInstrument).IsNFMIReceiver())
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY, ParamIdentifier.P_USER_BEEP_LEVEL, hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.P_USER_BEEP_LEVEL));
                }
            }
        }
    }
}
