/*
 * Sets up the reminder beep-tone level adjustment by naming its acoustic gain and speech-level
 * parameters and the shared self-diag fail and reminder frequency adjustment. When
 * m_supportsSSICommand is false, each position change is copied onto the self-diag fail beep level
 * adjustment, so the two levels move together.
 */
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;

using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Start = Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAReminderBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        public HIAReminderBeepToneLevel()
        {
            m_name = AudiologyAdjustmentType.ReminderBeepTonesLevel.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAReminderBeepToneLevelToolTip);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.REMINDER_BEEP_TONE_ACO_GAIN;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.REMINDER_BEEP_TONE_SPEECH_LEVEL;
            m_speechLevelFirmwareParameter = ParamIdentifier.REMINDER_BEEP_TONE_SPEECH_LEVEL;
            m_indicatorFrequencyAdjustmentName = AudiologyAdjustmentType.SelfDiagFailAndReminderBeepToneFrequency.ToString();
        }

        /// <summary>
        /// Changes the slaved version of this adjustment
        /// </summary>
        protected override void AdditionalPositionChangeLogic()
        {
            if (!m_supportsSSICommand)
            {
                // The lookup is checked for null first, so an instrument without a self-diag fail
                // level adjustment is skipped; otherwise moving this adjustment to position 3 sets
                // that one to position 3 as well.
                if (ParentInstrument.Adjustments[AudiologyAdjustmentType.SelfDiagFailBeepToneLevel.ToString()] != null)
                    ((IPositionAdjustment)ParentInstrument.Adjustments[AudiologyAdjustmentType.SelfDiagFailBeepToneLevel.ToString()]).Position = this.Position;
            }
        }
    }
}
