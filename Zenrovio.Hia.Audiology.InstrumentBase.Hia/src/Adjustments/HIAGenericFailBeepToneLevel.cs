/*
 * Configures the generic fail beep's level adjustment with its acoustic and speech level firmware
 * parameters and the name of its frequency companion. After each position change it copies its
 * position onto the ReminderBeepTonesLevel adjustment when m_supportsSSICommand is false.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Generic Fail beep level
    /// </summary>
    public class HIAGenericFailBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        #region Constructor

        public HIAGenericFailBeepToneLevel()
        {
            m_name = "GenericFailBeepToneLevel";

            m_ToolTipTextBase = "zzzGenericFailBeepToneLevel";

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.GenericBeepLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.GenericBeepLevelSpeech;
            m_speechLevelFirmwareParameter = ParamIdentifier.FwGenericBeepSpeechLevel;
            m_indicatorFrequencyAdjustmentName = "GenericFailBeepToneFrequency";
        }
        #endregion

        /// <summary>
        /// Copies the raw position index, so level position 2 here sets ReminderBeepTonesLevel to
        /// position 2 as well. Nothing happens when the instrument has no such adjustment.
        /// </summary>
        protected override void AdditionalPositionChangeLogic()
        {
            // Keep reminder beep in sync with generic fail beep for VNL and HEARO
            if (!m_supportsSSICommand && (ParentInstrument.Adjustments["ReminderBeepTonesLevel"] != null))
            {
                ((IPositionAdjustment)ParentInstrument.Adjustments["ReminderBeepTonesLevel"]).Position = Position;
            }
        }
    }


}
