/*
 * Binds the base beep-tone frequency adjustment to the power-on tone. The constructor names the
 * firmware parameters for frequency, level, tone type and speech, and both the sibling level
 * adjustment and the sibling alert adjustment. OnParentSet loads the taper, fills the performance
 * strings from the beep frequency string list, and gives each taper position a voice flag set to
 * false. The warble pair and the supported device types are fixed values.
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
    /// Frequency (or voice phrase) of the power-on tone.
    /// </summary>
    public class HIAPowerOnBeepTonesFrequencyAdjustment : HIABeepTonesFrequencyAdjustmentBase, IIndicatorFrequency, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
    {
        public HIAPowerOnBeepTonesFrequencyAdjustment()
        {
            m_name = "PowerOnBeepTonesFrequency";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAPowerOnAdjustmentToolTip);
            m_frequencyFirmwareParameter = ParamIdentifier.Pwr_Up_TS_Frq;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PowerUpBeepLevel;
            // Beyond the phone alert version, this one names a tone-type parameter.
            m_asToneParameter = ParamIdentifier.Power_On_ToneType;
            m_speechIndexParameter = ParamIdentifier.PowerOn_Indx;
            m_speechLevelParameter = ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel;
            m_indicatorLevelAdjustmentName = "PowerOnBeepTonesLevel";
            // Naming the alert adjustment ties this adjustment to PowerOnBeepTonesAlert as well as
            // to the level adjustment.
            m_indicatorAlertAdjustmentName = "PowerOnBeepTonesAlert";
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new string[] { AudiologyTranslator.GetString(AudiologyStringKeys.InstBeepToneFrequencyStringList) }, Taper);
            // The shown string starts as the first entry of the list, not the one for the current
            // position.
            m_performanceString = (string)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;
            // A taper with one position leaves nothing to choose.
            SetEnabled(Taper.Count > 1);
            // After this loop the list holds exactly one false entry per taper position, even when
            // the parent is set more than once.
            m_positionsForVoice.Clear();
            for (int i = 0; i < Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        public virtual int[] GetWarbleToneFrequencies()
        {
            // The fixed pair is returned as a new array on each call.
            return new int[] { 1000, 2000 };
        }
        /// <summary>
        /// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // This is the same device type pair as the power-on level adjustment, as a new array
            // on each read.
            get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
