/*
 * A level adjustment for the noise control indicator tone. It configures the shared beep tone
 * level base for the system tonal signaling memory, the output and speech output level parameters
 * and the speech level parameter. It names itself NoiseControlBeepToneLevel and links to its
 * frequency adjustment by the name NoiseControlBeepToneFrequency.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic
{
    public class TuringNoiseControlIndicatorLevelAdjustment : HIABeepTonesLevelAdjustmentBase
    {
        public TuringNoiseControlIndicatorLevelAdjustment()
            : base()
        {
            m_memoryTypeID = MemoryTypeID.SYSTEM2_0_TONAL_SIGNALING_MEMORYTYPEID;
            m_name = "NoiseControlBeepToneLevel";
            m_indicatorFrequencyAdjustmentName = "NoiseControlBeepToneFrequency";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.OUTPUT_LEVEL;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.SPEECH_OUTPUT_LEVEL; 
            m_speechLevelFirmwareParameter = ParamIdentifier.SPEECH_LEVEL;
        }
    }
}
