/*
 * Sets up the beep-tone enable base for the noise control lock tone. It binds the
 * LifeSoundBeepToneEnable parameter and names its companion frequency and level adjustments.
 */
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIANoiseControlLockBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIANoiseControlLockBeepToneEnabled()
        {
            m_name = "NoiseControlBeepToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.LifeSoundBeepToneEnable;
            // These names must match the m_name values of the frequency and level adjustments so
            // the base class can find them.
            m_frequencyAdjustmentName = "NoiseControlBeepToneFrequency";
            m_levelAdjustmentName = "NoiseControlBeepToneLevel";

            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AS_FittingsDisplayFittingdoraoutputtone);
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
