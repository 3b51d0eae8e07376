namespace BLEInterfaces
{
    /// <summary>
    /// The scan policy byte of the GAP filtering command. All accepts every advertisement.
    /// </summary>
    public enum GapScanPolicyEnum : byte
    {
        All = 0
    }
}
