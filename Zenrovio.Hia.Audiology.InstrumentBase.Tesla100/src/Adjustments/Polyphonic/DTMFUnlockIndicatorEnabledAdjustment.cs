using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// DTMF Unlock Indicator Enabled Adjustment
    /// </summary>
    public class DTMFUnlockIndicatorEnabledAdjustment : HIADTMFUnlockBeepToneEnabled
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DTMFUnlockIndicatorEnabledAdjustment()
            : base()
        {
            // The main flag goes to the unlock alert block; the low, medium and high unlock blocks
            // are written below.
            m_enabledFirmwareParameter = ParamIdentifier.PURE_TONE_INDICATOR_ENABLED;
            m_memoryTypeID = MemoryTypeID.DTMF_UNLOCK_ALERT_TONE;
        }

        /// <summary>
        /// Keeps the low, high and medium unlock tone blocks in step with the main block on every
        /// position change.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Change firmware param value for additional firmware parameters
            ParentHIAInstrument.SetParamValue(MemoryTypeID.DTMF_UNLOCK_ALERT_LOW_TONE, m_enabledFirmwareParameter, 0, e.NewPosition, false);
            // The high tone gets the raw position, the same as low and medium.
            ParentHIAInstrument.SetParamValue(MemoryTypeID.DTMF_UNLOCK_ALERT_HIGH_TONE, m_enabledFirmwareParameter, 0, e.NewPosition, false);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.DTMF_UNLOCK_ALERT_MEDIUM_TONE, m_enabledFirmwareParameter, 0, e.NewPosition, false);
        }
    }
}
