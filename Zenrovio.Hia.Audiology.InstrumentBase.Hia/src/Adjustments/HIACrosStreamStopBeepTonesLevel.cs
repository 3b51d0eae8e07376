/*
 * Defines the level adjustment for the CROS stream-stop beep tones by filling inherited fields
 * with stop-tone firmware parameters, its partner's name and a global memory block. It mirrors the
 * start-tone level class field for field, and differs only in which parameters it names.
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
    public class HIACrosStreamStopBeepTonesLevel : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public HIACrosStreamStopBeepTonesLevel()
        {
            // Matches the m_levelAdjustmentName and m_indicatorLevelAdjustmentName strings in the
            // stop-tone enabled and frequency classes.
            m_name = "CrosStreamStopBeepTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.CrosStreamStopBeepTonesAcousticLevel;
            m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.CrosStreamStopBeepTonesVoiceLevel;
            m_speechLevelFirmwareParameter = ParamIdentifier.CrosStreamStopBeepTonesVoiceLevel;
            // This string is the only link to the frequency adjustment, so it must match that
            // class's m_name.
            m_indicatorFrequencyAdjustmentName = "CrosStreamStopBeepTonesFrequency";

            // Uses the same ShwMemglobal block as its enabled and frequency partners.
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
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.HearingInstrument
                };
            }
        }
        #endregion
    }
}
