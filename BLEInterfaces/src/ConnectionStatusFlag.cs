using System;

namespace BLEInterfaces
{
    /// <summary>
    /// The flags byte of the connection status event.
    /// </summary>
    [Flags]
    public enum ConnectionStatusFlag : byte
    {
        None = 0x00,
        Connected = 0x01,
        Encrypted = 0x02
    }
}
