/*
 * Configures the beep-tone frequency base for the low battery warning. It names the firmware
 * parameters for tone frequency, acoustic level, tone-or-speech choice, speech index and speech
 * level, plus its level and alert companions. When the parent is set, it loads the taper and the
 * display strings and sizes the per-position voice flags to the taper.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Frequency (or voice phrase) of the low battery warning.
    /// </summary>
    public class HIALowBatteryBeepTonesFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency
    {
        public HIALowBatteryBeepTonesFrequency()
        {
            m_name = "LowBatteryBeepTonesFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_LowBattery);
            m_frequencyFirmwareParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_FREQUENCY;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.LowBatteryWarningLevel;
            m_asToneParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_WARBLE_TONE_USER_SELECT;
            m_speechIndexParameter = ParamIdentifier.LowBatt_Indx;
            m_speechLevelParameter = ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel;
            m_indicatorLevelAdjustmentName = "LowBatteryBeepTonesLevel";
            m_indicatorAlertAdjustmentName = "LowBatteryBeepTonesAlert";
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            // Display strings are built for the taper's positions from one translated string list,
            // and the first one becomes the current performance string.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.InstBeepToneFrequencyStringList) }, Taper);
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A taper with one position leaves nothing to choose.
            SetEnabled(Taper.Count > 1);
            // Clearing first keeps exactly one flag per taper position, all false, even if the
            // parent is set more than once.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {
            // A new two-element array is returned on each call, so a caller that changes it
            // affects no other caller.
            return new int[] { 500, 1000 };
        }
    }
}
