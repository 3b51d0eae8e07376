/*
 * Configures the shared beep-tone enable logic for the volume control's intermediate beep tones.
 * It names the firmware enable parameter, the companion frequency and level adjustments, and the
 * instrument header memory that holds them. Once the parent is set, the taper is loaded from the
 * instrument's lookup by this adjustment's name.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// VC Intermediate Beep Tones Enabled.
    /// </summary>
    public class HIAVCIntermediateBeepTonesEnabledAdjustment : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HIAVCIntermediateBeepTonesEnabledAdjustment()
        {
            m_name = "VCIntermediateBeepTonesEnabled";

            m_enabledFirmwareParameter = ParamIdentifier.VCIntermediateBeepTonesEnabled;
            // These strings equal the m_name values that the frequency and level adjustments set
            // in their constructors.
            m_frequencyAdjustmentName = "VCIntermediateBeepTonesFrequency";
            m_levelAdjustmentName = "VCIntermediateBeepTonesLevel";

            AudiologyStringKeys toolTipKey = AudiologyStringKeys.APP_AdjustPanelVCIntermediateBeepTonesEnabled;
            m_ToolTipTextBase = AudiologyTranslator.GetString(toolTipKey);

            m_memoryTypeID = MemoryTypeID.MemHeaderInstrument;
        }

        /// <summary>
        /// When the parent is set.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)ParentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
