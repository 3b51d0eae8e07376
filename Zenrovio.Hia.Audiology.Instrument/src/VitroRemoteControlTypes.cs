namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the RemoteControlType taper 0, 1, 2 (basic remote, premium remote, two-channel
    /// remote). Value1001 is position 1,
    /// the second of the three remote types (the remote the favorite-button check accepts).
    /// </summary>
    public enum VitroRemoteControlTypes
    {
        Value1001 = 1,
    }
}
