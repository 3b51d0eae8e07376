/*
 * Selects the tone frequency of the accessory-volume-step indicator, whose settings live in the
 * global AV step memory block under the indicator parameter IDs named in the constructor. The
 * taper comes from the parent's lookup by name. On a position change, the Tesla helper writes the
 * polyphonic pure-tone parameters for the AccessoryVolumeStep indicator from the taper value at
 * that position.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayAccessoryVolumeStepIndicatorFrequency : HIABeepTonesFrequencyAdjustmentBase
    {
        public FaradayAccessoryVolumeStepIndicatorFrequency()
        {
            m_name = "AccessoryVolumeStepIndicatorFrequency";

            m_memoryTypeID = MemoryTypeID.GLOBAL_AV_STEP;

            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.INDICATOR_LEVEL;
            m_asToneParameter = ParamIdentifier.NOTIFICATION_AS_TONE;
            m_chanIndexFirmwareParameter = ParamIdentifier.INDICATOR_INDEX;
            m_frequencyFirmwareParameter = ParamIdentifier.INDICATOR_FREQUENCY;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.INDICATOR_TONE_SPEC_INDEX;
        }

		protected override void SetFrequencyParameters(int newPosition)
		{
			CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(ParentHIAInstrument, Zenrovio.Hia.Audiology.Instrument.IndicatorID.AccessoryVolumeStep, m_memoryTypeID, this.Taper[newPosition]);
		}

		protected override void OnParentSet()
        {
			m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(this.Name);
        }
        
        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The performance list must hold an entry for every taper position, since the position
            // indexes it directly.
            SetPerformanceString(this.PerformanceStringList[position]);
        }
    }
}
