namespace BLEInterfaces
{
    /// <summary>
    /// The values match the address-type byte that follows a device address in the radio's
    /// messages.
    /// </summary>
    public enum BLEAddressType : byte
    {
        Public = 0,
        Random = 1
    }
}
