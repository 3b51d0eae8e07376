/*
 * Configures the standby enable adjustment for the mute tone in the ADVANCED block. It copies the
 * new enable value into a backup or default block, whichever exists. On NFMI receivers it also
 * copies the value into the ADVANCED_M mirror block.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// This class controls the Mute Tone.
    /// </summary>
    public class MuteIndicatorEnabledAdjustment : HIAStandbyBeepTonesEnabledAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MuteIndicatorEnabledAdjustment()
        {
            m_enabledFirmwareParameter = ParamIdentifier.ENUM_NRControlStandbyBipEnable;
            m_memoryTypeID = MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED;
        }

        /// <summary>
        /// Additional parameter changes specific to this adjustment
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The base call runs first, so the primary ADVANCED value is already written before
            // the copies below.
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // The backup block is used when it is present. Otherwise the value goes to
            // ADVANCED_DEFAULT.
            var parameterDestination = ((EngineeringInstrument) ParentHIAInstrument).FirmwareData
                .FindMemoryBlock(MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED_BACKUP) != null
                ? MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED_BACKUP
                : MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED_DEFAULT;

            ParentHIAInstrument.SetParamValue(parameterDestination, m_enabledFirmwareParameter,
                0, Taper[e.NewPosition], false);

            if (ParentInstrument.IsNFMIReceiver())
            {
                // Set mirror instance as well
                double value = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_enabledFirmwareParameter);
                // The mirror receives the value read back from the primary block, not the taper
                // entry, so it matches exactly what the primary memory holds.
                ParentHIAInstrument.SetParamValue(MemoryTypeID.ENUM_MEMORYTYPE_ADVANCED_M, m_enabledFirmwareParameter, value);
            }
        }
    }
}
