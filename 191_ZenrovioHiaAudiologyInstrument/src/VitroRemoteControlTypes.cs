namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the RemoteControlType taper 0, 1, 2 (basic remote, premium remote, two-channel
    /// remote). No file in the checkout gives the number for Value1001; it is taken as position 1,
    /// the second of the three remote types (the remote the favorite-button check accepts).
    /// </summary>
    public enum VitroRemoteControlTypes
    {
        Value1001 = 1,
    }
}
