namespace BLEInterfaces
{
    /// <summary>
    /// The advertising policy byte of the GAP filtering command. All answers every scan and
    /// connection request.
    /// </summary>
    public enum GapAdvertisingPolicyEnum : byte
    {
        All = 0
    }
}
