namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System.Collections.Generic;
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Stream stop beep tones enabled on and off adjustment for stop beep tones
    /// </summary>
    public class HIACrosStreamStopBeepTonesEnabled : HIABeepTonesEnabledAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIACrosStreamStopBeepTonesEnabled()
        {
            // The name keys the taper lookup in OnParentSet.
            m_name = "CrosStreamStopBeepTonesEnabled";
            m_enabledFirmwareParameter = ParamIdentifier.CrosStreamStopBeepTonesEnabled;
            m_frequencyAdjustmentName = "CrosStreamStopBeepTonesFrequency";
            m_levelAdjustmentName = "CrosStreamStopBeepTonesLevel";
            AudiologyStringKeys key = AudiologyStringKeys.CrosStreamStopBeepTonesEnabledTooltip_base;
            m_ToolTipTextBase = AudiologyTranslator.GetString(key);
            // The stop beep settings are global and not stored per memory.
            m_memoryTypeID = MemoryTypeID.ShwMemglobal;
        }

        /// <summary>
        /// Occurs when [parent set].
        /// </summary>
        protected override void OnParentSet()
        {
            // The taper is resolved only after the parent instrument is set.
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
                // This applies only to a hearing instrument CROS device.
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }

        #endregion
    }

}
