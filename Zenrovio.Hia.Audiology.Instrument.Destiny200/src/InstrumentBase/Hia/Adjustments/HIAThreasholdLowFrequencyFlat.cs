/*
 * Sets the low-frequency flat channels: 0 and 1 for the four-channel build, and 0 to 2 for the
 * eight-channel build. The four-channel type also takes its taper from the parent instrument's
 * lookup and picks its default position by directionality.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class D4EconomyHIAThresholdLowFrequencyFlat : HIAThresholdLowFrequencyFlat
    {
        public override int[] ChannelRange
        {
            get
            {
                return new[] { 0, 1 };
            }
        }

        protected override void OnParentSet()
        {
            // The parent instrument must be an HIAInstrument, or this cast throws
            // InvalidCastException.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public override double GetDefaultTaperValue()
        {
            return Taper[GetDefaultPosition()];
        }

        /// <summary>
        /// Returns position 3 for fixed directional instruments and 6 otherwise, so the taper needs
        /// at least 7 entries for the non-directional case.
        /// </summary>
        public override int GetDefaultPosition()
        {
            if (ParentMemory.ParentInstrument.IsFixedDirectional)
            {
                return 3;
            }
            else
            {
                return 6;
            }
        }
    }

    public class D8EconomyHIAThresholdLowFrequencyFlat : HIAThresholdLowFrequencyFlat
    {
        public override int[] ChannelRange
        {
            get
            {
                return new[] { 0, 1, 2 };
            }
        }
    }
}
