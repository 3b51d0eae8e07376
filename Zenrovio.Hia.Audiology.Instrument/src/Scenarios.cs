namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the two-step No/Yes switches (RemoteControlEnabled, FallDetectionEnabled,
    /// CellPhoneEntertainmentDeviceEnabled, LightningAdapterEnabled, TinnitusEnabled,
    /// TinnitusMuteMicEnabled): position 0 is No and position 1 is Yes.
    /// </summary>
    public enum Scenarios
    {
        Yes = 1,
    }
}
