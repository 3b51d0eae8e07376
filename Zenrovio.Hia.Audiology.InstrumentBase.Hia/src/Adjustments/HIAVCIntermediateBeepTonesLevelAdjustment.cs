/*
 * Configures the shared beep-tone level logic for the intermediate volume control beep tones,
 * using the same acoustic level parameter as the frequency adjustment and pointing to that
 * adjustment by name.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// VC Intermediate Beep Tones Level.
    /// </summary>
    public class HIAVCIntermediateBeepTonesLevelAdjustment : HIABeepTonesLevelAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public HIAVCIntermediateBeepTonesLevelAdjustment()
        {
            m_name = "VCIntermediateBeepTonesLevel";
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.VCIntermediateBeepTonesAcousticLevel;
            // This string equals the m_name set by HIAVCIntermediateBeepTonesFrequencyAdjustment.
            m_indicatorFrequencyAdjustmentName = "VCIntermediateBeepTonesFrequency";
            m_memoryTypeID = MemoryTypeID.MemHeaderInstrument;
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
