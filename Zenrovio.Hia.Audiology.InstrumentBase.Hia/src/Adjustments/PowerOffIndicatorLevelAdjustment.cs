/*
 * Level adjustment for the power-off indicator tone, built on the beep-tone level base. It links
 * to the power-off frequency adjustment by name and names the acoustic and speech level parameters
 * in ExtendedLanguageElements. After each change on an NFMI receiver, the acoustic level and the
 * speech level are copied from that block into NfmiRxSettings at index 0. The speech-level write
 * passes an extra false argument.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class PowerOffIndicatorLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        public PowerOffIndicatorLevelAdjustment()
            : base()
        {
            m_name = "PowerOffIndicatorLevel";
            m_indicatorFrequencyAdjustmentName = "PowerOffIndicatorFrequency";
            m_acousticLevelFirmwareParameter = Engineering.Instrument.ParamIdentifierAcoustic.PowerOffBeepTonesLevel_dBSPL;
			m_acousticSpeechLevelFirmwareParameter = Engineering.Instrument.ParamIdentifierAcoustic.PowerOffSpeechLevel_dBSPL;
            m_speechLevelFirmwareParameter = Engineering.Firmware.ParamIdentifier.PowerOffSpeechLevel_;
            m_memoryTypeID = MemoryTypeID.ExtendedLanguageElements;
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)(ParentInstrument);
            if (ParentInstrument.IsNFMIReceiver())
            {
                //mirror
                hiaInstrument.SetParamValue( MemoryTypeID.NfmiRxSettings, m_acousticLevelFirmwareParameter, 0, 
                    hiaInstrument.GetParamValue( m_memoryTypeID, m_acousticLevelFirmwareParameter, 0 ) );
                hiaInstrument.SetParamValue( MemoryTypeID.NfmiRxSettings, m_speechLevelFirmwareParameter, 0,
                    hiaInstrument.GetParamValue( m_memoryTypeID, m_speechLevelFirmwareParameter, 0 ), false);
            }
        }
    }
}
