/*
 * Enable and level adjustments for the StreamBoost memory change tone. Both override
 * ChannelIndexesToUse so the base classes act only on channel indexes 4 and 5. The enable
 * adjustment finds its level and frequency partners by name, and the level adjustment finds its
 * frequency partner the same way.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    /// <summary>
    /// Toggles the StreamBoost Memory Change Tone for when Memories of StreamBoost are Selected From the Wireless Remote Control
    /// </summary>
    public sealed class TuringTruLinkStreamBoostMemoryChangeBeepToneEnabled : HIABeepTonesEnabledAdjustmentBase
    {
        /// <summary>
        /// Enumerable.Range(4, 2) yields 4 and 5. The sequence is lazy but gives the same two
        /// values each time it is enumerated.
        /// </summary>
        private readonly IEnumerable<int> _channelIndexesToUse = Enumerable.Range(4, 2);

        public TuringTruLinkStreamBoostMemoryChangeBeepToneEnabled()
        {
            // Left false so the user can change this enable switch.
            this.PreventManualChanges = false;
            this.m_name = "TruLinkStreamBoostMemoryChangeBeepToneEnabled";
            this.m_enabledFirmwareParameter = ParamIdentifier.StreamBoostBeep_Enable;
            this.m_frequencyAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneFrequency";
            this.m_levelAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneLevel";
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.StreamBoost_Memory_Change_Tone_Help_Text);
        }

        /// <summary>
        /// Only looks up this adjustment's taper by name. The performance string setup seen in the
        /// ANCS frequency adjustment is not done here.
        /// </summary>
        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Restricts the base enable logic to channels 4 and 5 instead of its own channel choice.
        /// </summary>
        protected override IEnumerable<int> ChannelIndexesToUse
        {
            get
            {
                return _channelIndexesToUse;
            }
        }
    }

    /// <summary>
    /// Adjusts the Level of the StreamBoost Memory Change Tone for when Memories of StreamBoost are Selected From the Wireless Remote Control
    /// </summary>
    public sealed class TuringTruLinkStreamBoostMemoryChangeBeepToneLevel : HIABeepTonesLevelAdjustmentBase
    {
        /// <summary>
        /// Kept identical to the enable adjustment's channels so the level is written to the same
        /// two channels the enable switch controls.
        /// </summary>
        private readonly IEnumerable<int> _channelIndexesToUse = Enumerable.Range(4, 2);

        /// <summary>
        /// Sets both the beep and speech acoustic levels plus a speech level index parameter. No
        /// memory type is assigned, so the base default applies.
        /// </summary>
        public TuringTruLinkStreamBoostMemoryChangeBeepToneLevel()
        {
            this.m_name = "TruLinkStreamBoostMemoryChangeBeepToneLevel";
            this.m_indicatorFrequencyAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneFrequency";
            this.m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.StreamBoostBeepLevel;
            this.m_acousticSpeechLevelFirmwareParameter = ParamIdentifierAcoustic.StreamBoostSpeechLevel;
            this.m_speechLevelFirmwareParameter = ParamIdentifier.StreamBoostSpeechLevel;
        }

        protected override IEnumerable<int> ChannelIndexesToUse
        {
            get
            {
                return _channelIndexesToUse;
            }
        }
    }
}
