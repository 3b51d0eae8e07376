/*
 * Sets up the base beep-tone level adjustment for the power-on tone. The constructor names the
 * acoustic tone level, acoustic speech level and speech level parameters, and the power-on
 * frequency adjustment it pairs with. There is no OnParentSet override here.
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
    /// Level of the power-on tone.
    /// </summary>
    public class HIAPowerOnBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, Zenrovio.Hia.Audiology.Instrument.ICrosBiCrosAdjustment
    {
        public HIAPowerOnBeepTonesLevelAdjustment()
        {
            m_name = "PowerOnBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAPowerOnAdjustmentToolTip);
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.PowerUpBeepLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel;
            // This casts the acoustic speech level identifier to ParamIdentifier, so both speech
            // level fields hold one underlying value.
            m_speechLevelFirmwareParameter = (ParamIdentifier)ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel;
            // The name must equal the m_name of the power-on frequency adjustment for the two to
            // be linked.
            m_indicatorFrequencyAdjustmentName = "PowerOnBeepTonesFrequency";
        }
        /// <summary>
        /// The device types this beep tone can be set on: those its sibling beep-tone adjustments give.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // This matches the power-on frequency adjustment's device types, as a new array on
            // each read.
            get { return new[] { Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly, Zenrovio.Hia.Audiology.Definition.CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
