namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// The DSP channel ids of the Tatra platform, numbered from 0 like the channel indexes of the
    /// firmware parameters (16 channels, 0 to 15).
    /// </summary>
    public enum ChannelIds
    {
        CHANNEL_0 = 0,
        CHANNEL_15 = 15,
    }
}
