/*
 * Sets up the level adjustment for the CROS stream-start beep tones. It holds no logic of its own:
 * it fills inherited fields with firmware parameter identifiers, its partner adjustment's name and
 * a memory block, and it reports support for one CROS device type.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System.Collections.Generic;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;

    /// <summary>
    /// Beep Tones (Level) HIA Adjustment.
    /// </summary>
    public class HIACrosStreamStartBeepTonesLevel : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIACrosStreamStartBeepTonesLevel()
        {
            // Must equal the level name that the start-tone enabled and frequency adjustments
            // give, because they refer to this adjustment only by that string.
            m_name = "CrosStreamStartBeepTonesLevel";
            // The same acoustic parameter that the start-tone frequency adjustment uses for its
            // tone level.
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.CrosStreamStartBeepTonesAcousticLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.CrosStreamStartBeepTonesVoiceLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.CrosStreamStartBeepTonesVoiceLevel;
            m_indicatorFrequencyAdjustmentName = "CrosStreamStartBeepTonesFrequency";

            m_memoryTypeID = MemoryTypeID.ShwMemglobal;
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
                // Lists only HearingInstrument, and builds a new array on each call.
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }
        #endregion
    }
}
