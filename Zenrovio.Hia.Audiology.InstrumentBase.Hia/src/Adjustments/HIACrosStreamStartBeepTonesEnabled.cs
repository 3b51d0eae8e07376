namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System.Collections.Generic;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Stream start beep tones enabled on and off adjustment for start beep tones
    /// </summary>
    public class HIACrosStreamStartBeepTonesEnabled : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIACrosStreamStartBeepTonesEnabled()
        {
            // The name keys the taper lookup. The frequency name is used to find the companion
            // adjustment.
            m_name = "CrosStreamStartBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.CrosStreamStartBeepTonesEnabled;
            m_frequencyAdjustmentName = "CrosStreamStartBeepTonesFrequency";
            m_levelAdjustmentName = "CrosStreamStartBeepTonesLevel";
            AudiologyStringKeys key = AudiologyStringKeys.CrosStreamStartBeepTonesEnabledTooltip_base;
            m_ToolTipTextBase = AudiologyTranslator.GetString(key);
            // The start beep settings live in the global block, so they are the same for all
            // memories.
            m_memoryTypeID = MemoryTypeID.ShwMemglobal;
        }
 
        /// <summary>
        /// occurs when m_parentInstrument is set, useful for getting and setting firmware and instrument member variables
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is loaded once the parent instrument is available, because the lookup
            // belongs to that instrument.
            m_taper = ((HIAInstrument)ParentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Gets the CROS device types supported by this adjustment.
        /// </summary>
        /// <value>The supported types.</value>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // This applies only when the CROS device is a hearing instrument.
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }

        #endregion
    }

}
