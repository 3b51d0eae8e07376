/*
 * Sets up the on/off adjustment for the volume-control min limit beep. The constructor fills in
 * the fields that the beep-tones enabled base class uses, including a memory type, and OnParentSet
 * loads the taper once the owning instrument is known.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIAVCMinBeepTonesEnabledAdjustment allows enabling and disabling the Min tones.
    /// </summary>
	public class HIAVCMinBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase
    {
        // **************************************************************
        //  Public HIAVCMinBeepTonesEnabledAdjustment:constructor
        // **************************************************************

        /// <summary>
        /// Initializes a new instance of the HIAVCMinBeepTonesEnabledAdjustment class.
        /// </summary>
        public HIAVCMinBeepTonesEnabledAdjustment()
        {
            m_name = "VCMinBeepTonesEnabled";
            // Firmware parameter that holds the on/off state. The frequency adjustment uses
            // PERFORM_VC_MIN_FREQ instead.
            m_enabledFirmwareParameter = ParamIdentifier.PERFORM_VC_MIN;
            // These names must equal the m_name strings set by the VC Min frequency and level
            // adjustments, because the link is made by text.
            m_frequencyAdjustmentName = "VCMinBeepTonesFrequency";
            m_levelAdjustmentName = "VCMinBeepTonesLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VCMinBeepTonesEnabledToolTip);
            // The VC Min frequency and level adjustments set the same memory type, so all three
            // stay consistent.
            m_memoryTypeID = MemoryTypeID.LASTTARGET_F1000;
        }

        /// <summary>
        /// Initializes the Taper property.
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is looked up by m_name, so renaming the adjustment changes which taper
            // entry is read.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
