namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract partial class HIALowThresholdAdjustment
    {
        /// <summary>
        /// The position of the channel's default threshold (the LTASS-based default the product
        /// gives for the channel), the position the adjustment starts at.
        /// </summary>
        public int GetDefaultLTASSPosition()
        {
            return m_taper.FindNearestPositionForValue(LookUpDefaultTaperValueForChannel(ParentChannel.ChannelIndex));
        }
    }
}
