namespace BLEInterfaces
{
    /// <summary>
    /// The byte sent with the system reset command.
    /// </summary>
    public enum ResetType : byte
    {
        Normal = 0
    }
}
