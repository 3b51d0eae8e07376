using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Switches the phone alert indicator tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIAPhoneAlertIndicatorToneEnabled : HIABeepTonesEnabledAdjustmentBase, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
    {
        public HIAPhoneAlertIndicatorToneEnabled()
        {
            m_name = "PhoneAlertIndicatorToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.PhoneOn_Enable;
            m_frequencyAdjustmentName = "PhoneAlertIndicatorToneFrequency";
            m_levelAdjustmentName = "PhoneAlertIndicatorToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Telephone);
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
        /// <summary>
        /// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
