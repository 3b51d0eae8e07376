namespace BLEInterfaces
{
    /// <summary>
    /// The byte sent with the test channel mode command; it selects what the channel map reports.
    /// FastChannelSweep makes it report the received signal strength of every channel.
    /// </summary>
    public enum ChannelTestMode : byte
    {
        FastChannelSweep = 1
    }
}
