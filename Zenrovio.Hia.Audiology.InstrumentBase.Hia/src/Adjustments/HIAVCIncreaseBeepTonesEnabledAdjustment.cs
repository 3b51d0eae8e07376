/*
 * Sets up the on/off adjustment for the volume-control increase beep. The constructor fills in the
 * fields that the beep-tones enabled base class uses, and OnParentSet loads the taper once the
 * owning instrument is known.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCIncreaseBeepTonesEnabledAdjustment allows enabling and disabling the VC Increase tones.
    /// </summary>
    public class HIAVCIncreaseBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCIncreaseBeepTonesEnabledAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCIncreaseBeepTonesEnabledAdjustment class.
        /// </summary>
        public HIAVCIncreaseBeepTonesEnabledAdjustment() : base()
        {
            m_name = "VCIncreaseBeepTonesEnabled";
            // Firmware parameter that holds the on/off state. The matching frequency adjustment
            // uses PERFORM_VC_INC_FREQ and the level adjustment uses the VC_INC_ALERT_SPL acoustic
            // parameter.
            m_enabledFirmwareParameter = ParamIdentifier.PERFORM_VC_INC;
            // These names must equal the m_name strings set by the VC Increase frequency and level
            // adjustments, because the link is made by text.
            m_frequencyAdjustmentName = "VCIncreaseBeepTonesFrequency";
            m_levelAdjustmentName = "VCIncreaseBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCIncreaseBeepTonesEnabledToolTip);
        }

        /// <summary>
        /// Initializes the Taper property.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is looked up by m_name, so renaming the adjustment changes which taper
            // entry is read. The cast requires the parent to be an HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
