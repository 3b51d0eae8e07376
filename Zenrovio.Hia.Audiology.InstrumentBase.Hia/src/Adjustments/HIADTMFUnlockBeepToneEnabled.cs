/*
 * Switch for the unlock tone of the tone-based remote. The constructor names the firmware enable
 * parameter, the frequency and level adjustments and the ALGORITHM memory type for the beep tone
 * base class. Only the taper lookup is done here.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Switches the DTMF unlock tone on or off; its frequency and level are the adjustments named here.
    /// </summary>
    public class HIADTMFUnlockBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        public HIADTMFUnlockBeepToneEnabled()
        {
            m_name = "DTMFUnlockBeepToneEnabled";
            m_enabledFirmwareParameter = ParamIdentifier._PWMVCNFTELIV1ENACH;
            m_frequencyAdjustmentName = "DTMFUnlockBeepToneFrequency";
            m_levelAdjustmentName = "DTMFUnlockBeepToneLevel";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyApplicationBeepTonesEnableTooltip);
            m_memoryTypeID = MemoryTypeID.ALGORITHM;
        }

        protected override void OnParentSet()
        {
            // The taper is found under this adjustment's own name once the parent instrument is
            // known.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }
    }
}
