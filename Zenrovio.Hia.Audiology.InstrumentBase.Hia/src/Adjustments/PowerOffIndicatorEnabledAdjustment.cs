/*
 * Enabled switch for the power-off indicator tone, built on the shared beep-tone enabled base. It
 * names its companion frequency and level adjustments and the firmware enable parameter. After the
 * base writes the enable value in ExtendedLanguageElements, extra steps copy that value into the
 * NFMI receiver power-off tone parameter, both in the same block and in a mirror block.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class PowerOffIndicatorEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        public PowerOffIndicatorEnabledAdjustment()
            : base()
        {
			m_name = "PowerOffIndicatorEnabled";
            m_frequencyAdjustmentName = "PowerOffIndicatorFrequency";
            m_levelAdjustmentName = "PowerOffIndicatorLevel";
			m_enabledFirmwareParameter = Engineering.Firmware.ParamIdentifier.PowerOffToneEnabled_;
            m_memoryTypeID = MemoryTypeID.ExtendedLanguageElements;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.PowerOffIndicatorTooltip);
        }

        /// <summary>
        /// The mirror block is NfmiRxSettings for NFMI receivers. Otherwise it is
        /// (MemoryTypeID)(-1), which later code treats as meaning no mirror.
        /// </summary>
        protected override void OnParentSet()
        {
            m_mirrorMemoryTypeID =
                    m_parentInstrument.IsNFMIReceiver() ? MemoryTypeID.NfmiRxSettings : (MemoryTypeID)(-1);
			m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper( m_name );
        }

        /// <summary>
        /// Reads the enable value just stored in m_memoryTypeID. On a transmitter, it copies that
        /// value into NfmiRxPowerOffToneEnabled_ in the same block. When a mirror block was set in
        /// OnParentSet, it also copies the value into NfmiRxPowerOffToneEnabled_ there.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)(ParentInstrument);
            if (ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
				hiaInstrument.SetParamValue( m_memoryTypeID, Engineering.Firmware.ParamIdentifier.NfmiRxPowerOffToneEnabled_,
						hiaInstrument.GetParamValue( m_memoryTypeID, m_enabledFirmwareParameter ) );
            }

            if (m_mirrorMemoryTypeID != (MemoryTypeID)(-1))
            {
				hiaInstrument.SetParamValue( m_mirrorMemoryTypeID, Engineering.Firmware.ParamIdentifier.NfmiRxPowerOffToneEnabled_,
						hiaInstrument.GetParamValue( m_memoryTypeID, m_enabledFirmwareParameter ) );
            }
        }
    }
}
