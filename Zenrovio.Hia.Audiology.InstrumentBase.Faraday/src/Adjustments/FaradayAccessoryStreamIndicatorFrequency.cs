/*
 * Defines the tone adjustment for the accessory stream indicator. The constructor sets the name,
 * the memory type and the firmware parameter ids that the frequency base uses. When the parent
 * instrument is set, the taper is loaded from the instrument's taper lookup under this name. A
 * position change passes the taper value at that position to the shared polyphonic pure-tone
 * helper for the AccessoryStreamerStart indicator, and the performance string is taken straight
 * from the list at the same position.
 */
using Zenrovio.Hia.Audiology.Definition;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Tone frequency for the accessory stream indicator, stored in GLOBAL_AV_STREAM like the
    /// accessory volume indicators' frequencies.
    /// </summary>
    public class FaradayAccessoryStreamIndicatorFrequency : HIABeepTonesFrequencyAdjustmentBase, ICrosBiCrosAdjustment
    {
        public FaradayAccessoryStreamIndicatorFrequency()
        {
            // Serves as the taper lookup key and matches the name the accessory stream indicator's
            // enabled and level adjustments link to.
            m_name = "AccessoryStreamIndicatorFrequency";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_STREAM;

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.INDICATOR_LEVEL;
            m_asToneParameter = ParamIdentifier.NOTIFICATION_AS_TONE;
            m_chanIndexFirmwareParameter = ParamIdentifier.INDICATOR_INDEX;
            m_frequencyFirmwareParameter = ParamIdentifier.INDICATOR_FREQUENCY;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.INDICATOR_TONE_SPEC_INDEX;
        }

        protected override void SetFrequencyParameters(int newPosition)
        {
            // newPosition must be a valid taper index; the taper's value there, not the position
            // number, is what reaches the firmware helper.
            CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, Zenrovio.Hia.Audiology.Instrument.IndicatorID.AccessoryStreamerStart, m_memoryTypeID, this.Taper[newPosition]);
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name);
        }

        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The position indexes the performance string list directly, so it must lie within
            // that list.
            SetPerformanceString(this.PerformanceStringList[position]);
        }

        // Like the other accessory indicators, offered on a hearing aid alone or a BiCROS receiver.
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.Bicros }; }
        }
    }
}
