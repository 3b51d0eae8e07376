namespace BLEInterfaces
{
    /// <summary>
    /// The byte sent with the GAP discover command. Generic reports every advertising device.
    /// </summary>
    public enum GapDiscoverModeEnum : byte
    {
        Generic = 1
    }
}
