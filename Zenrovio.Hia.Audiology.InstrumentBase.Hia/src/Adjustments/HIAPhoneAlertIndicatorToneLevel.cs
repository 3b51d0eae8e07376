/*
 * Sets up the base beep-tone level adjustment for the phone alert indicator. The constructor names
 * the acoustic tone level, acoustic speech level and speech level parameters, and the frequency
 * adjustment that level works with. The class has no OnParentSet override of its own.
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
    /// Level of the phone alert indicator.
    /// </summary>
    public class HIAPhoneAlertIndicatorToneLevel : HIABeepTonesLevelAdjustmentBase, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
    {
        public HIAPhoneAlertIndicatorToneLevel()
        {
            m_name = "PhoneAlertIndicatorToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Telephone);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PhoneAlertIndicatorToneLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel;
            // This is the acoustic speech level identifier cast to ParamIdentifier, so both speech
            // level fields carry the same underlying value.
            m_speechLevelFirmwareParameter = (ParamIdentifier)ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel;
            // The name must match the m_name of the phone alert frequency adjustment for the two
            // to find each other.
            m_indicatorFrequencyAdjustmentName = "PhoneAlertIndicatorToneFrequency";
        }
        /// <summary>
        /// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // This matches the device types of the phone alert frequency and enable adjustments,
            // as a new array on each read.
            get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
