/*
 * Binds the base beep-tone frequency adjustment to the phone alert indicator. The constructor
 * names the firmware parameters for tone frequency, tone level, speech index and speech level, and
 * the level adjustment this one pairs with. OnParentSet loads the named taper, builds the
 * performance strings from the beep frequency string list and gives each taper position a voice
 * flag. It sets no tone-type or alert parameter.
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
    /// Frequency (or voice phrase) of the phone alert indicator.
    /// </summary>
    public class HIAPhoneAlertIndicatorToneFrequency : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
    {
        public HIAPhoneAlertIndicatorToneFrequency()
        {
            m_name = "PhoneAlertIndicatorToneFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Telephone);
            m_frequencyFirmwareParameter = ParamIdentifier.PhoneOn_TS_ToneFreq;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PhoneAlertIndicatorToneLevel;
            m_speechIndexParameter = ParamIdentifier.PhoneOn_Indx;
            m_speechLevelParameter = ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel;
            m_indicatorLevelAdjustmentName = "PhoneAlertIndicatorToneLevel";
            // The list starts empty here and gets one entry per taper position in OnParentSet.
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.InstBeepToneFrequencyStringList) }, Taper);
            // The shown string starts as the first list entry, whatever the current position is.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A taper with one position leaves nothing to choose.
            SetEnabled(Taper.Count > 1);
            // Clearing first keeps the flag count equal to Taper.Count if the parent is set again,
            // so every taper index is valid in this list.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {
            // A fixed pair is built as a new array on each call, so a caller that changes it
            // affects no later call.
            return new int[] { 500, 1000 };
        }
        /// <summary>
        /// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // This is the same pair as the phone alert enable and level adjustments, returned as a
            // new array on each read.
            get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
