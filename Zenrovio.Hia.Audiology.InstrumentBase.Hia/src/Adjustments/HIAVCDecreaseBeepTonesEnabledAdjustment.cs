using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCDecreaseBeepTonesEnabledAdjustment allows enabling and disabling the VC Decrease tones.
    /// </summary>
	public class HIAVCDecreaseBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCDecreaseBeepTonesEnabledAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCDecreaseBeepTonesEnabledAdjustment class.
        /// </summary>
        public HIAVCDecreaseBeepTonesEnabledAdjustment()
        {
            // The name is the taper key. The frequency and level names must match the companion
            // adjustments' m_name values, or they will not be found.
            m_name = "VCDecreaseBeepTonesEnabled";
            // This is the firmware parameter that switches the VC decrease tone on or off.
            m_enabledFirmwareParameter = ParamIdentifier.PERFORM_VC_DSC;
            m_frequencyAdjustmentName = "VCDecreaseBeepTonesFrequency";
            m_levelAdjustmentName = "VCDecreaseBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCDecreaseBeepTonesEnabledToolTip);
        }

        /// <summary>
        /// Initializes the Taper property.
        /// </summary>
        protected override void OnParentSet()
        {
            // Only the taper is loaded here. The performance strings and enabled state are handled
            // by the base class.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
